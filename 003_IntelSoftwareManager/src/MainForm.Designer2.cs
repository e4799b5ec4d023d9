/*
 * Builds the main window's control tree: a tray icon with a four-item context menu, a three-row
 * layout (header with tab strip and info panel, a body panel stacking every tab view and a loading
 * label, and a bottom panel), and two timers. Each control's events are wired to handlers in the
 * other part of the class.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Intel.SoftwareManager.GUI.Controls;
using Intel.SoftwareManager.GUI;

namespace Intel.SoftwareManager
{
    public partial class MainForm
    {
        /// <summary>
        /// Delegate types used to re-run a handler on the UI thread through Invoke when it is
        /// called from another thread.
        /// </summary>
        private delegate void ActivateFormDelegate();

        private delegate void OverallProgressManagerOnShowOverallProgressDelegate(bool show);

        private delegate void PerformRefreshActionThreadSafeDelegate();

        private delegate void OverallProgressManagerOnSetOverallProgressValueDelegate(double progress);
        
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.contextMenuStrip_notify = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openUpdateManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.topTabPanel1 = new Intel.SoftwareManager.GUI.TopTabPanel();
            this.topTabInfoPanel1 = new Intel.SoftwareManager.GUI.TopTabInfoPanel();
            this.panel_tab_body = new Intel.SoftwareManager.GUI.Controls.PanelEx(this.components);
            this.label_loading = new System.Windows.Forms.Label();
            this.tabDownloads1 = new Intel.SoftwareManager.GUI.TabDownloads();
            this.tabLicenses1 = new Intel.SoftwareManager.GUI.TabLicenses();
            this.tabNews1 = new Intel.SoftwareManager.GUI.TabNews();
            this.tabHistory1 = new Intel.SoftwareManager.GUI.TabHistory();
            this.tabSettings1 = new Intel.SoftwareManager.GUI.TabSettings();
            this.tabRefreshProgress1 = new Intel.SoftwareManager.GUI.TabRefreshProgress();
            this.bottomPanel1 = new Intel.SoftwareManager.GUI.BottomPanel();
            this.timer_refresh_licenses = new System.Windows.Forms.Timer(this.components);
            this.timer_refresh = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip_notify.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.panel_tab_body.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip_notify
            // 
            this.contextMenuStrip_notify.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openUpdateManagerToolStripMenuItem,
            this.toolStripMenuItem3,
            this.settingsToolStripMenuItem,
            this.toolStripMenuItem2,
            this.aboutToolStripMenuItem,
            this.toolStripMenuItem1,
            this.exitToolStripMenuItem});
            this.contextMenuStrip_notify.Name = "contextMenuStrip1";
            this.contextMenuStrip_notify.Size = new System.Drawing.Size(251, 110);
            // 
            // openUpdateManagerToolStripMenuItem
            // 
            this.openUpdateManagerToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.openUpdateManagerToolStripMenuItem.Name = "openUpdateManagerToolStripMenuItem";
            this.openUpdateManagerToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
            this.openUpdateManagerToolStripMenuItem.Text = "Open Intel® Software Manager";
            this.openUpdateManagerToolStripMenuItem.Click += new System.EventHandler(this.OpenUpdateManagerToolStripMenuItemClick);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(247, 6);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
            this.settingsToolStripMenuItem.Text = "Settings";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.SettingsToolStripMenuItemClick);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(247, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItemClick);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(247, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItemClick);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenuStrip_notify;
            this.notifyIcon.Text = "notifyIcon";
            this.notifyIcon.BalloonTipClicked += new System.EventHandler(this.NotifyIconBalloonTipClicked);
            this.notifyIcon.DoubleClick += new System.EventHandler(this.NotifyIconDoubleClick);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel_tab_body, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.bottomPanel1, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(934, 612);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.pictureBox1, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(934, 100);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(734, 0);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(200, 100);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.topTabPanel1, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.topTabInfoPanel1, 0, 1);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(25, 25);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(25, 25, 0, 0);
            this.tableLayoutPanel3.MinimumSize = new System.Drawing.Size(0, 75);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(709, 75);
            this.tableLayoutPanel3.TabIndex = 1;
            // 
            // topTabPanel1
            // 
            this.topTabPanel1.AutoSize = true;
            this.topTabPanel1.BackColor = System.Drawing.Color.Transparent;
            this.topTabPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topTabPanel1.Location = new System.Drawing.Point(0, 0);
            this.topTabPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.topTabPanel1.MinimumSize = new System.Drawing.Size(0, 40);
            this.topTabPanel1.Name = "topTabPanel1";
            this.topTabPanel1.SelectedTab = Intel.SoftwareManager.GUI.TopTabPanel.TabName.None;
            this.topTabPanel1.Size = new System.Drawing.Size(709, 40);
            this.topTabPanel1.TabIndex = 0;
            this.topTabPanel1.OnSelectTab += new Intel.SoftwareManager.GUI.TopTabPanel.SelectTab(this.topTabPanel1_OnSelectTab);
            // 
            // topTabInfoPanel1
            // 
            this.topTabInfoPanel1.AutoSize = true;
            this.topTabInfoPanel1.BackColor = System.Drawing.Color.Transparent;
            this.topTabInfoPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topTabInfoPanel1.Location = new System.Drawing.Point(0, 40);
            this.topTabInfoPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.topTabInfoPanel1.Name = "topTabInfoPanel1";
            this.topTabInfoPanel1.PanelViewMode = Intel.SoftwareManager.GUI.TopTabInfoPanel.EViewMode.None;
            this.topTabInfoPanel1.Size = new System.Drawing.Size(709, 35);
            this.topTabInfoPanel1.TabIndex = 1;
            // 
            // panel_tab_body
            // 
            this.panel_tab_body.Controls.Add(this.label_loading);
            this.panel_tab_body.Controls.Add(this.tabDownloads1);
            this.panel_tab_body.Controls.Add(this.tabLicenses1);
            this.panel_tab_body.Controls.Add(this.tabNews1);
            this.panel_tab_body.Controls.Add(this.tabHistory1);
            this.panel_tab_body.Controls.Add(this.tabSettings1);
            this.panel_tab_body.Controls.Add(this.tabRefreshProgress1);
            this.panel_tab_body.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_tab_body.Location = new System.Drawing.Point(25, 100);
            this.panel_tab_body.Margin = new System.Windows.Forms.Padding(25, 0, 25, 0);
            this.panel_tab_body.Name = "panel_tab_body";
            this.panel_tab_body.Size = new System.Drawing.Size(884, 482);
            this.panel_tab_body.TabIndex = 1;
            // 
            // label_loading
            // 
            this.label_loading.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_loading.Location = new System.Drawing.Point(0, 0);
            this.label_loading.Margin = new System.Windows.Forms.Padding(0);
            this.label_loading.Name = "label_loading";
            this.label_loading.Size = new System.Drawing.Size(884, 482);
            this.label_loading.TabIndex = 5;
            this.label_loading.Text = "Loading...";
            this.label_loading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tabDownloads1
            // 
            this.tabDownloads1.BackColor = System.Drawing.Color.Transparent;
            this.tabDownloads1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabDownloads1.Location = new System.Drawing.Point(0, 0);
            this.tabDownloads1.Name = "tabDownloads1";
            this.tabDownloads1.Size = new System.Drawing.Size(884, 482);
            this.tabDownloads1.TabIndex = 0;
            this.tabDownloads1.OnChangeMessageCount += new Intel.SoftwareManager.GUI.TabBase.ChangeMessageCount(this.TabOnChangeMessageCount);
            // 
            // tabLicenses1
            // 
            this.tabLicenses1.BackColor = System.Drawing.Color.Transparent;
            this.tabLicenses1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabLicenses1.Location = new System.Drawing.Point(0, 0);
            this.tabLicenses1.Name = "tabLicenses1";
            this.tabLicenses1.Size = new System.Drawing.Size(884, 482);
            this.tabLicenses1.TabIndex = 1;
            this.tabLicenses1.OnPerformRefreshData += new Intel.SoftwareManager.GUI.TabLicenses.PerformRefreshData(this.TabLicensesOnPerformRefreshData);
            this.tabLicenses1.OnChangeMessageCount += new Intel.SoftwareManager.GUI.TabBase.ChangeMessageCount(this.TabOnChangeMessageCount);
            // 
            // tabNews1
            // 
            this.tabNews1.BackColor = System.Drawing.Color.Transparent;
            this.tabNews1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabNews1.Location = new System.Drawing.Point(0, 0);
            this.tabNews1.Name = "tabNews1";
            this.tabNews1.Size = new System.Drawing.Size(884, 482);
            this.tabNews1.TabIndex = 2;
            this.tabNews1.OnChangeMessageCount += new Intel.SoftwareManager.GUI.TabBase.ChangeMessageCount(this.TabOnChangeMessageCount);
            // 
            // tabHistory1
            // 
            this.tabHistory1.BackColor = System.Drawing.Color.Transparent;
            this.tabHistory1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabHistory1.Location = new System.Drawing.Point(0, 0);
            this.tabHistory1.Name = "tabHistory1";
            this.tabHistory1.Size = new System.Drawing.Size(884, 482);
            this.tabHistory1.TabIndex = 3;
            this.tabHistory1.OnChangeMessageCount += new Intel.SoftwareManager.GUI.TabBase.ChangeMessageCount(this.TabOnChangeMessageCount);
            // 
            // tabSettings1
            // 
            this.tabSettings1.BackColor = System.Drawing.Color.Transparent;
            this.tabSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabSettings1.Location = new System.Drawing.Point(0, 0);
            this.tabSettings1.Name = "tabSettings1";
            this.tabSettings1.Size = new System.Drawing.Size(884, 482);
            this.tabSettings1.TabIndex = 4;
            this.tabSettings1.OnSettingsChanged += new Intel.SoftwareManager.GUI.TabSettings.SettingsChanged(this.TabSettingsOnSettingsChanged);
            this.tabSettings1.OnChangeMessageCount += new Intel.SoftwareManager.GUI.TabBase.ChangeMessageCount(this.TabOnChangeMessageCount);
            // 
            // tabRefreshProgress1
            // 
            this.tabRefreshProgress1.BackColor = System.Drawing.Color.Transparent;
            this.tabRefreshProgress1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabRefreshProgress1.Location = new System.Drawing.Point(0, 0);
            this.tabRefreshProgress1.Name = "tabRefreshProgress1";
            this.tabRefreshProgress1.Size = new System.Drawing.Size(884, 482);
            this.tabRefreshProgress1.TabIndex = 6;
            // 
            // bottomPanel1
            // 
            this.bottomPanel1.BackColor = System.Drawing.Color.Transparent;
            this.bottomPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bottomPanel1.Location = new System.Drawing.Point(25, 587);
            this.bottomPanel1.Margin = new System.Windows.Forms.Padding(25, 5, 25, 5);
            this.bottomPanel1.Name = "bottomPanel1";
            this.bottomPanel1.Size = new System.Drawing.Size(884, 20);
            this.bottomPanel1.TabIndex = 2;
            this.bottomPanel1.OnRefreshButtonPressed += new Intel.SoftwareManager.GUI.BottomPanel.RefreshButtonPressed(this.bottomPanel1_OnRefreshButtonPressed);
            // 
            // timer_refresh_licenses
            // 
            this.timer_refresh_licenses.Tick += new System.EventHandler(this.TimerRefreshLicensesTick);
            // 
            // timer_refresh
            // 
            this.timer_refresh.Tick += new System.EventHandler(this.TimerRefreshTick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::Intel.SoftwareManager.Properties.Resources.background_rays_1800x1200;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(934, 612);
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(950, 250);
            this.Name = "MainForm";
            this.Text = "Intel® Software Manager";
            this.Activated += new System.EventHandler(this.MainFormActivated);
            this.Deactivate += new System.EventHandler(this.MainFormDeactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainFormFormClosing);
            this.Load += new System.EventHandler(this.MainFormLoad);
            this.contextMenuStrip_notify.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.panel_tab_body.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private ContextMenuStrip contextMenuStrip_notify;
        private ToolStripMenuItem openUpdateManagerToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem exitToolStripMenuItem;
        public NotifyIcon notifyIcon;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private PictureBox pictureBox1;
        private TableLayoutPanel tableLayoutPanel3;
        private TopTabPanel topTabPanel1;
        private PanelEx panel_tab_body;
        private TabDownloads tabDownloads1;
        private BottomPanel bottomPanel1;
        private TabLicenses tabLicenses1;
        private TopTabInfoPanel topTabInfoPanel1;
        private TabNews tabNews1;
        private TabHistory tabHistory1;
        private TabSettings tabSettings1;
        private Label label_loading;
        private TabRefreshProgress tabRefreshProgress1;
        /// <summary>
        /// Only the tick handlers are set here; both intervals are assigned at run time by
        /// MainFormLoad and ConfigureRefreshTimer.
        /// </summary>
        private Timer timer_refresh_licenses;
        private Timer timer_refresh;
    }
}
