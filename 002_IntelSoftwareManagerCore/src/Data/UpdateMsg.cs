/*
 * Holds one update notification on top of MsgBase. It stores download locations, file names and
 * checksums in plain and Online variants, plus the size, published date, install and upgrade
 * command lines, related updates, a hierarchy level and several flags. Every field starts at a
 * non-null default, and _allowToDownloadUpdate is the only flag that starts true. DownloadSizeStr
 * is the single derived property, recomputed from DownloadSize on each read.
 * InitShowNotificationField requests a popup with no condition on any field.
 */
using Intel.SoftwareManager.Core.Tools;
using System;
using System.Collections.Generic;
using Intel.SoftwareManager.Core.Properties;

namespace Intel.SoftwareManager.Core.Data
{
    public class UpdateMsg : MsgBase
    {
        private string _downloadURL;
        /// <summary>
        /// Each of the URL, file name and checksum values has a second Online field; the class
        /// stores both and chooses between them nowhere.
        /// </summary>
        private string _downloadURLOnline;
        private string _downloadFileName;
        private string _downloadFileNameOnline;
        /// <summary>
        /// Kept as a double count of bytes; 0 is the default before any size is set and is what
        /// DownloadSizeStr formats then.
        /// </summary>
        private double _downloadSize; //size in bytes
        private string _downloadCheksum;
        private string _downloadCheksumOnline;
        /// <summary>
        /// Starts at DateTime.MinValue, the earliest possible value, so an unset date orders before
        /// any real one.
        /// </summary>
        private DateTime _publishedDate;
        private string _additionalInfoURL;
        private string _commandLineInstallFullImage;
        private string _commandLineUpgradeGetDownloadList;
        private string _commandLineUpgradeFullImage;
        private string _licenseRenewURL;
        /// <summary>
        /// Starts as an empty list with capacity 0, not null, but the setter stores whatever it is
        /// given, including null.
        /// </summary>
        private List<string> _relatedUpdatesList;
        /// <summary>
        /// Set to true by the constructor, so an update counts as downloadable unless something
        /// clears this flag, while _updateModeIsSupported and _isRead start false.
        /// </summary>
        private bool _allowToDownloadUpdate;
        private int _hierarchyLevel;
        private bool _updateModeIsSupported;
        private bool _isRead;
        
        public UpdateMsg()
        {
            _downloadURL = "";
            _downloadURLOnline = "";
            _downloadFileName = "";
            _downloadFileNameOnline = "";
            _downloadSize = 0;
            _downloadCheksum = "";
            _downloadCheksumOnline = "";
            _publishedDate = DateTime.MinValue;
            _additionalInfoURL = "";
            _commandLineInstallFullImage = "";
            _commandLineUpgradeGetDownloadList = "";
            _commandLineUpgradeFullImage = "";
            _licenseRenewURL = "";
            _relatedUpdatesList = new List<string>(0);
            _allowToDownloadUpdate = true;
            _hierarchyLevel = 0;
            _updateModeIsSupported = false;
            _isRead = false;
        }
        #region Properties -------------------------------------------------

        /// <summary>
        /// Update Size in Bytes
        /// </summary>
        public double DownloadSize
        {
            get { return _downloadSize; }
            set { _downloadSize = value; }
        }
        /// <summary>
        /// Human readable Update Size with string extension in G/M/K
        /// </summary>    
        public string DownloadSizeStr
        {
            // Has no setter and no backing field: each read formats the current _downloadSize, so
            // a change to DownloadSize shows in this text at once.
            get { return Tools.Tools.ConvertBytesToGMKstring(_downloadSize); }
        }
        public string DownloadURL
        {
            get { return _downloadURL; }
            set { _downloadURL = value; }
        }
        public string DownloadURLOnline
        {
            get { return _downloadURLOnline; }
            set { _downloadURLOnline = value; }
        }
        public string DownloadFileName
        {
            get { return _downloadFileName; }
            set { _downloadFileName = value; }
        }
        public string DownloadFileNameOnline
        {
            get { return _downloadFileNameOnline; }
            set { _downloadFileNameOnline = value; }
        }
        public string DownloadCheksum
        {
            get { return _downloadCheksum; }
            set { _downloadCheksum = value; }
        }
        public string DownloadCheksumOnline
        {
            get { return _downloadCheksumOnline; }
            set { _downloadCheksumOnline = value; }
        }
        public DateTime PublishedDate
        {
            get { return _publishedDate; }
            set { _publishedDate = value; }
        }

        public string AdditionalInfoURL
        {
            get { return _additionalInfoURL; }
            set { _additionalInfoURL = value; }
        }
        public string CommandLineInstallFullImage
        {
            get { return _commandLineInstallFullImage; }
            set { _commandLineInstallFullImage = value; }
        }
        
        public string CommandLineUpgradeGetDownloadList
        {
            get { return _commandLineUpgradeGetDownloadList; }
            set { _commandLineUpgradeGetDownloadList = value; }
        }

        public string CommandLineUpgradeFullImage
        {
            get { return _commandLineUpgradeFullImage; }
            set { _commandLineUpgradeFullImage = value; }
        }

        public string LicenseRenewURL
        {
            get { return _licenseRenewURL; }
            set { _licenseRenewURL = value; }
        }

        public List<string> RelatedUpdatesList
        {
            get { return _relatedUpdatesList; }
            set { _relatedUpdatesList = value; }
        }

        /// <summary>
        /// Some Update will not allow to be download as there's a more recent version 
        /// available or for any other reason.
        /// </summary>
        public bool AllowToDownloadUpdate
        {
            get { return _allowToDownloadUpdate; }
            set { _allowToDownloadUpdate = value; }
        }


        public int HierarchyLevel
        {
            get { return _hierarchyLevel; }
            set { _hierarchyLevel = value; }
        }

        /// <summary>
        /// Specifies if an update can be activated in Update Mode.
        /// </summary>
        public bool UpdateModeIsSupported
        {
            get { return _updateModeIsSupported; }
            set { _updateModeIsSupported = value; }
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
        #region Calculated Fields -------------------------------------------------
        /// <summary>
        /// Unlike the LicenseMsg version, which depends on type, status and days left, this sets
        /// ShowPopupNotification to true on every call, whatever the update's fields hold.
        /// </summary>
        public void InitShowNotificationField()
        {
            ShowPopupNotification = true;
        }
        #endregion Calculated Fields ----------------------------------------------
    }
}
