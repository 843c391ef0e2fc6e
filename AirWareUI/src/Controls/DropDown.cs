/*
 * Shows the key of the selected option in a styled box and, on tap, opens SpinnerActivity to pick
 * from a string-to-int option map. The options travel as JSON in the intent, together with two
 * broadcast ids made per instance. Replies arrive as LocalBroadcastManager broadcasts on those
 * ids, where the nested receivers registered in OnFinishInflate either apply the chosen pair or
 * just clear IsOpen. SetOptions must run before the first tap. FreeResources, also called on
 * detach, unregisters the receivers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Views;
using AndroidX.LocalBroadcastManager.Content;
using Newtonsoft.Json;
using Exception = System.Exception;
using AirWare.UI.Views.Dialogs;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Represents a dropdown control in AirWare style.
    /// </summary>
    public class DropDown : LinearLayout
    {
        private LinearLayout _layout;
        private TextView _airwareSpinnerText;
        private string _optionsJson;
        private Dictionary<string, int> _options;

        /// <summary>
        /// Shown instead of the selected key while the control is disabled.
        /// </summary>
        private readonly string _defaultSpinnerText;

        public event EventHandler<KeyValuePair<string, int>> ItemSelected;

        public KeyValuePair<string, int> SelectedItem { get; private set; }

        public bool IsOpen { get; private set; }
        
        public string Title { get; set; }
        
        public string HelperText { get; set; }

        // Generate a unique ID that will be used for Spinner Activities to broadcast selection
        private readonly string _itemChangedBroadcastId;
        /// <summary>
        /// A separate cancel id lets a cancel clear IsOpen without changing the selection.
        /// </summary>
        private readonly string _cancelBroadcastId;
        private readonly Context _context;

        /// <summary>
        /// Disabling replaces the visible text with the default text. Enabling shows
        /// SelectedItem.Key again, which is null if nothing has been selected yet.
        /// </summary>
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                _airwareSpinnerText.Text = value ? SelectedItem.Key : _defaultSpinnerText;
            }
        }

        public DropDown(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _context = context;
            _itemChangedBroadcastId = Guid.NewGuid().ToString();
            _cancelBroadcastId = Guid.NewGuid().ToString();
            _defaultSpinnerText = Resources.GetString(Resource.String.AirWare_13736_8776);

            TypedArray typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.AirWareSpinner);
            Title = typedArray.GetString(Resource.Styleable.AirWareSpinner_title);
            HelperText = typedArray.GetString(Resource.Styleable.AirWareSpinner_helperText);
            typedArray.Recycle();

            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.DropDown, this);
        }

        public void SetWidth(float newWidth)
        {
            _airwareSpinnerText.SetWidth((int)newWidth);
        }

        public void DisableBackgroundDrawable(bool disable)
        {
            int backgroundResource =
                disable ? Resource.Drawable.spinner_disabled_background : Resource.Drawable.spinner_background;
            _layout.SetBackgroundResource(backgroundResource);
        }

        /// <summary>
        /// The receivers are registered here, using ids the constructor has already created.
        /// </summary>
        protected override void OnFinishInflate()
        {
            _airwareSpinnerText = FindViewById<TextView>(Resource.Id.AirWareSpinnerText);
            _layout = FindViewById<LinearLayout>(Resource.Id.spinnerLayout);
            _layout.Click += OnAirWareSpinnerTextOnClick;
            _layout.SetBackgroundResource(BkgResource(true));
            
            var lBm = LocalBroadcastManager.GetInstance(_context);
            _itemChangedReceiver = new DropDownItemChangedReceiver(SetSelectedItemAndClose);
            lBm.RegisterReceiver(_itemChangedReceiver, new IntentFilter(_itemChangedBroadcastId));

            _cancelReceiver = new DropDownCancelReceiver(CloseDialog);
            lBm.RegisterReceiver(_cancelReceiver, new IntentFilter(_cancelBroadcastId));
        }

        protected override void OnDetachedFromWindow()
        {
            FreeResources();
            base.OnDetachedFromWindow();
        }

        private DropDownItemChangedReceiver _itemChangedReceiver;
        private DropDownCancelReceiver _cancelReceiver;

        /// <summary>
        /// Each field is nulled after unregistering, so a second call does nothing.
        /// </summary>
        public void FreeResources()
        {
            if (_itemChangedReceiver != null)
            {
                LocalBroadcastManager.GetInstance(_context).UnregisterReceiver(_itemChangedReceiver);
            }
            _itemChangedReceiver = null;
            if (_cancelReceiver != null)
            {
                LocalBroadcastManager.GetInstance(_context).UnregisterReceiver(_cancelReceiver);
            }
            _cancelReceiver = null;
        }

        private int BkgResource(bool enabled)
        {
            int drawableResource;
            if (enabled)
            {
                drawableResource = Globals.Theme == AppTheme.Light 
                    ? Resource.Drawable.spinner_background 
                    : Resource.Drawable.spinner_background_dark;
            }
            else
            {
                drawableResource = Globals.Theme == AppTheme.Light
                    ? Resource.Drawable.spinner_disabled_background
                    : Resource.Drawable.spinner_disabled_background_dark;
            }

            return drawableResource;
        }

        /// <summary>
        /// The missing-options check comes before the Enabled check, so a tap with no options
        /// throws even while the control is disabled. IsOpen stays true until a selection or cancel
        /// broadcast arrives.
        /// </summary>
        private void OnAirWareSpinnerTextOnClick(object sender, EventArgs args)
        {
            if (string.IsNullOrEmpty(_optionsJson))
            {
                throw new Exception("No options were set for DropDown.");
            }

            if (!Enabled) return;

            IsOpen = true;

            Intent intent = new Intent(Context, typeof(SpinnerActivity));
            intent.PutExtra(SpinnerActivity.LOAD_OPTIONS_KEY_EXTRA_INTENT_LABEL, _optionsJson);
            intent.PutExtra(SpinnerActivity.SELECTED_OPTION_EXTRA_INTENT_LABEL, SelectedItem.Key);
            intent.PutExtra(SpinnerActivity.ITEM_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL, _itemChangedBroadcastId);
            intent.PutExtra(SpinnerActivity.CANCEL_BROADCAST_ID_EXTRA_INTENT_LABEL, _cancelBroadcastId);
            intent.PutExtra(SpinnerActivity.TITLE_EXTRA_INTENT_LABEL, Title);
            intent.PutExtra(SpinnerActivity.HELPER_TEXT_EXTRA_INTENT_LABEL, HelperText);
            AirWareActivityManager.CurrentActivity.StartActivity(intent);
        }

        /// <summary>
        /// The first entry in the dictionary's enumeration order becomes selected, and an empty
        /// dictionary makes First throw. With notify false, ItemSelected is not raised.
        /// </summary>
        public void SetOptions(Dictionary<string, int> input, bool notify = true)
        {
            _options = input;
            _optionsJson = JsonConvert.SerializeObject(input);
            SetSelectedItem(input.First(), notify);
        }

        public Dictionary<string, int> GetOptions()
        {
            return _options;
        }

        private void CloseDialog()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Sets the selected item of the dropdown. 
        /// </summary>
        public void SetSelectedItemAndClose(KeyValuePair<string, int> input)
        {
            // The spinner screen is finished only if it is the current activity; the selection is
            // applied and ItemSelected raised in every case.
            IsOpen = false;
            AirWareActivity currentActivity = AirWareActivityManager.CurrentActivity;
            if (currentActivity.GetType() == typeof(SpinnerActivity)) currentActivity.Finish();
            SetSelectedItem(input, true);
        }

        /// <summary>
        /// Forecefully sets the selected from outside.
        /// </summary>
        public void SetSelectedItem(KeyValuePair<string, int> input, bool notify = true)
        {
            SelectedItem = input;
            _airwareSpinnerText.Text = input.Key;
            if (notify) ItemSelected?.Invoke(this, input);
        }

        /// <summary>
        /// Selects option by its index.
        /// </summary>
        public void SelectItemAtIndex(int index, bool notify = true)
        {
            // Example: options {"Low": 1, "High": 2} and index 1 give value 2, which selects
            // "High". An index outside the array throws. The lookup goes back through the value,
            // so two keys sharing a value resolve to the first of them.
            int value = _options.Values.ToArray()[index];
            SetSelectedItem(value, notify);
        }

        /// <summary>
        /// Selects option by its value.
        /// </summary>
        public void SetSelectedItem(int value, bool notify = true)
        {
            if (!_options.ContainsValue(value))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }

            // When several keys share the value, the first pair in enumeration order wins.
            var item = _options.First(pair => pair.Value == value);
            SetSelectedItem(item, notify);
        }

        /// <summary>
        /// Receives a broadcast when selection changes
        /// </summary>
        private class DropDownItemChangedReceiver : BroadcastReceiver
        {
            private readonly Action<KeyValuePair<string, int>> _callback;

            public DropDownItemChangedReceiver(Action<KeyValuePair<string, int>> callback)
            {
                _callback = callback;
            }
            public override void OnReceive(Context context, Intent intent)
            {
                // The extra holds the chosen pair as JSON, which Newtonsoft reads back into a
                // KeyValuePair.
                string serializedItem = intent.GetStringExtra(SpinnerActivity.SELECTED_ITEM_INTENT_LABEL);
                KeyValuePair<string,int> selectedItem = JsonConvert.DeserializeObject<KeyValuePair<string, int>>(serializedItem);
                _callback.Invoke(selectedItem);
            }
        }
        
        /// <summary>
        /// Receives a broadcast for cancelled events (usually if the user navigates away from Spinner Activity)
        /// </summary>
        private class DropDownCancelReceiver : BroadcastReceiver
        {
            private readonly Action _callback;

            public DropDownCancelReceiver(Action callback)
            {
                _callback = callback;
            }
            public override void OnReceive(Context context, Intent intent)
            {
                // The intent's contents are ignored; any broadcast on the cancel id just runs the
                // callback.
                _callback.Invoke();
            }
        }
    }
}
