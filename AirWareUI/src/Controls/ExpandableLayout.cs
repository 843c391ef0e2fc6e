/*
 * Base layout that scrolls itself into view inside its nearest ScrollView ancestor after OnExpand.
 * OnExpand starts a one-shot 50 ms timer, and its Elapsed handler posts the scroll to the UI
 * thread with a half-margin offset read on attach. The timer and the ancestor are set up in
 * OnAttachedToWindow and dropped in OnDetachedFromWindow, so OnExpand after detach does nothing.
 */
using System.Timers;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using Timer = System.Timers.Timer;

namespace AirWare.UI.Controls
{
    public class ExpandableLayout : LinearLayout
    {
        protected ScrollView _scrollRoot;
        protected int _YMargin;

        public ExpandableLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        private Timer _expandTimer;

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (_expandTimer == null)
            {
                _expandTimer = new Timer(50);
                _expandTimer.AutoReset = false;
                // Elapsed fires on a thread-pool thread, so the scroll is posted through the
                // application's synchronization context.
                _expandTimer.Elapsed += (sender, args) =>
                {
                    Application.SynchronizationContext.Post(_ =>
                    {
                        if (_scrollRoot != null) Utils.ScrollToView(_scrollRoot, this, _YMargin);
                    }, null);
                };
            }
            _YMargin = (int)Resources.GetDimension(Resource.Dimension.HalfMargin);
            _scrollRoot = FindScrollViewParent(this);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            _scrollRoot = null;
            if (_expandTimer != null)
            {
                _expandTimer.Stop();
                _expandTimer = null;
            }
        }

        /// <summary>
        /// Checks the view itself first, then climbs the parents. It returns null when none is a
        /// ScrollView, and the scroll is then skipped.
        /// </summary>
        protected ScrollView FindScrollViewParent(View view)
        {
            if (view != null)
            {
                if (view is ScrollView) return (ScrollView)view;
                if (view.Parent != null && view.Parent is View)
                    return FindScrollViewParent((View)view.Parent);
            }

            return null;
        }

        protected virtual void OnExpand()
        {
            _expandTimer?.Start();
        }

        protected virtual void OnCollapse()
        {
        }
    }
}
