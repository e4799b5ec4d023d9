/*
 * Holds one product record as four strings: the name of the data provider that produced it, an id,
 * a name and a version. Each starts empty rather than null.
 */
using System;

namespace Intel.SoftwareManager.Core.Data
{
    public class Product
    {
        /// <summary>
        /// Placeholder text for a property with no value; LicenseMsg.GetSerialNumberListString
        /// drops serial numbers equal to this same literal.
        /// </summary>
        public const string UndefinedProperty = "NONE";
        private string _dataProviderName;
        private string _id;
        private string _productName;
        private string _productVersion;

        /// <summary>
        /// Empty strings keep callers from meeting null until a setter assigns one.
        /// </summary>
        public Product()
        {
            _dataProviderName = "";
            _id = "";
            _productName = "";
            _productVersion = "";
        }
        #region Properties -------------------------------------------------

        /// <summary>
        /// Name of Product Data Provider which get this Product
        /// </summary>
        public string DataProviderName
        {
            get { return _dataProviderName; }
            set { _dataProviderName = value; }
        }
        /// <summary>
        /// Id is GUID
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Product Name
        /// </summary>
        public string ProductName
        {
            get { return _productName; }
            set { _productName = value; }
        }
        /// <summary>
        /// Product Version
        /// </summary>   
        public string ProductVersion
        {
            get { return _productVersion; }
            set { _productVersion = value; }
        }
        #endregion ---------------------------------------------------------
    }
}
