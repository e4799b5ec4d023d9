/*
 * Color table for the GUI. A few private shade fields are mapped by static read-only properties to
 * roles (general, controls, news, licenses, downloads, errors), and some roles return named system
 * colors. Many roles share one shade, so editing a private field recolors every role that returns
 * it. To change a single role, point its property at another color.
 */
using System.Drawing;

namespace Intel.SoftwareManager.GUI.Controls
{
    #region Palette class definition
    /// <summary>
    /// Every member is static, so callers read colors directly from the class.
    /// </summary>
    public class Palette
    {

        #region Palette

        // Shades of gray. Usually providing borders
        private static readonly Color ColorLightLightGray       = Color.FromArgb( 240, 240, 240 );
        /// <summary>
        /// Light gray serves the disabled, border, pressed, normal general, and panel hover and
        /// selected roles.
        /// </summary>
        private static readonly Color ColorLightGray            = Color.FromArgb( 205, 205, 205 );
        /// <summary>
        /// Dark gray is the resting background of inactive buttons and the general selected color.
        /// </summary>
        private static readonly Color ColorDarkGray             = Color.FromArgb( 103, 103, 103 );

        // Colors of BLUEish shade
        private static readonly Color ColorSkyBlue              = Color.FromArgb( 0, 128, 237 );
        /// <summary>
        /// Light sky blue is returned only for the hover of active buttons.
        /// </summary>
        private static readonly Color ColorLightSkyBlue         = Color.FromArgb( 138, 201, 255 );

        /// <summary>
        /// An alpha of 125 out of 255 makes this white about 49 percent opaque.
        /// </summary>
        private static readonly Color ColorWhiteOpacity50       = Color.FromArgb( 125, 255, 255, 255 );
        #endregion Palette

        #region General
        public static Color NormalColor
        {
            get { return ColorLightGray; }
        }

        public static Color DisabledColor
        {
            get { return ColorLightGray; }
        }

        public static Color SelectedColor
        {
            get { return ColorDarkGray; }
        }

        public static Color HoverColor
        {
            get { return ColorSkyBlue; }
        }

        public static Color WhiteOpacity50Color
        {
            get { return ColorWhiteOpacity50; }
        }

        /// <summary>
        /// Same sky blue as HoverColor; LinkLabelEx uses it for both the link and visited link
        /// colors.
        /// </summary>
        public static Color LickColor
        {
            get { return ColorSkyBlue; }
        }

        public static Color BackgroundColor
        {
            get { return Color.White; }
        }

        public static Color BackgroundLightColor
        {
            get { return ColorLightLightGray; }
        }

        public static Color BorderColor
        {
            get { return ColorLightGray; }
        }
        #endregion General

        #region Controls
        /// <summary>
        /// White text, used by ButtonEx and ButtonImage in every enabled state and in the
        /// transparent look.
        /// </summary>
        public static Color ControlTextColor
        {
            get { return Color.White; }
        }

        /// <summary>
        /// Resting background of enabled, inactive buttons; ControlActiveNormalColor plays the same
        /// part for active buttons.
        /// </summary>
        public static Color ControlNormalColor
        {
            get { return ColorDarkGray; }
        }

        public static Color ControlDisabledColor
        {
            get { return ColorLightGray; }
        }

        public static Color ControlHoverColor
        {
            get { return ColorSkyBlue; }
        }

        /// <summary>
        /// Pressed colors for inactive and active buttons are the same light gray, so only the
        /// resting and hover colors tell the two apart.
        /// </summary>
        public static Color ControlPressedColor
        {
            get { return ColorLightGray; }
        }

        public static Color ControlActiveNormalColor
        {
            get { return ColorSkyBlue; }
        }

        public static Color ControlActiveDisabledColor
        {
            get { return ColorLightGray; }
        }

        public static Color ControlActiveHoverColor
        {
            get { return ColorLightSkyBlue; }
        }

        public static Color ControlActivePressedColor
        {
            get { return ColorLightGray; }
        }
        #endregion Controls

        #region NewsPanel
        /// <summary>
        /// Read and selected items use black text and unread items use sky blue, the same pattern
        /// as in the licenses and downloads groups.
        /// </summary>
        public static Color NewsReadTextColor
        {
            get { return Color.Black; }
        }

        public static Color NewsNotReadTextColor
        {
            get { return ColorSkyBlue; }
        }

        public static Color NewsSelectedTextColor
        {
            get { return Color.Black; }
        }

        /// <summary>
        /// Hover and selected backgrounds return the same light gray here, as they do for licenses
        /// and downloads.
        /// </summary>
        public static Color NewsHoverColor
        {
            get { return ColorLightGray; }
        }

        public static Color NewsSelectedColor
        {
            get { return ColorLightGray; }
        }
        #endregion NewsPanel

        #region LicensesPanel
        public static Color LicenseReadTextColor
        {
            get { return Color.Black; }
        }

        public static Color LicenseNotReadTextColor
        {
            get { return ColorSkyBlue; }
        }

        public static Color LicenseSelectedTextColor
        {
            get { return Color.Black; }
        }

        /// <summary>
        /// Disabled text uses the system gray, not the private light gray shade.
        /// </summary>
        public static Color LicenseDisabledTextColor
        {
            get { return Color.Gray; }
        }

        /// <summary>
        /// Status text runs from green through dark orange and red to dark red for
        /// LicenseStatusExpired12MAgoTextColor.
        /// </summary>
        public static Color LicenseStatusValidTextColor
        {
            get { return Color.Green; }
        }

        public static Color LicenseStatusWarningTextColor
        {
            get { return Color.DarkOrange; }
        }

        public static Color LicenseStatusExpiredTextColor
        {
            get { return Color.Red; }
        }

        public static Color LicenseStatusExpired12MAgoTextColor
        {
            get { return Color.DarkRed; }
        }

        public static Color LicenseHoverColor
        {
            get { return ColorLightGray; }
        }

        public static Color LicenseSelectedColor
        {
            get { return ColorLightGray; }
        }
        #endregion LicensesPanel

        #region DownloadsPanel
        /// <summary>
        /// Downloads roles follow the license roles but have no status colors.
        /// </summary>
        public static Color DownloadsReadTextColor
        {
            get { return Color.Black; }
        }

        public static Color DownloadsNotReadTextColor
        {
            get { return ColorSkyBlue; }
        }

        public static Color DownloadsSelectedTextColor
        {
            get { return Color.Black; }
        }

        public static Color DownloadsDisabledTextColor
        {
            get { return Color.Gray; }
        }

        public static Color DownloadsHoverColor
        {
            get { return ColorLightGray; }
        }

        public static Color DownloadsSelectedColor
        {
            get { return ColorLightGray; }
        }
        #endregion DownloadsPanel

        #region Error
        /// <summary>
        /// Error text uses plain system red.
        /// </summary>
        public static Color ErrorTextColor
        {
            get { return Color.Red; }
        }
        #endregion Error

    }
    #endregion  Palette class definition
}
