/*
 * Flat-styled WinForms button whose colors come from Palette and depend on two inputs, the
 * ActiveButton flag and the Enabled state. The ActiveButton setter and the EnabledChanged handler
 * both call UpdateViewMode, which resets every color from those two values, so the look follows
 * whichever one changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Intel.SoftwareManager.GUI.Controls
{
    public class ButtonEx : Button
    {
        private bool            _activeButton;

        public ButtonEx()
        {
            Init();
        }

        /// <summary>
        /// Adds the button to the designer container before the shared setup; a null container
        /// throws here.
        /// </summary>
        public ButtonEx(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            Init();
        }

        private void Init()
        {
            this.EnabledChanged += new System.EventHandler( ButtonExEnabledChanged );

            // FlatAppearance colors only apply in Flat style, and turning off the visual-style
            // back color lets BackColor show.
            this.FlatStyle = FlatStyle.Flat;
            this.UseVisualStyleBackColor = false;

            // Runs the first color pass. Enabled is already true by default, so the next line
            // raises no EnabledChanged.
            ActiveButton = false;       // Also: UpdateViewMode()
            this.Enabled = true;
        }

        protected override void Dispose( bool disposing )
        {
            this.EnabledChanged -= new System.EventHandler( ButtonExEnabledChanged );

            base.Dispose( disposing );
        }

        #region Properties
        public bool ActiveButton
        {
            get { return _activeButton; }
            set
            {
                _activeButton = value;

                UpdateViewMode();
            }
        }
        #endregion

        /// <summary>
        /// Example: an active, enabled button gets white text on sky blue with no border. A
        /// disabled one gets light gray text on white with a 1-pixel light gray border. Hover and
        /// pressed colors ignore Enabled.
        /// </summary>
        private void UpdateViewMode()
        {
            if( _activeButton )
            {
                this.ForeColor = this.Enabled ? Palette.ControlTextColor : Palette.ControlDisabledColor;
                this.BackColor = this.Enabled ? Palette.ControlActiveNormalColor : Color.White;
                this.FlatAppearance.BorderColor = this.Enabled ? Color.Black : Palette.ControlActiveDisabledColor;
                this.FlatAppearance.BorderSize = this.Enabled ? 0 : 1;
                this.FlatAppearance.MouseOverBackColor = Palette.ControlActiveHoverColor;
                this.FlatAppearance.MouseDownBackColor = Palette.ControlActivePressedColor;
            }
            else
            {
                this.ForeColor = this.Enabled ? Palette.ControlTextColor : Palette.ControlDisabledColor;
                this.BackColor = this.Enabled ? Palette.ControlNormalColor : Color.White;
                this.FlatAppearance.BorderColor = this.Enabled ? Color.Black : Palette.ControlDisabledColor;
                this.FlatAppearance.BorderSize = this.Enabled ? 0 : 1;
                this.FlatAppearance.MouseOverBackColor = Palette.ControlHoverColor;
                this.FlatAppearance.MouseDownBackColor = Palette.ControlPressedColor;
            }
        }

        private void ButtonExEnabledChanged( object sender, System.EventArgs e )
        {
            UpdateViewMode();
        }
    }
}
