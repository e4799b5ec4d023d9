using System;

namespace Intel.SoftwareManager.Core.Data
{
    /// <summary>
    /// A news entry whose read and removed flags are runtime state reset by InitCalculatedFields.
    /// </summary>
    public class NewsMsg : MsgBase
    {
        private DateTime _publishedDate;
        private bool _isReaded;
        private bool _isRemoved;
        
        public NewsMsg()
        {
            _publishedDate = DateTime.MinValue;
            _isReaded = false;
            _isRemoved = false;
        }

        #region Properties -------------------------------------------------
        public DateTime PublishedDate
        {
            get { return _publishedDate; }
            set { _publishedDate = value; }
        }

        /// <summary>
        /// Get and Set the read and unread status
        /// </summary>
        public bool IsReaded
        {
            get { return _isReaded; }
            set { _isReaded = value; }
        }

        ///<summary>
        ///The News will not be displayed on the News Box if the IsRemoved == true
        ///Shortly the news box will be refreshed and this news record will be removed such that there is no need to persist this field
        ///</summary>
        public bool IsRemoved
        {
            get { return _isRemoved; }
            set { _isRemoved = value; }
        }
        #endregion ---------------------------------------------------------
        #region Calculated Fields -------------------------------------------------
        /// <summary>
        /// Clears the read and removed flags, so any values that came in with the message are
        /// discarded.
        /// </summary>
        public void InitCalculatedFields()
        {
            _isReaded = false;
            _isRemoved = false;
        }
        #endregion Calculated Fields ----------------------------------------------

        /// <summary>
        /// Compares Two NewsMsg Objects and sort them by the PublishedDate
        /// 
        /// This Compare method is used to sort the given list of newsmsgs
        /// </summary>    
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int ComparetNewsMsgListByPublishedDate(NewsMsg x, NewsMsg y)
        {
            int result;
                       
            // Arguments are swapped in CompareTo, so the list is sorted newest first. Example: 5
            // March sorts before 1 March.
            if (x.PublishedDate != y.PublishedDate)
            {                                
                result = y.PublishedDate.CompareTo(x.PublishedDate);                
            }
            else
            {
                // if PublishedDate are both the same, we then sort them by Title
                result = x.Title.ToLower().CompareTo(y.Title.ToLower());
            };
            return result;
        } 
    }
}
