using Android.App;
using Android.Content;

namespace AirWare.UI.BaseClass
{
    /// <summary>
    /// Base of the app's pop-up dialogs: the help and QR code popups, the notices and the warning
    /// list. Callers set its layout, size and buttons themselves.
    /// </summary>
    public class AirWareDialog : Dialog
    {
        public AirWareDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// The current theme's dialog background and text colour, for dialogs that colour
        /// themselves.
        /// </summary>
        protected int _themeBkgRes => Globals.Theme == AppTheme.Dark ? Resource.Drawable.dialog_border_gray_dark : Resource.Drawable.dialog_border_gray;
        protected int _themeTxtColor => Globals.Theme == AppTheme.Dark ? Resource.Color.White : Resource.Color.TextDarkGrey;
    }
}
