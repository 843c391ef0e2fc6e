/*
 * Grid view whose Locked flag blocks scrolling while still letting taps reach the cells.
 */
namespace AirWare.UI.Controls
{
    using Android.Content;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    internal class LockableGridView : GridView
    {
        public bool Locked { get; set; } = false;

        public LockableGridView(Context context) : base(context)
        {
        }

        public LockableGridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // While locked, move events are consumed here and never reach the base, so the grid
            // cannot scroll; down and up events still pass through.
            if (e.Action == MotionEventActions.Move && Locked)
            {
                return true;
            }
            return base.OnTouchEvent(e);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down || ev.Action == MotionEventActions.Move)
            {
                if (Locked)
                {
                    // Returning false for down and move events leaves those touches to the child
                    // cells.
                    return false;
                }
            }
            return base.OnInterceptTouchEvent(ev);
        }
    }
}
