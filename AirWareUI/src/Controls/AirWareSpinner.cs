/*
 * Shows a tappable text view labelled with the selected key of a string-to-int option map, and
 * opens SpinnerActivity so the user can pick another option. A click serializes the options to
 * JSON and passes them with the current key, title, helper text and two per-instance broadcast
 * ids. SpinnerActivity answers through LocalBroadcastManager on one of those ids: the item-changed
 * receiver feeds SetSelectedItemAndClose, which raises ItemSelected, and the cancel receiver only
 * clears IsOpen. OnFinishInflate wires the receivers and click handler, FreeResources removes them
 * on detach or dispose, and OnAttachedToWindow wires them again.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using System.Collections.Generic;
using Android.Views;
using System.Linq;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AndroidX.LocalBroadcastManager.Content;
using Newtonsoft.Json;
using AirWare.UI.Views;
using Android.OS;
using AirWare.UI.Views.Dialogs;

namespace AirWare.UI.Controls
{ 
public class AirWareSpinner : FrameLayout
{
        
    /// <summary>
    /// Null after FreeResources until the view is attached again, so every use except SetupSpinner
    /// checks for null.
    /// </summary>
    private TextView _airwareSpinnerText;
    /// <summary>
    /// Empty until SetOptions runs; a click before that throws.
    /// </summary>
    private string _optionsJson;

    /// <summary>
    /// ElapsedRealtime, in milliseconds, of the last accepted click, used to drop taps less than
    /// 400 ms apart.
    /// </summary>
    private long mLastClickTime = 0;
    
    /// <summary>
    /// Random per-instance action strings, so results broadcast for this spinner reach only its own
    /// receivers even when several spinners are on screen.
    /// </summary>
    private string _itemChangedBroadcastId;
    private string _cancelBroadcastId;

    private Context _context;
    private Dictionary<string, int> _options;
    private AirWareSpinnerItemChangedReceiver _itemChangedReceiver;
    private AirWareSpinnerCancelReceiver _cancelReceiver;
    /// <summary>
    /// Set on detach so OnAttachedToWindow rewires only a view that was torn down, not one that was
    /// just inflated.
    /// </summary>
    private bool _detachedFromWindow;
        

    public event EventHandler<KeyValuePair<string, int>> ItemSelected;
    
    
    public KeyValuePair<string, int> SelectedItem { get; private set; }
    public bool IsOpen { get; private set; }
    /// <summary>
    /// While disabled the text shows a fixed string resource instead of the selected key, and
    /// enabling restores the key. Before the text view is found, only the base state changes.
    /// </summary>
    public override bool Enabled
    {
        get { return base.Enabled; }
        set
        {
            base.Enabled = value; 
            if (_airwareSpinnerText == null)
                return;
            _airwareSpinnerText.Text = value ? SelectedKey : Resources.GetString(Resource.String.AirWare_13736_8776);
            _airwareSpinnerText.Enabled = base.Enabled;
        }
    }

    public string Title { get; set; }
    public string HelperText { get; set; }
    /// <summary>
    /// Null until an item is selected, because SelectedItem starts as a default pair whose key is
    /// null.
    /// </summary>
    private string SelectedKey { get { return SelectedItem.Key; } }

    /// <summary>
    /// Title and helper text come from the AirWareSpinner styleable attributes and are null when
    /// the XML omits them. The typed array is recycled as soon as both are read.
    /// </summary>
    public AirWareSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        _context = context;
        
        _itemChangedBroadcastId = System.Guid.NewGuid().ToString();
        _cancelBroadcastId = System.Guid.NewGuid().ToString();

        // Get Title and helper text
        var array = context.ObtainStyledAttributes(attrs, Resource.Styleable.AirWareSpinner);
        Title = array.GetString(Resource.Styleable.AirWareSpinner_title);
        HelperText = array.GetString(Resource.Styleable.AirWareSpinner_helperText);
        array.Recycle();
        
        InflateViews(context);
    }

    /// <summary>
    /// FreeResources can run here even after a detach has already freed everything, because it
    /// clears each field as it goes.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        FreeResources();
        base.Dispose(disposing);
    }

    protected override void OnDetachedFromWindow()
    {
        _detachedFromWindow = true;
        FreeResources();
        base.OnDetachedFromWindow();
    }

    protected override void OnAttachedToWindow()
    {
        base.OnAttachedToWindow();
        // On the first attach OnFinishInflate has already wired everything, so only a reattach
        // after a detach looks up the text view again and registers new receivers.
        if (!_detachedFromWindow)
            return;
        _detachedFromWindow = false;

        _airwareSpinnerText = FindViewById<TextView>(Resource.Id.AirWareSpinnerText);
        if (_airwareSpinnerText != null)
        {
            _airwareSpinnerText.Click += OnAirWareSpinnerTextOnClick;
            _airwareSpinnerText.Text = Enabled ? SelectedKey : Resources.GetString(Resource.String.AirWare_13736_8776);
            _airwareSpinnerText.Enabled = Enabled;
        }
        SetupItemChangeBroadcastReceiver();
        SetupCancelBroadcastReceiver();
    }

    /// <summary>
    /// Each step nulls its field, so a second call, such as Dispose after a detach, unregisters
    /// nothing twice.
    /// </summary>
    public void FreeResources()
    {
        if (_itemChangedReceiver != null)
            LocalBroadcastManager.GetInstance(_context).UnregisterReceiver(_itemChangedReceiver);
        _itemChangedReceiver = null;
        
        if (_cancelReceiver != null)
            LocalBroadcastManager.GetInstance(_context).UnregisterReceiver(_cancelReceiver);
        _cancelReceiver = null;

        if (_airwareSpinnerText != null)
            _airwareSpinnerText.Click -= OnAirWareSpinnerTextOnClick;
        _airwareSpinnerText = null;
    }

    private void InflateViews(Context context)
    {
        // Inflate Layout
        var li = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
        li.Inflate(Resource.Layout.AirWareSpinner, this);
    }

    /// <summary>
    /// The float width is truncated to whole pixels. Nothing happens while there is no text view.
    /// </summary>
    public void SetWidth(float newWidth)
    {
        _airwareSpinnerText?.SetWidth((int)newWidth);
    }
    
    /// <summary>
    /// Passing true applies the disabled background and false the normal one, each in the light or
    /// dark variant for the current theme.
    /// </summary>
    public void DisableBackgroundDrawable(bool disable)
    {
        _airwareSpinnerText?.SetBackgroundResource( BkgResource(!disable) );
    }

    /// <summary>
    /// Runs once the layout added by InflateViews is in place, so the text view can be found here.
    /// </summary>
    protected override void OnFinishInflate()
    {
        // Set up spinner manipulators
        SetupSpinner();
        
        // Setup broad cast receiver when the spin activity returns
        SetupItemChangeBroadcastReceiver();

        // Setup cancel broadcast when spinner activity returns with empty result
        SetupCancelBroadcastReceiver();
    }

    /// <summary>
    /// Each call replaces the receiver field; the filter matches only this instance's item-changed
    /// id.
    /// </summary>
    private void SetupItemChangeBroadcastReceiver()
    {
        // Register item changed listener
        _itemChangedReceiver = new AirWareSpinnerItemChangedReceiver(SetSelectedItemAndClose);
        var itemChangedFilter = new IntentFilter(_itemChangedBroadcastId);
        LocalBroadcastManager.GetInstance(_context).RegisterReceiver(_itemChangedReceiver, itemChangedFilter);
    }

    private void SetupCancelBroadcastReceiver()
    {
        // Register cancel listener
        _cancelReceiver = new AirWareSpinnerCancelReceiver(() => { IsOpen = false; });
        var cancelFilter = new IntentFilter(_cancelBroadcastId);
        LocalBroadcastManager.GetInstance(_context).RegisterReceiver(_cancelReceiver, cancelFilter);
    }

    private void SetupSpinner()
    {
        _airwareSpinnerText = FindViewById<TextView>(Resource.Id.AirWareSpinnerText);
        _airwareSpinnerText.Click += OnAirWareSpinnerTextOnClick;
        _airwareSpinnerText.SetBackgroundResource( BkgResource(true) );
    }

    private int BkgResource(bool enabled)
    {
        int bkg;
        if (enabled)
        {
            bkg = (Globals.Theme == AppTheme.Light) ? Resource.Drawable.spinner_background : Resource.Drawable.spinner_background_dark;
        }
        else
        {
           bkg = (Globals.Theme == AppTheme.Light) ? Resource.Drawable.spinner_disabled_background : Resource.Drawable.spinner_disabled_background_dark;
        }

        return bkg;
    }
 
    /// <summary>
    /// A tap within 400 ms of the previous accepted one is ignored: taps at 1000 and 1300 open
    /// once, taps at 1000 and 1500 open twice. The missing-options check runs before the Enabled
    /// check, so a disabled spinner with no options still throws.
    /// </summary>
    private void OnAirWareSpinnerTextOnClick(object sender, EventArgs args)
    {
        if (SystemClock.ElapsedRealtime() - mLastClickTime < 400)
        {
            return;
        }
        mLastClickTime = SystemClock.ElapsedRealtime();
        
        // Make sure options were set
        if (string.IsNullOrEmpty(_optionsJson))
            throw new Exception("No options were set for AirWareSpinner.");

        if (!Enabled)
            return;

        // Cleared again only by a cancel broadcast or by SetSelectedItemAndClose.
        IsOpen = true;

        // Open up SpinnerActivity and pass along options as Json
        var intent = new Intent(Context, typeof(SpinnerActivity));
        intent.PutExtra(SpinnerActivity.LOAD_OPTIONS_KEY_EXTRA_INTENT_LABEL, _optionsJson);
        intent.PutExtra(SpinnerActivity.SELECTED_OPTION_EXTRA_INTENT_LABEL, SelectedKey);
        intent.PutExtra(SpinnerActivity.ITEM_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL, _itemChangedBroadcastId);
        intent.PutExtra(SpinnerActivity.CANCEL_BROADCAST_ID_EXTRA_INTENT_LABEL, _cancelBroadcastId);
        intent.PutExtra(SpinnerActivity.TITLE_EXTRA_INTENT_LABEL, Title);
        intent.PutExtra(SpinnerActivity.HELPER_TEXT_EXTRA_INTENT_LABEL, HelperText);

        // Started from the activity AirWareActivityManager reports as current, not from this
        // view's own context.
        AirWareActivityManager.CurrentActivity.StartActivity(intent);
    }

    /// <summary>
    /// Replaces the options and selects the first pair in the dictionary's enumeration order, so an
    /// empty dictionary makes First throw. Pass notify false to change options without raising
    /// ItemSelected.
    /// </summary>
    public void SetOptions(Dictionary<string, int> input, bool notify = true)
    {
        _options = input;
        _optionsJson = JsonConvert.SerializeObject(input);

        // select the first item in the dictionary
        SetSelectedItem(input.First(), notify);
    }

    public Dictionary<string, int> GetOptions()
    {
        return _options;
    }

    public int OptionCount
    {
        get
        {
            int value = 0;
            if (_options != null)
            {
                value = _options.Count;
            }

            return value;
        }
    }

    /// <summary>
    /// Called by the item-changed receiver. It finishes the current activity only when that
    /// activity is a SpinnerActivity, then selects the pair and raises ItemSelected.
    /// </summary>
    public void SetSelectedItemAndClose(KeyValuePair<string, int> input)
    {
        IsOpen = false;

        //if the spinner is currently open, then close it
        var currentActivity = AirWareActivityManager.CurrentActivity;
        if (currentActivity.GetType() == typeof(SpinnerActivity))
        {
            currentActivity.Finish();
        }
        
        SetSelectedItem(input);
    }

    /// <summary>
    /// Stores the pair as given, without checking it against the options; the label changes only
    /// while the text view exists.
    /// </summary>
    public void SetSelectedItem(KeyValuePair<string, int> input, bool notify = true)
    {
        SelectedItem = input;
        if(_airwareSpinnerText != null) 
            _airwareSpinnerText.Text = input.Key;

        if(notify)
            ItemSelected?.Invoke(this, input);
    }

    /// <summary>
    /// Reads the value at that position in the options' value sequence and selects through the
    /// value overload, so with duplicate values the first matching key wins. An index outside the
    /// range throws.
    /// </summary>
    public void SelectItemAtIndex(int index, bool notify = true)
    {
        var value = _options.Values.ToArray()[index];
        this.SetSelectedItem(value, notify);
    }

    public bool ContainsValue(int value)
    {
        return _options.ContainsValue(value);
    }

    /// <summary>
    /// Throws InvalidSpinnerValueException for a value that is not in the options. Otherwise it
    /// picks the first pair carrying that value: options {A:1, B:1} with value 1 select A.
    /// </summary>
    public void SetSelectedItem(int value, bool notify = true)
    {
        // verify input
        if(!ContainsValue(value))
            throw new InvalidSpinnerValueException(value, _options);

        var selectedOption = _options.First(pair => pair.Value == value);
        SetSelectedItem(selectedOption, notify);
    }
        
    // Receives result from spinner setting returned on that same spinner
    private class AirWareSpinnerItemChangedReceiver : BroadcastReceiver
    {
        private readonly Action<KeyValuePair<string, int>> _callback;

        public AirWareSpinnerItemChangedReceiver(Action<KeyValuePair<string, int>> callback)
        {
            _callback = callback;
        }

        /// <summary>
        /// Any failure, such as a missing extra or JSON that is not a key/value pair, ends in the
        /// catch and leaves the selection and IsOpen unchanged.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var jsonPair = intent.GetStringExtra(SpinnerActivity.SELECTED_ITEM_INTENT_LABEL);
                var option = JsonConvert.DeserializeObject<KeyValuePair<string, int>>(jsonPair);
                _callback.Invoke(option);
            }
            catch(Exception)
            {
                // No item was selected, do nothing
            }
        }
    }
        
    // Receives callback if SpinnerActivity returned without picking an item
    private class AirWareSpinnerCancelReceiver : BroadcastReceiver
    {
        private readonly Action _callback;

        public AirWareSpinnerCancelReceiver(Action callback)
        {
            _callback = callback;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            _callback.Invoke();
        }
    }
}
    
}
