/*
 * A compound Android view that shows up to two trimmer selections, left and right, each with a
 * label and a tappable text holding the chosen switch name. Tapping a side remembers that side in
 * _sideBeingEdited, packs its current id, function, sub-function and range into JSON, and starts
 * OtfSelectorActivity with that JSON and three per-instance action strings. Results come back as
 * local broadcasts on those action strings: a change updates the remembered side and raises its
 * event, and a cancel clears the remembered side. Receivers are registered in OnFinishInflate,
 * removed by FreeResources when the view detaches, and registered again on attach.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.LocalBroadcastManager.Content;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views;
using IXInterface.Constants;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Constants = IXInterface.Constants;

namespace AirWare.UI.Controls
{
    public class OtfSelectorControl2 : LinearLayout, IDisposable
    {
        /// <summary>
        /// Extra keys put on the intent that opens the selector: the JSON-serialized OtfDetails and
        /// the three action strings to broadcast results on.
        /// </summary>
        public static readonly string LOAD_OPTIONS_KEY_EXTRA_INTENT_LABEL = "LoadOptions";
        public static readonly string OTF_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL = "OtfChangedBroadcastId";
        public static readonly string RANGE_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL = "RangeChangedBroadcastId";
        public static readonly string CANCEL_BROADCAST_ID_EXTRA_INTENT_LABEL = "CancelBroadcastId";

        /// <summary>
        /// Extra keys read from the result broadcasts by the nested receivers.
        /// </summary>
        public static readonly string SELECTED_OTF_INTENT_LABEL = "SelectedOtf";
        public static readonly string RANGE_MIN_INTENT_LABEL = "RangeMin";
        public static readonly string RANGE_MAX_INTENT_LABEL = "RangeMax";

        /// <summary>
        /// SingleOtf hides the right side, heading and spacers; DualOtfInv swaps the sub-function
        /// numbers the two sides send.
        /// </summary>
        public enum DisplayModes
        {
            SingleOtf,
            DualOtf,
            DualOtfInv,
        }

        /// <summary>
        /// Serialized with JsonConvert, so the property names become the JSON keys in the
        /// LoadOptions extra.
        /// </summary>
        public class OtfDetails
        {
            public string SwitchLabel { get; set; }
            public Constants.DEVID TrimId { get; set; }
            public Constants.OtfFunction Function { get; set; }
            public uint SubFunction { get; set; }
            public uint FunctionIndex { get; set; }
            public int MinValue { get; set; }
            public int MaxValue { get; set; }
        }

        /// <summary>
        /// None means no edit is pending, and result broadcasts are then ignored.
        /// </summary>
        public enum Side
        {
            Left,
            Right,
            None
        }

        private Context _context;

        private string _otfChangedBroadcastId;
        private string _rangeChangedBroadcastId;
        private string _cancelBroadcastId;

        private OtfChangedReceiver _otfBroadcastReceiver;
        private RangeChangedReceiver _rangeBroadcastReceiver;
        private OtfSelectorCancelReceiver _cancelBroadcastReceiver;

        public bool IsOpen { get; private set; }
        /// <summary>
        /// Links a tap to the broadcasts that follow it; it stays set after a result arrives, so
        /// later broadcasts keep updating that side until a cancel or another tap.
        /// </summary>
        private Side _sideBeingEdited = Side.None;
        private DisplayModes _displayMode = DisplayModes.DualOtf;

        public TextView Heading;

        /// <summary>
        /// Raised after a broadcast changes that side's id; the sender is this control and the args
        /// are empty.
        /// </summary>
        public EventHandler LeftOtfChanged;
        public EventHandler RightOtfChanged;

        public EventHandler LeftRangeChanged;
        public EventHandler RightRangeChanged;

        /// <summary>
        /// Sent as MinValue/MaxValue when the side is tapped and replaced whole by range
        /// broadcasts; both start at -150..150.
        /// </summary>
        public Tuple<int, int> LeftRange { get; set; } = new Tuple<int, int>(-150, 150);
        public Tuple<int, int> RightRange { get; set; } = new Tuple<int, int>(-150, 150);

        private Space _space1;
        private Space _space2;

        private LinearLayout _leftOtfLayout;
        private TextView _leftLabel;
        private TextView _leftTrimmerText;
        private LinearLayout _leftOtfSwitchLayout;

        private LinearLayout _rightOtfLayout;
        private TextView _rightLabel;
        private TextView _rightTrimmerText;
        private LinearLayout _rightOtfSwitchLayout;

        public OtfSelectorControl2(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Seeds both sides with DEVID.Null so the LeftOTF/RightOTF getters always find their
            // key; this replaces the empty dictionary from the field initializer.
            _switches = new Dictionary<Side, Constants.DEVID>() { { Side.Left, Constants.DEVID.Null}, { Side.Right, Constants.DEVID.Null } };

            _context = context;

            // A fresh GUID per instance makes each IntentFilter unique, so two of these controls
            // on one screen only receive their own results.
            _otfChangedBroadcastId = Guid.NewGuid().ToString();
            _rangeChangedBroadcastId = Guid.NewGuid().ToString();
            _cancelBroadcastId = Guid.NewGuid().ToString();

            InflateViews(context);
        }

        public DisplayModes DisplayMode
        {
            get { return _displayMode; }
            set
            {
                _displayMode = value;
                // Needs FindControls to have run first, since the layouts and Heading are null
                // until OnFinishInflate; setting it earlier throws.
                var x = value == DisplayModes.SingleOtf ? ViewStates.Gone : ViewStates.Visible;
                _rightOtfLayout.Visibility = x;
                Heading.Visibility = x;
                _space1.Visibility = x;
                _space2.Visibility = x;
            }
        }

        private Dictionary<Side, Constants.DEVID> _switches = new Dictionary<Side, Constants.DEVID>();

        /// <summary>
        /// The setter stores the id and shows its full Otf-screen name in the left trimmer text.
        /// </summary>
        public Constants.DEVID LeftOTF
        {
            get { return _switches[Side.Left]; }
            set
            {
                _switches[Side.Left] = value;

                var label = SwitchNameUtils.GetFullName(Resources, value, ScreenName.Otf);
                _leftTrimmerText.Text = label;
            }
        }

        public string LeftOtfLabel
        {
            get { return _leftLabel.Text; }
            set { _leftLabel.Text = value; }
        }

        public Constants.DEVID RightOTF
        {
            get { return _switches[Side.Right]; }
            set
            {
                _switches[Side.Right] = value;

                var label = SwitchNameUtils.GetFullName(Resources, value, ScreenName.Otf);
                _rightTrimmerText.Text = label;
            }
        }

        public string RightOtfLabel
        {
            get { return _rightLabel.Text; }
            set { _rightLabel.Text = value; }
        }

        /// <summary>
        /// Copied into every OtfDetails on tap; they stay at their default values until SetFunction
        /// is called.
        /// </summary>
        Constants.OtfFunction _function;
        uint _functionIndex;

        private void InflateViews(Context context)
        {
            var layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            layoutInflater.Inflate(Resource.Layout.OtfSelectorControl2, this);
        }

        protected override void OnFinishInflate()
        {
            // Views must be found before handlers attach to them and before anything writes to
            // them.
            FindControls();

            RegisterEventHandlers();

            SetupOtfBroadcastReceiver();
            SetupRangeBroadcastReceiver();
            SetupCancelBroadcastReceiver();
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // OnFinishInflate has already registered the receivers, so the null checks avoid
            // registering twice; after FreeResources nulls them, re-attaching registers new ones.
            if (_otfBroadcastReceiver == null) { SetupOtfBroadcastReceiver(); }
            if (_rangeBroadcastReceiver == null) { SetupRangeBroadcastReceiver(); }
            if (_cancelBroadcastReceiver == null) { SetupCancelBroadcastReceiver(); }
        }

        /// <summary>
        /// Receivers are unregistered when the view leaves the window, so broadcasts stop reaching
        /// this control until OnAttachedToWindow registers them again.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            FreeResources();

            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Each receiver is unregistered only if present and its field then nulled, so calling this
        /// twice does nothing more and OnAttachedToWindow knows to register again.
        /// </summary>
        public void FreeResources()
        {
            if (_otfBroadcastReceiver != null)
            {
                LocalBroadcastManager.GetInstance(_context).UnregisterReceiver(_otfBroadcastReceiver);
            }

            _otfBroadcastReceiver = null;

            if (_rangeBroadcastReceiver != null)
            {
                LocalBroadcastManager.GetInstance(_context).UnregisterReceiver(_rangeBroadcastReceiver);
            }

            _rangeBroadcastReceiver = null;

            if (_cancelBroadcastReceiver != null)
            {
                LocalBroadcastManager.GetInstance(_context).UnregisterReceiver(_cancelBroadcastReceiver);
            }

            _cancelBroadcastReceiver = null;
        }

        public void SetFunction(Constants.OtfFunction function, uint index = 0)
        {
            _function = function;
            _functionIndex = index;
        }

        public void Unsubscribe()
        {
        }

        private void FindControls()
        {
            Heading = FindViewById<TextView>(Resource.Id.otfHeadingText);
            _space1 = FindViewById<Space>(Resource.Id.otfSpace1);
            _space2 = FindViewById<Space>(Resource.Id.otfSpace2);

            _leftOtfLayout = FindViewById<LinearLayout>(Resource.Id.leftOtfSelectorLayout);
            _leftLabel = FindViewById<TextView>(Resource.Id.leftSwitchLabel);
            _leftTrimmerText = FindViewById<TextView>(Resource.Id.leftTrimmerText);

            _rightOtfLayout = FindViewById<LinearLayout>(Resource.Id.rightOtfSelectorLayout);
            _rightLabel = FindViewById<TextView>(Resource.Id.rightSwitchLabel);
            _rightTrimmerText = FindViewById<TextView>(Resource.Id.rightTrimmerText);

            // Must follow the trimmer text lookups because the setters write the Null switch name
            // into those views.
            LeftOTF = Constants.DEVID.Null;
            RightOTF = Constants.DEVID.Null;

            _leftOtfSwitchLayout = FindViewById<LinearLayout>(Resource.Id.leftOtfSwitchLayout);
            _rightOtfSwitchLayout = FindViewById<LinearLayout>(Resource.Id.rightOtfSwitchLayout);

            // The background is picked once from Globals.Theme at inflation; a later theme change
            // does not restyle these layouts.
            var backgroundId = Globals.Theme == AppTheme.Light ? Resource.Drawable.otf_background : Resource.Drawable.otf_background_dark;
            _leftOtfSwitchLayout.SetBackgroundResource(backgroundId);
            _rightOtfSwitchLayout.SetBackgroundResource(backgroundId);
        }

        private void RegisterEventHandlers()
        {
            _leftTrimmerText.Click += _leftTrimmerText_Click;
            _rightTrimmerText.Click += _rightTrimmerText_Click;
        }

        private void _leftTrimmerText_Click(object sender, System.EventArgs e)
        {
            // A disabled control ignores taps, so no selector opens.
            if (!Enabled) { return; }

            // Left sends sub-function 0 and right sends 1, except in DualOtfInv where left sends 1
            // and right 0.
            uint subFunction = _displayMode == DisplayModes.DualOtfInv ? 1u : 0u;
            var details = new OtfDetails
            {
                SwitchLabel = _leftLabel.Text,
                TrimId = LeftOTF,
                Function = _function,
                FunctionIndex = _functionIndex,
                SubFunction = subFunction,

                MinValue = LeftRange.Item1,
                MaxValue = LeftRange.Item2,
            };

            HandleOtfEdit(Side.Left, details);
        }

        private void _rightTrimmerText_Click(object sender, System.EventArgs e)
        {
            if (!Enabled) { return; }

            // Unlike the left side, the right side sends an empty SwitchLabel instead of its label
            // text.
            uint subFunction = _displayMode == DisplayModes.DualOtfInv ? 0u : 1u;
            var details = new OtfDetails
            {
                SwitchLabel = "",
                TrimId = RightOTF,
                Function = _function,
                FunctionIndex = _functionIndex,
                SubFunction = subFunction,

                MinValue = RightRange.Item1,
                MaxValue = RightRange.Item2,
            };

            HandleOtfEdit(Side.Right, details);
        }

        private void SetupOtfBroadcastReceiver()
        {
            // The receiver forwards the decoded id to HandleOtfChangedReceived, listening only for
            // this instance's OTF action string.
            _otfBroadcastReceiver = new OtfChangedReceiver(HandleOtfChangedReceived);

            var filter = new IntentFilter(_otfChangedBroadcastId);
            LocalBroadcastManager.GetInstance(_context).RegisterReceiver(_otfBroadcastReceiver, filter);
        }

        private void SetupRangeBroadcastReceiver()
        {
            _rangeBroadcastReceiver = new RangeChangedReceiver(HandleRangeChangedReceived);

            var filter = new IntentFilter(_rangeChangedBroadcastId);
            LocalBroadcastManager.GetInstance(_context).RegisterReceiver(_rangeBroadcastReceiver, filter);
        }

        private void SetupCancelBroadcastReceiver()
        {
            // A cancel only clears the edited side, so OTF or range broadcasts arriving afterwards
            // are dropped.
            _cancelBroadcastReceiver = new OtfSelectorCancelReceiver(() => { _sideBeingEdited = Side.None; });

            var filter = new IntentFilter(_cancelBroadcastId);
            LocalBroadcastManager.GetInstance(_context).RegisterReceiver(_cancelBroadcastReceiver, filter);
        }

        private void HandleOtfChangedReceived(Constants.DEVID trimId)
        {
            // Results with no pending edit, such as after a cancel, change nothing.
            if (_sideBeingEdited == Side.None) { return; }

            var otfHandler = _sideBeingEdited == Side.Left ? LeftOtfChanged : RightOtfChanged;

            var trimmerTextView = _sideBeingEdited == Side.Left ? _leftTrimmerText : _rightTrimmerText;

            // The id is stored before the event fires so handlers reading LeftOTF or RightOTF see
            // the new value.
            _switches[_sideBeingEdited] = trimId;

            var otfLabel = SwitchNameUtils.GetFullName(Resources, trimId, ScreenName.Otf);
            trimmerTextView.Text = otfLabel;

            otfHandler?.Invoke(this, new EventArgs());

            // Runs after the side's event for either side, telling the dashboard activity held in
            // a static field to reload its trim report cache.
            DashboardActivity._dashboardActivity.ReloadTrimReportCache();
        }

        private void HandleRangeChangedReceived(int min, int max)
        {
            // Example: with the left side being edited, a broadcast carrying RangeMin -80 and
            // RangeMax 120 sets LeftRange to (-80, 120) and fires LeftRangeChanged.
            if (_sideBeingEdited == Side.None) { return; }

            EventHandler handler;

            if (_sideBeingEdited == Side.Left)
            {
                handler = LeftRangeChanged;
                LeftRange = new Tuple<int, int>(min, max);
            }
            else
            {
                handler = RightRangeChanged;
                RightRange = new Tuple<int, int>(min, max);
            }

            handler?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// The side is recorded before the activity starts so that any broadcast it sends is routed
        /// to the right side.
        /// </summary>
        private void HandleOtfEdit(Side sideToEdit, OtfDetails details)
        {
            _sideBeingEdited = sideToEdit;

            string jsonString = JsonConvert.SerializeObject(details);

            IsOpen = true;

            var intent = new Intent(Context, typeof(OtfSelectorActivity));
            intent.PutExtra(LOAD_OPTIONS_KEY_EXTRA_INTENT_LABEL, jsonString);
            intent.PutExtra(OTF_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL, _otfChangedBroadcastId);
            intent.PutExtra(RANGE_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL, _rangeChangedBroadcastId);
            intent.PutExtra(CANCEL_BROADCAST_ID_EXTRA_INTENT_LABEL, _cancelBroadcastId);

            // The activity is launched from AirWareActivityManager.CurrentActivity rather than
            // from this view's context.
            AirWareActivityManager.CurrentActivity.StartActivity(intent);
        }

        /// <summary>
        /// Turns an OTF result intent into a DEVID for the callback.
        /// </summary>
        private class OtfChangedReceiver : BroadcastReceiver
        {
            Action<Constants.DEVID> _callback;
            public OtfChangedReceiver(Action<Constants.DEVID> callback)
            {
                _callback = callback;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                // A broadcast without the SelectedOtf extra yields DEVID.Null, which then becomes
                // the side's id.
                Constants.DEVID newOtf = (Constants.DEVID)intent.GetIntExtra(SELECTED_OTF_INTENT_LABEL, (int)Constants.DEVID.Null);
                _callback(newOtf);
            }
        }

        private class RangeChangedReceiver : BroadcastReceiver
        {
            Action<int, int> _callback;
            public RangeChangedReceiver(Action<int, int> callback)
            {
                _callback = callback;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                // Missing extras fall back to -100 and 100, not to the -150..150 starting range.
                int min = intent.GetIntExtra(RANGE_MIN_INTENT_LABEL, -100);
                int max = intent.GetIntExtra(RANGE_MAX_INTENT_LABEL, 100);

                _callback(min, max);
            }
        }

        /// <summary>
        /// Ignores the intent's contents; any broadcast on the cancel action string triggers the
        /// callback.
        /// </summary>
        private class OtfSelectorCancelReceiver : BroadcastReceiver
        {
            Action _callback;
            public OtfSelectorCancelReceiver(Action callback)
            {
                _callback = callback;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                _callback();
            }
        }

    }
}
