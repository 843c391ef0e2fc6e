/*
 * Shows a label and a spinner of input devices (DEVID values) so the user can pick a switch, and
 * tracks that switch's live position. Spinner options map display names to device ids. They come
 * from the current screen's switch list, filtered by the available inputs, plus extra engine
 * entries on ACRO aircraft. The control subscribes to either the touch stream or the button
 * stream, depending on the screen. While the spinner is open, an event from a device that is not
 * ignored selects that device, adding it first if needed, and closes the spinner. Every event also
 * posts a position update, which raises PositionChanged when the selected switch moves. The
 * constructor reads attributes and subscribes; OnFinishInflate then finds the views and fills the
 * options; UnsubscribeSwitchEvent releases both the subscription and the spinner handler.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using IXInterface.Constants;
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Events;

namespace AirWare.UI.Controls
{
    public class SwitchSelectorLightControl : LinearLayout
    {
        private string _switchLabel;
        private bool _noPad;
        private bool _onlySpinner;
        /// <summary>
        /// Starts true and is overwritten from the extWiggleSelect_lt attribute, which also
        /// defaults to true, or later by SetExtWiggleSelect.
        /// </summary>
        private bool _extWiggleSelect = true;

        private LinearLayout _mainLayout;
        private TextView _switchName;
        private Space _space;
        protected AirWareSpinner _spinner;

        private ScreenName _screenName;
        private IDisposable _observable;
        /// <summary>
        /// Events from these devices never change the spinner selection, but they still post
        /// position updates. For non-touch screens the EXTERNAL range is appended in the
        /// constructor and in SetScreenName.
        /// </summary>
        private List<DEVID> _buttonsToIgnore = new List<DEVID>() {
            DEVID.SELECT1_RESET,
            DEVID.SELECT1_DOWN,
            DEVID.SELECT1_UP,
            DEVID.CPBUTTON0,
            DEVID.CPBUTTON1,
            DEVID.CPBUTTON2,
            DEVID.CPBUTTON3,
            DEVID.CPBUTTON4,
            DEVID.CPBUTTON5,
            DEVID.CPBUTTON6,
            DEVID.CPBUTTON7,
            DEVID.CPBUTTON8,
            DEVID.CPBUTTON9,
            DEVID.CPBUTTON10,
            DEVID.CPBUTTON11,
            DEVID.CPBUTTON12,
            DEVID.CPBUTTON13,
            DEVID.CPBUTTON14,
            DEVID.CPBUTTON15
        };

        /// <summary>
        /// Set only by UpdateUiToReflectSelectedSwitch, from the spinner's selected value.
        /// </summary>
        public DEVID SelectedSwitch { get; private set; }
        /// <summary>
        /// Compared against incoming positions in UpdateSwitchValueIndicators to decide whether
        /// PositionChanged fires.
        /// </summary>
        public int Position { get; set; }
        /// <summary>
        /// Count of toggle-switch resource ids for the selected switch, refreshed on each indicator
        /// update for that switch.
        /// </summary>
        public int AvailablePositions { get; set; }

        
        public event EventHandler PositionChanged;
        public event EventHandler SelectedSwitchChanged;

        /// <summary>
        /// Reads and writes the TextView directly, so it needs FindControls to have run;
        /// _switchLabel only supplies the initial text.
        /// </summary>
        public string SwitchLabel {
            get { return _switchName.Text; }
            set { _switchName.Text = value; }
        }

        /// <summary>
        /// Mirrors the value onto the spinner, so _spinner must already be found.
        /// </summary>
        public override bool Enabled {
            get { return  base.Enabled; }
            set {
                base.Enabled = value;
                _spinner.Enabled = base.Enabled;
            } 
        }

        /// <summary>
        /// Display name to DEVID as int. Names are keys, so two devices with the same name cannot
        /// both be listed, and Dictionary.Add throws on a repeated name.
        /// </summary>
        private Dictionary<string, int> _options;

        public SwitchSelectorLightControl(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            _options = new Dictionary<string, int>();

            LayoutInflater inflator =
                (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflator.Inflate(Resource.Layout.SwitchSelectorLightControl, this);
            GetLayoutAttributes(context, attrs);

            
            // The subscription starts before OnFinishInflate assigns _spinner, which is why
            // SwitchEventChangedHelper checks for null.
            if (_screenName == ScreenName.TouchSwitch) {
                _observable = Globals.cpEvents.GetTouchEventObservable()
                    .Subscribe(SwitchEventChanged);
                
            } else {
                // Adds every DEVID value from EXTERNAL0 up to, but not including, EXTERNAL19 by
                // numeric order.
                for (DEVID i = DEVID.EXTERNAL0; i<DEVID.EXTERNAL19; ++i) {
                    _buttonsToIgnore.Add(i);
                }
                _observable = Globals.cpEvents.GetButonEventObservable()
                    .Subscribe(SwitchEventChanged);
            }

        }
        
        /// <summary>
        /// Views are looked up only here, so _spinner and the labels stay null until Android calls
        /// this after the control is inflated from a layout.
        /// </summary>
        protected override void OnFinishInflate()
        {
            FindControls();
            UpdateUptions();
        }

        private void FindControls()
        {
            _mainLayout = FindViewById<LinearLayout>(Resource.Id.MainLayout);
            _switchName = FindViewById<TextView>(Resource.Id.SwitchSelectorSwitchLabel);
            _space = FindViewById<Space>(Resource.Id.Space2);
            _spinner = FindViewById<AirWareSpinner>(Resource.Id.SelectedSwitchSpinner);

            // onlySpinner takes precedence; noPad is only consulted when onlySpinner is false.
            if (_onlySpinner)
            {
                _switchName.Visibility = ViewStates.Gone;
                _space.Visibility = ViewStates.Gone;
                _mainLayout.SetPadding(0, 0, 0, 0);
            }
            else if (_noPad)
            {
                _mainLayout.SetPadding(0, 0, 0, 0);
            }

            _switchName.Text = _switchLabel;
            _spinner.ItemSelected -= HandleSpinnerItemSelected;//remove and add to ensure that only one wiring happens
            _spinner.ItemSelected += HandleSpinnerItemSelected;
        }

        /// <summary>
        /// The selected pair is ignored; the handler reads the selection back from the spinner.
        /// </summary>
        private void HandleSpinnerItemSelected(object sender, KeyValuePair<string, int> e)
        {
            HandleSwitchSelected();
        }

        /// <summary>
        /// Reads the XML attributes. A missing or empty label falls back to the
        /// SwitchSelector_Label string. A missing or unparsable screen name, matched
        /// case-insensitively, falls back to ScreenName.Default.
        /// </summary>
        private void GetLayoutAttributes(Context context, IAttributeSet attrs)
        {
            TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.SwitchSelectorLightControl);
            _noPad = a.GetBoolean(Resource.Styleable.SwitchSelectorLightControl_nopad_lt, false);
            _onlySpinner = a.GetBoolean(Resource.Styleable.SwitchSelectorLightControl_onlySpinner, false);
            _switchLabel = a.GetString(Resource.Styleable.SwitchSelectorLightControl_switchLabel_lt);
            _extWiggleSelect = a.GetBoolean(Resource.Styleable.SwitchSelectorLightControl_extWiggleSelect_lt, true);

            if (string.IsNullOrEmpty(_switchLabel))
            {
                _switchLabel = Resources.GetText(Resource.String.SwitchSelector_Label);
            }
            string scrName = a.GetString(Resource.Styleable.SwitchSelectorLightControl_screenNameForOptions_lt);
            if (!Enum.TryParse(scrName, ignoreCase: true, result: out _screenName))
            {
                _screenName = ScreenName.Default;
            }
            // The TypedArray must be recycled after the last read.
            a.Recycle();
        }

        /// <summary>
        /// Changing the screen rebuilds the subscription and the external range of the ignore
        /// list, keeping the fixed SELECT1/CPBUTTON entries. It then re-adds options for the new screen.
        /// Setting the same screen again does nothing.
        /// </summary>
        public void SetScreenName(ScreenName scrName) {
            if (_screenName != scrName) {
                _screenName = scrName;
                // The old subscription is disposed before a new one is made, so events are not
                // handled twice.
                _observable?.Dispose();
                _observable = null;
                // Only the external range is removed; it is added back below for non-touch screens.
                _buttonsToIgnore.RemoveAll(b => b >= DEVID.EXTERNAL0 && b < DEVID.EXTERNAL19);

                if (_screenName == ScreenName.TouchSwitch) {
                    _observable = Globals.cpEvents.GetTouchEventObservable()
                        .Subscribe(SwitchEventChanged);
                    
                } else {
                    for (DEVID i = DEVID.EXTERNAL0; i < DEVID.EXTERNAL19; ++i) {
                        _buttonsToIgnore.Add(i);
                    }
                    _observable = Globals.cpEvents.GetButonEventObservable()
                        .Subscribe(SwitchEventChanged);
                }
                // Clearing first keeps option names from the previous screen out of the new list.
                ResetOptions();
            }
        }

        /// <summary>
        /// Entries added through AddSwitch or SetSelectedSwitch are dropped along with the screen's
        /// own options.
        /// </summary>
        public void ResetOptions() {
            _options?.Clear();
            UpdateUptions();
        }

        public void SetExtWiggleSelect(bool enable) {
            _extWiggleSelect = enable;
        }

        /// <summary>
        /// Throws if text is already a key; the same id can still appear under a second name.
        /// </summary>
        public void AddSwitch(DEVID id, string text)
        {
            _options.Add(text, (int)id);
            _spinner.SetOptions(_options, true);
        }

        /// <summary>
        /// Builds a new dictionary, because keys cannot be renamed in place. Every entry with the
        /// id gets newName, so more than one match, or a name already in use, makes Add throw.
        /// </summary>
        public void ChangeName(DEVID which, string newName) {
            Dictionary<string, int> options = new Dictionary<string, int>();
            foreach (var kvp in _options) {
                if (kvp.Value == (int)which) {
                    options.Add(newName, (int)which);
                } else {
                    options.Add(kvp.Key, kvp.Value);
                }
            }
            _options = options;
            _spinner.SetOptions(_options, true);
            UpdateUiToReflectSelectedSwitch();
        }

        /// <summary>
        /// Returns false for NONE or an id not in the options. Otherwise it removes only the first
        /// entry with that id and refreshes the selection state.
        /// </summary>
        public bool RemoveSwitch(DEVID which, bool updateUI = false)
        {
            bool removed = false;
            if (which != DEVID.NONE && _options.Values.Any(p => p == (int)which)) {
                int currentSelectedId = _spinner.SelectedItem.Value;
                KeyValuePair<string, int> itemToRemove = _options.First(p => p.Value == (int)which);
                _options.Remove(itemToRemove.Key);
                _spinner.SetOptions(_options, false);
                removed = true;
                UpdateUiToReflectSelectedSwitch();
            }
            return removed;
        }

        /// <summary>
        /// Merges into _options rather than replacing it: names already present are skipped, so
        /// existing entries survive. For example, screen switches [A, B, C] with only A and C
        /// available adds the full names of A and C.
        /// </summary>
        private void UpdateUptions()
        {
            var switches = SwitchSelectorData.GetScreenSwitchesForScreen(_screenName);
            var inputs = Globals.Features.AvailableInputs;
            for (int i = 0; i < switches.Length; ++i) {
                if(inputs.Contains(switches[i])){
                    string name = SwitchNameUtils.GetFullName(Resources, switches[i], _screenName);
                    if (!_options.ContainsKey(name))
                    {
                        _options.Add(name, (int)switches[i]);
                    }
                }
            }

            // On ACRO aircraft whose options include THROTTLE or ENGINE_CHT, the short names of
            // engines 2 to 4 are added as EXTGAUGE2 to EXTGAUGE4. For example, NumEngines 3 adds
            // Engine[1] as EXTGAUGE2 and Engine[2] as EXTGAUGE3.
            if (Globals.CPCache != null && 
                Globals.CPCache.AircraftType == ModelType.ACRO)
            {
                if (_options.ContainsValue((int) DEVID.THROTTLE) || 
                    _options.ContainsValue((int) DEVID.ENGINE_CHT))
                {
                    IXInterface.Model.IMultiEngine engine = null;
                    try
                    {
                        // Any exception here is treated the same as having no multi-engine data,
                        // so no extra entries are added.
                        engine = Globals.CPCache.Acro.GetMultiEngine();
                    }
                    catch (Exception)
                    {
                        engine = null;
                    }

                    if (engine != null && engine.NumEngines > 1)
                    {
                        if (!_options.ContainsKey(engine.Engine[1].NameShort))
                        {
                            _options.Add(engine.Engine[1].NameShort, (int) DEVID.EXTGAUGE2);
                        }

                        if (engine.NumEngines > 2)
                        {
                            if (!_options.ContainsKey(engine.Engine[2].NameShort))
                            {
                                _options.Add(engine.Engine[2].NameShort, (int) DEVID.EXTGAUGE3);
                            }

                            if (engine.NumEngines > 3)
                            {
                                if (!_options.ContainsKey(engine.Engine[3].NameShort))
                                {
                                    _options.Add(engine.Engine[3].NameShort, (int) DEVID.EXTGAUGE4);
                                }
                            }
                        }
                    }
                }
            }

            _spinner.SetOptions(_options, true);
            UpdateUiToReflectSelectedSwitch();
        }

        /// <summary>
        /// Returns NONE when the id is not a valid switch or is not among the available inputs;
        /// otherwise it returns the id unchanged.
        /// </summary>
        private DEVID ValidateSwitch(DEVID devid)
        {
            DEVID device = devid;
            if (!SwitchNameUtils.IsValidSwitch(device))
            {
                device = DEVID.NONE;
            }

            if (!Globals.Features.AvailableInputs.Contains(device))
            {
                device = DEVID.NONE;
            }

            return device;
        }

        /// <summary>
        /// Returns the id actually selected, which can differ from switchId. For example, an id
        /// that is not listed and not an available input becomes NONE; NONE is added under its full
        /// name if missing and then selected.
        /// </summary>
        public DEVID SetSelectedSwitch(DEVID switchId, bool notify = true)
        {
            var device = switchId;
            if (_spinner.ContainsValue((int)device)) {
                _spinner.SetSelectedItem((int)device, notify);
            } else {
                device = ValidateSwitch(device);
                if (!_spinner.ContainsValue((int) device)) {
                    string name = SwitchNameUtils.GetFullName(Resources, device, _screenName);
                    AddSwitch(device, name);
                    UpdateUiToReflectSelectedSwitch();
                }
                _spinner.SetSelectedItem((int) device, notify);
            }
            
            return device;
        }

        /// <summary>
        /// The two overloads adapt the button and touch streams to one handler.
        /// </summary>
        private void SwitchEventChanged(ButtonClickEvent click)
        {
            SwitchEventChangedHelper(click.Button, click.Position);
        }

        private void SwitchEventChanged(TouchEvent touch) {
            SwitchEventChangedHelper(touch.TouchId, touch.Position);
        }

        /// <summary>
        /// True only when the option is on and DEVID_Util classes the id as a switch or as an
        /// analog input.
        /// </summary>
        private bool DoExtWittleSelect(DEVID id) {
            return _extWiggleSelect &&
                   (DEVID_Util.IsSwitch(id) ||
                   DEVID_Util.IsAnalog(id));
        }

        /// <summary>
        /// Runs on the event source's thread, so all UI work is posted to the application's
        /// synchronization context.
        /// </summary>
        private void SwitchEventChangedHelper(DEVID id, int position)
        {
            if ((_spinner == null) || (_buttonsToIgnore == null) || (_options == null)) { 
                return;
            }
            // Events only drive the selection while the spinner's list is open.
            if (_spinner.IsOpen && !_buttonsToIgnore.Contains(id))
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    if (!_spinner.ContainsValue((int)id) && DoExtWittleSelect(id))
                    {
                        // Writes to the captured id, so the lambda may go on with NONE instead of
                        // the raw event id.
                        id = ValidateSwitch(id);
                        if (!_spinner.ContainsValue((int)id))
                        {
                            string name = SwitchNameUtils.GetFullName(Resources, id, _screenName);
                            AddSwitch(id, name);
                        }
                    }

                    if (_options.ContainsValue((int)id))
                    {
                        // Takes the first name mapped to the id; the null check covers the case
                        // where no key matches.
                        var keyToAdd = _options.Keys.FirstOrDefault(k => _options[k] == (int) id);
                        if (keyToAdd != null) {
                            KeyValuePair<string, int> item = new KeyValuePair<string, int>(keyToAdd, _options[keyToAdd]);
                            _spinner.SetSelectedItemAndClose(item);
                        }
                    }
                }, null);
            }

            // Copies id so the second posted lambda keeps the event's id even if the first lambda
            // rewrites the captured variable to NONE before it runs.
            DEVID eventId = id;
            Application.SynchronizationContext.Post(_ => UpdateSwitchValueIndicators(eventId, position), null);
        }

        /// <summary>
        /// Without this call, the event subscription and the spinner handler stay attached.
        /// </summary>
        public void UnsubscribeSwitchEvent()
        {
            _observable?.Dispose();
            _observable = null;
            _spinner.ItemSelected -= HandleSpinnerItemSelected;
        }


        /// <summary>
        /// State is updated before the event is raised, so handlers read the new SelectedSwitch and
        /// Position.
        /// </summary>
        private void HandleSwitchSelected()
        {
            UpdateUiToReflectSelectedSwitch();
            SelectedSwitchChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Position is set directly from the device, so the indicator update that follows sees no
        /// change and does not raise PositionChanged; only AvailablePositions is refreshed.
        /// </summary>
        private void UpdateUiToReflectSelectedSwitch()
        {
            var id = (DEVID) _spinner.SelectedItem.Value;
            this.SelectedSwitch = (DEVID) _spinner.SelectedItem.Value;
            this.Position = Globals.ixCp.GetDevicePosition(id);
            UpdateSwitchValueIndicators(id, this.Position);
        }

        /// <summary>
        /// Ignores ids other than the spinner's selected one. For example, with the selected switch
        /// at position 0, an event at 2 sets Position to 2 and raises PositionChanged; a repeat at
        /// 2 raises nothing.
        /// </summary>
        private void UpdateSwitchValueIndicators(DEVID id, int pos)
        {
            try
            {
                if (id == (DEVID) _spinner.SelectedItem.Value)
                {
                    if (this.Position != pos)
                    {
                        this.Position = pos;
                        PositionChanged?.Invoke(this, EventArgs.Empty);
                    }

                    var ids = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(id);
                    this.AvailablePositions = ids.Length;
                }
            }
            catch (Exception e)
            {
                string res = e.Message;
            }
        }
        
    }
}
