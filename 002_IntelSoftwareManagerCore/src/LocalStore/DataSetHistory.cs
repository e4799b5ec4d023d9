/*
 * Typed DataSet holding one History table of title, status and date rows. The constructor builds
 * the table and adds it to the set. The table's overrides make NewRow produce HistoryRow objects,
 * which AddHistoryRow fills by position and HistoryRow reads back through typed casts.
 */
using System;
using System.Data;

namespace Intel.SoftwareManager.Core.LocalStore
{
    /// <summary>
    /// Typed data set of the history file: one row per downloaded or installed update.
    /// </summary>
    public class DataSetHistory : DataSet
    {
        private HistoryDataTable _history;

        public DataSetHistory()
        {
            DataSetName = "DataSetHistory";
            _history = new HistoryDataTable();
            // Without this Add the table would not belong to the set, and DataSet operations such
            // as ReadXml and WriteXml would not cover it.
            Tables.Add(_history);
        }

        public HistoryDataTable History
        {
            get { return _history; }
        }

        public class HistoryDataTable : TypedTableBase<HistoryRow>
        {
            public HistoryDataTable()
            {
                TableName = "History";
                Columns.Add("title", typeof(string));
                Columns.Add("status", typeof(string));
                Columns.Add("date", typeof(DateTime));
            }

            public HistoryRow AddHistoryRow(string title, string status, DateTime date)
            {
                // NewRow goes through NewRowFromBuilder below, so this cast holds.
                HistoryRow row = (HistoryRow)NewRow();
                // Values are matched by position: title, status, date. A value of the wrong type
                // for its column throws on assignment.
                row.ItemArray = new object[] { title, status, date };
                Rows.Add(row);
                return row;
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new HistoryRow(builder);
            }

            /// <summary>
            /// Together with NewRowFromBuilder this makes the table create HistoryRow instances.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(HistoryRow);
            }
        }

        public class HistoryRow : DataRow
        {
            internal HistoryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string title
            {
                // A DBNull cell makes this cast throw InvalidCastException.
                get { return (string)this["title"]; }
                set { this["title"] = value; }
            }

            public string status
            {
                get { return (string)this["status"]; }
                set { this["status"] = value; }
            }

            public DateTime date
            {
                get { return (DateTime)this["date"]; }
                set { this["date"] = value; }
            }
        }
    }
}
