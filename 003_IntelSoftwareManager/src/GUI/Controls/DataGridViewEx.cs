/*
 * Data grid that turns on double buffering in both constructors, so the grid is drawn off-screen
 * before being shown, reducing flicker on repaint.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Intel.SoftwareManager.GUI.Controls
{
    public class DataGridViewEx : System.Windows.Forms.DataGridView
    {
        public DataGridViewEx()
        {
            Init();
        }

        public DataGridViewEx(System.ComponentModel.IContainer container)
        {
            container.Add( this );

            Init();
        }

        private void Init()
        {
            this.DoubleBuffered = true;
        }
    }
}
