/*
 * Lets the user pick one input switch (a DEVID) from a spinner of named options, shows toggle
 * buttons for the picked switch's positions, and marks the switch's current position live. The
 * constructor reads layout attributes and subscribes to touch events or button events from
 * Globals.cpEvents, depending on the screen name. OnFinishInflate then finds the child views and
 * builds the options. The name-to-id dictionary _options is the shared state, and it is pushed to
 * the spinner after every change. After that, UpdateUiToReflectSelectedSwitch brings
 * SelectedSwitch, button visibility, labels and the position indicator into line with the spinner.
 * While the spinner is open, an incoming event for a non-ignored id selects that switch, adding it
 * first if needed. UnsubscribeSwitchEvent detaches the subscription and every handler this class
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using IXInterface.Model;
using IXInterface.Constants;
using AirWare.UI.Util;
using Shared.Events;

namespace AirWare.UI.Controls
{
    public class SwitchSelectorControl : ExpandableLayout, IDisposable
    {
        private LinearLayout _mainLayout;
        private LinearLayout _activePosLayout;
        /// <summary>
        /// Holds ten buttons when active positions are shown, otherwise an empty array, so the
        /// loops over it do nothing.
        /// </summary>
        private SwitchValueToggleButton[] _activePosButtons;
        protected TextView _switchLabelView;
        protected AirWareSpinner _spinner;
        protected Space _space;

        private bool _hideActivePositions;
        /// <summary>
        /// Number of position buttons shown for the current switch; expand or collapse happens only
        /// when this count changes.
        /// </summary>
        private int _buttonsVisible;
        private bool _noPad;

        private int[] _activePositions;
        private ScreenName _screenName;

        /// <summary>
        /// Event subscription made in the constructor; UnsubscribeSwitchEvent disposes it.
        /// </summary>
        private IDisposable _observable;

        //bool to suppress expand on update UI for ws
        private bool _updatingUI;

        //options are switch names
        private Dictionary<string, int> _options;

        //public outputs
        public DEVID SelectedSwitch { get; private set; }
        public int Position { get; set; }
        public int AvailablePositions { get; set; }

        public int[] ActivePositions
        {
            get { return _activePositions; }
            // Re-syncs each button's Checked with the new array, so a button is checked exactly
            // when its Pos is listed; for example, [0, 3] checks only Pos 0 and Pos 3.
            set
            {
                _activePositions = value;
                foreach (SwitchValueToggleButton button in _activePosButtons)
                {
                    button.Checked = _activePositions.Contains(button.Pos);
                }
            }
        }

        private string _switchLabel = "Switch";
        public string SwitchLabel
        {
            get
            {
                return _switchLabel;
            }
            set
            {
                _switchLabel = value;
                if (_switchLabelView != null)
                {
                    _switchLabelView.Text = _switchLabel;
                }
            }
        }

        public event EventHandler PositionChanged;
        public event EventHandler ActivePositionsChanged;
        public event EventHandler SelectedSwitchChanged;

        protected virtual void InflateView(Context context)
        {
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(LayoutResourceId, this);
        }

        /// <summary>
        /// Set from the extWiggleSelect attribute (default true); when it is off, an unlisted
        /// switch moved while the spinner is open is not added.
        /// </summary>
        private bool _extWiggleSelect = true;

        /// <summary>
        /// Ids in this list never change the spinner selection, even while it is open; they still
        /// reach UpdateSwitchValueIndicators.
        /// </summary>
        List<DEVID> _buttonsToIgnore = new List<DEVID>()
        {
            DEVID.MODEL,
            DEVID.KEY_CENTER,
            DEVID.HEAD,
            DEVID.KEY_A,
            DEVID.KEY_B,
            DEVID.KEY_C,
            DEVID.KEY_D,
            DEVID.KEY_E,
            DEVID.KEY_F,
            DEVID.KEY_G,
            DEVID.KEY_H,
            DEVID.KEY_I,
            DEVID.KEY_J,
            DEVID.KEY_K,
            DEVID.KEY_L,
            DEVID.KEY_M,
            DEVID.KEY_N,
            DEVID.KEY_O,
            DEVID.KEY_P
        };

        /// <summary>
        /// Read by InflateView, so a subclass must set it before the base constructor inflates; see
        /// SwitchSelectorControlNoLabel.
        /// </summary>
        protected int LayoutResourceId { get; set; } = Resource.Layout.SwitchSelectorControl;

        public SwitchSelectorControl(Android.Content.Context context,
            IAttributeSet attrs) : base(context, attrs)
        {
            _options = new Dictionary<string, int>();
            _activePositions = new int[0];

            // Attributes are read after inflation, but FindControls runs later in OnFinishInflate,
            // so the flags it uses (_hideActivePositions, _noPad) are already set by then.
            InflateView(context);
            _switchLabel = this.Resources.GetString(Resource.String.AirWare_30408_76860);
            GetLayoutAttributes(context, attrs);
            if (_screenName == ScreenName.TouchSwitch)
            {
                _observable = Globals.cpEvents.GetTouchEventObservable().Subscribe(SwitchEventChanged);
            }
            else
            {
                // On button-event screens, every DEVID from ModeButton up to, but not including,
                // KEY_START is also ignored.
                for (DEVID button = DEVID.ModeButton; button < DEVID.KEY_START; button++)
                {
                    _buttonsToIgnore.Add(button);
                }
                _observable = Globals.cpEvents.GetButonEventObservable().Subscribe(SwitchEventChanged);
            }
        }

        /// <summary>
        /// Runs after construction when this view is inflated from XML; SetOptions needs _spinner,
        /// which FindControls looks up.
        /// </summary>
        protected override void OnFinishInflate()
        {
            FindControls();
            SetOptions();
        }

        private void FindControls()
        {
            _mainLayout = FindViewById<LinearLayout>(Resource.Id.MainLayout);
            _activePosLayout = FindViewById<LinearLayout>(Resource.Id.ActivePositionsLayout);
            _space = FindViewById<Space>(Resource.Id.Space1);
            _switchLabelView = FindViewById<TextView>(Resource.Id.SwitchSelectorSwitchLabel);
            _spinner = FindViewById<AirWareSpinner>(Resource.Id.SelectedSwitchSpinner);

            _activePosButtons = new SwitchValueToggleButton[0];
            if (!_hideActivePositions)
            {
                _activePosButtons = new SwitchValueToggleButton[]
                {
                    FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue0),
                    FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue1),
                    FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue2),
                    FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue3),
                    FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue4),
                    FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue5),
                    FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue6),
                    FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue7),
                    FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue8),
                    FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue9),
                };

                foreach (SwitchValueToggleButton button in _activePosButtons)
                {
                    button.Click += ActivePositionButtonClicked;
                }
            }

            // The layout is hidden when the attribute asks for it, and the buttons are then never
            // looked up or wired.
            _activePosLayout.Visibility = _hideActivePositions ? ViewStates.Gone : ViewStates.Visible;

            if (_switchLabelView != null)
            {
                _switchLabelView.Text = _switchLabel;
            }

            if (_noPad)
            {
                _mainLayout.SetPadding(0, 0, 0, 0);
            }

            // Removing the handler before adding it keeps a repeat call from attaching a second
            // subscription.
            _spinner.ItemSelected -= HandleSpinnerItemSelected;
            _spinner.ItemSelected += HandleSpinnerItemSelected;
        }

        private void HandleSpinnerItemSelected(object sender, KeyValuePair<string, int> e)
        {
            HandleSwitchSelected();
        }

        private void GetLayoutAttributes(Context context, IAttributeSet attrs)
        {
            TypedArray typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.SwitchSelectorControl);
            _hideActivePositions = typedArray.GetBoolean(Resource.Styleable.SwitchSelectorControl_hideActivePositions, false);
            // A missing or empty label attribute falls back to the string resource below.
            _switchLabel = typedArray.GetString(Resource.Styleable.SwitchSelectorControl_switchLabel);
            _noPad = typedArray.GetBoolean(Resource.Styleable.SwitchSelectorControl_nopad, false);
            _extWiggleSelect = typedArray.GetBoolean(Resource.Styleable.SwitchSelectorControl_extWiggleSelect, true);

            if (string.IsNullOrEmpty(_switchLabel))
            {
                _switchLabel = this.Resources.GetText(Resource.String.AirWare_30408_76860);
            }

            var switchScreenNameString = typedArray.GetString(Resource.Styleable.SwitchSelectorControl_screenNameForOptions);
            // The screen name is parsed case-insensitively; an absent or unknown value becomes
            // ScreenName.Default, which also picks touch or button event subscription.
            if (!Enum.TryParse(switchScreenNameString, true, out _screenName))
            {
                _screenName = ScreenName.Default;
            }

            // TypedArray must be recycled once its values have been read.
            typedArray.Recycle();
         }

        private void SetOptions()
        {
            // Options keep the screen's switch order, but only switches in
            // Globals.Features.AvailableInputs are kept. When two switches share a full name, the
            // first one keeps the entry.
            var uniqueSwitches = SwitchSelectorData.GetScreenSwitchesForScreen(_screenName);
            var availableInputs = Globals.Features.AvailableInputs;

            for (int i = 0; i < uniqueSwitches.Length; i++)
            {
                if (availableInputs.Contains(uniqueSwitches[i]))
                {
                    var name = SwitchNameUtils.GetFullName(Resources, uniqueSwitches[i], _screenName);
                    if (!_options.ContainsKey(name))
                    {
                        _options.Add(name, (int)uniqueSwitches[i]);
                    }
                }
            }

            // Acrobatic models also list engines beyond the first, by short name. For example,
            // NumEngines = 3 adds Engine[1] as ENGINE_2 and Engine[2] as ENGINE_3. Engine[0] is
            // never added here.
            if(Globals.CPCache != null && Globals.CPCache.AircraftType == ModelType.Acrobatic)
            {
                IMultiEngine acroMultiEngine = null;
                try
                {
                    acroMultiEngine = Globals.CPCache.Acro.GetMultiEngine();
                }
                catch(Exception)
                {
                    acroMultiEngine = null;
                }

                if(acroMultiEngine != null && acroMultiEngine.NumEngines > 1)
                {
                    if (!_options.ContainsKey(acroMultiEngine.Engine[1].NameShort))
                    {
                        _options.Add(acroMultiEngine.Engine[1].NameShort, (int)DEVID.ENGINE_2);
                    }

                    if (acroMultiEngine.NumEngines > 2)
                    {
                        if (!_options.ContainsKey(acroMultiEngine.Engine[2].NameShort))
                        {
                            _options.Add(acroMultiEngine.Engine[2].NameShort, (int)DEVID.ENGINE_3);
                        }
                        

                        if(acroMultiEngine.NumEngines > 3)
                        {
                            if (!_options.ContainsKey(acroMultiEngine.Engine[3].NameShort))
                            {
                                _options.Add(acroMultiEngine.Engine[3].NameShort, (int)DEVID.ENGINE_4);
                            }
                        }
                    }
                }
            }

            _spinner.SetOptions(_options, true);
            
            // The spinner has just been given options, so the selected switch, labels and
            // indicators are refreshed from its selection.
            UpdateUiToReflectSelectedSwitch();
        }

        private void ActivePositionButtonClicked(object sender, EventArgs args)
        {
            // The array is rebuilt from the checked buttons in button order; the setter then
            // reapplies the same Checked states before listeners are told.
            ActivePositions = _activePosButtons.Where(b => b.Checked).Select(b => b.Pos).ToArray();
            ActivePositionsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void HandleSwitchSelected()
        {
            UpdateUiToReflectSelectedSwitch();
            SelectedSwitchChanged?.Invoke(this, EventArgs.Empty);
        }

        private void SwitchEventChanged(ButtonClickEvent click)
        {
            SwitchEventChangedHelper(click.Button, click.Position);
        }

        private void SwitchEventChanged(TouchEvent touch)
        {
            SwitchEventChangedHelper(touch.TouchId, touch.Position);
        }

        public void ResetOptions()
        {
            // Options are rebuilt from scratch, so switches added through AddSwitch or renamed
            // through ChangeName are dropped.
            _options?.Clear();
            SetOptions();
        }

        public void AddSwitch(DEVID id, string text)
        {
            // A name already present keeps its first id, as in SetOptions; callers here check the
            // id first, not the name.
            if (!_options.ContainsKey(text))
            {
                _options.Add(text, (int)id);
            }

            _spinner.SetOptions(_options, true);
        }

        public void ChangeName(DEVID which, string newName)
        {
            // Builds a new dictionary so that every entry whose id matches takes the new name,
            // while the other entries keep their names and ids.
            var newOptions = new Dictionary<string, int>();

            foreach(KeyValuePair<string, int> kvp in _options)
            {
                if(kvp.Value == (int)which)
                {
                    newOptions.Add(newName, (int)which);
                }
                else
                {
                    newOptions.Add(kvp.Key, kvp.Value);
                }
            }
            _options = newOptions;
            
            _spinner.SetOptions(_options, true);
            UpdateUiToReflectSelectedSwitch();
        }

        public int GetNumberOfAvailablePostions()
        {
            // Counts the position buttons that apply to the switch currently picked in the
            // spinner.
            return GetResourceIdsForSwitchValueButtonsToShow().Length;
        }

        public bool RemoveSwitch(DEVID which, bool updateUI = false)
        {
            bool result = false;
            // Primary_Flight_MODE is never removed, since it is the fallback that ValidateSwitch
            // returns. If several names share the id, only the first is removed.
            if (which != DEVID.Primary_Flight_MODE && _options.Values.Any(p => p == (int)which))
            { 
                var selected = _spinner.SelectedItem.Value;
                var option = _options.First(p => p.Value == (int)which);

                _options.Remove(option.Key);

                // Unlike the other option refreshes, this passes false as the second argument.
                _spinner.SetOptions(_options, false);
                result = true;

                UpdateUiToReflectSelectedSwitch();
           } 
            return result;
        }

        public void SetActivePositionEnable(bool enable)
        {
            if (!_hideActivePositions)
            {
                foreach (SwitchValueToggleButton button in _activePosButtons)
                {
                    button.Enabled = enable;
                }
            }
        }

        public void SetActivePositionVisibility(bool visible)
        {
            _activePosLayout.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            // The spacer shows only when positions are visible and the last indicator update found
            // at least one position button.
            _space.Visibility = AvailablePositions > 0 && visible ? ViewStates.Visible : ViewStates.Gone;
        }

        DEVID ValidateSwitch(DEVID devid)
        {
            // Falls back to Primary_Flight_MODE when the id is not a valid switch or is not an
            // available input.
            DEVID validated = devid;

            if (!SwitchNameUtils.IsValidSwitch(validated))
            {
                validated = DEVID.Primary_Flight_MODE;
            }

            if (!Globals.Features.AvailableInputs.Contains(validated))
            {
                validated = DEVID.Primary_Flight_MODE;
            }

            return validated;
        }

        /// <summary>
        /// Returns the id actually selected, which may be the Primary_Flight_MODE fallback rather
        /// than switchId.
        /// </summary>
        public DEVID SetSelectedSwitch(DEVID switchId)
        {
            var validated = switchId;
            // While this flag is set, UpdateSwitchValueVisibility keeps the expandable layout as
            // it is, so a programmatic selection does not expand or collapse the control.
            _updatingUI = true;
            if (_spinner.ContainsValue((int)validated))
            {
                _spinner.SetSelectedItem((int)validated, true);
            }
            else
            {
                validated = ValidateSwitch(validated);

                if (!_spinner.ContainsValue((int)validated))
                {
                    // An id that validates but has no spinner entry is added under its full name
                    // before it is selected.
                    var name = SwitchNameUtils.GetFullName(Resources, validated, _screenName);
                    AddSwitch(validated, name);
                    UpdateUiToReflectSelectedSwitch();
                }
                _spinner.SetSelectedItem((int)validated, true);
            }
            _updatingUI = false;
            return validated;
        }

        /// <summary>
        /// Call before discarding the control so the event subscription and the handlers stop
        /// referring to it.
        /// </summary>
        public void UnsubscribeSwitchEvent()
        {
            _observable?.Dispose();
            _observable = null;
            _spinner.ItemSelected -= HandleSpinnerItemSelected;
            foreach (SwitchValueToggleButton button in _activePosButtons)
            {
                button.Click -= ActivePositionButtonClicked;
            }
        }

        public void UpdateLableTextForHeli()
        {
            // Relabels Pos 0 to 4 as H, N, 1, 2 and 3; other positions keep their text. It also
            // re-syncs Checked from ActivePositions.
            if (!_hideActivePositions)
            {
                foreach (SwitchValueToggleButton button in _activePosButtons)
                {
                    button.Checked = ActivePositions.Contains(button.Pos);
                    if (button.Pos == 1)
                        button.Text = "N";

                    if (button.Pos == 2)
                        button.Text = "1";

                    if (button.Pos == 3)
                        button.Text = "2";

                    if (button.Pos == 4)
                        button.Text = "3";

                    if (button.Pos == 0)
                        button.Text = "H";
                }
            }
        }

        public void UpdateLableTextForSail()
        {
            if (!_hideActivePositions)
            {
                foreach (SwitchValueToggleButton button in _activePosButtons)
                {
                    button.Checked = ActivePositions.Contains(button.Pos);
                    // The A1–A5 and B1–B5 labels apply only when there are more than five distinct
                    // flight modes; otherwise labels are left unchanged.
                    if (SwitchSelectorData.GetAvailableDistinctFlightModes().Count > 5)
                    {
                        if (button.Pos == 0)
                            button.Text = "A1";

                        if (button.Pos == 1)
                            button.Text = "A2";

                        if (button.Pos == 2)
                            button.Text = "A3";

                        if (button.Pos == 3)
                            button.Text = "A4";

                        if (button.Pos == 4)
                            button.Text = "A5";

                        if (button.Pos == 5)
                            button.Text = "B1";

                        if (button.Pos == 6)
                            button.Text = "B2";

                        if (button.Pos == 7)
                            button.Text = "B3";

                        if (button.Pos == 8)
                            button.Text = "B4";

                        if (button.Pos == 9)
                            button.Text = "B5";
                    }
                }
            }
        }

        int[] GetResourceIdsForSwitchValueButtonsToShow()
        {
            // Maps the spinner's selected name back to its id; a name not in _options gives DEVID
            // 0.
            DEVID selectedSwitch = (DEVID)(_options.ContainsKey(_spinner.SelectedItem.Key) ? _options[_spinner.SelectedItem.Key] : 0);

            return SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(selectedSwitch);
        }

        bool DoExtWittleSelect(DEVID id)
        {
            // An unlisted id can be auto-added only when the attribute allows it and the id is a
            // switch or an analog input.
            return _extWiggleSelect &&  (DEVID_Util.IsSwitch(id) || DEVID_Util.IsAnalog(id));
        }

        void SwitchEventChangedHelper(DEVID id, int position)
        {
            // Selection by moving a physical switch or touch control happens only while the
            // spinner list is open.
            if (_spinner.IsOpen && !_buttonsToIgnore.Contains(id))
            {
                // The selection work is posted to the application's main synchronization context.
                // The lambda captures id, so the reassignment from ValidateSwitch changes that
                // same variable.
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    if (!_spinner.ContainsValue((int)id))
                    {
                        // handle external switch wiggle and select
                        if (DoExtWittleSelect(id))
                        {
                            id = ValidateSwitch(id);

                            if (!_spinner.ContainsValue((int)id))
                            {
                                var name = SwitchNameUtils.GetFullName(this.Resources, id, _screenName);
                                AddSwitch(id, name);
                            }
                        }
                    }

                    // Looks up the first name mapped to the id and selects it, which closes the
                    // spinner.
                    if (_options.ContainsValue((int)id))
                    {
                        var itemName = _options.Keys.FirstOrDefault(k => _options[k] == (int)id);
                        if (itemName != null)
                        {
                            KeyValuePair<string, int> item = new KeyValuePair<string, int>(itemName, _options[itemName]);
                            _spinner.SetSelectedItemAndClose(item);
                        }
                    }    
                }, null);
            }

            // Runs for every event; the posted update acts only if the id is the selected switch.
            UpdateSwitchValueIndicators(id, position);
        }

        void UpdateUiToReflectSelectedSwitch()
        {
            // SelectedSwitch must be set first, because UpdateButtonLabels reads it.
            SelectedSwitch = (DEVID)_spinner.SelectedItem.Value;

            UpdateSwitchValueVisibility();
            UpdateButtonLabels();

            UpdateSwitchPositionFromCp((DEVID)_spinner.SelectedItem.Value);
        }

        void UpdateSwitchValueVisibility()
        {
            // Does nothing while the spinner has no selected name or when positions are hidden.
            if (string.IsNullOrEmpty(_spinner.SelectedItem.Key) || _hideActivePositions)
            {
                return;
            }

            int[] visible = GetResourceIdsForSwitchValueButtonsToShow();

            // For example, moving from a switch with three position buttons to one with none
            // collapses the layout, and moving back expands it.
            if (visible.Length != _buttonsVisible)
            {
                _buttonsVisible = visible.Length;
                if (!_updatingUI)
                {
                    if (_buttonsVisible == 0)
                    {
                        OnCollapse();
                    }
                    else
                    {
                        OnExpand();
                    }
                }
            }

            foreach (SwitchValueToggleButton button in _activePosButtons)
            {
                // A button is shown only if its view Id is among the resource ids for the selected
                // switch.
                button.Visibility = visible.Contains(button.Id) ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        void UpdateButtonLabels()
        {
            if (!_hideActivePositions)
            {
                foreach (SwitchValueToggleButton button in _activePosButtons)
                {
                    int switchValue = button.Pos;

                    // MODEL positions are shown counting from 1, so Pos 0 reads "1"; other
                    // switches show Pos as it is.
                    if (SelectedSwitch == DEVID.MODEL)
                    {
                        switchValue += 1;
                    }

                    button.Text = switchValue.ToString();
                }
            }
        }

        void UpdateSwitchPositionFromCp(DEVID deviceId)
        {
            // Asks Globals.ixCp for the device's current position so the indicator shows the real
            // state before any event arrives.
            Position = Globals.ixCp.GetDevicePosition(deviceId);
            UpdateSwitchValueIndicators(deviceId, Position);
        }
        
        void UpdateSwitchValueIndicators(DEVID id, int pos)
        {
            // Posted to the main context, because the indicator views are changed here and callers
            // include event subscriptions.
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                try
                {
                    // Events for any switch other than the selected one are ignored, leaving
                    // Position and the indicators unchanged.
                    if ((int)id == _spinner.SelectedItem.Value) // if the current device is selected, build the indicators
                    {
                        Position = pos;
                        PositionChanged?.Invoke(this, EventArgs.Empty);

                        int[] ids = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(id);

                        for (int i = 0; i < ids.Length; i++)
                        {
                            // Only the button mapped to pos shows its indicator. If pos has no
                            // mapping, the indicators keep their previous state.
                            if (SwitchSelectorData.SwitchPosToSwitchValueResourceIdMapping.ContainsKey(pos))
                            {
                                bool isMatch = SwitchSelectorData.SwitchPosToSwitchValueResourceIdMapping[pos] == ids[i];
                                SwitchValueToggleButton button = this.FindViewById<SwitchValueToggleButton>(ids[i]);
                                button.SetIndicatorVisible(isMatch);
                            }
                        }
                        // Recorded here for SetActivePositionVisibility, which uses it to decide
                        // whether the spacer shows.
                        AvailablePositions = ids.Length;
                        _space.Visibility = ids.Length > 0 && _activePosLayout.Visibility == ViewStates.Visible ? ViewStates.Visible : ViewStates.Gone;
                    }
                }
                catch(Exception e)
                {
                    // Any exception raised during the update is caught here. The update stops at
                    // that point, and whatever indicators were already set stay as they are.
                    string s = e.Message;
                }
            }, null);
        }

    }

    /// <summary>
    /// Uses a different layout resource through the InflateView override. The base constructor
    /// calls InflateView virtually, so the override sets LayoutResourceId before the base class
    /// inflates. This happens before this class's constructor body runs.
    /// </summary>
    public class SwitchSelectorControlNoLabel : SwitchSelectorControl
    {
        public SwitchSelectorControlNoLabel(Android.Content.Context context,
            IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void InflateView(Context context)
        {
            this.LayoutResourceId = Resource.Layout.SwitchSelectorControlNoLabel;
            base.InflateView(context);
        }
    }
}
