/*
 * Keyboard view that, after each base draw, keeps the canvas it was last drawn with in a static
 * field shared by every instance.
 */
using Android.Content;
using Android.Graphics;
using Android.InputMethodServices;
using Android.Util;

namespace AirWare.UI.Controls
{
    class CustomKeyboardView : KeyboardView

    {
       public static Canvas canvas;

        public CustomKeyboardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override void OnDraw(Canvas _canvas)
        {
            base.OnDraw(_canvas);

            canvas = _canvas;
        }
    }
}
