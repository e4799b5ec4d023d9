namespace Intel.SoftwareManager.GUI
{
    partial class DownloadsList
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_list;
        private System.Windows.Forms.Panel panel1;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent( )
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel_list = new System.Windows.Forms.TableLayoutPanel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.AutoScrollMargin = new System.Drawing.Size(10, 0);
            this.panel1.Controls.Add(this.tableLayoutPanel_list);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(612, 476);
            this.panel1.TabIndex = 5;
            this.panel1.Resize += new System.EventHandler(this.Panel1ClientSizeChanged);
            // 
            // tableLayoutPanel_list
            // 
            this.tableLayoutPanel_list.AutoSize = true;
            this.tableLayoutPanel_list.ColumnCount = 1;
            this.tableLayoutPanel_list.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_list.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel_list.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_list.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_list.Name = "tableLayoutPanel_list";
            this.tableLayoutPanel_list.RowCount = 1;
            this.tableLayoutPanel_list.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel_list.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_list.Size = new System.Drawing.Size(612, 0);
            this.tableLayoutPanel_list.TabIndex = 0;
            // 
            // DownloadsList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel1);
            this.Name = "DownloadsList";
            this.Size = new System.Drawing.Size(612, 476);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
