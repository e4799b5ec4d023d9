/*
 * Flat, borderless button that shows one of three images (normal, hover or disabled) as its
 * centered background, swapped by mouse enter, mouse leave and EnabledChanged handlers.
 * UpdateViewMode separately sets text, back and border colors from Palette using the ActiveButton
 * flag and the Enabled state. When EnableBackgroungColorChanging is false it makes everything
 * transparent instead. Both property setters and the EnabledChanged handler rerun UpdateViewMode.
 * Images change only on mouse or enabled events, or when ImageNormal is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Intel.SoftwareManager.GUI.Controls
{
    public class ButtonImage : Button
    {
        /// <summary>
        /// Images kept for swapping into BackgroundImage; only ImageNormal is shown as soon as it
        /// is assigned.
        /// </summary>
        private Image           _imageNormal;
        private Image           _imageHover;
        private Image           _imageDisabled;
        private bool            _activeButton;
        private bool            _enableBackgroungColorChanging;
        public ButtonImage()
        {
            Init();
        }

        public ButtonImage( IContainer container )
        {
            container.Add( this );

            Init();
        }

        private void Init()
        {
            this.MouseEnter += new EventHandler( ButtonImageMouseEnter );
            this.MouseLeave += new EventHandler( ButtonImageMouseLeave );
            this.EnabledChanged += new EventHandler( ButtonImageEnabledChanged );

            this.FlatStyle = FlatStyle.Flat;
            // Transparent hover and pressed colors and a zero border leave only the image visible,
            // until UpdateViewMode sets its own colors.
            this.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.FlatAppearance.BorderSize = 0;
            this.FlatAppearance.BorderColor = Color.White;
            this.UseVisualStyleBackColor = false;
            this.BackColor = Color.Transparent;
            this.BackgroundImageLayout = ImageLayout.Center;
            // Text is cleared so only the background image shows.
            this.Text = "";

            // Enabled is still true, so no event fires. The two setters that follow each run
            // UpdateViewMode, and the last one runs with both flags in place.
            this.Enabled = true;
            // Palette colors are on by default; setting false switches to the transparent look.
            EnableBackgroungColorChanging = true;
            ActiveButton = false;       // Also: UpdateViewMode()
        }

        protected override void Dispose( bool disposing )
        {
            this.MouseEnter -= new EventHandler( ButtonImageMouseEnter );
            this.MouseLeave -= new EventHandler( ButtonImageMouseLeave );
            this.EnabledChanged -= new EventHandler( ButtonImageEnabledChanged );

            base.Dispose( disposing );
        }

        #region Properties
        public bool ActiveButton
        {
            get { return _activeButton; }
            set {
                _activeButton = value;

                UpdateViewMode();
            }
        }

        public bool EnableBackgroungColorChanging
        {
            get { return _enableBackgroungColorChanging; }
            set
            {
                _enableBackgroungColorChanging = value;

                UpdateViewMode();
            }
        }

        /// <summary>
        /// Also shows the image immediately, so the button starts with its normal image. Hover and
        /// disabled images appear only after a mouse or Enabled event.
        /// </summary>
        public Image ImageNormal
        {
            get { return _imageNormal; }
            set {
                _imageNormal = value;
                this.BackgroundImage = value;
            }
        }

        /// <summary>
        /// Stored only, and used on the next mouse enter; if it is left null, hovering clears the
        /// background image.
        /// </summary>
        public Image ImageHover
        {
            get { return _imageHover; }
            set {
                _imageHover = value;
            }
        }

        public Image ImageDisabled
        {
            get { return _imageDisabled; }
            set {
                _imageDisabled = value;
            }
        }
        #endregion 

        private void ButtonImageMouseEnter( Object sender, EventArgs e )
        {
            this.BackgroundImage = _imageHover;
        }

        private void ButtonImageMouseLeave( Object sender, EventArgs e )
        {
            // Puts back the normal image, or the disabled image when the button is disabled.
            this.BackgroundImage = this.Enabled ? _imageNormal : _imageDisabled;
        }

        private void ButtonImageEnabledChanged( Object sender, EventArgs e )
        {
            // Reuses the mouse-leave logic to pick the normal or disabled image, then redoes the
            // colors for the new Enabled value.
            ButtonImageMouseLeave( sender, e );
            UpdateViewMode();
        }

        private void UpdateViewMode()
        {
            if( _enableBackgroungColorChanging )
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
            else
            {
                // Transparent look: white text, no border, and no hover or pressed tint, whatever
                // ActiveButton and Enabled are.
                this.ForeColor = Palette.ControlTextColor;
                this.BackColor = Color.Transparent;
                this.FlatAppearance.BorderColor = Color.Black;
                this.FlatAppearance.BorderSize = 0;
                this.FlatAppearance.MouseOverBackColor = Color.Transparent;
                this.FlatAppearance.MouseDownBackColor = Color.Transparent;
            }
        }
    }
}
