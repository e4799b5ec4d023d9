/*
 * Shows license messages as a scrollable single-column list, with one LicensesListItem per row of
 * tableLayoutPanel_list, and forwards each item's refresh and read-status events through this
 * control's own events. Rows are reused rather than removed: Clear blanks every item and resets
 * the counter, and AddNewsItem then refills existing rows from the top, creating a new row only
 * once all allocated rows hold data. Row heights are absolute and are recomputed from each item's
 * preferred size, or set to 0 for an item whose VisibleControl is false. This happens after a
 * selection change, on MyResumeLayout and when the scroll panel is resized.
 */
using System;
using System.Windows.Forms;

using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.GUI
{
	public partial class LicensesList : UserControl
	{
        /// <summary>
        /// Number of rows currently holding a message; after Clear it can be less than
        /// tableLayoutPanel_list.RowCount, because the rows stay allocated.
        /// </summary>
        private int _rowCount;
        public delegate void PerformRefreshData(object sender, bool useLocalCache);
        public event PerformRefreshData OnPerformRefreshData;
        /// <summary>
        /// The delegate is copied to a local before the null test, so a handler removed between the
        /// test and the call cannot leave a null delegate to be invoked.
        /// </summary>
        public void InvokeOnPerformRefreshData(bool useLocalCache)
        {
            PerformRefreshData handler = OnPerformRefreshData;
            if (handler != null)
            {
                handler(this, useLocalCache);
            }
        }

        public delegate void ReadStatusChanged(object sender);
        public event ReadStatusChanged OnReadStatusChanged;
        public void InvokeOnReadStatusChanged()
        {
            ReadStatusChanged handler = OnReadStatusChanged;
            if (handler != null)
            {
                handler(this);
            }
        }

        public LicensesList()
		{
            InitializeComponent();
            // The designer leaves two row styles and a RowCount of 1; clearing them makes the list
            // start empty, so the first AddNewsItem creates row 0.
            tableLayoutPanel_list.RowStyles.Clear();
            tableLayoutPanel_list.RowCount = 0;
            _rowCount = tableLayoutPanel_list.RowCount;
		}
        
        #region Methods Used
        public int GetNumberOfItems()
        {
            return _rowCount;
        }

        /// <summary>
        /// Recomputes the height of the clicked item's row and deselects any other selected item,
        /// recomputing its row as well, so no other item stays marked selected.
        /// </summary>
        private void item_OnSelectedByMouse(object sender)
        {
            MySuspendLayout();

            for (int i = 0; i < tableLayoutPanel_list.Controls.Count; i++)
            {
                if (tableLayoutPanel_list.Controls[i] == sender)
                {
                    int row = tableLayoutPanel_list.GetRow(tableLayoutPanel_list.Controls[i]);

                    // An item whose VisibleControl is false collapses to a zero-height row instead
                    // of being removed.
                    if (((LicensesListItem)tableLayoutPanel_list.Controls[i]).VisibleControl)
                    {
                        (tableLayoutPanel_list).RowStyles[row].Height = tableLayoutPanel_list.Controls[i].PreferredSize.Height;
                        (tableLayoutPanel_list).RowStyles[row].Height = tableLayoutPanel_list.Controls[i].PreferredSize.Height;
                    }
                    else
                        (tableLayoutPanel_list).RowStyles[row].Height = 0;
                }
                else
                    if (((LicensesListItem)tableLayoutPanel_list.Controls[i]).Selected)
                    {
                        ((LicensesListItem)tableLayoutPanel_list.Controls[i]).Selected = false;

                        int row = tableLayoutPanel_list.GetRow(tableLayoutPanel_list.Controls[i]);

                        if (((LicensesListItem)tableLayoutPanel_list.Controls[i]).VisibleControl)
                        {
                            (tableLayoutPanel_list).RowStyles[row].Height = tableLayoutPanel_list.Controls[i].PreferredSize.Height;
                            (tableLayoutPanel_list).RowStyles[row].Height = tableLayoutPanel_list.Controls[i].PreferredSize.Height;
                        }
                        else
                            (tableLayoutPanel_list).RowStyles[row].Height = 0;
                    }
            }
            MyResumeLayout();
            // Runs after MyResumeLayout so the scroll position uses the new row heights.
            panel1.ScrollControlIntoView((Control)sender);
        }
        private void item_OnPerformRefreshData(object sender, bool useCache)
        {
            InvokeOnPerformRefreshData(useCache);
        }

        private void item_OnReadStatusChanged(object sender)
        {
            InvokeOnReadStatusChanged();
        }

        /// <summary>
        /// Fills row _rowCount with the message. For example, after Clear on a list of 3 rows,
        /// calls one to three reuse rows 0 to 2, and the fourth call finds RowCount 3 &lt;= 3 and
        /// appends row 3.
        /// </summary>
        public void AddNewsItem(LicenseMsg licenseMsgItem)
        {
            if (tableLayoutPanel_list.RowCount <= this._rowCount)
            {
                LicensesListItem _item = new LicensesListItem();
                _item.Dock = DockStyle.Fill;
                _item.AutoSize = true;
                _item.LicenseMsg = licenseMsgItem;

                _item.OnSelectedByMouse +=
                    new ListItemBase.SelectedByMouse(item_OnSelectedByMouse);
                _item.OnPerformRefreshData += new LicensesListItem.PerformRefreshData(item_OnPerformRefreshData);
                _item.OnReadStatusChanged += new ListItemBase.ReadStatusChanged(item_OnReadStatusChanged);
                // The description panel gets half the scroll panel's client height; for example,
                // 345 gives 172 with integer division.
                _item.SetDescriptionPanelHeight(panel1.ClientSize.Height / 2);

                try
                {
                    // The row height is taken from the item's preferred size after its message is
                    // set, so the row fits the content.
                    tableLayoutPanel_list.RowStyles.Add(new RowStyle(SizeType.Absolute, _item.PreferredSize.Height));
                }
                catch (Exception e2)
                {
                    Log.LogError("Exception: " + e2.Message);
                }
                // RowCount follows the number of row styles, and the new item goes into the last
                // row.
                tableLayoutPanel_list.RowCount = tableLayoutPanel_list.RowStyles.Count;
                tableLayoutPanel_list.Controls.Add(_item, 0, tableLayoutPanel_list.RowCount - 1);
            }
            else
            {
                // Reuse branch: the item in this row keeps the event handlers it was given when it
                // was created, so only its data and sizing are updated here.
                Control _control = tableLayoutPanel_list.GetControlFromPosition(0, this._rowCount);

                if (_control != null)
                {
                    LicensesListItem _item = (LicensesListItem)_control;
                    _item.Dock = DockStyle.Fill;
                    _item.AutoSize = true;
                    _item.LicenseMsg = licenseMsgItem;
                    _item.SetDescriptionPanelHeight(panel1.ClientSize.Height / 2);
                }
                else
                {
                    Log.LogError("AddNewsItem: control = null");
                }
            }
            _rowCount++;
        }

        /// <summary>
        /// Rows and items are kept; only their messages are nulled, and the counter is reset so
        /// later AddNewsItem calls overwrite rows starting at 0.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < tableLayoutPanel_list.Controls.Count; i++)
            {
                if (tableLayoutPanel_list.Controls[i] != null)
                {
                    ((LicensesListItem)tableLayoutPanel_list.Controls[i]).LicenseMsg = null;
                }
            }
            this._rowCount = 0;
        }

        /// <summary>
        /// On resize, every item gets half the new client height for its description panel, and its
        /// row is resized to match.
        /// </summary>
        private void Panel1ClientSizeChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < tableLayoutPanel_list.Controls.Count; i++)
            {
                ((LicensesListItem)tableLayoutPanel_list.Controls[i]).SetDescriptionPanelHeight(panel1.ClientSize.Height / 2);
                int row = tableLayoutPanel_list.GetRow(tableLayoutPanel_list.Controls[i]);
                tableLayoutPanel_list.RowStyles[row].Height = ((LicensesListItem)tableLayoutPanel_list.Controls[i]).VisibleControl ? tableLayoutPanel_list.Controls[i].PreferredSize.Height : 0;
            }
        }


        public void MySuspendLayout()
        {
            tableLayoutPanel_list.SuspendLayout();
        }


        /// <summary>
        /// Resumes without layout and then forces one layout pass, so the items' preferred sizes
        /// are current before they are copied into the absolute row heights.
        /// </summary>
        public void MyResumeLayout()
        {
            tableLayoutPanel_list.ResumeLayout(false);
            tableLayoutPanel_list.PerformLayout();
            for (int i = 0; i < tableLayoutPanel_list.Controls.Count; i++)
            {
                int row = tableLayoutPanel_list.GetRow(tableLayoutPanel_list.Controls[i]);
                tableLayoutPanel_list.RowStyles[row].Height = ((LicensesListItem)tableLayoutPanel_list.Controls[i]).VisibleControl ? tableLayoutPanel_list.Controls[i].PreferredSize.Height : 0;
            }
        }

        /// <summary>
        /// Only items whose VisibleControl is true re-read their status from their data.
        /// </summary>
        public void UpdateReadStatus()
        {
            for (int i = 0; i < tableLayoutPanel_list.Controls.Count; i++)
            {
                if (((LicensesListItem)tableLayoutPanel_list.Controls[i]).VisibleControl)
                {
                    ((LicensesListItem)tableLayoutPanel_list.Controls[i]).UpdateReadStatusFromData();
                }
            }
        }

        #endregion
	}
}
