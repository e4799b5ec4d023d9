/*
 * Holds the identifying and display fields of one message: provider name, id, title, description,
 * product id and two flags. The constructor sets every string to "" so callers can compare with ""
 * without a null check unless a setter stores null. New messages start marked as new, with no
 * popup notification.
 */
namespace Intel.SoftwareManager.Core.Data
{
    public class MsgBase
    {
        private string _dataProviderName;
        private string _id;
        private string _title;
        private string _description;
        /// <summary>
        /// Starts true and changes only through its setter.
        /// </summary>
        private bool _isNew;
        private bool _showPopupNotification;
        private string _productId;

        public MsgBase()
        {
            _dataProviderName = "";
            _id = "";
            _title = "";
            _description = "";
            _showPopupNotification = false;
            // A fresh message counts as new until a caller clears the flag.
            _isNew = true;
            _productId = "";
        }

        public string DataProviderName
        {
            get { return _dataProviderName; }
            set { _dataProviderName = value; }
        }
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public bool ShowPopupNotification
        {
            get { return _showPopupNotification; }
            set { _showPopupNotification = value; }
        }
        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                _isNew = value;
            }
        }
        public string ProductId
        {
            get { return _productId; }
            set
            {
                _productId = value;
            }
        }
    }
}
