/*
 * Reads a provider's product list XML into Product objects tagged with the provider name.
 * ParseXMLAndFillProductList loads the text into a DataSet and takes the format from the root
 * table. For format "1.0", ParseXMLFormat10 turns each row of the product table that has a
 * non-empty id into a Product. The list is cleared at each call and read through ProductList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;

using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Core.Data;


namespace Intel.SoftwareManager.Core.DataProvider.DataParser
{
    public class ProductListParser
    {
        private string _rawDatFormat;
        private List<Product> _productList;

        public ProductListParser()
        {
            _rawDatFormat = "";
            _productList = new List<Product>();
        }

        public List<Product> ProductList { get { return _productList; } }


        /// <summary>
        /// Returns false for unreadable XML, for any exception, or when the root table gives no
        /// format. A format other than "1.0" returns true with an empty list.
        /// </summary>
        public bool ParseXMLAndFillProductList(string xmlRawData, string dataProviderName)
        {
            bool isParsed = true;
            _productList.Clear();

            try
            {
                using (DataSet dsData = new DataSet())
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // Prohibit makes the reader throw on a DTD, which lands in the catch and
                    // returns false.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    using (XmlReader reader = XmlReader.Create(new StringReader(xmlRawData), settings))
                        dsData.ReadXml(reader);

                    // Reset on each call so a format from an earlier document cannot carry over.
                    _rawDatFormat = "";
                    if (dsData.Tables["root"] != null && dsData.Tables["root"].Rows.Count > 0 && dsData.Tables["root"].Columns.Contains("format"))
                    {
                        // Only the first root row counts, and the value is trimmed, so " 1.0 " is
                        // accepted as "1.0".
                        _rawDatFormat = dsData.Tables["root"].Rows[0]["format"].ToString().Trim();
                    }

                    if (_rawDatFormat != "")
                    {
                        if (_rawDatFormat == "1.0")
                            isParsed = ParseXMLFormat10(dsData, dataProviderName);
                    }
                    else
                        isParsed = false;
                }
            }
            catch (Exception e)
            {
                Log.LogWarning("ParseXMLAndFillProductList error:" + e.Message);
                isParsed = false;
            }

            return (isParsed);
        }

        /// <summary>
        /// Columns the DataSet did not create, because no product had that element, are treated as
        /// empty.
        /// </summary>
        private bool ParseXMLFormat10(DataSet dsData, string dataProviderName)
        {
            bool isParsed = true;
            
            //products
            if (dsData.Tables["product"] != null)
            {
                DataTable dt = dsData.Tables["product"];
                foreach (DataRow row in dt.Rows)
                {
                    string id = "";
                    string name = "";
                    string version = "";

                    if (dt.Columns.Contains("id"))
                        id = row["id"].ToString().Trim();
                    if (dt.Columns.Contains("name"))
                        name = row["name"].ToString().Trim();
                    if (dt.Columns.Contains("version"))
                        version = row["version"].ToString().Trim();

                    // Rows without an id are dropped. A row with an id but no name or version
                    // still becomes a Product with empty strings.
                    if (id != "")
                    {
                        Product product = new Product();

                        product.DataProviderName = dataProviderName;

                        product.Id = id;
                        product.ProductName = name;
                        product.ProductVersion = version;

                        _productList.Add(product);

                        Log.LogMessage(String.Format(" Add product: '{0}', '{1}', '{2}'", id, name, version));
                    }
                }

            }

            return (isParsed);
        }
    }
}
