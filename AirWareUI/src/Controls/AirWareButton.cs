/*
 * Android button whose background drawable and text colors are chosen from the app's light or dark
 * theme when it is constructed. A boolean XML attribute can swap in a different enabled text
 * color. The text is recolored each time Enabled is set.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using AndroidX.Core.Content;

namespace AirWare.UI.Controls
{
    public class AirWareButton : Button
    {
        /// <summary>
        /// These hold resource IDs, not colors. Each recolor turns them into Color values through
        /// ContextCompat.GetColor.
        /// </summary>
        int _bkg;
        int _enabledTxtColor;
        int _disabledTxtColor;

        Context _context;

        public AirWareButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _context = context;

            _bkg = Globals.Theme == AppTheme.Light ? Resource.Drawable.button_box : Resource.Drawable.button_box_dark;
            _enabledTxtColor = Globals.Theme == AppTheme.Light ? Resource.Color.BurntOrange : Resource.Color.PumpkinOrange;
            _disabledTxtColor = Globals.Theme == AppTheme.Light ? Resource.Color.LightGrey : Resource.Color.LightGrey;

            var control = context.ObtainStyledAttributes(attrs, Resource.Styleable.AirWareButton);

            var altTextColor = control.GetBoolean(Resource.Styleable.AirWareButton_altTextColor, false);
            // The typed array must be recycled once it has been read, so the flag is copied into a
            // local first.
            control.Recycle();

            if (altTextColor)
            {
                _enabledTxtColor = Globals.Theme == AppTheme.Light ? Resource.Color.DarkGrey : Resource.Color.White;
            }

            this.SetBackgroundResource(_bkg);
            this.SetTextColor(new Color(ContextCompat.GetColor(context, _enabledTxtColor)));
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;

                // The base state is set first, and the text color then follows the new value. For
                // example, false selects the LightGrey resource.
                int color = value ? _enabledTxtColor : _disabledTxtColor;
                this.SetTextColor(new Color(ContextCompat.GetColor(_context, color)));
            }
        }
    }
}
