using System.Windows.Forms;
using Intel.SoftwareManager.GUI;

namespace Intel.SoftwareManager
{
    public partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Designer generated code
        
        /// <summary>
        /// Disposes resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
