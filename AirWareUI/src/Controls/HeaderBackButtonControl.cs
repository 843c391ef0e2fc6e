/*
 * Header bar with a title and a back button. The layout is inflated in the constructor and the
 * title and label attributes are read. OnFinishInflate then finds the title view, applies the
 * stored title, and wires the back button to finish the current activity.
 */
namespace AirWare.UI.Controls
{
    using Android.Content;
    using Android.Content.Res;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    using BaseClass;

    public class HeaderBackButtonControl : RelativeLayout
    {
        private TextView titleTextView;

        public string HeaderBackButtonLabel { get; set; }

        private string title;
        /// <summary>
        /// The text reaches the view only once titleTextView exists; before that, the value is only
        /// stored.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                if (titleTextView != null)
                {
                    titleTextView.Text = Title;
                    // Invalidate asks the view system for a redraw, so Title should be set from
                    // the UI thread.
                    titleTextView.Invalidate();
                }
            }
        }

        public HeaderBackButtonControl(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            // The layout is inflated before the attributes are read, but titleTextView is still
            // null here, so a title given in XML is only stored until OnFinishInflate applies it.
            InitializeViews(context);

            TypedArray a = context.ObtainStyledAttributes(
                attrs, Resource.Styleable.HeaderBackButtonControl);

            Title = a.GetString(Resource.Styleable.HeaderBackButtonControl_backButtonHeaderTitle);
            HeaderBackButtonLabel = a.GetString(Resource.Styleable.HeaderBackButtonControl_backButtonHeaderLabel);
            a.Recycle();
        }

        private void InitializeViews(Context context)
        {
            LayoutInflater vi = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            vi.Inflate(Resource.Layout.HeaderBackButtonControl, this);
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            FindControlsAndInflateValuesFromAttributes();
            // The title view is looked up before the back button is wired; both come from the
            // layout inflated in the constructor.
            SetupBackButton();
        }

        protected void FindControlsAndInflateValuesFromAttributes()
        {
            this.titleTextView = FindViewById<TextView>(Resource.Id.HeaderBackTitle);
            // Running the setter again now pushes the XML title to the view; a null title leaves
            // the layout's own text in place.
            if (title != null)
            {
                Title = title;
            }
        }

        protected void SetupBackButton()
        {
            Button backButton = FindViewById<Button>(Resource.Id.HeaderBackButton);
            // Finishes whichever activity AirWareActivityManager.CurrentActivity holds at click
            // time; nothing happens when it is null.
            backButton.Click += (object sender, System.EventArgs args) =>
            {
                AirWareActivityManager.CurrentActivity?.Finish();
            };
        }
    }
}
