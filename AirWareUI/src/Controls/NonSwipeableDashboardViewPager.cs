/*
 * View pager whose Locked flag stops it from taking swipe gestures.
 */
using AndroidX.ViewPager.Widget;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

using System;

namespace AirWare.UI.Controls
{
    public class NonSwipeableDashboardViewPager : ViewPager
    {
        public bool Locked { get; set; } = false;

        /// <summary>
        /// Xamarin needs this constructor to wrap an existing Java instance.
        /// </summary>
        public NonSwipeableDashboardViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public NonSwipeableDashboardViewPager(Context context) : base(context)
        {
        }

        public NonSwipeableDashboardViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Returning false from both handlers while locked keeps the pager from scrolling and
            // leaves the touches to its pages.
            if (Locked)
            {
                return false;
            }
            return base.OnInterceptTouchEvent(ev);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (Locked)
            {
                return false;
            }
            return base.OnTouchEvent(e);
        }
    }
}
