/*
 * Holds one licence notification: serial numbers, licence type, expiry status and end date, plus
 * two links and two flags, on top of the title and popup flag inherited from MsgBase. A caller
 * fills the properties, then calls InitShowNotificationField to decide whether a popup is shown.
 * It calls GetLicenseExpirationEndDateString and GetSerialNumberListString to build UI text. The
 * popup rule and the expiry text both read type, status and end date together, with
 * DateTime.MaxValue in the end date meaning no date is known. A static comparer orders messages by
 * title without regard to case.
 */
using System;
using System.Collections.Generic;
using Intel.SoftwareManager.Core.Properties;

namespace Intel.SoftwareManager.Core.Data
{
    public class LicenseMsg : MsgBase
    {
        /// <summary>
        /// Starts as an empty list rather than null, but the setter stores whatever it is given;
        /// GetSerialNumberListString enumerates it, so a null list there throws.
        /// </summary>
        private List<string> _serialNumberList;
        private ELicenseType _licenseType;
        private ELicenseExpirationStatus _licenseExpirationStatus;
        /// <summary>
        /// DateTime.MaxValue marks an undated licence; the expiry text and its day count both test
        /// against that exact value.
        /// </summary>
        private DateTime _licenseExpirationEndDate;
        private string _additionalInfoURL;
        private string _licenseRenewURL;
        private bool _activationIsSupported;
        private bool _isRead;
               
        public LicenseMsg()
        {
            _serialNumberList = new List<string>(0);
            // These defaults describe an unknown licence, so until real values are set
            // GetLicenseExpirationEndDateString returns the unknown-subscription text and
            // InitShowNotificationField changes nothing.
            _licenseType = ELicenseType.IncorrectLicense;
            _licenseExpirationStatus = ELicenseExpirationStatus.Unknown;
            _licenseExpirationEndDate = DateTime.MaxValue;
            _additionalInfoURL = "";
            _licenseRenewURL = "";
            _activationIsSupported = false;
            _isRead = false;
        }

        #region Properties -------------------------------------------------

        public List<string> SerialNumberList
        {
            get { return _serialNumberList; }
            set { _serialNumberList = value; }
        }
        public ELicenseType LicenseType
        {
            get { return _licenseType; }
            set { _licenseType = value; }
        }

        public ELicenseExpirationStatus LicenseExpirationStatus
        {
            get { return _licenseExpirationStatus; }
            set { _licenseExpirationStatus = value; }
        }
        public DateTime LicenseExpirationEndDate
        {
            get { return _licenseExpirationEndDate; }
            set { _licenseExpirationEndDate = value; }
        }
        
        public string AdditionalInfoURL
        {
            get { return _additionalInfoURL; }
            set { _additionalInfoURL = value; }
        }
        public string LicenseRenewURL
        {
            get { return _licenseRenewURL; }
            set { _licenseRenewURL = value; }
        }

        /// <summary>
        /// Specifies if a license can be activated using the Activation dialog.
        /// </summary>
        public bool ActivationIsSupported
        {
            get { return _activationIsSupported; }
            set { _activationIsSupported = value; }
        }

        /// <summary>
        /// Get and Set the read and unread status
        /// </summary>
        public bool IsRead
        {
            get { return _isRead; }
            set { _isRead = value; }
        }
        
        #endregion ---------------------------------------------------------

        /// <summary>
        /// Returns to caller one comma-separated string to be displayed
        /// in the UI. This is the most appropriate 'ToString()' method for this class.
        /// </summary>
        /// <returns>The string to display in the user interface</returns>
        public string GetSerialNumberListString()
        {
            string text = "";
            foreach (string serialNumber in _serialNumberList)
            {
                // Entries that are empty or the placeholder "NONE" are skipped, so ["A", "NONE",
                // "", "B"] gives "A, B"; "NONE" is the same literal as Product.UndefinedProperty.
                // A null entry passes both tests and appends nothing.
                if ((serialNumber != "") && (serialNumber != "NONE"))
                {
                    // The separator is added only when the text already has an entry, so no
                    // leading or trailing comma appears; an empty or fully skipped list returns
                    // "".
                    if (text != "")
                    {
                        text += ", ";
                    }
                    text += serialNumber;
                }
            }
            return text;
        }

        /// <summary>
        /// Builds the localized expiry text from the licence type and expiry status. Each branch
        /// uses the dated resource string when an end date exists and the undated one when the end
        /// date is still DateTime.MaxValue. Unknown status, Expired12MAgo for evaluations, and the
        /// LICENSE type leave the text empty.
        /// </summary>
        public string GetLicenseExpirationEndDateString()
        {
            string text = "";
            // Stays 0 for an undated licence; only the Warning strings show it, and they are used
            // only when a date exists, so this 0 is never displayed.
            int expirationDayCount = 0;
            if (_licenseExpirationEndDate != DateTime.MaxValue)
            {
                // Counts from today's midnight, so an end date ten days ahead at 00:00 gives 10.
                // Convert.ToInt32 rounds half to even, so 3.5 days gives 4 and 2.5 gives 2. Past
                // end dates give negative counts.
                expirationDayCount = Convert.ToInt32(_licenseExpirationEndDate.Subtract(DateTime.Now.Date).TotalDays);
            }
            switch (_licenseType)
            {
                case ELicenseType.Evaluation:
                    switch (_licenseExpirationStatus)
                    {
                        case ELicenseExpirationStatus.Expired:
                            if (_licenseExpirationEndDate != DateTime.MaxValue)
                            {
                                text = String.Format(Resources.activation_msg_eval_extired_at,
                                                     _licenseExpirationEndDate.ToLongDateString());
                            }
                            else
                            {
                                text = Resources.activation_msg_eval_extired;
                            }
                            break;
                        // The Warning strings take two format arguments, the day count and then
                        // the long date; the Expired and Ok strings take only the long date.
                        case ELicenseExpirationStatus.Warning:
                            if (_licenseExpirationEndDate != DateTime.MaxValue)
                            {
                                text = String.Format(Resources.activation_msg_eval_extire_at,
                                                     expirationDayCount, _licenseExpirationEndDate.ToLongDateString());
                            }
                            else
                            {
                                text = Resources.activation_msg_eval_extire;
                            }
                            break;
                        case ELicenseExpirationStatus.Ok:
                            if (_licenseExpirationEndDate != DateTime.MaxValue)
                            {
                                text = String.Format(Resources.activation_msg_eval_valid_till,
                                                     _licenseExpirationEndDate.ToLongDateString());
                            }
                            else
                            {
                                text = Resources.activation_msg_eval_valid;
                            }
                            break;
                    }
                    break;
                case ELicenseType.Subscription:
                    switch (_licenseExpirationStatus)
                    {
                        case ELicenseExpirationStatus.Expired:
                        case ELicenseExpirationStatus.Expired12MAgo:
                            if (_licenseExpirationEndDate != DateTime.MaxValue)
                            {
                                text = String.Format(Resources.activation_msg_subscription_extired_at,
                                                     _licenseExpirationEndDate.ToLongDateString());
                            }
                            else
                            {
                                text = Resources.activation_msg_subscription_extired;
                            }
                            break;
                        case ELicenseExpirationStatus.Warning:
                            if (_licenseExpirationEndDate != DateTime.MaxValue)
                            {
                                text = String.Format(Resources.activation_msg_subscription_extire_at,
                                                     expirationDayCount, _licenseExpirationEndDate.ToLongDateString());
                            }
                            else
                            {
                                text = Resources.activation_msg_subscription_extire;
                            }
                            break;
                        case ELicenseExpirationStatus.Ok:
                            if (_licenseExpirationEndDate != DateTime.MaxValue)
                            {
                                text = String.Format(Resources.activation_msg_subscription_valid_till,
                                                     _licenseExpirationEndDate.ToLongDateString());
                            }
                            else
                            {
                                text = Resources.activation_msg_subscription_valid;
                            }
                            break;
                    }
                    break;
                // Only the type decides this case; status and end date are not read, so an
                // IncorrectLicense with a real date still gets the unknown-subscription text.
                case ELicenseType.IncorrectLicense:
                    //If the type of License is an incorrect subscription or unknown
                    text = Resources.activation_msg_subscription_unknown;
                    break;
            }
            return text;
        }
                        
        #region Calculated Fields -------------------------------------------------
        /// <summary>
        /// Writes ShowPopupNotification only for Warning and expired statuses: Warning writes true
        /// or false by day count, and expired writes true. Every other combination leaves the flag
        /// as it was, including Ok, Unknown, IncorrectLicense, and Expired12MAgo for evaluations.
        /// </summary>
        public void InitShowNotificationField()
        {
            switch (_licenseType)
            {
                case ELicenseType.Evaluation:
                    switch (_licenseExpirationStatus)
                    {
                        case ELicenseExpirationStatus.Warning:
                            // Uses the same rounding as the expiry text. An end date 7 days ahead
                            // gives 7, and the popup shows only if 7 is in
                            // Core.NotificationFrequencyOfEvalExpiry, so a warning raises a popup
                            // just on the listed days. An undated licence counts the days up to
                            // DateTime.MaxValue.
                            int remainingEvalDays =
                                Convert.ToInt32(_licenseExpirationEndDate.Subtract(DateTime.Now.Date).TotalDays);
                            ShowPopupNotification = Core.NotificationFrequencyOfEvalExpiry.Contains(remainingEvalDays);
                            break;
                        case ELicenseExpirationStatus.Expired:
                            ShowPopupNotification = true; // for Expired we display notification for all evaluations
                            break;
                    }
                    break;
                case ELicenseType.Subscription:
                // Licence licences share the subscription popup and its rules.
                case ELicenseType.LICENSE:
                    switch (_licenseExpirationStatus)
                    {
                        case ELicenseExpirationStatus.Warning:
                            int remainingSubscriptionDays =
                                Convert.ToInt32(_licenseExpirationEndDate.Subtract(DateTime.Now.Date).TotalDays);
                            ShowPopupNotification =
                                Core.NotificationFrequencyOfSubscriptionExpiry.Contains(remainingSubscriptionDays);
                            break;
                        case ELicenseExpirationStatus.Expired:
                        // Expired12MAgo forces the popup for Subscription and LICENSE types, while
                        // for evaluations it has no branch at all.
                        case ELicenseExpirationStatus.Expired12MAgo:
                            ShowPopupNotification = true;
                            break;
                    }
                    break;
            }
        }
        #endregion Calculated Fields ----------------------------------------------
        
        /// <summary>
        /// List the ELicenseExpirationStatus enumeration.
        /// </summary>
        public enum ELicenseExpirationStatus
        {
            /// <summary>
            /// Unknown is the first member, so it is also the value of an uninitialized field of
            /// this type; the constructor sets it explicitly anyway.
            /// </summary>
            Unknown,
            Ok,                     
            Warning,
            Expired,
            Expired12MAgo
        }

        /// <summary>
        /// List the ELicenseTypes enumeration.
        /// </summary>
        public enum ELicenseType
        {
            /// <summary>
            /// IncorrectLicense is the zero value and the only type that yields the
            /// unknown-subscription text. LICENSE follows the Subscription popup rules but gets no
            /// expiry text.
            /// </summary>
            IncorrectLicense,
            Subscription,
            Evaluation,
            LICENSE
        }

        /// <summary>
        /// Compares Two LicenseMsg Objects and sort them by the Title
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int ComparetLicenseMsgListByTitle(LicenseMsg x, LicenseMsg y)
        {
            int result;
            
            // Titles are lowercased on every call; equal lowercased titles give 0, otherwise the
            // culture-sensitive CompareTo of the lowercased strings decides. A null Title on
            // either side throws. The signature fits Comparison<LicenseMsg>, so it can be passed
            // to List<LicenseMsg>.Sort.
            if (x.Title.ToLower() != y.Title.ToLower())
            {
                result = x.Title.ToLower().CompareTo(y.Title.ToLower());
            }
            else
            {
                result = 0;
            };
            return result;
        }
    }
}
