/*
 * Tints the checkbox's button drawable, BurntOrange for the light theme and PumpkinOrange
 * otherwise, and sets it back on the box. Any exception while tinting, such as a missing button
 * drawable, is only logged, and the default look stays.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidX.Core.Content;
using System;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Air ware check box.
    /// </summary>
    public class AirWareCheckBox : Android.Widget.CheckBox
    {
        public AirWareCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            try
            {
                int drawableToUse = Globals.Theme == AppTheme.Light ? Resource.Color.BurntOrange : Resource.Color.PumpkinOrange;
                Drawable drawable = this.ButtonDrawable;
                drawable.SetTint(ContextCompat.GetColor(context, drawableToUse));
                this.SetButtonDrawable(drawable);
            }
            catch (Exception e)
            {
                Shared.SollazaLogger.WriteLine(e.Message);
            }
        }
    }
}
