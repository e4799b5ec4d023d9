namespace Intel.SoftwareManager.GUI
{
    partial class TopTabPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopTabPanel));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.topTabItem_downloads = new TopTabItem();
            this.topTabItem_licenses = new TopTabItem();
            this.topTabItem_news = new TopTabItem();
            this.topTabItem_history = new TopTabItem();
            this.topTabItem_settings = new TopTabItem();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.topTabItem_downloads, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.topTabItem_licenses, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.topTabItem_news, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.topTabItem_history, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.topTabItem_settings, 4, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(730, 38);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // topTabItem_downloads
            // 
            this.topTabItem_downloads.AutoSize = true;
            this.topTabItem_downloads.BackColor = System.Drawing.Color.Transparent;
            this.topTabItem_downloads.Cursor = System.Windows.Forms.Cursors.Hand;
            this.topTabItem_downloads.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topTabItem_downloads.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("topTabItem_downloads.ImageDisabled")));
            this.topTabItem_downloads.ImageHover = ((System.Drawing.Image)(resources.GetObject("topTabItem_downloads.ImageHover")));
            this.topTabItem_downloads.ImageNormal = ((System.Drawing.Image)(resources.GetObject("topTabItem_downloads.ImageNormal")));
            this.topTabItem_downloads.ImageSelected = ((System.Drawing.Image)(resources.GetObject("topTabItem_downloads.ImageSelected")));
            this.topTabItem_downloads.Location = new System.Drawing.Point(0, 0);
            this.topTabItem_downloads.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.topTabItem_downloads.Name = "topTabItem_downloads";
            this.topTabItem_downloads.Selected = false;
            this.topTabItem_downloads.ShowImage = true;
            this.topTabItem_downloads.Size = new System.Drawing.Size(215, 38);
            this.topTabItem_downloads.TabIndex = 0;
            this.topTabItem_downloads.TabText = "Downloads (0)";
            this.topTabItem_downloads.OnTabClick += new TopTabItem.TabClick(this.topTabItem_downloads_OnTabClick);
            // 
            // topTabItem_licenses
            // 
            this.topTabItem_licenses.AutoSize = true;
            this.topTabItem_licenses.BackColor = System.Drawing.Color.Transparent;
            this.topTabItem_licenses.Cursor = System.Windows.Forms.Cursors.Hand;
            this.topTabItem_licenses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topTabItem_licenses.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("topTabItem_licenses.ImageDisabled")));
            this.topTabItem_licenses.ImageHover = ((System.Drawing.Image)(resources.GetObject("topTabItem_licenses.ImageHover")));
            this.topTabItem_licenses.ImageNormal = ((System.Drawing.Image)(resources.GetObject("topTabItem_licenses.ImageNormal")));
            this.topTabItem_licenses.ImageSelected = ((System.Drawing.Image)(resources.GetObject("topTabItem_licenses.ImageSelected")));
            this.topTabItem_licenses.Location = new System.Drawing.Point(218, 0);
            this.topTabItem_licenses.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.topTabItem_licenses.Name = "topTabItem_licenses";
            this.topTabItem_licenses.Selected = false;
            this.topTabItem_licenses.ShowImage = true;
            this.topTabItem_licenses.Size = new System.Drawing.Size(154, 38);
            this.topTabItem_licenses.TabIndex = 1;
            this.topTabItem_licenses.TabText = "Licenses (0)";
            this.topTabItem_licenses.OnTabClick += new TopTabItem.TabClick(this.topTabItem_downloads_OnTabClick);
            // 
            // topTabItem_news
            // 
            this.topTabItem_news.AutoSize = true;
            this.topTabItem_news.BackColor = System.Drawing.Color.Transparent;
            this.topTabItem_news.Cursor = System.Windows.Forms.Cursors.Hand;
            this.topTabItem_news.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topTabItem_news.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("topTabItem_news.ImageDisabled")));
            this.topTabItem_news.ImageHover = ((System.Drawing.Image)(resources.GetObject("topTabItem_news.ImageHover")));
            this.topTabItem_news.ImageNormal = ((System.Drawing.Image)(resources.GetObject("topTabItem_news.ImageNormal")));
            this.topTabItem_news.ImageSelected = ((System.Drawing.Image)(resources.GetObject("topTabItem_news.ImageSelected")));
            this.topTabItem_news.Location = new System.Drawing.Point(375, 0);
            this.topTabItem_news.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.topTabItem_news.Name = "topTabItem_news";
            this.topTabItem_news.Selected = false;
            this.topTabItem_news.ShowImage = true;
            this.topTabItem_news.Size = new System.Drawing.Size(139, 38);
            this.topTabItem_news.TabIndex = 2;
            this.topTabItem_news.TabText = "News (0)";
            this.topTabItem_news.OnTabClick += new TopTabItem.TabClick(this.topTabItem_downloads_OnTabClick);
            // 
            // topTabItem_history
            // 
            this.topTabItem_history.AutoSize = true;
            this.topTabItem_history.BackColor = System.Drawing.Color.Transparent;
            this.topTabItem_history.Cursor = System.Windows.Forms.Cursors.Hand;
            this.topTabItem_history.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topTabItem_history.ImageDisabled = null;
            this.topTabItem_history.ImageHover = null;
            this.topTabItem_history.ImageNormal = null;
            this.topTabItem_history.ImageSelected = null;
            this.topTabItem_history.Location = new System.Drawing.Point(517, 0);
            this.topTabItem_history.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.topTabItem_history.Name = "topTabItem_history";
            this.topTabItem_history.Selected = false;
            this.topTabItem_history.ShowImage = false;
            this.topTabItem_history.Size = new System.Drawing.Size(102, 38);
            this.topTabItem_history.TabIndex = 3;
            this.topTabItem_history.TabText = "History";
            this.topTabItem_history.OnTabClick += new TopTabItem.TabClick(this.topTabItem_downloads_OnTabClick);
            // 
            // topTabItem_settings
            // 
            this.topTabItem_settings.AutoSize = true;
            this.topTabItem_settings.BackColor = System.Drawing.Color.Transparent;
            this.topTabItem_settings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.topTabItem_settings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topTabItem_settings.ImageDisabled = null;
            this.topTabItem_settings.ImageHover = null;
            this.topTabItem_settings.ImageNormal = null;
            this.topTabItem_settings.ImageSelected = null;
            this.topTabItem_settings.Location = new System.Drawing.Point(622, 0);
            this.topTabItem_settings.Margin = new System.Windows.Forms.Padding(0);
            this.topTabItem_settings.Name = "topTabItem_settings";
            this.topTabItem_settings.Selected = false;
            this.topTabItem_settings.ShowImage = false;
            this.topTabItem_settings.Size = new System.Drawing.Size(108, 38);
            this.topTabItem_settings.TabIndex = 4;
            this.topTabItem_settings.TabText = "Settings";
            this.topTabItem_settings.OnTabClick += new TopTabItem.TabClick(this.topTabItem_downloads_OnTabClick);
            // 
            // TopTabPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TopTabPanel";
            this.Size = new System.Drawing.Size(730, 38);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private TopTabItem topTabItem_downloads;
        private TopTabItem topTabItem_licenses;
        private TopTabItem topTabItem_news;
        private TopTabItem topTabItem_history;
        private TopTabItem topTabItem_settings;
    }
}
