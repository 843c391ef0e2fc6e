/*
 * Lays out views from an adapter in one or two vertical columns inside a scrolling container, and
 * can scroll to a chosen item. The constructor reads two margin dimensions and inflates a layout
 * that holds a left and a right LinearLayout. The NumColumns setter shows the right column only
 * when more than one column is requested. ReloadViewsAsync takes each view from the Adapter and
 * appends it to a column, either directly or by posting each append to the application
 * synchronization context. SetSelection stores a scroll target and starts a short single-shot
 * timer that exists only while the control is attached; the timer's callback scrolls on the UI
 * context and then clears the target.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using Shared;

namespace AirWare.UI.Controls
{
    public class CustomGridLayout : ScrollView
    {
        /// <summary>
        /// Inflating with this as the root attaches the layout to the control and returns the root,
        /// so this field refers to the control itself.
        /// </summary>
        private View _view;
        /// <summary>
        /// View that the pending timer callback scrolls to; null means there is nothing to scroll.
        /// It is cleared on attach, on detach and after each scroll.
        /// </summary>
        private View _scrollTarget;
        private LinearLayout _leftLayout;
        private LinearLayout _rightLayout;
        private int _numColumns = 1;
        private BaseAdapter _adapter;

        private int _stdMmargin;
        private int _halfMmargin;

        /// <summary>
        /// Created in OnAttachedToWindow and discarded in OnDetachedFromWindow, so it is null
        /// whenever the control is not attached.
        /// </summary>
        System.Timers.Timer _expandTimer;

        public CustomGridLayout(Context context, IAttributeSet attrs) : base(context, attrs) {
            _stdMmargin = (int) this.Resources.GetDimension(Resource.Dimension.StandardMargin);
            _halfMmargin = (int) this.Resources.GetDimension(Resource.Dimension.HalfMargin);
            InitializeViews(context);
        }

        private void InitializeViews(Context context) {
            LayoutInflater inflater = (LayoutInflater) context.GetSystemService(Context.LayoutInflaterService);
            _view = inflater.Inflate(Resource.Layout.CustomGridLayout, this);

            _leftLayout = FindViewById<LinearLayout>(Resource.Id.LeftLayout);
            _rightLayout = FindViewById<LinearLayout>(Resource.Id.RightLayout);

            // Run setter.
            NumColumns = 1; // Default.
        }

        /// <summary>
        /// Only toggles right-column visibility and does not move views already placed, so set it
        /// before loading views. Any value of 1 or less, including 0 or negatives, hides the right
        /// column and sends every item to the left.
        /// </summary>
        public int NumColumns {
            get => _numColumns;
            set {
                _numColumns = value;

                if (_numColumns > 1)
                    _rightLayout.Visibility = ViewStates.Visible;
                else
                    _rightLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Storing an adapter does not load any views; ReloadViewsAsync must be called afterwards.
        /// </summary>
        public BaseAdapter Adapter {
            get => _adapter;
            set => _adapter = value;
        }

        /// <summary>
        /// Appends every non-null adapter view, without the enabled check, using the same column
        /// and margin rules as ReloadViewsAsync.
        /// </summary>
        private void ReloadViews() {
            if (_adapter == null)
                return;

            for (int i = 0; i < _adapter.Count; i++) {
                View view = _adapter.GetView(i, null, null);

                if (view == null)
                    continue;

                // With two columns, even indexes go left and odd indexes go right, so items 0, 2
                // and 4 land left and 1 and 3 land right. With one column every item goes left.
                bool isRightSide = (i % 2 == 1);
                LinearLayout layout = _leftLayout;
                // -1 and -2 are MATCH_PARENT width and WRAP_CONTENT height. Left-column items get
                // a standard end margin as the gap between columns, right-column items get none,
                // and both get a half margin below.
                var layoutParams = new ViewGroup.MarginLayoutParams(-1, -2);

                if (isRightSide && NumColumns > 1) {
                    layout = _rightLayout;
                    layoutParams.SetMargins(0, 0, 0, _halfMmargin);
                }
                else {
                    layoutParams.SetMargins(0, 0, _stdMmargin, _halfMmargin);
                }

                layout.AddView(view, layoutParams);
            }
        }

        /// <summary>
        /// Appends to the existing children without clearing them, so a second call adds the items
        /// again. Each view is requested with no recycled view and no parent.
        /// </summary>
        public void ReloadViewsAsync(bool isAsync = true) {
            if (_adapter == null)
                return;

            for (int i = 0; i < _adapter.Count; i++) {
                // Once AreAllItemsEnabled returns false the loop ends, so the remaining items are
                // not added.
                if (!_adapter.AreAllItemsEnabled())
                    break;  // Adapter items may change during enumeration.

                View view = _adapter.GetView(i, null, null);

                if (view == null)
                    continue;

                bool isRightSide = (i % 2 == 1);
                LinearLayout layout = _leftLayout;
                var layoutParams = new ViewGroup.MarginLayoutParams(-1, -2);

                if (isRightSide && NumColumns > 1) {
                    layout = _rightLayout;
                    layoutParams.SetMargins(0, 0, 0, _halfMmargin);
                }
                else {
                    layoutParams.SetMargins(0, 0, _stdMmargin, _halfMmargin);
                }

                if (isAsync) {
                    // Each append is queued on the application synchronization context and checks
                    // AreAllItemsEnabled again when it runs. An item is dropped if that check has
                    // turned false between queueing and running.
                    Application.SynchronizationContext.Post(_ => {
                        if (_adapter.AreAllItemsEnabled())
                            layout.AddView(view, layoutParams);
                    }, null);
                }
                else if (_adapter.AreAllItemsEnabled())
                    layout.AddView(view, layoutParams);
            }
        }

        /// <summary>
        /// Requires Adapter to be set. Asks the adapter for a view at the position and records it
        /// as the scroll target. When the control is not attached the timer is null, and the stored
        /// target is cleared on the next attach.
        /// </summary>
        public void SetSelection(int position) {
            var targetView = _adapter.GetView(position, null, null);

            if (targetView != null) {
                _scrollTarget = targetView;
                _expandTimer?.Start();
            }
        }

        protected override void OnAttachedToWindow() {
            base.OnAttachedToWindow();
            _scrollTarget = null;

            if (_expandTimer == null) {
                _expandTimer = new System.Timers.Timer(); // For dynamic expanding views.
                _expandTimer.Interval = 50;
                _expandTimer.AutoReset = false; // single shot.
                // Elapsed fires on a thread-pool thread, so the scroll is posted to the
                // application synchronization context before it touches views. The target is then
                // cleared, so a later tick without a new SetSelection does nothing.
                _expandTimer.Elapsed += (sender, args) => {
                    Application.SynchronizationContext.Post(_ => {
                        if (_scrollTarget != null)
                            Util.Utils.ScrollToView(this, _scrollTarget, _halfMmargin);
                        _scrollTarget = null;
                    }, null);
                };
            }
        }

        protected override void OnDetachedFromWindow() {
            base.OnDetachedFromWindow();
            _scrollTarget = null;

            if (_expandTimer != null) {
                // A scroll already posted can still run after this. It then finds _scrollTarget
                // null and does not scroll.
                _expandTimer.Stop();
                _expandTimer = null;
            }
        }
    }
}
