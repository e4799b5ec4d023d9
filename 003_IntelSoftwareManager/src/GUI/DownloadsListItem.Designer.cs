namespace Intel.SoftwareManager.GUI {
    partial class DownloadsListItem {
        /// <summary> 
        /// Требуемая переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel_main = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel_header = new System.Windows.Forms.TableLayoutPanel();
            this.label_title_header = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel_header_controls = new System.Windows.Forms.TableLayoutPanel();
            this.label_size_header = new System.Windows.Forms.Label();
            this.button_main_action_header = new Intel.SoftwareManager.GUI.Controls.ButtonEx(this.components);
            this.label_status_header = new System.Windows.Forms.Label();
            this.button_download_resume_header = new Intel.SoftwareManager.GUI.Controls.ButtonImage(this.components);
            this.button_download_pause_header = new Intel.SoftwareManager.GUI.Controls.ButtonImage(this.components);
            this.button_download_stop_header = new Intel.SoftwareManager.GUI.Controls.ButtonImage(this.components);
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panelEx1 = new Intel.SoftwareManager.GUI.Controls.PanelEx(this.components);
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.label_size = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label_datetime = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.linkLabelEx_release_notes = new Intel.SoftwareManager.GUI.Controls.LinkLabelEx(this.components);
            this.panel_cannot_download_info = new System.Windows.Forms.Panel();
            this.linkLabelEx_cannot_download_info = new Intel.SoftwareManager.GUI.Controls.LinkLabelEx(this.components);
            this.tableLayoutPanel_body_actions = new System.Windows.Forms.TableLayoutPanel();
            this.label_speed = new System.Windows.Forms.Label();
            this.label_eta = new System.Windows.Forms.Label();
            this.label_status = new System.Windows.Forms.Label();
            this.button_main_action = new Intel.SoftwareManager.GUI.Controls.ButtonEx(this.components);
            this.button_download_start = new Intel.SoftwareManager.GUI.Controls.ButtonEx(this.components);
            this.label_for_the_late_use = new System.Windows.Forms.Label();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.button_download_resume = new Intel.SoftwareManager.GUI.Controls.ButtonImage(this.components);
            this.button_download_pause = new Intel.SoftwareManager.GUI.Controls.ButtonImage(this.components);
            this.button_download_stop = new Intel.SoftwareManager.GUI.Controls.ButtonImage(this.components);
            this.linkLabelEx_description = new Intel.SoftwareManager.GUI.Controls.LinkLabelEx(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel_main.SuspendLayout();
            this.tableLayoutPanel_header.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tableLayoutPanel_header_controls.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.panel_cannot_download_info.SuspendLayout();
            this.tableLayoutPanel_body_actions.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel_main
            // 
            this.tableLayoutPanel_main.AutoSize = true;
            this.tableLayoutPanel_main.ColumnCount = 2;
            this.tableLayoutPanel_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_main.Controls.Add(this.tableLayoutPanel_header, 1, 0);
            this.tableLayoutPanel_main.Controls.Add(this.panelEx1, 1, 1);
            this.tableLayoutPanel_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_main.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_main.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_main.Name = "tableLayoutPanel_main";
            this.tableLayoutPanel_main.RowCount = 2;
            this.tableLayoutPanel_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_main.Size = new System.Drawing.Size(862, 163);
            this.tableLayoutPanel_main.TabIndex = 2;
            // 
            // tableLayoutPanel_header
            // 
            this.tableLayoutPanel_header.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.tableLayoutPanel_header.ColumnCount = 4;
            this.tableLayoutPanel_header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tableLayoutPanel_header.Controls.Add(this.label_title_header, 1, 0);
            this.tableLayoutPanel_header.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel_header.Controls.Add(this.tableLayoutPanel_header_controls, 2, 0);
            this.tableLayoutPanel_header.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_header.Location = new System.Drawing.Point(20, 0);
            this.tableLayoutPanel_header.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_header.Name = "tableLayoutPanel_header";
            this.tableLayoutPanel_header.RowCount = 1;
            this.tableLayoutPanel_header.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_header.Size = new System.Drawing.Size(842, 24);
            this.tableLayoutPanel_header.TabIndex = 0;
            this.tableLayoutPanel_header.Click += new System.EventHandler(this.TableLayoutPanelHeaderClick);
            this.tableLayoutPanel_header.MouseEnter += new System.EventHandler(this.TableLayoutPanelHeaderMouseEnter);
            this.tableLayoutPanel_header.MouseLeave += new System.EventHandler(this.TableLayoutPanelHeaderMouseLeave);
            // 
            // label_title_header
            // 
            this.label_title_header.AutoSize = true;
            this.label_title_header.BackColor = System.Drawing.Color.Transparent;
            this.label_title_header.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_title_header.Location = new System.Drawing.Point(25, 3);
            this.label_title_header.Margin = new System.Windows.Forms.Padding(3);
            this.label_title_header.Name = "label_title_header";
            this.label_title_header.Size = new System.Drawing.Size(417, 18);
            this.label_title_header.TabIndex = 2;
            this.label_title_header.Text = "Download";
            this.label_title_header.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_title_header.Click += new System.EventHandler(this.TableLayoutPanelHeaderClick);
            this.label_title_header.MouseEnter += new System.EventHandler(this.TableLayoutPanelHeaderMouseEnter);
            this.label_title_header.MouseLeave += new System.EventHandler(this.TableLayoutPanelHeaderMouseLeave);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.pictureBox1.Image = global::Intel.SoftwareManager.Properties.Resources.list_item_closed_16x16;
            this.pictureBox1.Location = new System.Drawing.Point(3, 4);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.TableLayoutPanelHeaderClick);
            this.pictureBox1.MouseEnter += new System.EventHandler(this.TableLayoutPanelHeaderMouseEnter);
            this.pictureBox1.MouseLeave += new System.EventHandler(this.TableLayoutPanelHeaderMouseLeave);
            // 
            // tableLayoutPanel_header_controls
            // 
            this.tableLayoutPanel_header_controls.AutoSize = true;
            this.tableLayoutPanel_header_controls.ColumnCount = 5;
            this.tableLayoutPanel_header_controls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_header_controls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_header_controls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_header_controls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_header_controls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_header_controls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_header_controls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_header_controls.Controls.Add(this.label_size_header, 0, 0);
            this.tableLayoutPanel_header_controls.Controls.Add(this.button_main_action_header, 2, 0);
            this.tableLayoutPanel_header_controls.Controls.Add(this.label_status_header, 3, 0);
            this.tableLayoutPanel_header_controls.Controls.Add(this.flowLayoutPanel1, 4, 0);
            this.tableLayoutPanel_header_controls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_header_controls.Location = new System.Drawing.Point(445, 0);
            this.tableLayoutPanel_header_controls.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_header_controls.MinimumSize = new System.Drawing.Size(270, 0);
            this.tableLayoutPanel_header_controls.Name = "tableLayoutPanel_header_controls";
            this.tableLayoutPanel_header_controls.RowCount = 1;
            this.tableLayoutPanel_header_controls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_header_controls.Size = new System.Drawing.Size(392, 24);
            this.tableLayoutPanel_header_controls.TabIndex = 5;
            this.tableLayoutPanel_header_controls.Click += new System.EventHandler(this.TableLayoutPanelHeaderClick);
            this.tableLayoutPanel_header_controls.MouseEnter += new System.EventHandler(this.TableLayoutPanelHeaderMouseEnter);
            this.tableLayoutPanel_header_controls.MouseLeave += new System.EventHandler(this.TableLayoutPanelHeaderMouseLeave);
            // 
            // label_size_header
            // 
            this.label_size_header.AutoSize = true;
            this.label_size_header.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_size_header.Location = new System.Drawing.Point(3, 0);
            this.label_size_header.MinimumSize = new System.Drawing.Size(70, 0);
            this.label_size_header.Name = "label_size_header";
            this.label_size_header.Size = new System.Drawing.Size(70, 24);
            this.label_size_header.TabIndex = 0;
            this.label_size_header.Text = "999.99 MB";
            this.label_size_header.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label_size_header.Click += new System.EventHandler(this.TableLayoutPanelHeaderClick);
            this.label_size_header.MouseEnter += new System.EventHandler(this.TableLayoutPanelHeaderMouseEnter);
            this.label_size_header.MouseLeave += new System.EventHandler(this.TableLayoutPanelHeaderMouseLeave);
            // 
            // button_main_action_header
            // 
            this.button_main_action_header.ActiveButton = true;
            this.button_main_action_header.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.button_main_action_header.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.button_main_action_header.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.button_main_action_header.FlatAppearance.BorderSize = 0;
            this.button_main_action_header.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.button_main_action_header.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(138)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.button_main_action_header.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_main_action_header.ForeColor = System.Drawing.Color.White;
            this.button_main_action_header.Location = new System.Drawing.Point(99, 1);
            this.button_main_action_header.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.button_main_action_header.Name = "button_main_action_header";
            this.button_main_action_header.Size = new System.Drawing.Size(90, 22);
            this.button_main_action_header.TabIndex = 5;
            this.button_main_action_header.Text = "1-click Upgrade";
            this.button_main_action_header.UseVisualStyleBackColor = false;
            this.button_main_action_header.Click += new System.EventHandler(this.ButtonMainActionClick);
            this.button_main_action_header.MouseEnter += new System.EventHandler(this.TableLayoutPanelHeaderMouseEnter);
            this.button_main_action_header.MouseLeave += new System.EventHandler(this.TableLayoutPanelHeaderMouseLeave);
            // 
            // label_status_header
            // 
            this.label_status_header.AutoSize = true;
            this.label_status_header.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_status_header.Location = new System.Drawing.Point(195, 0);
            this.label_status_header.MinimumSize = new System.Drawing.Size(110, 0);
            this.label_status_header.Name = "label_status_header";
            this.label_status_header.Size = new System.Drawing.Size(110, 24);
            this.label_status_header.TabIndex = 6;
            this.label_status_header.Text = "Downloading 99.9%";
            this.label_status_header.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_status_header.Click += new System.EventHandler(this.TableLayoutPanelHeaderClick);
            this.label_status_header.MouseEnter += new System.EventHandler(this.TableLayoutPanelHeaderMouseEnter);
            this.label_status_header.MouseLeave += new System.EventHandler(this.TableLayoutPanelHeaderMouseLeave);
            // 
            // button_download_resume_header
            // 
            this.button_download_resume_header.ActiveButton = true;
            this.button_download_resume_header.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.button_download_resume_header.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.button_download_resume_header.BackgroundImage = global::Intel.SoftwareManager.Properties.Resources.action_start_16x16;
            this.button_download_resume_header.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button_download_resume_header.EnableBackgroungColorChanging = true;
            this.button_download_resume_header.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.button_download_resume_header.FlatAppearance.BorderSize = 0;
            this.button_download_resume_header.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.button_download_resume_header.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(138)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.button_download_resume_header.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_download_resume_header.ForeColor = System.Drawing.Color.White;
            this.button_download_resume_header.ImageDisabled = global::Intel.SoftwareManager.Properties.Resources.action_start_16x16;
            this.button_download_resume_header.ImageHover = global::Intel.SoftwareManager.Properties.Resources.action_start_16x16;
            this.button_download_resume_header.ImageNormal = global::Intel.SoftwareManager.Properties.Resources.action_start_16x16;
            this.button_download_resume_header.Location = new System.Drawing.Point(3, 1);
            this.button_download_resume_header.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.button_download_resume_header.Name = "button_download_resume_header";
            this.button_download_resume_header.Size = new System.Drawing.Size(22, 22);
            this.button_download_resume_header.TabIndex = 7;
            this.toolTip1.SetToolTip(this.button_download_resume_header, "Resume downloading");
            this.button_download_resume_header.UseVisualStyleBackColor = false;
            this.button_download_resume_header.Click += new System.EventHandler(this.ButtonDownloadResumeClick);
            this.button_download_resume_header.MouseEnter += new System.EventHandler(this.TableLayoutPanelHeaderMouseEnter);
            this.button_download_resume_header.MouseLeave += new System.EventHandler(this.TableLayoutPanelHeaderMouseLeave);
            // 
            // button_download_pause_header
            // 
            this.button_download_pause_header.ActiveButton = false;
            this.button_download_pause_header.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.button_download_pause_header.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.button_download_pause_header.BackgroundImage = global::Intel.SoftwareManager.Properties.Resources.action_pause_16x16;
            this.button_download_pause_header.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button_download_pause_header.EnableBackgroungColorChanging = true;
            this.button_download_pause_header.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.button_download_pause_header.FlatAppearance.BorderSize = 0;
            this.button_download_pause_header.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.button_download_pause_header.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.button_download_pause_header.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_download_pause_header.ForeColor = System.Drawing.Color.White;
            this.button_download_pause_header.ImageDisabled = global::Intel.SoftwareManager.Properties.Resources.action_pause_16x16;
            this.button_download_pause_header.ImageHover = global::Intel.SoftwareManager.Properties.Resources.action_pause_16x16;
            this.button_download_pause_header.ImageNormal = global::Intel.SoftwareManager.Properties.Resources.action_pause_16x16;
            this.button_download_pause_header.Location = new System.Drawing.Point(31, 1);
            this.button_download_pause_header.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.button_download_pause_header.Name = "button_download_pause_header";
            this.button_download_pause_header.Size = new System.Drawing.Size(22, 22);
            this.button_download_pause_header.TabIndex = 8;
            this.toolTip1.SetToolTip(this.button_download_pause_header, "Pause downloading");
            this.button_download_pause_header.UseVisualStyleBackColor = false;
            this.button_download_pause_header.Click += new System.EventHandler(this.ButtonDownloadPauseClick);
            this.button_download_pause_header.MouseEnter += new System.EventHandler(this.TableLayoutPanelHeaderMouseEnter);
            this.button_download_pause_header.MouseLeave += new System.EventHandler(this.TableLayoutPanelHeaderMouseLeave);
            // 
            // button_download_stop_header
            // 
            this.button_download_stop_header.ActiveButton = false;
            this.button_download_stop_header.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.button_download_stop_header.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.button_download_stop_header.BackgroundImage = global::Intel.SoftwareManager.Properties.Resources.action_stop_16x16;
            this.button_download_stop_header.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button_download_stop_header.EnableBackgroungColorChanging = true;
            this.button_download_stop_header.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.button_download_stop_header.FlatAppearance.BorderSize = 0;
            this.button_download_stop_header.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.button_download_stop_header.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.button_download_stop_header.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_download_stop_header.ForeColor = System.Drawing.Color.White;
            this.button_download_stop_header.ImageDisabled = global::Intel.SoftwareManager.Properties.Resources.action_stop_16x16;
            this.button_download_stop_header.ImageHover = global::Intel.SoftwareManager.Properties.Resources.action_stop_16x16;
            this.button_download_stop_header.ImageNormal = global::Intel.SoftwareManager.Properties.Resources.action_stop_16x16;
            this.button_download_stop_header.Location = new System.Drawing.Point(59, 1);
            this.button_download_stop_header.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.button_download_stop_header.Name = "button_download_stop_header";
            this.button_download_stop_header.Size = new System.Drawing.Size(22, 22);
            this.button_download_stop_header.TabIndex = 9;
            this.button_download_stop_header.UseVisualStyleBackColor = false;
            this.button_download_stop_header.Click += new System.EventHandler(this.ButtonDownloadStopClick);
            this.button_download_stop_header.MouseEnter += new System.EventHandler(this.TableLayoutPanelHeaderMouseEnter);
            this.button_download_stop_header.MouseLeave += new System.EventHandler(this.TableLayoutPanelHeaderMouseLeave);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.button_download_resume_header);
            this.flowLayoutPanel1.Controls.Add(this.button_download_pause_header);
            this.flowLayoutPanel1.Controls.Add(this.button_download_stop_header);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(308, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(84, 24);
            this.flowLayoutPanel1.TabIndex = 9;
            this.flowLayoutPanel1.WrapContents = false;
            this.flowLayoutPanel1.Click += new System.EventHandler(this.TableLayoutPanelHeaderClick);
            this.flowLayoutPanel1.MouseEnter += new System.EventHandler(this.TableLayoutPanelHeaderMouseEnter);
            this.flowLayoutPanel1.MouseLeave += new System.EventHandler(this.TableLayoutPanelHeaderMouseLeave);
            // 
            // panelEx1
            // 
            this.panelEx1.AutoSize = true;
            this.panelEx1.Controls.Add(this.tableLayoutPanel3);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(20, 24);
            this.panelEx1.Margin = new System.Windows.Forms.Padding(0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Padding = new System.Windows.Forms.Padding(2);
            this.panelEx1.Size = new System.Drawing.Size(842, 139);
            this.panelEx1.TabIndex = 1;
            this.panelEx1.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelEx1Paint);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.ColumnCount = 6;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 21F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 3F));
            this.tableLayoutPanel3.Controls.Add(this.label_size, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.label3, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.label_datetime, 3, 0);
            this.tableLayoutPanel3.Controls.Add(this.label1, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.linkLabelEx_release_notes, 3, 2);
            this.tableLayoutPanel3.Controls.Add(this.panel_cannot_download_info, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel_body_actions, 4, 0);
            this.tableLayoutPanel3.Controls.Add(this.linkLabelEx_description, 1, 2);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(2, 2);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 5;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(838, 135);
            this.tableLayoutPanel3.TabIndex = 4;
            // 
            // label_size
            // 
            this.label_size.AutoSize = true;
            this.tableLayoutPanel3.SetColumnSpan(this.label_size, 2);
            this.label_size.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_size.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.label_size.Location = new System.Drawing.Point(60, 19);
            this.label_size.Name = "label_size";
            this.label_size.Size = new System.Drawing.Size(382, 19);
            this.label_size.TabIndex = 3;
            this.label_size.Text = "999.99 MB";
            this.label_size.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.label3.Location = new System.Drawing.Point(24, 22);
            this.label3.Margin = new System.Windows.Forms.Padding(3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(30, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Size:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_datetime
            // 
            this.label_datetime.AutoSize = true;
            this.label_datetime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_datetime.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.label_datetime.Location = new System.Drawing.Point(114, 0);
            this.label_datetime.Name = "label_datetime";
            this.label_datetime.Size = new System.Drawing.Size(328, 19);
            this.label_datetime.TabIndex = 1;
            this.label_datetime.Text = "22 September 2013";
            this.label_datetime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.tableLayoutPanel3.SetColumnSpan(this.label1, 2);
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.label1.Location = new System.Drawing.Point(24, 3);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Publishing Date:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // linkLabelEx_release_notes
            // 
            this.linkLabelEx_release_notes.ActiveLinkColor = System.Drawing.Color.Red;
            this.linkLabelEx_release_notes.AutoSize = true;
            this.linkLabelEx_release_notes.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.linkLabelEx_release_notes.Dock = System.Windows.Forms.DockStyle.Left;
            this.linkLabelEx_release_notes.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelEx_release_notes.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.linkLabelEx_release_notes.Location = new System.Drawing.Point(114, 41);
            this.linkLabelEx_release_notes.Margin = new System.Windows.Forms.Padding(3);
            this.linkLabelEx_release_notes.Name = "linkLabelEx_release_notes";
            this.linkLabelEx_release_notes.Size = new System.Drawing.Size(92, 22);
            this.linkLabelEx_release_notes.TabIndex = 4;
            this.linkLabelEx_release_notes.TabStop = true;
            this.linkLabelEx_release_notes.Text = "Release Notes >>";
            this.linkLabelEx_release_notes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelEx_release_notes.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.linkLabelEx_release_notes.Click += new System.EventHandler(this.LinkLabelExReleaseNotesClick);
            // 
            // panel_cannot_download_info
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.panel_cannot_download_info, 3);
            this.panel_cannot_download_info.Controls.Add(this.linkLabelEx_cannot_download_info);
            this.panel_cannot_download_info.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_cannot_download_info.Location = new System.Drawing.Point(24, 69);
            this.panel_cannot_download_info.Name = "panel_cannot_download_info";
            this.panel_cannot_download_info.Size = new System.Drawing.Size(418, 50);
            this.panel_cannot_download_info.TabIndex = 7;
            // 
            // linkLabelEx_cannot_download_info
            // 
            this.linkLabelEx_cannot_download_info.ActiveLinkColor = System.Drawing.Color.Red;
            this.linkLabelEx_cannot_download_info.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.linkLabelEx_cannot_download_info.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linkLabelEx_cannot_download_info.LinkArea = new System.Windows.Forms.LinkArea(180, 19);
            this.linkLabelEx_cannot_download_info.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelEx_cannot_download_info.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.linkLabelEx_cannot_download_info.Location = new System.Drawing.Point(0, 0);
            this.linkLabelEx_cannot_download_info.Margin = new System.Windows.Forms.Padding(3);
            this.linkLabelEx_cannot_download_info.Name = "linkLabelEx_cannot_download_info";
            this.linkLabelEx_cannot_download_info.Size = new System.Drawing.Size(418, 50);
            this.linkLabelEx_cannot_download_info.TabIndex = 6;
            this.linkLabelEx_cannot_download_info.TabStop = true;
            this.linkLabelEx_cannot_download_info.Text = "You do not have license information that qualifies you to download this product update. You may gain access to this update by purchasing the software or a product support renewal. Purchase options >>.";
            this.linkLabelEx_cannot_download_info.UseCompatibleTextRendering = true;
            this.linkLabelEx_cannot_download_info.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.linkLabelEx_cannot_download_info.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelExCannotDownloadInfoLinkClicked);
            // 
            // tableLayoutPanel_body_actions
            // 
            this.tableLayoutPanel_body_actions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel_body_actions.AutoSize = true;
            this.tableLayoutPanel_body_actions.ColumnCount = 4;
            this.tableLayoutPanel_body_actions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_body_actions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_body_actions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_body_actions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_body_actions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_body_actions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_body_actions.Controls.Add(this.label_speed, 2, 2);
            this.tableLayoutPanel_body_actions.Controls.Add(this.label_eta, 2, 1);
            this.tableLayoutPanel_body_actions.Controls.Add(this.label_status, 2, 0);
            this.tableLayoutPanel_body_actions.Controls.Add(this.button_main_action, 0, 0);
            this.tableLayoutPanel_body_actions.Controls.Add(this.button_download_start, 1, 0);
            this.tableLayoutPanel_body_actions.Controls.Add(this.label_for_the_late_use, 1, 1);
            this.tableLayoutPanel_body_actions.Controls.Add(this.flowLayoutPanel2, 3, 0);
            this.tableLayoutPanel_body_actions.Location = new System.Drawing.Point(445, 0);
            this.tableLayoutPanel_body_actions.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_body_actions.MinimumSize = new System.Drawing.Size(172, 0);
            this.tableLayoutPanel_body_actions.Name = "tableLayoutPanel_body_actions";
            this.tableLayoutPanel_body_actions.RowCount = 3;
            this.tableLayoutPanel3.SetRowSpan(this.tableLayoutPanel_body_actions, 3);
            this.tableLayoutPanel_body_actions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel_body_actions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel_body_actions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel_body_actions.Size = new System.Drawing.Size(390, 66);
            this.tableLayoutPanel_body_actions.TabIndex = 8;
            // 
            // label_speed
            // 
            this.label_speed.AutoSize = true;
            this.tableLayoutPanel_body_actions.SetColumnSpan(this.label_speed, 2);
            this.label_speed.Dock = System.Windows.Forms.DockStyle.Top;
            this.label_speed.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.label_speed.Location = new System.Drawing.Point(193, 50);
            this.label_speed.Margin = new System.Windows.Forms.Padding(3);
            this.label_speed.Name = "label_speed";
            this.label_speed.Size = new System.Drawing.Size(194, 13);
            this.label_speed.TabIndex = 14;
            this.label_speed.Text = "Speed: 999.00 MB/s";
            this.label_speed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_eta
            // 
            this.label_eta.AutoSize = true;
            this.tableLayoutPanel_body_actions.SetColumnSpan(this.label_eta, 2);
            this.label_eta.Dock = System.Windows.Forms.DockStyle.Top;
            this.label_eta.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.label_eta.Location = new System.Drawing.Point(193, 31);
            this.label_eta.Margin = new System.Windows.Forms.Padding(3);
            this.label_eta.Name = "label_eta";
            this.label_eta.Size = new System.Drawing.Size(194, 13);
            this.label_eta.TabIndex = 10;
            this.label_eta.Text = "Time remaining: 99 min 99 s";
            this.label_eta.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_status
            // 
            this.label_status.AutoSize = true;
            this.label_status.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_status.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.label_status.Location = new System.Drawing.Point(193, 0);
            this.label_status.MinimumSize = new System.Drawing.Size(110, 0);
            this.label_status.Name = "label_status";
            this.label_status.Size = new System.Drawing.Size(110, 28);
            this.label_status.TabIndex = 9;
            this.label_status.Text = "Downloading 99.9%";
            this.label_status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button_main_action
            // 
            this.button_main_action.ActiveButton = true;
            this.button_main_action.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.button_main_action.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.button_main_action.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.button_main_action.FlatAppearance.BorderSize = 0;
            this.button_main_action.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.button_main_action.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(138)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.button_main_action.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_main_action.ForeColor = System.Drawing.Color.White;
            this.button_main_action.Location = new System.Drawing.Point(1, 3);
            this.button_main_action.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this.button_main_action.Name = "button_main_action";
            this.tableLayoutPanel_body_actions.SetRowSpan(this.button_main_action, 2);
            this.button_main_action.Size = new System.Drawing.Size(90, 40);
            this.button_main_action.TabIndex = 6;
            this.button_main_action.Text = "1-click Upgrade";
            this.button_main_action.UseVisualStyleBackColor = false;
            this.button_main_action.Click += new System.EventHandler(this.ButtonMainActionClick);
            // 
            // button_download_start
            // 
            this.button_download_start.ActiveButton = false;
            this.button_download_start.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.button_download_start.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.button_download_start.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.button_download_start.FlatAppearance.BorderSize = 0;
            this.button_download_start.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.button_download_start.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.button_download_start.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_download_start.ForeColor = System.Drawing.Color.White;
            this.button_download_start.Location = new System.Drawing.Point(97, 3);
            this.button_download_start.Name = "button_download_start";
            this.button_download_start.Size = new System.Drawing.Size(90, 22);
            this.button_download_start.TabIndex = 7;
            this.button_download_start.Text = "Download only";
            this.button_download_start.UseVisualStyleBackColor = false;
            this.button_download_start.Click += new System.EventHandler(this.ButtonDownloadStartClick);
            // 
            // label_for_the_late_use
            // 
            this.label_for_the_late_use.AutoSize = true;
            this.label_for_the_late_use.Dock = System.Windows.Forms.DockStyle.Top;
            this.label_for_the_late_use.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.label_for_the_late_use.Location = new System.Drawing.Point(97, 28);
            this.label_for_the_late_use.Name = "label_for_the_late_use";
            this.label_for_the_late_use.Size = new System.Drawing.Size(90, 13);
            this.label_for_the_late_use.TabIndex = 8;
            this.label_for_the_late_use.Text = "for the late use";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.Controls.Add(this.button_download_resume);
            this.flowLayoutPanel2.Controls.Add(this.button_download_pause);
            this.flowLayoutPanel2.Controls.Add(this.button_download_stop);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(306, 2);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(84, 24);
            this.flowLayoutPanel2.TabIndex = 9;
            this.flowLayoutPanel2.WrapContents = false;
            // 
            // button_download_resume
            // 
            this.button_download_resume.ActiveButton = true;
            this.button_download_resume.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.button_download_resume.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.button_download_resume.BackgroundImage = global::Intel.SoftwareManager.Properties.Resources.action_start_16x16;
            this.button_download_resume.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button_download_resume.EnableBackgroungColorChanging = true;
            this.button_download_resume.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.button_download_resume.FlatAppearance.BorderSize = 0;
            this.button_download_resume.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.button_download_resume.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(138)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.button_download_resume.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_download_resume.ForeColor = System.Drawing.Color.White;
            this.button_download_resume.ImageDisabled = global::Intel.SoftwareManager.Properties.Resources.action_start_16x16;
            this.button_download_resume.ImageHover = global::Intel.SoftwareManager.Properties.Resources.action_start_16x16;
            this.button_download_resume.ImageNormal = global::Intel.SoftwareManager.Properties.Resources.action_start_16x16;
            this.button_download_resume.Location = new System.Drawing.Point(3, 1);
            this.button_download_resume.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.button_download_resume.Name = "button_download_resume";
            this.button_download_resume.Size = new System.Drawing.Size(22, 22);
            this.button_download_resume.TabIndex = 11;
            this.toolTip1.SetToolTip(this.button_download_resume, "Resume downloading");
            this.button_download_resume.UseVisualStyleBackColor = false;
            this.button_download_resume.Click += new System.EventHandler(this.ButtonDownloadResumeClick);
            // 
            // button_download_pause
            // 
            this.button_download_pause.ActiveButton = false;
            this.button_download_pause.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.button_download_pause.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.button_download_pause.BackgroundImage = global::Intel.SoftwareManager.Properties.Resources.action_pause_16x16;
            this.button_download_pause.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button_download_pause.EnableBackgroungColorChanging = true;
            this.button_download_pause.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.button_download_pause.FlatAppearance.BorderSize = 0;
            this.button_download_pause.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.button_download_pause.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.button_download_pause.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_download_pause.ForeColor = System.Drawing.Color.White;
            this.button_download_pause.ImageDisabled = global::Intel.SoftwareManager.Properties.Resources.action_pause_16x16;
            this.button_download_pause.ImageHover = global::Intel.SoftwareManager.Properties.Resources.action_pause_16x16;
            this.button_download_pause.ImageNormal = global::Intel.SoftwareManager.Properties.Resources.action_pause_16x16;
            this.button_download_pause.Location = new System.Drawing.Point(31, 1);
            this.button_download_pause.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.button_download_pause.Name = "button_download_pause";
            this.button_download_pause.Size = new System.Drawing.Size(22, 22);
            this.button_download_pause.TabIndex = 12;
            this.toolTip1.SetToolTip(this.button_download_pause, "Pause downloading");
            this.button_download_pause.UseVisualStyleBackColor = false;
            this.button_download_pause.Click += new System.EventHandler(this.ButtonDownloadPauseClick);
            // 
            // button_download_stop
            // 
            this.button_download_stop.ActiveButton = false;
            this.button_download_stop.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.button_download_stop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.button_download_stop.BackgroundImage = global::Intel.SoftwareManager.Properties.Resources.action_stop_16x16;
            this.button_download_stop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button_download_stop.EnableBackgroungColorChanging = true;
            this.button_download_stop.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.button_download_stop.FlatAppearance.BorderSize = 0;
            this.button_download_stop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.button_download_stop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.button_download_stop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_download_stop.ForeColor = System.Drawing.Color.White;
            this.button_download_stop.ImageDisabled = global::Intel.SoftwareManager.Properties.Resources.action_stop_16x16;
            this.button_download_stop.ImageHover = global::Intel.SoftwareManager.Properties.Resources.action_stop_16x16;
            this.button_download_stop.ImageNormal = global::Intel.SoftwareManager.Properties.Resources.action_stop_16x16;
            this.button_download_stop.Location = new System.Drawing.Point(59, 1);
            this.button_download_stop.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.button_download_stop.Name = "button_download_stop";
            this.button_download_stop.Size = new System.Drawing.Size(22, 22);
            this.button_download_stop.TabIndex = 13;
            this.button_download_stop.UseVisualStyleBackColor = false;
            this.button_download_stop.Click += new System.EventHandler(this.ButtonDownloadStopClick);
            // 
            // linkLabelEx_description
            // 
            this.linkLabelEx_description.ActiveLinkColor = System.Drawing.Color.Red;
            this.linkLabelEx_description.AutoSize = true;
            this.tableLayoutPanel3.SetColumnSpan(this.linkLabelEx_description, 2);
            this.linkLabelEx_description.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.linkLabelEx_description.Dock = System.Windows.Forms.DockStyle.Left;
            this.linkLabelEx_description.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelEx_description.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.linkLabelEx_description.Location = new System.Drawing.Point(24, 41);
            this.linkLabelEx_description.Margin = new System.Windows.Forms.Padding(3);
            this.linkLabelEx_description.Name = "linkLabelEx_description";
            this.linkLabelEx_description.Size = new System.Drawing.Size(75, 22);
            this.linkLabelEx_description.TabIndex = 5;
            this.linkLabelEx_description.TabStop = true;
            this.linkLabelEx_description.Text = "Description >>";
            this.linkLabelEx_description.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelEx_description.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(237)))));
            this.linkLabelEx_description.Click += new System.EventHandler(this.LinkLabelExDescriptionClick);
            // 
            // DownloadsListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel_main);
            this.Name = "DownloadsListItem";
            this.Size = new System.Drawing.Size(862, 163);
            this.Resize += new System.EventHandler(this.DownloadsListItemResize);
            this.tableLayoutPanel_main.ResumeLayout(false);
            this.tableLayoutPanel_main.PerformLayout();
            this.tableLayoutPanel_header.ResumeLayout(false);
            this.tableLayoutPanel_header.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tableLayoutPanel_header_controls.ResumeLayout(false);
            this.tableLayoutPanel_header_controls.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.panelEx1.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.panel_cannot_download_info.ResumeLayout(false);
            this.tableLayoutPanel_body_actions.ResumeLayout(false);
            this.tableLayoutPanel_body_actions.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_main;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_header;
        private System.Windows.Forms.Label label_title_header;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_header_controls;
        private Controls.PanelEx panelEx1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label label_size_header;
        private Controls.ButtonEx button_main_action_header;
        private System.Windows.Forms.Label label_size;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label_datetime;
        private System.Windows.Forms.Label label1;
        private Controls.LinkLabelEx linkLabelEx_release_notes;
        private Controls.LinkLabelEx linkLabelEx_description;
        private Controls.LinkLabelEx linkLabelEx_cannot_download_info;
        private System.Windows.Forms.Panel panel_cannot_download_info;
        private System.Windows.Forms.Label label_status_header;
        private Controls.ButtonImage button_download_resume_header;
        private Controls.ButtonImage button_download_pause_header;
        private Controls.ButtonImage button_download_stop_header;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_body_actions;
        private Controls.ButtonEx button_main_action;
        private Controls.ButtonEx button_download_start;
        private System.Windows.Forms.Label label_for_the_late_use;
        private System.Windows.Forms.Label label_eta;
        private System.Windows.Forms.Label label_status;
        private Controls.ButtonImage button_download_stop;
        private Controls.ButtonImage button_download_pause;
        private Controls.ButtonImage button_download_resume;
        private System.Windows.Forms.Label label_speed;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
    }
}
