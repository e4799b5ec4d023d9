/*
 * Typed DataSet with four tables, Products, Downloads, ProductNews and Licenses, created in the
 * constructor and exposed through read-only properties. Each table derives from KeyedDataTable,
 * which lays out data_provider, the item id and product_id as the first columns. The subclass then
 * appends its own columns and calls SetKey to make (data_provider, id) the primary key. Lookups go
 * through Rows.Find on that key. Inserts go through AddRow, which assigns values by column
 * position, so every Add*Row parameter order must follow the column order. Typed row classes read
 * and write cells by column name.
 */
using System;
using System.Data;

namespace Intel.SoftwareManager.Core.LocalStore
{
    /// <summary>
    /// Typed data set of the local store file: the state of products, downloads, news and
    /// licences kept between runs. Each table is keyed by data provider and item id.
    /// </summary>
    public class DataSetLocalStore : DataSet
    {
        private ProductsDataTable _products;
        private DownloadsDataTable _downloads;
        private ProductNewsDataTable _productNews;
        private LicensesDataTable _licenses;

        public DataSetLocalStore()
        {
            DataSetName = "DataSetLocalStore";
            _products = new ProductsDataTable();
            _downloads = new DownloadsDataTable();
            _productNews = new ProductNewsDataTable();
            _licenses = new LicensesDataTable();
            // No relations link the tables; product_id in Downloads, ProductNews and Licenses is a
            // plain column.
            Tables.AddRange(new DataTable[] { _products, _downloads, _productNews, _licenses });
        }

        public ProductsDataTable Products
        {
            get { return _products; }
        }

        public DownloadsDataTable Downloads
        {
            get { return _downloads; }
        }

        public ProductNewsDataTable ProductNews
        {
            get { return _productNews; }
        }

        public LicensesDataTable Licenses
        {
            get { return _licenses; }
        }

        #region tables

        /// <summary>
        /// A table whose first two columns, data_provider and an item id, are its key.
        /// </summary>
        public abstract class KeyedDataTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// Column 0 is data_provider and column 1 the id; product_id follows as column 2 unless
            /// it is the id itself. Products gets data_provider, product_id, product_name,
            /// product_version; Downloads gets data_provider, update_id, product_id, update_title
            /// and onward.
            /// </summary>
            protected KeyedDataTable(string tableName, string idColumn)
            {
                TableName = tableName;
                Columns.Add("data_provider", typeof(string));
                Columns.Add(idColumn, typeof(string));
                if (idColumn != "product_id")
                    Columns.Add("product_id", typeof(string));
            }

            protected void SetKey()
            {
                // Subclasses call this after adding their columns. Rows.Find needs this key, and
                // adding a row whose (data_provider, id) pair is already present throws
                // ConstraintException.
                PrimaryKey = new DataColumn[] { Columns[0], Columns[1] };
            }

            public int Count
            {
                get { return Rows.Count; }
            }

            /// <summary>
            /// The index is the position in Rows, not the key.
            /// </summary>
            public TRow this[int index]
            {
                get { return (TRow)Rows[index]; }
            }

            protected TRow Find(string dataProvider, string id)
            {
                // Returns null when no row has this pair.
                return (TRow)Rows.Find(new object[] { dataProvider, id });
            }

            /// <summary>
            /// Values are matched to columns by position. A shorter array leaves the remaining
            /// columns at what NewRow gave them: their DefaultValue, or DBNull where none is set.
            /// </summary>
            protected TRow AddRow(params object[] values)
            {
                TRow row = (TRow)NewRow();
                row.ItemArray = values;
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Together with NewRowFromBuilder in each subclass this makes the table create TRow
            /// instances, so the casts to TRow hold.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TRow);
            }
        }

        public class ProductsDataTable : KeyedDataTable<ProductsRow>
        {
            public ProductsDataTable() : base("Products", "product_id")
            {
                Columns.Add("product_name", typeof(string));
                Columns.Add("product_version", typeof(string));
                SetKey();
            }

            public ProductsRow FindBydata_providerproduct_id(string data_provider, string product_id)
            {
                return Find(data_provider, product_id);
            }

            public ProductsRow AddProductsRow(string data_provider, string product_id, string product_name, string product_version)
            {
                // Four values for four columns, in key-first order.
                return AddRow(data_provider, product_id, product_name, product_version);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ProductsRow(builder);
            }
        }

        public class DownloadsDataTable : KeyedDataTable<DownloadsRow>
        {
            public DownloadsDataTable() : base("Downloads", "update_id")
            {
                Columns.Add("update_title", typeof(string));
                Columns.Add("download_and_install_mode", typeof(int));
                Columns.Add("update_mode", typeof(int));
                Columns.Add("update_upgrade_type", typeof(int));
                Columns.Add("downloading_progress", typeof(double));
                Columns.Add("download_local_file", typeof(string));
                Columns.Add("show_notification", typeof(bool));
                // is_new and is_read are the last two of twelve columns, so the positional AddRow
                // never reaches them.
                Columns.Add("is_new", typeof(bool)).DefaultValue = true;
                Columns.Add("is_read", typeof(bool)).DefaultValue = false;
                SetKey();
            }

            public DownloadsRow FindBydata_providerupdate_id(string data_provider, string update_id)
            {
                return Find(data_provider, update_id);
            }

            public DownloadsRow AddDownloadsRow(string data_provider, string update_id, string product_id, string update_title, int download_and_install_mode,
                int update_mode, int update_upgrade_type, double downloading_progress, string download_local_file, bool show_notification)
            {
                // Ten values for twelve columns: a new row keeps is_new true and is_read false
                // from the column defaults.
                return AddRow(data_provider, update_id, product_id, update_title, download_and_install_mode, update_mode, update_upgrade_type,
                    downloading_progress, download_local_file, show_notification);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DownloadsRow(builder);
            }
        }

        public class ProductNewsDataTable : KeyedDataTable<ProductNewsRow>
        {
            public ProductNewsDataTable() : base("ProductNews", "news_id")
            {
                Columns.Add("news_title", typeof(string));
                // These flags have no DefaultValue, so a row made by NewRow alone holds DBNull in
                // them until assigned.
                Columns.Add("is_read", typeof(bool));
                Columns.Add("is_removed", typeof(bool));
                SetKey();
            }

            public ProductNewsRow FindBydata_providernews_id(string data_provider, string news_id)
            {
                return Find(data_provider, news_id);
            }

            public ProductNewsRow AddProductNewsRow(string data_provider, string news_id, string product_id, string news_title, bool is_read, bool is_removed)
            {
                // Six values for six columns, so both flags must be passed.
                return AddRow(data_provider, news_id, product_id, news_title, is_read, is_removed);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ProductNewsRow(builder);
            }
        }

        public class LicensesDataTable : KeyedDataTable<LicensesRow>
        {
            public LicensesDataTable() : base("Licenses", "license_id")
            {
                Columns.Add("license_title", typeof(string));
                Columns.Add("license_type", typeof(int));
                Columns.Add("license_expiration_status", typeof(int));
                Columns.Add("is_read", typeof(bool)).DefaultValue = false;
                Columns.Add("is_new", typeof(bool)).DefaultValue = true;
                // A row whose show_date is never assigned reads DateTime.MinValue.
                Columns.Add("show_date", typeof(DateTime)).DefaultValue = DateTime.MinValue;
                SetKey();
            }

            public LicensesRow FindBydata_providerlicense_id(string data_provider, string license_id)
            {
                return Find(data_provider, license_id);
            }

            public LicensesRow AddLicensesRow(string data_provider, string license_id, string product_id, string license_title, int license_type, int license_expiration_status)
            {
                // Six values for nine columns: is_read false, is_new true and show_date
                // DateTime.MinValue come from the column defaults.
                return AddRow(data_provider, license_id, product_id, license_title, license_type, license_expiration_status);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LicensesRow(builder);
            }
        }

        #endregion

        #region rows

        /// <summary>
        /// Typed accessors read cells by column name; data_provider and the key column, unless it
        /// is product_id, have no accessor.
        /// </summary>
        public class ProductsRow : DataRow
        {
            internal ProductsRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Each getter casts the cell, so a DBNull cell throws InvalidCastException.
            /// </summary>
            public string product_id { get { return (string)this["product_id"]; } set { this["product_id"] = value; } }
            public string product_name { get { return (string)this["product_name"]; } set { this["product_name"] = value; } }
            public string product_version { get { return (string)this["product_version"]; } set { this["product_version"] = value; } }
        }

        /// <summary>
        /// Of these getters, is_new and is_read always have a value on rows made by NewRow because
        /// their columns have defaults.
        /// </summary>
        public class DownloadsRow : DataRow
        {
            internal DownloadsRow(DataRowBuilder builder) : base(builder) { }

            public string product_id { get { return (string)this["product_id"]; } set { this["product_id"] = value; } }
            public string update_title { get { return (string)this["update_title"]; } set { this["update_title"] = value; } }
            public int download_and_install_mode { get { return (int)this["download_and_install_mode"]; } set { this["download_and_install_mode"] = value; } }
            public int update_mode { get { return (int)this["update_mode"]; } set { this["update_mode"] = value; } }
            public int update_upgrade_type { get { return (int)this["update_upgrade_type"]; } set { this["update_upgrade_type"] = value; } }
            public double downloading_progress { get { return (double)this["downloading_progress"]; } set { this["downloading_progress"] = value; } }
            public string download_local_file { get { return (string)this["download_local_file"]; } set { this["download_local_file"] = value; } }
            public bool show_notification { get { return (bool)this["show_notification"]; } set { this["show_notification"] = value; } }
            public bool is_new { get { return (bool)this["is_new"]; } set { this["is_new"] = value; } }
            public bool is_read { get { return (bool)this["is_read"]; } set { this["is_read"] = value; } }
        }

        public class ProductNewsRow : DataRow
        {
            internal ProductNewsRow(DataRowBuilder builder) : base(builder) { }

            public string product_id { get { return (string)this["product_id"]; } set { this["product_id"] = value; } }
            public string news_title { get { return (string)this["news_title"]; } set { this["news_title"] = value; } }
            public bool is_read { get { return (bool)this["is_read"]; } set { this["is_read"] = value; } }
            public bool is_removed { get { return (bool)this["is_removed"]; } set { this["is_removed"] = value; } }
        }

        /// <summary>
        /// is_read, is_new and show_date come from defaulted columns; the other value getters need
        /// a value assigned first.
        /// </summary>
        public class LicensesRow : DataRow
        {
            internal LicensesRow(DataRowBuilder builder) : base(builder) { }

            public string product_id { get { return (string)this["product_id"]; } set { this["product_id"] = value; } }
            public string license_title { get { return (string)this["license_title"]; } set { this["license_title"] = value; } }
            public int license_type { get { return (int)this["license_type"]; } set { this["license_type"] = value; } }
            public int license_expiration_status { get { return (int)this["license_expiration_status"]; } set { this["license_expiration_status"] = value; } }
            public bool is_read { get { return (bool)this["is_read"]; } set { this["is_read"] = value; } }
            public bool is_new { get { return (bool)this["is_new"]; } set { this["is_new"] = value; } }
            public DateTime show_date { get { return (DateTime)this["show_date"]; } set { this["show_date"] = value; } }
        }

        #endregion
    }
}
