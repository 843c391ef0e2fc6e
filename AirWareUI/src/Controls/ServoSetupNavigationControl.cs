/*
 * Draws a row of seven servo-setup tabs, highlights the one for the current screen, and switches
 * screens when another tab is tapped. The constructor inflates the tab layout into this control
 * and reads which tab is active from the XML attribute. OnFinishInflate then looks up each tab's
 * text and highlight views, hooks their click handlers and colours them. The active tab lives in
 * _activeBtn, which the highlight logic and every click handler read. Tapping an inactive tab
 * starts that tab's activity and finishes the hosting one.
 */
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AirWare.UI.Views;
using System;

using Android.App;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Shared;
using Math = System.Math;

using Newtonsoft.Json;
using System.Timers;

namespace AirWare.UI.Controls
{
    public class ServoSetupNavigationControl : LinearLayout
    {
        /// <summary>
        /// Enum names are matched, ignoring case, against the activeBtn attribute string given in
        /// the layout XML.
        /// </summary>
        protected enum ActiveButtons
        {
            Reverse,
            Travel,
            SubTrim,
            Speed,
            AbsTravel,
            Names,
            Balance
        }

        Context _context;
        /// <summary>
        /// Set once in the constructor; nothing here changes it afterwards.
        /// </summary>
        ActiveButtons _activeBtn;

        TextView ReverseText;
        TextView TravelText;
        TextView SubTrimText;
        TextView SpeedText;
        TextView AbsoluteTravelText;
        TextView NamesText;
        TextView BalanceText;

        View ReverseHighlight;
        View TravelHighlight;
        View SubTrimHighlight;
        View SpeedHighlight;
        View AbsoluteTravelHighlight;
        View NamesHighlight;
        View BalanceHighlight;

        /// <summary>
        /// Both hold colour resource IDs, not colour values; GetButtonTextColor resolves them
        /// against the context.
        /// </summary>
        int _selColor;
        int _normColor;

        public ServoSetupNavigationControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _selColor = Globals.Theme == AppTheme.Light ? Resource.Color.BurntOrange : Resource.Color.PumpkinOrange;
            _normColor = Globals.Theme == AppTheme.Light ? Resource.Color.UnselectedTab : Resource.Color.White;

            _context = context;
            // Inflating with this as the root adds the layout's children to this LinearLayout; if
            // inflation throws, the message (empty when null) is logged and construction
            // continues.
            InitializeViews(context);

            // Get the default active button from the attributes.  If it doesn't exist, 
            // we'll just use the Reverse button.
            TypedArray styledAttrs = context.ObtainStyledAttributes(attrs, Resource.Styleable.ServoSetupNavigationControl);
            string currentMenuItem = styledAttrs.GetString(Resource.Styleable.ServoSetupNavigationControl_activeBtn);
            // With ignoreCase true, "speed" or "SPEED" gives Speed, and Enum.TryParse also accepts
            // numeric strings, so "3" also yields Speed; a missing attribute (null) or an unknown
            // name falls back to Reverse.
            if (!Enum.TryParse<ActiveButtons>(currentMenuItem, true, out _activeBtn)) {
                _activeBtn = ActiveButtons.Reverse;
            }
            // Returns the TypedArray to the framework for reuse, so it must follow the last
            // attribute read.
            styledAttrs.Recycle();
        }

        private void InitializeViews(Context context)
        {
            try {
                this._context = context;

                LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                inflater.Inflate(Resource.Layout.ServoSetupNavigationControl, this);

            }
            catch (Exception ex) {
                SollazaLogger.WriteLine(ex.Message ?? "");
            }
        }

        // Called after the view's XML is inflated into the Android view. We need to wait until
        //   this point before we can get controls or controls inside our layout.
        protected override void OnFinishInflate()
        {
            // For an XML-inflated view this runs after the constructor, so _activeBtn is already
            // set when UpdateHighlights reads it.
            base.OnFinishInflate();

            // Get control references
            FindControls();

            // Highlight the proper buttons
            UpdateHighlights();
        }

        /// <summary>
        /// Pairs each tab's text with its highlight bar and attaches one click handler; running it
        /// twice would attach duplicate handlers.
        /// </summary>
        protected void FindControls()
        {
            ReverseText = FindViewById<TextView>(Resource.Id.ReverseText);
            ReverseHighlight = FindViewById<View>(Resource.Id.ReverseHighlight);
            ReverseText.Click += ReverseText_Click;

            TravelText = FindViewById<TextView>(Resource.Id.TravelText);
            TravelHighlight = FindViewById<View>(Resource.Id.TravelHighlight);
            TravelText.Click += TravelText_Click;

            SubTrimText = FindViewById<TextView>(Resource.Id.SubTrimText);
            SubTrimHighlight = FindViewById<View>(Resource.Id.SubTrimHighlight);
            SubTrimText.Click += SubTrimText_Click;

            SpeedText = FindViewById<TextView>(Resource.Id.SpeedText);
            SpeedHighlight = FindViewById<View>(Resource.Id.SpeedHighlight);
            SpeedText.Click += SpeedText_Click;

            AbsoluteTravelText = FindViewById<TextView>(Resource.Id.AbsoluteTravelText);
            AbsoluteTravelHighlight = FindViewById<View>(Resource.Id.AbsoluteTravelHighlight);
            AbsoluteTravelText.Click += AbsoluteTravelText_Click;

            NamesText = FindViewById<TextView>(Resource.Id.NamesText);
            NamesHighlight = FindViewById<View>(Resource.Id.NamesHighlight);
            NamesText.Click += NamesText_Click;

            BalanceText = FindViewById<TextView>(Resource.Id.BalanceText);
            BalanceHighlight = FindViewById<View>(Resource.Id.BalanceHighlight);
            BalanceText.Click += BalanceText_Click;
        }

        protected Android.Graphics.Color GetButtonTextColor(ActiveButtons btn)
        {
            // The active tab gets the selected colour and every other tab the normal one, both
            // picked per theme in the constructor. For example, with the Light theme the active
            // tab is BurntOrange and the rest use UnselectedTab.
            int idx = (btn == _activeBtn) ? _selColor : _normColor;
            return new Android.Graphics.Color(ContextCompat.GetColor(_context, idx));
        }

        protected ViewStates GetButtonVisibility(ActiveButtons btn)
        {
            // Gone rather than Invisible, so inactive highlight bars take no layout space; exactly
            // one bar is shown, since _activeBtn holds one value.
            return (_activeBtn == btn) ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Needs FindControls to have run first, since it dereferences every text and highlight
        /// field.
        /// </summary>
        protected void UpdateHighlights ()
        {
            ReverseText.SetTextColor(GetButtonTextColor(ActiveButtons.Reverse));
            TravelText.SetTextColor(GetButtonTextColor(ActiveButtons.Travel));
            SubTrimText.SetTextColor(GetButtonTextColor(ActiveButtons.SubTrim));
            SpeedText.SetTextColor(GetButtonTextColor(ActiveButtons.Speed));
            AbsoluteTravelText.SetTextColor(GetButtonTextColor(ActiveButtons.AbsTravel));
            NamesText.SetTextColor(GetButtonTextColor(ActiveButtons.Names));
            BalanceText.SetTextColor(GetButtonTextColor(ActiveButtons.Balance));

            ReverseHighlight.Visibility = GetButtonVisibility(ActiveButtons.Reverse);
            TravelHighlight.Visibility = GetButtonVisibility(ActiveButtons.Travel);
            SubTrimHighlight.Visibility = GetButtonVisibility(ActiveButtons.SubTrim);
            SpeedHighlight.Visibility = GetButtonVisibility(ActiveButtons.Speed);
            AbsoluteTravelHighlight.Visibility = GetButtonVisibility(ActiveButtons.AbsTravel);
            NamesHighlight.Visibility = GetButtonVisibility(ActiveButtons.Names);
            BalanceHighlight.Visibility = GetButtonVisibility(ActiveButtons.Balance);
        }

        protected void LaunchActivityandFinish(System.Type activityToLaunch)
        {
            // If the context is not an Activity, nothing happens and the tap is ignored.
            Activity activity = _context as Activity;
            if (activity != null)
            {
                // Finishing right after starting the new screen replaces the current one instead
                // of stacking setup screens on each other.
                activity.StartActivity(activityToLaunch);
                activity.Finish();
            }
        }

        #region Event Handlers
        private void ReverseText_Click(object sender, EventArgs e)
        {
            // Tapping the tab that is already active does nothing, so the current screen is not
            // relaunched; the other six handlers follow the same pattern.
            if (_activeBtn != ActiveButtons.Reverse) {
                LaunchActivityandFinish(typeof(ChannelReverseActivity));
            }
        }

        private void TravelText_Click(object sender, EventArgs e)
        {
            if (_activeBtn != ActiveButtons.Travel) {
                LaunchActivityandFinish(typeof(NewChannelTravelAdjust));
            }
        }

        private void SubTrimText_Click(object sender, EventArgs e)
        {
            if (_activeBtn != ActiveButtons.SubTrim) {
                LaunchActivityandFinish(typeof(NewChannelSubTrim));
            }
        }

        private void SpeedText_Click(object sender, EventArgs e)
        {
            if (_activeBtn != ActiveButtons.Speed) {
                LaunchActivityandFinish(typeof(NewChannelSpeed));
            }
        }

        private void AbsoluteTravelText_Click(object sender, EventArgs e)
        {
            if (_activeBtn != ActiveButtons.AbsTravel) {
                LaunchActivityandFinish(typeof(NewChannelAbsoluteTravel));
            }
        }

        private void NamesText_Click(object sender, EventArgs e)
        {
            if (_activeBtn != ActiveButtons.Names) {
                LaunchActivityandFinish(typeof(ChannelNamesActivity));
            }
        }

        private void BalanceText_Click(object sender, EventArgs e)
        {
            if (_activeBtn != ActiveButtons.Balance) {
                LaunchActivityandFinish(typeof(ChannelBalanceActivity));
            }
        }
        #endregion
    }
}
