/*
 * Full-screen numeric entry screen that edits one number and hands it back to the launching view.
 * OnCreate reads the broadcast action, starting value, input type and optional JSON range from the
 * launching Intent, then installs input filters on the edit box. Pressing Done on the soft
 * keyboard, or pressing Back, stores the parsed value in the static ResultValue, sends it as a
 * local broadcast under the caller's action string and finishes the activity. While the screen is
 * shown, it reapplies immersive system UI flags whenever the navigation bar comes back.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.LocalBroadcastManager.Content;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using Java.Lang;
using Java.Text;
using Java.Util;
using Newtonsoft.Json;
using Shared;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Implements the editor-action listener to catch the keyboard's Done key, and the system-UI
    /// listener to re-hide the navigation bar.
    /// </summary>
    [Activity(Label = "NumberKeyboardActivity", Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]
    public class NumberKeyboardActivity : Activity, TextView.IOnEditorActionListener, View.IOnSystemUiVisibilityChangeListener
    {
        /// <summary>
        /// Value to be read after returning from activity as it is not recommended to use <see cref="StartActivityForResult(Intent, int)"/> when launching a new Activity from a view.
        /// </summary>
        public static float ResultValue { get; set; }
        public string Text
        {
            get
            {
                return _targetEditText.Text;
            }
        }
        /// <summary>
        /// Returns the number of Value of the edit box.
        /// </summary>
        public float Value
        {
            // Parses with the default Java locale's number format, so "3,7" in a comma-decimal
            // locale gives 3.7, which Integer mode floors to 3. Floor rounds negatives down, so
            // -2.5 becomes -3.
            get
            {
                float val;
                try
                {
                    val = NumberFormat.Instance.Parse(_targetEditText.Text).FloatValue();
                    if (_inputType == NumberTextEdit.EInputType.Integer)
                        val = (float)System.Math.Floor(val);
                }
                catch (System.Exception)
                {
                    // Text that cannot be parsed, including an empty box, reads as 0.
                    val = 0;
                }
                return val;
            }
            set
            {
                float val = (float)value;
                if (_inputType == NumberTextEdit.EInputType.Integer)
                    val = (float)System.Math.Floor(val);
                // Formatting uses the same locale-aware NumberFormat as the getter, so the text
                // written here parses back to the same value.
                _targetEditText.Text = NumberFormat.Instance.Format(val);
            }
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.NumberKeyboardActivity);
            _targetEditText = FindViewById<EditText>(Resource.Id.target);
            // set up broadcaster and recover last value from the text box.
            _itemChangedBroadcastId = Intent.GetStringExtra(NumberTextEdit.BROADCAST_ID_EXTRA_INTENT_LABEL);
            _inputValue = Intent.GetFloatExtra(NumberTextEdit.INPUT_VALUE_INTENT_LABEL, 0);
            var newValue = Intent.GetIntExtra(NumberTextEdit.INPUT_TYPE_INTENT_LABEL, (int)_inputType);
            // Only the two known input types are accepted; any other integer leaves the default,
            // Decimal.
            if(newValue == (int)NumberTextEdit.EInputType.Decimal || newValue == (int)NumberTextEdit.EInputType.Integer)
                _inputType = (NumberTextEdit.EInputType)newValue;
            var range = Intent.GetStringExtra(NumberTextEdit.RANGE_VALUE_INTENT_LABEL);
            if(range != null)
            {
                try
                {
                    // SetRange is reached before _initialSetupComplete is set, so it only stores
                    // the bounds; filters are built later by the explicit UpdateFilters call.
                    // Malformed JSON is ignored, which leaves the range at 0..0 and means no range
                    // filter.
                    var rangeObj = JsonConvert.DeserializeObject<NumberTextEdit.Range>(range);
                    SetRange(rangeObj.Min, rangeObj.Max);
                }
                catch (System.Exception) { }
            }
            _targetEditText.SetOnEditorActionListener(this);
            // The starting value is written before UpdateFilters installs the filters, so the
            // initial text is not run through them.
            Value = _inputValue;
            UpdateFilters();
            _initialSetupComplete = true;
        }
        protected override void OnResume()
        {
            base.OnResume();
            var DecorView = this.Window.DecorView;
            //Set options to try to maintain full screen on other options (like opening keyboard).
            int uiOptions =
                (int)SystemUiFlags.Fullscreen |
                (int)SystemUiFlags.HideNavigation |
                (int)SystemUiFlags.LayoutStable |
                (int)SystemUiFlags.LayoutHideNavigation |
                (int)SystemUiFlags.LayoutFullscreen |
                (int)SystemUiFlags.ImmersiveSticky;
            // The same flag set is reapplied by UpdateDecorSettings after the navigation bar
            // reappears.
            DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;

            DecorView.SetOnSystemUiVisibilityChangeListener(this);

            // Requesting focus here lets the edit box receive typed input as soon as the screen
            // resumes.
            _targetEditText.RequestFocus();
        }

        protected override void OnStop()
        {
            // Hides the keyboard before stopping, so it does not stay open after this screen
            // leaves.
            HideKeyboard();
            base.OnStop();
        }
        /// <summary>
        /// Updates the filters to the current values in lower, upper and _inputType.
        /// </summary>
        private void UpdateFilters()
        {
            // The separator follows the device's default locale, for example ',' instead of '.',
            // and is used by both the key listener and the separator filter.
            char _separator = DecimalFormatSymbols.GetInstance(Java.Util.Locale.Default).DecimalSeparator;
            string _valid = "0123456789-" + ((_inputType == Controls.NumberTextEdit.EInputType.Decimal) ? _separator.ToString() : string.Empty);
            // Equal bounds, which includes the 0..0 left when no range is passed, mean no range
            // check; only the 9-character limit and the single-separator rule apply.
            if (_min == _max) //if min and max are the same, then just limit input and set key listener.
            {
                _targetEditText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(9), new SeparatorFilter(_separator) });
            }
            else
            {
                _targetEditText.SetFilters(new IInputFilter[] { new RangeInputFilter(_min, _max), new InputFilterLengthFilter(9), new SeparatorFilter(_separator) });
            }
            // Restricts which keys are accepted: digits and '-', plus the separator only in
            // Decimal mode.
            _targetEditText.KeyListener = DigitsKeyListener.GetInstance(_valid);
        }
        public void SetRange(double min, double max)
        {
            _min = min;
            _max = max;
            // Before OnCreate finishes, the bounds are only stored, because the edit box and input
            // type are not ready yet.
            if (_initialSetupComplete)
            {
                UpdateFilters();
            }
        }
        private void HandleDoneClick()
        {
            BroadcastResultValue();
            // Broadcast happens before Finish, so the receiver gets the value while this activity
            // is still alive.
            Finish();
            return;
        }
        /// <summary>
        /// Force hides the keyboard, clears the focus from the edit box and sets the current activity's SoftInputMode to always hidden.
        /// </summary>
        private void HideKeyboard()
        {
            _targetEditText.ClearFocus();
            InputMethodManager im = (InputMethodManager)GetSystemService(Context.InputMethodService);
            im.HideSoftInputFromInputMethod(_targetEditText.WindowToken, HideSoftInputFlags.ImplicitOnly); //Hide keyboard.
            // Acts on whatever activity AirWareActivityManager reports as current, not necessarily
            // on this one.
            AirWareActivityManager.CurrentActivity.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden); //keep the soft keyboard hidden in the current activity.
        }
        /// <summary>
        /// Handles the Done action of the soft keyboard.
        /// </summary>
        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            if (actionId == ImeAction.Done)
            {
                HideKeyboard();
                // ResultValue must be set before HandleDoneClick, because the broadcast reads the
                // static field rather than the edit box.
                ResultValue = Value;
                HandleDoneClick();
            }
            // Returning true for every action marks all editor actions as handled, not only Done.
            return true;
        }
        public override void OnBackPressed()
        {
            // Back is treated like Done and does not call the base method: the current value is
            // always broadcast before the activity closes.
            ResultValue = Value;
            HandleDoneClick();
        }
        private void BroadcastResultValue()
        {
            Intent broadcast = new Intent(_itemChangedBroadcastId);
            broadcast.PutExtra(NumberTextEdit.RESULT_VALUE_INTENT_LABEL, ResultValue);
            // A local broadcast reaches only receivers registered with LocalBroadcastManager in
            // this app's process.
            LocalBroadcastManager.GetInstance(this).SendBroadcast(broadcast);
        }
        Android.OS.Handler _Handler = new Android.OS.Handler();
        public void OnSystemUiVisibilityChange([GeneratedEnum] StatusBarVisibility visibility)
        {
            try
            {
                int newVisState = (int)visibility;
                // A cleared HideNavigation bit in the reported flags means the navigation bar has
                // become visible again.
                bool navigationVisible = (newVisState & (int)SystemUiFlags.HideNavigation) == 0;
                if (navigationVisible)
                {
                    //put a timer to activate in 500ms because when keyboards close they hide status bars before this is called and if you just call it, nothing happens.
                    _Handler.PostDelayed(UpdateDecorSettings, 500);
                }
            }
            catch (System.Exception ex)
            {
                SollazaLogger.WriteLine("On System Visibility Change: " + ex.Message);
            }
        }
        /// <summary>
        /// Static, so the posted callback holds no reference to this instance and works on
        /// whichever activity is current when it runs.
        /// </summary>
        private static void UpdateDecorSettings()
        {
            try
            {
                // Skips activities that are gone, finishing or have no window, since the delayed
                // call may run after the screen has changed.
                if (AirWareActivityManager.CurrentActivity != null
                    && !AirWareActivityManager.CurrentActivity.IsFinishing
                    && AirWareActivityManager.CurrentActivity.Window != null)
                {
                    var decorView = AirWareActivityManager.CurrentActivity.Window.DecorView;
                    if (decorView != null)
                    {
                        int uiOptions =
                            (int)SystemUiFlags.Fullscreen |
                            (int)SystemUiFlags.HideNavigation |
                            (int)SystemUiFlags.LayoutStable |
                            (int)SystemUiFlags.LayoutHideNavigation |
                            (int)SystemUiFlags.LayoutFullscreen |
                            (int)SystemUiFlags.ImmersiveSticky;
                        decorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
                    }
                }
            }
            catch (System.Exception ex)
            {
                SollazaLogger.WriteLine("UpdateDecorSettings: " + ex.Message);
            }
        }
        /// <summary>
        /// Broadcast action read from the launching Intent in OnCreate.
        /// </summary>
        private string _itemChangedBroadcastId;
        private EditText _targetEditText;
        private float _inputValue;
        /// <summary>
        /// Set at the end of OnCreate; until then SetRange only stores its bounds.
        /// </summary>
        private bool _initialSetupComplete;
        /// <summary>
        /// Minimum value for digit limits
        /// </summary>
        private double _min;
        /// <summary>
        /// Maximum Value for digit limits.
        /// </summary>
        private double _max;
        private NumberTextEdit.EInputType _inputType = NumberTextEdit.EInputType.Decimal;

        #region InputFilters
        /// <summary>
        /// Rejects any insertion containing the decimal separator when the existing text already
        /// has one, so at most one separator can be typed.
        /// </summary>
        private class SeparatorFilter : Java.Lang.Object, IInputFilter
        {
            public SeparatorFilter(char sep)
            {
                _separator = sep.ToString();
            }
            public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
            {
                if (source.ToString().Contains(_separator) && dest.ToString().Contains(_separator))
                    return new Java.Lang.String(string.Empty);
                return null;
            }
            private readonly string _separator;
        }
        internal class RangeInputFilter : Java.Lang.Object, IInputFilter
        {
            public RangeInputFilter(double minVal, double maxVal)
            {
                _minValue = minVal;
                _maxValue = maxVal;
            }

            /// <summary>
            /// Accepts a change only if the resulting text parses as a number within the bounds.
            /// With a range of 10 to 100, typing 5 into an empty box gives "5", which is out of
            /// range, so the key is dropped. Text that does not parse, such as a lone "-", is also
            /// refused.
            /// </summary>
            public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
            {
                try
                {
                    // Builds the candidate text by putting the new chars in place of the span from
                    // dstart to dend, e.g. "12" with "5" at position 1 gives "152".
                    string destText = dest.ToString();
                    string newVal = destText.Substring(0, dstart) + source.ToString().Substring(start, end - start) + destText.Substring(dend);
                    if (double.TryParse(newVal, out double input) && IsInRange(_minValue, _maxValue, input))
                        return null;
                }
                catch (System.Exception ex) { SollazaLogger.WriteLine("FilterFormatted Error: " + ex.Message); }
                // For a deletion the source span is empty, so this empty replacement matches what
                // was asked and the deletion still goes through.
                return new Java.Lang.String(string.Empty);
            }
            private bool IsInRange(double a, double b, double c)
            {
                // Bound order does not matter: with a=100, b=10, c=50, b>a is false, so the check
                // is 50>=10 and 50<=100, which is true. Both ends are inclusive.
                return b > a ? c >= a && c <= b : c >= b && c <= a;
            }
            private double _minValue;
            private double _maxValue;
        }
        #endregion
    }
}
