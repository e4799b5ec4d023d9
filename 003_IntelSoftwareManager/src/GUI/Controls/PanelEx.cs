using System.ComponentModel;
using System.Windows.Forms;

namespace Intel.SoftwareManager.GUI.Controls
{
    /// <summary>
    /// Panel that is double buffered and repaints all of itself on resize, so the tab bodies do not
    /// flicker and a border drawn in its Paint handler follows the new size.
    /// </summary>
    public class PanelEx : Panel
    {
        public PanelEx( IContainer container )
        {
            container.Add( this );

            Init();
        }

        private void Init()
        {
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;
        }
    }
}
