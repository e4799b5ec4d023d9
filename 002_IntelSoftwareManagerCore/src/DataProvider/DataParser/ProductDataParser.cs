/*
 * Turns one product's XML data into three lists of update, news and licence messages, each stamped
 * with the given provider name and product id. ParseXMLAndFillProductDataLists clears the lists,
 * loads the text, reads the format from /root/format and hands the root node to ParseXMLFormat10
 * only for format "1.0". That method walks the update, message and license children of root.
 * Callers read the results through the three list properties after a parse, and the next parse
 * empties them again.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Core.Data;


namespace Intel.SoftwareManager.Core.DataProvider.DataParser
{
    public class ProductDataParser
    {
        /// <summary>
        /// Format text read from /root/format. Only "1.0" selects a parser, and empty text means
        /// the data is rejected.
        /// </summary>
        private string _rawDatFormat;
        private List<UpdateMsg> _listUpdateMsg;
        private List<NewsMsg> _listNewsMsg;
        private List<LicenseMsg> _listLicenseMsg;

        /// <summary>
        /// Starts with empty lists, so the list properties can be read, returning nothing, before
        /// any parse.
        /// </summary>
        public ProductDataParser()
        {
            _rawDatFormat = "";
            _listUpdateMsg = new List<UpdateMsg>();
            _listNewsMsg = new List<NewsMsg>();
            _listLicenseMsg = new List<LicenseMsg>();
        }

        /// <summary>
        /// The properties hand out the parser's own lists, which the next parse clears, so results
        /// that must outlive that call have to be copied.
        /// </summary>
        public List<UpdateMsg> ListUpdateMsg { get { return _listUpdateMsg; } }
        public List<NewsMsg> ListNewsMsg { get { return _listNewsMsg; } }
        public List<LicenseMsg> ListLicenseMsg { get { return _listLicenseMsg; } }

        /// <summary>
        /// Returns false when the text is not well-formed XML, when a value cannot be converted, or
        /// when the format text is empty. A non-empty format other than "1.0" returns true with all
        /// three lists empty. Example:
        /// &lt;root&gt;&lt;format&gt;1.0&lt;/format&gt;&lt;update&gt;&lt;id&gt;7&lt;/id&gt;&lt;/update&gt;&lt;/root&gt;
        /// yields one update with Id "7" and returns true.
        /// </summary>
        public bool ParseXMLAndFillProductDataLists(string xmlRawData, string dataProviderName, string productId)
        {
            bool isParsed = true;

            // Clearing first means a rejected parse leaves no data from the previous call. Items
            // added before an exception stay in the lists.
            _listUpdateMsg.Clear();
            _listNewsMsg.Clear();
            _listLicenseMsg.Clear();

            try
            {
                XmlDocument xml = new XmlDocument();
                // With no resolver set, loading does not fetch external documents or DTDs that the
                // text refers to.
                xml.XmlResolver = null;
                xml.LoadXml(xmlRawData);

                // This is an absolute path, so the document element must be named root for both
                // the format and the data to be found.
                XmlNode nodeFormat = xml.SelectSingleNode("/root/format");
                if (nodeFormat != null)
                    _rawDatFormat = nodeFormat.InnerText;

                // An empty format text makes the parse fail.
                if (_rawDatFormat != "")
                {
                    // Other versions are not parsed: isParsed stays true and the lists stay empty.
                    if (_rawDatFormat == "1.0")
                    {
                        XmlNode nodeRoot = xml.SelectSingleNode("/root");
                        if (nodeRoot != null)
                        {
                            isParsed = ParseXMLFormat10(nodeRoot, dataProviderName, productId);
                        }
                    }
                }
                else
                    isParsed = false;
            }
            catch (Exception e)
            {
                // Load errors, XPath errors and conversion failures thrown inside ParseXMLFormat10
                // all end here, logged as a warning and reported as false.
                Log.LogWarning("ParseXMLAndFillProductList error:" + e.Message);
                isParsed = false;
            }

            return (isParsed);
        }


        /// <summary>
        /// Reads the direct update, message and license children of node, in that order. Each
        /// element without an id, or with an empty one, is skipped, and missing optional children
        /// leave the message's defaults. isParsed is never changed, so the method returns true and
        /// problems reach the caller only as exceptions.
        /// </summary>
        private bool ParseXMLFormat10(XmlNode node, string dataProviderName,  string productId)
        {
            bool isParsed = true;


            //updates
            XmlNodeList updates = node.SelectNodes("update");
            if (updates != null)
                foreach (XmlNode updateNode in updates)
                {
                    XmlNode tmpNode;
                    // The indexer returns the first child element with that name, or null, so a
                    // repeated field takes its first occurrence.
                    tmpNode = updateNode["id"];
                    string id = (tmpNode != null) ? tmpNode.InnerText : "";
                    // Example: <update><title>x</title></update> has no id and adds nothing to the
                    // list.
                    if (id != "")
                    {
                        UpdateMsg updateMsg = new UpdateMsg();

                        // Provider name and product id come from the caller, not from the XML. The
                        // business logic finds stored rows by the pair of provider name and id.
                        updateMsg.DataProviderName = dataProviderName;

                        updateMsg.Id = id;

                        updateMsg.ProductId = productId;

                        tmpNode = updateNode["title"];
                        if (tmpNode != null)
                            updateMsg.Title = tmpNode.InnerText;

                        tmpNode = updateNode["description"];
                        if (tmpNode != null)
                            updateMsg.Description = tmpNode.InnerText;


                        tmpNode = updateNode["download_url"];
                        if (tmpNode != null)
                            updateMsg.DownloadURL = tmpNode.InnerText;

                        tmpNode = updateNode["download_url_online"];
                        if (tmpNode != null)
                            updateMsg.DownloadURLOnline = tmpNode.InnerText;


                        tmpNode = updateNode["download_file_name"];
                        if (tmpNode != null)
                            updateMsg.DownloadFileName = tmpNode.InnerText;

                        tmpNode = updateNode["download_file_name_online"];
                        if (tmpNode != null)
                            updateMsg.DownloadFileNameOnline = tmpNode.InnerText;


                        // An empty size is skipped. Any other text must be an XML number, such as
                        // "1048576" or "12.5", or XmlConvert throws and the whole parse returns
                        // false.
                        tmpNode = updateNode["download_size"];
                        if (tmpNode != null)
                            if (tmpNode.InnerText != "")
                                updateMsg.DownloadSize = XmlConvert.ToDouble(tmpNode.InnerText);

                        tmpNode = updateNode["download_cheksum"];
                        if (tmpNode != null)
                            updateMsg.DownloadCheksum = tmpNode.InnerText;

                        tmpNode = updateNode["download_cheksum_online"];
                        if (tmpNode != null)
                            updateMsg.DownloadCheksumOnline = tmpNode.InnerText;

                        // XmlDateTimeSerializationMode.Local converts the parsed time to the
                        // machine's local time. Text that is not an XML date throws and fails the
                        // parse.
                        tmpNode = updateNode["publish_date"];
                        if (tmpNode != null)
                            if (tmpNode.InnerText != "")
                                updateMsg.PublishedDate = XmlConvert.ToDateTime(tmpNode.InnerText, XmlDateTimeSerializationMode.Local);

                        tmpNode = updateNode["additional_info_url"];
                        if (tmpNode != null)
                            updateMsg.AdditionalInfoURL = tmpNode.InnerText;

                        // Only the exact text "1" gives true; "true", " 1" or "0" give false.
                        tmpNode = updateNode["allow_to_download_update"];
                        if (tmpNode != null)
                            updateMsg.AllowToDownloadUpdate = (tmpNode.InnerText == "1");

                        tmpNode = updateNode["license_renew_url"];
                        if (tmpNode != null)
                            updateMsg.LicenseRenewURL = tmpNode.InnerText;

                        tmpNode = updateNode["update_mode_is_supported"];
                        if (tmpNode != null)
                            updateMsg.UpdateModeIsSupported = (tmpNode.InnerText == "1");

                        tmpNode = updateNode["install_full_image_command_line"];
                        if (tmpNode != null)
                            updateMsg.CommandLineInstallFullImage = tmpNode.InnerText;

                        tmpNode = updateNode["upgrade_get_download_list_command_line"];
                        if (tmpNode != null)
                            updateMsg.CommandLineUpgradeGetDownloadList = tmpNode.InnerText;

                        tmpNode = updateNode["upgrade_full_image_command_line"];
                        if (tmpNode != null)
                            updateMsg.CommandLineUpgradeFullImage = tmpNode.InnerText;

                        //related updates
                        XmlNode relatedUpdatesNode = updateNode["related_updates"];
                        // Each id child of related_updates adds its text, empty ones included, in
                        // document order.
                        if (relatedUpdatesNode != null)
                        {
                            XmlNodeList relatedUpdatesList = relatedUpdatesNode.SelectNodes("id");
                            if (relatedUpdatesList != null)
                            {
                                foreach (XmlNode id_node in relatedUpdatesList)
                                {
                                    updateMsg.RelatedUpdatesList.Add(id_node.InnerText);
                                }
                            }
                        }

                        updateMsg.InitShowNotificationField();

                        _listUpdateMsg.Add(updateMsg);

                        Log.LogMessage(String.Format(" Add Update: {0}, '{1}', '{2}', '{3}' ", updateMsg.Id, updateMsg.Title, updateMsg.DownloadFileName, updateMsg.AllowToDownloadUpdate));
                    }
                }


            //news
            XmlNodeList newsList = node.SelectNodes("message");
            // News come from message elements and carry only id, title, description and publish
            // date.
            if (newsList != null)
            {
                foreach (XmlNode newsNode in newsList)
                {
                    XmlNode tmpNode;
                    tmpNode = newsNode["id"];
                    string id = (tmpNode != null) ? tmpNode.InnerText : "";
                    if (id != "")
                    {
                        NewsMsg newsMsg = new NewsMsg();

                        newsMsg.DataProviderName = dataProviderName;

                        newsMsg.Id = id;

                        newsMsg.ProductId = productId;

                        tmpNode = newsNode["title"];
                        if (tmpNode != null)
                            newsMsg.Title = tmpNode.InnerText;

                        tmpNode = newsNode["description"];
                        if (tmpNode != null)
                            newsMsg.Description = tmpNode.InnerText;


                        // Same date rule as for updates: empty text is skipped, and other text
                        // must be an XML date.
                        tmpNode = newsNode["publish_date"];
                        if (tmpNode != null)
                            if (tmpNode.InnerText != "")
                                newsMsg.PublishedDate = XmlConvert.ToDateTime(tmpNode.InnerText, XmlDateTimeSerializationMode.Local);


                        newsMsg.InitCalculatedFields();

                        _listNewsMsg.Add(newsMsg);

                        Log.LogMessage(String.Format(" Add News: {0}, '{1}' ", newsMsg.Id, newsMsg.Title));
                    }
                }
            }

            //licences
            XmlNodeList licenseList = node.SelectNodes("license");
            if (licenseList != null)
            {
                foreach (XmlNode licenseNode in licenseList)
                {
                    XmlNode tmpNode;
                    tmpNode = licenseNode["id"];
                    string id = (tmpNode != null) ? tmpNode.InnerText : "";
                    if (id != "")
                    {
                        LicenseMsg licenseMsg = new LicenseMsg();

                        licenseMsg.DataProviderName = dataProviderName;

                        licenseMsg.Id = id;

                        licenseMsg.ProductId = productId;

                        tmpNode = licenseNode["title"];
                        if (tmpNode != null)
                            licenseMsg.Title = tmpNode.InnerText;

                        tmpNode = licenseNode["description"];
                        if (tmpNode != null)
                            licenseMsg.Description = tmpNode.InnerText;


                        // Licence type and expiration status arrive as integers and are cast to
                        // the LicenseMsg enums, so the numbers in the XML must match the enum
                        // values. Non-numeric text such as "Trial" makes Convert.ToInt32 throw and
                        // fails the parse.
                        tmpNode = licenseNode["license_type"];
                        if (tmpNode != null)
                            if (tmpNode.InnerText != "")
                                licenseMsg.LicenseType = (LicenseMsg.ELicenseType)Convert.ToInt32(tmpNode.InnerText);

                        tmpNode = licenseNode["license_expiration_status"];
                        if (tmpNode != null)
                            if (tmpNode.InnerText != "")
                                licenseMsg.LicenseExpirationStatus = (LicenseMsg.ELicenseExpirationStatus)Convert.ToInt32(tmpNode.InnerText);

                        // The end date follows the same date rule, and when it is absent the field
                        // keeps the value LicenseMsg gave it.
                        tmpNode = licenseNode["license_expiration_end_date"];
                        if (tmpNode != null)
                            if (tmpNode.InnerText != "")
                                licenseMsg.LicenseExpirationEndDate = XmlConvert.ToDateTime(tmpNode.InnerText, XmlDateTimeSerializationMode.Local);

                        tmpNode = licenseNode["additional_information_url"];
                        if (tmpNode != null)
                            licenseMsg.AdditionalInfoURL = tmpNode.InnerText;

                        tmpNode = licenseNode["license_renew_url"];
                        if (tmpNode != null)
                            licenseMsg.LicenseRenewURL = tmpNode.InnerText;

                        // Activation counts as supported only for the exact text "1".
                        tmpNode = licenseNode["activation_is_supported"];
                        if (tmpNode != null)
                            licenseMsg.ActivationIsSupported = (tmpNode.InnerText == "1");

                        // Serial numbers are read from the serial_number children of
                        // serial_numbers, empty ones included, in document order.
                        XmlNode serialNumbersNode = licenseNode["serial_numbers"];
                        if (serialNumbersNode != null)
                        {
                            XmlNodeList serialNumbersList = serialNumbersNode.SelectNodes("serial_number");
                            if (serialNumbersList != null)
                            {
                                foreach (XmlNode snNode in serialNumbersList)
                                {
                                    licenseMsg.SerialNumberList.Add(snNode.InnerText);
                                }
                            }
                        }

                        licenseMsg.InitShowNotificationField();

                        _listLicenseMsg.Add(licenseMsg);

                        Log.LogMessage(String.Format(" Add License: '{0}', '{1}', '{2}', '{3}' ", licenseMsg.Title, licenseMsg.LicenseType, licenseMsg.LicenseExpirationStatus, licenseMsg.LicenseExpirationEndDate));
                    }
                }
            }

            return (isParsed);
        }
    }
}
