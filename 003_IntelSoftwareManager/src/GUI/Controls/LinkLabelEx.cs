/*
 * Link label whose link colors and hover-underline behavior are fixed at construction, from
 * Palette and a red active color. Public setters discard any later assignment.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Intel.SoftwareManager.GUI.Controls
{
    public class LinkLabelEx : LinkLabel
    {
        public LinkLabelEx()
        {
            Init();
        }

        public LinkLabelEx(System.ComponentModel.IContainer container)
        {
            container.Add( this );

            Init();
        }

        private void Init()
        {
            // Layout is suspended while the five base properties are set, then resumed without
            // forcing a layout pass.
            this.SuspendLayout();

            // Properties initialisation
            base.ActiveLinkColor = System.Drawing.Color.Red;
            base.DisabledLinkColor = Palette.DisabledColor;
            base.LinkBehavior = LinkBehavior.HoverUnderline;
            base.LinkColor = Palette.LickColor;
            base.VisitedLinkColor = Palette.LickColor;

            this.ResumeLayout( false );
        }

        #region Properties
        /// <summary>
        /// Hides the base property: the getter reads the base value and the setter discards
        /// assignments. Code holding a plain LinkLabel reference still reaches the base setter.
        /// </summary>
        new public System.Drawing.Color ActiveLinkColor
        {
            get { return base.ActiveLinkColor; }
            set { }
        }

        new public System.Drawing.Color DisabledLinkColor
        {
            get { return base.DisabledLinkColor; }
            set { }
        }

        new public LinkBehavior LinkBehavior
        {
            get { return base.LinkBehavior; }
            set { }
        }

        new public System.Drawing.Color LinkColor
        {
            get { return base.LinkColor; }
            set { }
        }

        new public System.Drawing.Color VisitedLinkColor
        {
            get { return base.VisitedLinkColor; }
            set { }
        }
        #endregion

    }
}
