/*
 * Shows a scrolling, single-column table of DownloadsListItem rows, one per Download, and keeps
 * row controls for reuse instead of removing them. _rowCount counts the rows in use. AddNewsItem
 * creates a new row only when every existing row is in use; otherwise it rebinds the control at
 * row _rowCount. Clear only unbinds the downloads and resets the count. Row heights are absolute
 * and are recomputed from each item's VisibleControl and PreferredSize after a selection change, a
 * resize or MyResumeLayout. Read-status events from the items are relayed through this control's
 * own OnReadStatusChanged.
 */
namespace Intel.SoftwareManager.GUI
{
    using System;
    using System.Windows.Forms;

    using Intel.SoftwareManager.Core.Data;
    using Intel.SoftwareManager.Logging;
    using Intel.SoftwareManager.GUI.Controls;

    /// <summary>
    /// Downloads list.
    /// </summary>
    public partial class DownloadsList : UserControl
    {
        /// <summary>
        /// Number of rows that hold a current download; rows at or beyond this index are leftover
        /// controls kept for reuse. It returns to 0 on Clear while the table's RowCount stays
        /// unchanged.
        /// </summary>
        private int _rowCount;

        /// <summary>
        /// Read status changed.
        /// </summary>
        public delegate void ReadStatusChanged( object sender );
        /// <summary>
        /// Read status changed event.
        /// </summary>
        public event ReadStatusChanged OnReadStatusChanged;
        /// <summary>
        /// Invokes read status changed event.
        /// </summary>
        public void InvokeOnReadStatusChanged( )
        {
            ReadStatusChanged handler = OnReadStatusChanged;
            if ( handler != null )
                handler( this );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DownloadsList( )
        {
            InitializeComponent( );

            // The designer leaves two row styles and a RowCount of 1; clearing them keeps each row
            // index equal to its index in RowStyles, which the RowStyles[row] lookups below rely
            // on.
            this.tableLayoutPanel_list.RowStyles.Clear( );
            this.tableLayoutPanel_list.RowCount = 0;
            this._rowCount = this.tableLayoutPanel_list.RowCount;
        }

        /// <summary>
        /// Returns the number of items in the list.
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfItems( )
        {
            // Counts the rows in use, not the controls; right after Clear this is 0 even though
            // the item controls remain.
            return this._rowCount;
        }

        /// <summary>
        /// The clicked item's row is resized, and every other selected item is deselected and its
        /// row resized; hidden items get height 0. The casts require every control in the table to
        /// be a DownloadsListItem.
        /// </summary>
        private void item_OnSelectedByMouse( object sender )
        {
            MySuspendLayout( );

            for ( int i = 0; i < this.tableLayoutPanel_list.Controls.Count; i++ )
            {
                if ( this.tableLayoutPanel_list.Controls[i] == ( Control )sender )
                {
                    int row = this.tableLayoutPanel_list.GetRow( this.tableLayoutPanel_list.Controls[i] );
                    if ( ( ( DownloadsListItem )this.tableLayoutPanel_list.Controls[i] ).VisibleControl )
                    {
                        this.tableLayoutPanel_list.RowStyles[row].Height = this.tableLayoutPanel_list.Controls[i].PreferredSize.Height;
                        this.tableLayoutPanel_list.RowStyles[row].Height = this.tableLayoutPanel_list.Controls[i].PreferredSize.Height;
                    }
                    else
                        this.tableLayoutPanel_list.RowStyles[row].Height = 0;
                }
                else if ( ( ( DownloadsListItem )this.tableLayoutPanel_list.Controls[i] ).Selected )
                {
                    ( ( DownloadsListItem )this.tableLayoutPanel_list.Controls[i] ).Selected = false;
                    int row = this.tableLayoutPanel_list.GetRow( this.tableLayoutPanel_list.Controls[i] );
                    if ( ( ( DownloadsListItem )this.tableLayoutPanel_list.Controls[i] ).VisibleControl )
                    {
                        this.tableLayoutPanel_list.RowStyles[row].Height = this.tableLayoutPanel_list.Controls[i].PreferredSize.Height;
                        this.tableLayoutPanel_list.RowStyles[row].Height = this.tableLayoutPanel_list.Controls[i].PreferredSize.Height;
                    }
                    else
                        this.tableLayoutPanel_list.RowStyles[row].Height = 0;
                }
            }

            // Layout is resumed before scrolling so that the new row heights are in place when the
            // clicked item is scrolled into view.
            MyResumeLayout( );
            this.panel1.ScrollControlIntoView( ( Control )sender );
        }

        private void item_OnReadStatusChanged( object sender )
        {
            InvokeOnReadStatusChanged( );
        }

        /// <summary>
        /// Adds the news item.
        /// </summary>
        /// <param name="download"></param>
        public void AddNewsItem( Download download )
        {
            // Reuses an existing row while one is free. Example: a list of 3 that is cleared and
            // refilled has RowCount 3, so the calls with _rowCount 0, 1 and 2 rebind existing
            // rows, and the fourth call adds a row.
            if ( this.tableLayoutPanel_list.RowCount <= this._rowCount )
            {
                DownloadsListItem downloadsListItem = new DownloadsListItem( );
                downloadsListItem.Dock = DockStyle.Fill;
                downloadsListItem.AutoSize = true;
                downloadsListItem.Download = download;
                downloadsListItem.OnSelectedByMouse += new ListItemBase.SelectedByMouse( item_OnSelectedByMouse );
                downloadsListItem.OnReadStatusChanged += new ListItemBase.ReadStatusChanged( item_OnReadStatusChanged );
                // Half the visible panel height, the same value Panel1ClientSizeChanged applies
                // when the panel is resized.
                downloadsListItem.SetDescriptionPanelHeight( this.panel1.ClientSize.Height / 2 );
                try
                {
                    // A failure here is only logged; RowCount is then taken from RowStyles.Count,
                    // so the new control goes into the last existing row.
                    this.tableLayoutPanel_list.RowStyles.Add( new RowStyle( SizeType.Absolute, downloadsListItem.PreferredSize.Height ) );
                }
                catch ( Exception ex )
                {
                    Log.LogError( "Exception: " + ex.Message );
                }
                this.tableLayoutPanel_list.RowCount = this.tableLayoutPanel_list.RowStyles.Count;
                this.tableLayoutPanel_list.Controls.Add( downloadsListItem, 0, this.tableLayoutPanel_list.RowCount - 1 );
            }
            else
            {
                // The item handlers are not attached again here, because they were attached when
                // this control was created.
                Control control = this.tableLayoutPanel_list.GetControlFromPosition( 0, this._rowCount );
                if ( null != control )
                {
                    DownloadsListItem downloadsListItem = ( DownloadsListItem )control;
                    downloadsListItem.Dock = DockStyle.Fill;
                    downloadsListItem.AutoSize = true;
                    downloadsListItem.Download = download;
                }
                else
                {
                    Log.LogError( "AddNewsItem: control = null" );
                }
            }
            // Incremented in both branches, including when no control was found at that position.
            this._rowCount++;
        }

        /// <summary>
        /// Clears the list.
        /// </summary>
        public void Clear( )
        {
            // No controls are removed; unbinding their downloads lets AddNewsItem rebind them in
            // order from row 0.
            for ( int i = 0; i < this.tableLayoutPanel_list.Controls.Count; i++ )
            {
                if ( null != this.tableLayoutPanel_list.Controls[i] )
                {
                    ( ( DownloadsListItem )this.tableLayoutPanel_list.Controls[i] ).Download = null;
                }
            }
            this._rowCount = 0;
        }

        /// <summary>
        /// Attached to panel1.Resize in InitializeComponent.
        /// </summary>
        private void Panel1ClientSizeChanged( object sender, EventArgs e )
        {
            for ( int i = 0; i < this.tableLayoutPanel_list.Controls.Count; i++ )
            {
                ( ( DownloadsListItem )this.tableLayoutPanel_list.Controls[i] ).SetDescriptionPanelHeight( this.panel1.ClientSize.Height / 2 );
                int row = this.tableLayoutPanel_list.GetRow( this.tableLayoutPanel_list.Controls[i] );
                this.tableLayoutPanel_list.RowStyles[row].Height = ( ( DownloadsListItem )this.tableLayoutPanel_list.Controls[i] ).VisibleControl ? this.tableLayoutPanel_list.Controls[i].PreferredSize.Height : 0;
            }
        }

        public void MySuspendLayout( )
        {
            this.tableLayoutPanel_list.SuspendLayout( );
        }

        /// <summary>
        /// Meant to follow MySuspendLayout; after the layout pass, each row's absolute height is
        /// reset to its item's preferred height, or 0 if the item is hidden.
        /// </summary>
        public void MyResumeLayout( )
        {
            this.tableLayoutPanel_list.ResumeLayout( false );
            this.tableLayoutPanel_list.PerformLayout( );
            for ( int i = 0; i < this.tableLayoutPanel_list.Controls.Count; i++ )
            {
                int row = this.tableLayoutPanel_list.GetRow( this.tableLayoutPanel_list.Controls[i] );
                this.tableLayoutPanel_list.RowStyles[row].Height = ( ( DownloadsListItem )this.tableLayoutPanel_list.Controls[i] ).VisibleControl ? this.tableLayoutPanel_list.Controls[i].PreferredSize.Height : 0;
            }
        }

        /// <summary>
        /// Finds the list item of the given update.
        /// </summary>
        /// <param name="dataProviderName"></param>
        /// <param name="updateId"></param>
        /// <returns></returns>
        public DownloadsListItem FindDownloadsListItem( string dataProviderName, string updateId )
        {
            // Linear search over all controls, including unbound ones, which are skipped by the
            // null Download check; returns the first match or null.
            for ( int i = 0; i < this.tableLayoutPanel_list.Controls.Count; i++ )
            {
                DownloadsListItem item = ( DownloadsListItem )this.tableLayoutPanel_list.Controls[i];
                if ( null != item.Download
                    && item.Download.UpdateMsg.DataProviderName == dataProviderName
                    && item.Download.UpdateMsg.Id == updateId )
                {
                    return item;
                }
            }
            return null;
        }

    }
}
