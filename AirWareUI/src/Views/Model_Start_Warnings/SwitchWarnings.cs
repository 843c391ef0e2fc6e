/*
 * Edits one switch start warning: which switch it watches, which of that switch's positions
 * trigger it, and what voice report plays. OnCreate reads the launch extras AddtoList, pos and
 * val, preloads the controls from any SwitchList entry whose EventId equals val, and subscribes to
 * switch-change and hardware button events that refresh the visible row and header. The header
 * back button and the system back key both call SaveSwitchData. That method builds the entry with
 * SetModelWarnings, stores it in the cached model's SwitchList, and writes a matching
 * STRU_SWITCH_WARNING with a position bitmask to the generic model at the same index. OnDestroy
 * releases the subscriptions.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.Constants;
using IXInterface.SupportStructs;
using ModelLib;
using ModelLib.Audio_Events;
using Shared;
using Shared.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

namespace AirWare.UI.Views.Model_Start_Warnings
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class SwitchWarnings : AirWareActivity
    {
        private SwitchSelectorControl _switchSelector;
        private ReportVoiceAlertControl _position0;
        /// <summary>
        /// OnCreate replaces this value with the AddtoList extra. True means SaveSwitchData inserts
        /// a new entry or merges into an existing one by switch id; false means it overwrites the
        /// entry at position.
        /// </summary>
        private bool _addToList = true;
        private ModelStartSwitch _modelStartSwitch;
        private TextView _lblposition0;
        private LinearLayout _row0;
        Controls.HeaderBarControl headerBar;
        /// <summary>
        /// SwitchList index taken from the pos extra. It is read only when _addToList is false.
        /// </summary>
        private int position;
        /// <summary>
        /// The existing SwitchList entry found by LoadData for the launch switch, or null when
        /// there is none.
        /// </summary>
        ModelStartSwitch _switchObject;
        /// <summary>
        /// Holds the active positions after ActivePositionsChanged has trimmed them.
        /// </summary>
        int[] SetActivePosition;
        public IXInterface.Constants.ModelType AircraftType;
        /// <summary>
        /// Created in RegisterEventHandlers and disposed in OnDestroy, so the handlers stop running
        /// once the activity is gone.
        /// </summary>
        IDisposable _switchSubscription;
        IDisposable _buttonSubscription;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted)
                return;
            SetContentView(Resource.Layout.SwitchWarnings);

            AircraftType = Globals.CPCache.AircraftType;
            FindControls();

            // Without the extra, _addToList is false and the entry at "pos" is overwritten; a missing
            // "pos" gives -1 and indexing throws.
            _addToList = Intent.GetBooleanExtra("AddtoList", false);
            position = Intent.GetIntExtra("pos", -1);
            // val is the DEVID of the switch to preload. Bundle.GetInt returns 0 for a missing
            // key, and SaveSwitchData treats switch 0 as nothing chosen.
            int val = Intent.Extras.GetInt("val");
            IList<string> lstToIgnore = Intent.GetStringArrayListExtra("switchtoIgnore");
            // LoadData must run after FindControls, because it writes into the controls found
            // there.
            LoadData(val);
            RegisterEventHandlers();
            UpdateVisiblePosFields();
            UpdateSwitchSelectorText();
            headerBar.backButtonClick += HeaderBar_backButtonClick;

            _switchSelector.ActivePositionsChanged += _switchSelector_ActivePositionsChanged;
        }

        private void UpdateSwitchSelectorText()
        {

            // Only the frequency-mix switch gets label text specific to the model type. Every
            // other switch keeps the selector's default labels.
            if (IsHeli() && _switchSelector.SelectedSwitch == DEVID.FREQ_MIX_SW)
            {
                _switchSelector.UpdateLableTextForHeli();
            }
            if (IsSail() && _switchSelector.SelectedSwitch == DEVID.FREQ_MIX_SW)
            {
                _switchSelector.UpdateLableTextForSail();
            }
        }
        private bool IsHeli()
        {
            return AircraftType == IXInterface.Constants.ModelType.ROTOR;
        }

        private bool IsSail()
        {
            return AircraftType == IXInterface.Constants.ModelType.SAILPLANE;
        }

        /// <summary>
        /// When the count of active positions equals the count available, the first active entry is
        /// dropped and the shorter array is pushed back to the selector. For example, a 3-position
        /// switch with [0,1,2] active becomes [1,2].
        /// </summary>
        private void _switchSelector_ActivePositionsChanged(object sender, EventArgs e)
        {
            int _switchCount = _switchSelector.AvailablePositions;
            int[] _activePos = _switchSelector.ActivePositions;
            SetActivePosition = _activePos;
            if (_activePos.Length == _switchCount)
            {
                SetActivePosition = SetActivePosition.Skip(1).ToArray();
                _switchSelector.ActivePositions = SetActivePosition;
            }
        }

        private void HeaderBar_backButtonClick(object sender, EventArgs e)
        {
            SaveSwitchData();
        }
        private void FindControls()
        {
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.switchSelectorSwitchWarning);
            _position0 = FindViewById<ReportVoiceAlertControl>(Resource.Id.Position0SettingSwitchWarning);
            _lblposition0 = FindViewById<TextView>(Resource.Id.lblSwitchWarningPosition0);
            _row0 = FindViewById<LinearLayout>(Resource.Id.Row0SwitchWarning);
            headerBar = FindViewById<Controls.HeaderBarControl>(Resource.Id.headerBarSwitchWarningSetting);
            UpdateHeaderTitle();
        }

        private void RegisterEventHandlers()
        {
            // FromEventPattern wraps SelectedSwitchChanged, so the handler can be detached later
            // just by disposing _switchSubscription. Each switch change refreshes the row, the
            // header title and the label text.
            _switchSubscription = Observable.FromEventPattern(
                handler => _switchSelector.SelectedSwitchChanged += handler,
                handler => _switchSelector.SelectedSwitchChanged -= handler)
                .Subscribe(_ =>
                {
                    UpdateVisiblePosFields();
                    UpdateHeaderTitle();
                    UpdateSwitchSelectorText();
                });
            // OnButtonEvent passes its refresh to RunOnUiThread, because view updates must run on
            // the UI thread.
            _buttonSubscription = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);

            // Moving the selector to another position only refreshes the header title.
            _switchSelector.PositionChanged += (object sender, EventArgs args) => UpdateHeaderTitle();
        }

        /// <summary>
        /// Maps a stored spinner value to a report type. Values 1 to 12 select PLAY through RPM in
        /// order, and any other value, including 0, falls back to RPM, so 0 and 12 give the same
        /// result.
        /// </summary>
        private WarningReportTypes GetWarningReportType(int val)
        {
            var type = WarningReportTypes.RPM;

            switch (val)
            {
                case 1:
                    type = WarningReportTypes.PLAY;
                    break;
                case 2:
                    type = WarningReportTypes.WAIT;
                    break;
                case 3:
                    type = WarningReportTypes.CUSTOM;
                    break;
                case 4:
                    type = WarningReportTypes.VOLTS;
                    break;
                case 5:
                    type = WarningReportTypes.AMPS;
                    break;
                case 6:
                    type = WarningReportTypes.MINUTES;
                    break;
                case 7:
                    type = WarningReportTypes.TIME;
                    break;
                case 8:
                    type = WarningReportTypes.FEET;
                    break;
                case 9:
                    type = WarningReportTypes.METERS;
                    break;
                case 10:
                    type = WarningReportTypes.KPH;
                    break;
                case 11:
                    type = WarningReportTypes.MPH;
                    break;
                case 12:
                    type = WarningReportTypes.RPM;
                    break;
            }
            return type;
        }

        private void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            // Only presses of the switch currently shown refresh the rows.
            if (buttonClick.Button == _switchSelector.SelectedSwitch)
                RunOnUiThread(UpdateVisiblePosFields);
        }

        private void UpdateHeaderTitle()
        {
            string switchName = string.Empty;
            try
            {
                // If the full-name lookup throws for this id, the raw DEVID name from DEVID_Util
                // is shown instead.
                switchName = SwitchNameUtils.GetFullName(Resources, _switchSelector.SelectedSwitch);

            }
            catch (Exception)
            {
                switchName = DEVID_Util.IdName(_switchSelector.SelectedSwitch);
            }
            headerBar.Title = switchName;
        }
        private void UpdateVisiblePosFields()
        {
            DEVID _switch = _switchSelector.SelectedSwitch;
            // The switch's toggle resource ids decide which setting rows apply to it.
            int[] settingIds = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(_switch);
            int selectedPosition = _switchSelector.Position;
            _row0.Visibility = selectedPosition == 0 ? ViewStates.Visible : ViewStates.Gone;
            // Row 0 is shown only when the switch's resource ids include SwitchValue0.
            _row0.Visibility = settingIds.Contains(Resource.Id.SwitchValue0) ? ViewStates.Visible : ViewStates.Gone;
            // The frequency-mix switch gets its own label; every other switch reads plain "Warn".
            _lblposition0.Text = _switch == DEVID.FREQ_MIX_SW ? "FM Warn" : "Warn";

        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The header back button reaches the same save through HeaderBar_backButtonClick.
            SaveSwitchData();
        }
        private void SaveSwitchData()
        {
            List<IContent> lstContent = new List<IContent>();

            DEVID selectedId = _switchSelector.SelectedSwitch;
            // A DEVID of 0 means no switch is chosen, so nothing is stored in either model.
            if (selectedId == 0)
                return;
            int[] localIds = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(selectedId);
            int SwitchPostion = 0;
            var _model = Globals.GlobalModelCache.getSelectedModel();
            // Add mode merges by switch id. An existing entry for the same switch is updated in
            // place at its index; otherwise a new entry is appended.
            if (_addToList)
            {
                ModelStartSwitch switchObject = _model.AudioEvent.ModelStartWarningList.SwitchList.Find(p => p.ModelStartSwitchEvent.EventId == (int)selectedId);
                if (switchObject != null)
                {
                    var _modelIndex = _model.AudioEvent.ModelStartWarningList.SwitchList.FindIndex(p => p.ModelStartSwitchEvent.EventId == (int)selectedId);
                    _modelStartSwitch = _model.AudioEvent.ModelStartWarningList.SwitchList[_modelIndex];
                    _modelStartSwitch = SetModelWarnings(_modelStartSwitch);
                    _model.AudioEvent.ModelStartWarningList.SwitchList[_modelIndex] = _modelStartSwitch;
                    // Each active position sets its own bit in the mask, so positions 0 and 2 give
                    // 1 | 4 = 5.
                    foreach (var position in _switchSelector.ActivePositions)
                        SwitchPostion |= (ushort)(1 << position);

                    // The generic model's record at the same index is read, has two fields
                    // changed, and is written back, so its other fields keep their values.
                    var _switchToSet = Globals.GetGenericModel().GetSwitchWarning((uint)_modelIndex);
                    _switchToSet.conditionID = (DEVID)_modelStartSwitch.ModelStartSwitchEvent.EventId;
                    _switchToSet.positionMask = (ushort)SwitchPostion;
                    Globals.GetGenericModel().SetSwitchWarning(_switchToSet, (uint)_modelIndex);
                }
                else
                {
                    _modelStartSwitch = new ModelStartSwitch();
                    _modelStartSwitch = SetModelWarnings(_modelStartSwitch);
                    foreach (var position in _switchSelector.ActivePositions)
                        SwitchPostion |= (ushort)(1 << position);

                    _model.AudioEvent.ModelStartWarningList.SwitchList.Add(_modelStartSwitch);
                    // After the Add, Count - 1 is the new entry's index in SwitchList, so the
                    // record slot matches the list position.
                    Globals.GetGenericModel().SetSwitchWarning(new STRU_SWITCH_WARNING()
                    {
                        conditionID = (DEVID)_modelStartSwitch.ModelStartSwitchEvent.EventId,
                        positionMask = (ushort)SwitchPostion
                    }, (uint)(_model.AudioEvent.ModelStartWarningList.SwitchList.Count() - 1));
                }
            }
            else
            {
                var _switchToSet = Globals.GetGenericModel().GetSwitchWarning((uint)(_model.AudioEvent.ModelStartWarningList.SwitchList.Count() - 1));
                // Edit mode replaces the entry at position, which must be a valid SwitchList
                // index.
                _modelStartSwitch = _model.AudioEvent.ModelStartWarningList.SwitchList[position];
                _modelStartSwitch = SetModelWarnings(_modelStartSwitch);
                _model.AudioEvent.ModelStartWarningList.SwitchList[position] = _modelStartSwitch;
                foreach (var _switchPosition in _switchSelector.ActivePositions)
                    SwitchPostion |= (ushort)(1 << _switchPosition);

                _switchToSet.conditionID = (DEVID)_modelStartSwitch.ModelStartSwitchEvent.EventId;
                _switchToSet.positionMask = (ushort)SwitchPostion;
                // The record is written to slot position, the same index the entry occupies in
                // SwitchList.
                Globals.GetGenericModel().SetSwitchWarning(_switchToSet, (uint)position);
            }
        }
        private void LoadData(int val)
        {
            // val doubles as the lookup key, because entries store their switch DEVID as EventId.
            DEVID _switchId = (DEVID)val;
            _switchSelector.SetSelectedSwitch(_switchId);
            _switchObject = Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList.SwitchList.Find(p => p.ModelStartSwitchEvent.EventId == val);
            if (_switchObject != null)
            {
                // Only the first content entry is loaded, since this screen has a single
                // position-0 control.
                _switchSelector.ActivePositions = _switchObject.SwitchPositions;
                _position0.SetDictionary(_switchObject.ModelStartSwitchContent[0].dictValueStorage);
                // The stored type's name is parsed back to its enum value, and that number selects
                // the spinner item.
                _position0.SetSelectedSpinner((int)Enum.Parse(typeof(WarningReportTypes), _switchObject.ModelStartSwitchContent[0].type.ToString()));
                _position0.SetSelectedText(_switchObject.ModelStartSwitchContent[0].data);

            }
        }

        /// <summary>
        /// Fills the given entry from the controls and returns the same instance, so callers can
        /// store it back at its index.
        /// </summary>
        private ModelStartSwitch SetModelWarnings(ModelStartSwitch _modelStartSwitch)
        {
            DEVID _switch = _switchSelector.SelectedSwitch;
            int[] localIds = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(_switch);

            List<IContent> lstContent = null;

            var _model = Globals.GlobalModelCache.getSelectedModel();

            // A new entry gets one content item. An existing entry has its first item overwritten,
            // and any later items are kept.
            if (_modelStartSwitch.ModelStartSwitchContent.Count == 0)
            {
                lstContent = new List<IContent>();
                lstContent.Add(new IContent()
                {
                    type = GetWarningReportType(_position0.GetSpinnerValue.Value),
                    data = _position0.GetEditTextValue
                });
                // dictValueStorage stores the typed text under the spinner value, and LoadData
                // hands this dictionary back to the control through SetDictionary.
                lstContent[0].dictValueStorage[_position0.GetSpinnerValue.Value] = _position0.GetEditTextValue;
            }
            else
            {
                lstContent = _modelStartSwitch.ModelStartSwitchContent;
                lstContent[0].data = _position0.GetEditTextValue;
                lstContent[0].type = GetWarningReportType(_position0.GetSpinnerValue.Value);
                lstContent[0].dictValueStorage[_position0.GetSpinnerValue.Value] = _position0.GetEditTextValue;
            }
            // EventId holds the switch DEVID. This is the key that LoadData, SaveSwitchData and
            // the list screen match on.
            _modelStartSwitch.ModelStartSwitchEvent.EventId = (int)_switchSelector.SelectedSwitch;
            string switchName;
            try
            {
                // The same fallback as UpdateHeaderTitle: if the full-name lookup throws, the raw
                // DEVID name is stored.
                switchName = SwitchNameUtils.GetFullName(Resources, _switchSelector.SelectedSwitch);
            }
            catch (Exception)
            {
                switchName = DEVID_Util.IdName(_switchSelector.SelectedSwitch);
            }
            _modelStartSwitch.SwitchName = switchName;
            _modelStartSwitch.Enable = true;
            _modelStartSwitch.ModelStartSwitchEvent.AssociatedEvent = default(ValidEventType);
            _modelStartSwitch.ModelStartSwitchContent = lstContent;
            _modelStartSwitch.SwitchPositions = localIds;
            _modelStartSwitch.SwitchPositions = _switchSelector.ActivePositions;

            return _modelStartSwitch;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The null-conditional calls cover the early return in OnCreate, when none of these
            // objects were created.
            _switchSelector?.UnsubscribeSwitchEvent();
            _switchSubscription?.Dispose();
            _buttonSubscription?.Dispose();
        }
    }
}
