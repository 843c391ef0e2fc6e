/*
 * Labelled toggle with an activity indicator, built from an inflated layout. The constructor reads
 * the ftbLabel attribute and inflates the layout; OnFinishInflate then finds the inner toggle
 * button and the indicator, applies the stored label and checked state, and forwards the button's
 * clicks. The checked state lives in a field, so it can be set before the button exists. The
 * indicator is updated through the application synchronization context, so Highlighted can be set
 * from any thread.
 */
namespace AirWare.UI.Controls
{
    using Android.Content;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    using System;
    using System.Threading;

    internal class FactoryTestButton : LinearLayout
    {
        /// <summary>
        /// Hides the view's own Click event; it is raised with this control as sender whenever the
        /// inner toggle button is clicked.
        /// </summary>
        public event EventHandler Click;

        private string _labelText;
        private TestValueToggleButton _button;
        private View _activeIndicator;
        private bool _isChecked;
        private bool _isHighlighted;

        public string Text
        {
            get { return _labelText; }
            // Must be set only after OnFinishInflate has assigned _button.
            set
            {
                _labelText = value;
                _button.Text = _labelText;
            }
        }

        public bool Checked
        {
            get { return _isChecked; }
            set { SetChecked(value); }
        }

        public bool Highlighted
        {
            get { return _isHighlighted; }
            // The field changes at once, but the indicator changes only when the posted update
            // runs.
            set
            {
                _isHighlighted = value;
                SetIndicatorVisible(_isHighlighted);
            }
        }

        public FactoryTestButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Android.Content.Res.TypedArray a = context.ObtainStyledAttributes(
                attrs, Resource.Styleable.FactoryTestButton, 0, 0
            );
            _labelText = a.GetString(Resource.Styleable.FactoryTestButton_ftbLabel);
            // The TypedArray is recycled before inflation, and the label waits in _labelText until
            // FindControls can apply it.
            a.Recycle();
            InflateViews(context);
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();

            FindControls();
            // Pushes any Checked value that was set before inflation finished onto the button that
            // has just been found.
            SetChecked(_isChecked);
            RegisterEventHandlers();
        }

        void FindControls()
        {
            _button = FindViewById<TestValueToggleButton>(Resource.Id.toggleButton);
            _button.Text = _labelText;
            _activeIndicator = FindViewById<View>(Resource.Id.ActiveIndicator);
        }

        void RegisterEventHandlers()
        {
            _button.Click += (sender, args) =>
            {
                Click?.Invoke(this, EventArgs.Empty);
            };
        }

        private void SetChecked(bool bIsChecked)
        {
            _isChecked = bIsChecked;
            // Before OnFinishInflate, only the field is stored.
            if (_button != null)
            {
                _button.Checked = bIsChecked;
            }
        }

        private void InflateViews(Context context)
        {
            LayoutInflater vi = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            vi.Inflate(Resource.Layout.FactoryTestButton, this);
        }

        public void SetIndicatorVisible(bool visible)
        {
            // Posting defers the visibility change to the main thread's queue; Invisible keeps the
            // indicator's layout space.
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                _activeIndicator.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
            }, null);
        }
    }
}
