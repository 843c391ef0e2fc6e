/*
 * An image view whose background is a box drawable chosen by theme, button_box for light and
 * button_box_dark otherwise, set once when it is constructed.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidX.Core.Content;

namespace AirWare.UI.Controls
{
    public class AirWareImageButton : ImageView
    {

        int _bkg;
        Context _context;

        public AirWareImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _context = context;
            _bkg = Globals.Theme == AppTheme.Light ? Resource.Drawable.button_box : Resource.Drawable.button_box_dark;
            this.SetBackgroundResource(_bkg);
        }
    }
}
