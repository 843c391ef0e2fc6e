/*
 * Edits one logical switch. The main selector chooses which switch; two more selectors choose its
 * inputs A and B, alongside an editable name and an output table. Changing the main selector runs
 * HandleSwitchChanged, which reads the view model, filters the input options, fills the name and
 * redraws the table. During that refresh _updateInProgress is set, so control events it triggers
 * are ignored. Edits to A, B or table cells are written back through the container. Name edits go
 * into the selected model's custom names and save its model file.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Android.Content;
using IXInterface.Constants;
using IXInterface.Model;
using Shared.ViewModels;
using Android.Content.PM;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.NoSensor)]
    public class LogicalSwitchSetupActivity : AirWareActivity
    {
        /// <summary>
        /// Logical switch being edited; 0 means none is selected, so no view model is read and the
        /// edit layout is hidden.
        /// </summary>
        private IXInterface.Constants.DEVID _logSwId;
        private Shared.ViewModels.LogicalSwitchViewModel ViewModel;

        private LinearLayout _logSwitchLayout;
        private SwitchSelectorLightControl _switchSelector;
        private SwitchSelectorLightControl _switchASelector;
        private SwitchSelectorLightControl _switchBSelector;
        private IDisposable buttonEventSubscription;
        private EditTextWithIcon _visibleName;
        /// <summary>
        /// True while HandleSwitchChanged pushes data into the controls; the handlers check it so
        /// those programmatic changes are not written back.
        /// </summary>
        private bool _updateInProgress;
        private OutputTableControl _outputTable;
        /// <summary>
        /// Flight mode settings read once in OnCreate; used to drop the flight mode entry from
        /// input A when this logical switch drives a flight mode.
        /// </summary>
        private FlightModeViewModel _fmViewModel;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) { return; }
            _fmViewModel = Globals.CmContainer.GetFlightModes();
            SetContentView(Resource.Layout.LogicalSwitchSetupActivity);

            FindControls();
            RegisterEventHandlers();
            // Initial call loads whichever switch the main selector already shows.
            HandleSwitchChanged();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Globals.IsRFStateSelectionDisabled = false;

            buttonEventSubscription?.Dispose();
            buttonEventSubscription = null;

            // Null checks are needed because OnCreate can return before FindControls assigns the
            // selectors.
            if (_switchASelector != null)
            {
                _switchASelector.SelectedSwitchChanged -= SwitchA_SelectedSwitchChanged;
                _switchASelector.PositionChanged -= SwitchA_PositionChanged;
            }
            if (_switchBSelector != null)
            {

                _switchBSelector.SelectedSwitchChanged -= SwitchB_SelectedSwitchChanged;
                _switchBSelector.PositionChanged -= SwitchB_PositionChanged;
            }
            _switchSelector?.UnsubscribeSwitchEvent();
            _switchASelector?.UnsubscribeSwitchEvent();
            _switchBSelector?.UnsubscribeSwitchEvent();
        }

        private void FindControls()
        {
            _logSwitchLayout = FindViewById<LinearLayout>(Resource.Id.logSwitchLayout);

            _switchSelector = FindViewById<SwitchSelectorLightControl>(Resource.Id.switchSpinner);
            // Gives the id 0 entry, the no-switch choice, a display name from resources.
            _switchSelector.ChangeName((IXInterface.Constants.DEVID)0, Resources.GetString(Resource.String.AirWare_32006_96179));
            _outputTable = FindViewById<OutputTableControl>(Resource.Id.outputTable);
            _switchASelector = FindViewById<SwitchSelectorLightControl>(Resource.Id.SwitchASelector);
            _switchBSelector = FindViewById<SwitchSelectorLightControl>(Resource.Id.SwitchBSelector);
            _visibleName = FindViewById<EditTextWithIcon>(Resource.Id.NameEditText);
            // Names are limited to 20 characters.
            _visibleName.SetMaxLength(20);
            _visibleName.SetKeyboardType();
        }

        /// <summary>
        /// Rebuilds both input option lists from scratch, then removes every switch that already
        /// uses the edited one, so the edited switch cannot take as input something that depends on
        /// it.
        /// </summary>
        private void ApplyViewModel()
        {
            if (ViewModel == null) { return; }
            _switchASelector.ResetOptions();
            // Only input A drops the edited switch itself from its options.
            _switchASelector.RemoveSwitch(_logSwId, false);
            _switchBSelector.ResetOptions();
            if (_fmViewModel != null)
            {

                // If the edited switch is any of the four flight mode switches, FLIGHT_MODE is
                // removed from input A.
                if (_fmViewModel.SwitchA == _logSwId || _fmViewModel.SwitchB == _logSwId || (_fmViewModel.SwitchC == _logSwId || _fmViewModel.SwitchD == _logSwId))
                {
                    _switchASelector.RemoveSwitch(DEVID.FLIGHT_MODE, false);

                }
            }
            if (Globals.Features.ComboSwitchesSupported)
            {
                try
                {
                    // Combo switch ids are consecutive from COMBO_SWITCH_1, e.g. with 3 combos it
                    // checks COMBO_SWITCH_1 to COMBO_SWITCH_1 + 2. An exception while reading the
                    // cache is swallowed and leaves the filtering incomplete.
                    int numComboSwitches = Globals.CPCache.NumComboSwitches;
                    for (int i = 0; i < numComboSwitches; i++)
                    {
                        DEVID devId = DEVID.COMBO_SWITCH_1 + i;
                        IComboSwitch comboSwitch = Globals.CPCache.GetComboSwitch(devId);
                        if (comboSwitch != null)
                        {
                            if (comboSwitch.ConditionId1 == _logSwId || comboSwitch.ConditionId2 == _logSwId)
                            {
                                _switchASelector.RemoveSwitch(devId, false);
                                _switchBSelector.RemoveSwitch(devId, false);
                            }

                        }
                    }
                }
                catch (Exception) { }
            }
            try
            {

                // Same scan for logical switches from LOGICAL_SWITCH_1; any whose A or B input is
                // the edited switch is removed from both lists.
                int numLogicalSwitches = Globals.CPCache.NumLogicalSwitches;
                for (int i = 0; i < numLogicalSwitches; i++)
                {
                    DEVID devId = DEVID.LOGICAL_SWITCH_1 + i;
                    ILogicalSwitch logicalSwitch = Globals.CPCache.GetLogicalSwitch(devId);
                    if (logicalSwitch != null)
                    {
                        if (logicalSwitch.SwitchA == _logSwId || logicalSwitch.SwitchB == _logSwId)
                        {
                            _switchASelector.RemoveSwitch(devId, false);
                            _switchBSelector.RemoveSwitch(devId, false);
                        }

                    }
                }
            }
            catch (Exception) { }

            // SetSelectedSwitch returns the id actually selected. If it differs from the stored
            // one, for example because that input was just removed above, the view model takes the
            // returned id and is written back once.
            bool writeModel = false;
            var switchId = _switchASelector.SetSelectedSwitch(ViewModel.SwitchA, true);
            if (switchId != ViewModel.SwitchA)
            {
                ViewModel.SwitchA = switchId;
                writeModel = true;
            }

            switchId = _switchBSelector.SetSelectedSwitch(ViewModel.SwitchB, true);
            if (switchId != ViewModel.SwitchB)
            {
                ViewModel.SwitchB = switchId;
                writeModel = true;
            }

            if (writeModel) { WriteViewModel(); }
        }
        /// <summary>
        /// Fills the name box with the switch's full name, or clears it when no switch is selected.
        /// </summary>
        private void ApplyCustomName()
        {
            if (_logSwId != 0)
            {

                var fullName = SwitchNameUtils.GetFullName(Resources, _logSwId);
                _visibleName.EditText.Text = fullName;

            }
            else
            {
                _visibleName.EditText.Text = string.Empty;
            }
        }

        /// <summary>
        /// Returns null when no switch is selected; a null view model makes ApplyViewModel,
        /// WriteViewModel, UpdateOutputTable and the selector and cell handlers return early.
        /// </summary>
        private LogicalSwitchViewModel ReadViewModel()
        {
            LogicalSwitchViewModel vm = null;
            if (_logSwId != 0)
            {
                vm = Globals.CmContainer.GetLogicalSwitch(_logSwId);
            }

            return vm;
        }

        private void WriteViewModel()
        {
            if (ViewModel == null) { return; }
            Globals.CmContainer.SetLogicalSwitch(ViewModel, _logSwId);
        }

        private void RegisterEventHandlers()
        {
            // Main selector changes arrive through an observable; those raised during a refresh
            // are dropped by the flag check.
            Observable
                .FromEventPattern(
                    handler => _switchSelector.SelectedSwitchChanged += handler, 
                    handler => _switchSelector.SelectedSwitchChanged -= handler)
                .Subscribe(_ =>
                {
                    if (_updateInProgress) return;
                    HandleSwitchChanged();
                });

            _switchASelector.SelectedSwitchChanged += SwitchA_SelectedSwitchChanged;
            _switchASelector.PositionChanged += SwitchA_PositionChanged;
            _switchBSelector.SelectedSwitchChanged += SwitchB_SelectedSwitchChanged;
            _switchBSelector.PositionChanged += SwitchB_PositionChanged;
            _visibleName.TextChanged += HandleNameTextChanged;
            _outputTable.CellUpdated += HandleCellUpdated;
        }

        /// <summary>
        /// Stores the text under the switch's integer id in the selected model's
        /// LogicalSwitchNames. It adds an entry when none exists and saves only when the name
        /// actually changed; exceptions are swallowed.
        /// </summary>
        private void HandleNameTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            if (_updateInProgress) { return; }
            try
            {
                var currModel = Globals.GlobalModelCache.getSelectedModel();

                if (currModel != null)
                {
                    bool writeModel = false;
                    var logicalNewName = (_visibleName.EditText.Text);
                    int logSwitchId = (int)_logSwId;
                    if (currModel.CustomNames.LogicalSwitchNames.ContainsKey(logSwitchId))
                    {
                        if (!logicalNewName.Equals(currModel.CustomNames.LogicalSwitchNames[logSwitchId].LongName))
                        {
                            currModel.CustomNames.LogicalSwitchNames[logSwitchId].LongName = logicalNewName;
                            writeModel = true;
                        }
                    }
                    else
                    {
                        var nameInfo = new Shared.StorageModels.CustomSwitchNames.NameInfo { LongName = logicalNewName };
                        currModel.CustomNames.LogicalSwitchNames.Add(logSwitchId, nameInfo);
                        writeModel = true;
                    }
                    if (writeModel) { Utils.HandleUpdateModelFile(this, currModel); }
                }
            }
            catch (Exception) { }
        }

        private void HandleCellUpdated(object sender, OutputTableControl.CellInfo args)
        {
            if (_updateInProgress) { return; }

            if (ViewModel == null) { return; }
            // Cells outside the table's two dimensions are ignored, so the write below cannot
            // index out of range.
            if (args.Row < 0 || args.Row > ViewModel.OutputTable.GetUpperBound(0) ||
                args.Col < 0 || args.Col > ViewModel.OutputTable.GetUpperBound(1))
                return;

            ViewModel.OutputTable[args.Row, args.Col] = (byte)args.Value;
            WriteViewModel();
        }

        /// <summary>
        /// The switch id is set before ApplyViewModel, because the write-back there goes through
        /// WriteViewModel, which stores under _logSwId.
        /// </summary>
        private void HandleSwitchChanged()
        {
            if (_updateInProgress) return;

            _updateInProgress = true;
            _logSwId = _switchSelector.SelectedSwitch;
            ViewModel = ReadViewModel();
            ApplyViewModel();
            ApplyCustomName();
            ShowHideCombolayout();
            UpdateOutputTable();

            _updateInProgress = false;
        }

        /// <summary>
        /// The edit layout is visible only when a switch other than 0 is selected.
        /// </summary>
        private void ShowHideCombolayout()
        {
            if (_switchSelector.SelectedSwitch != 0)
            {
                _logSwitchLayout.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                _logSwitchLayout.Visibility = Android.Views.ViewStates.Gone;

            }
        }

        private void SwitchA_SelectedSwitchChanged(object sender, EventArgs e)
        {
            if (_updateInProgress || ViewModel == null) return;

            ViewModel.SwitchA = _switchASelector.SelectedSwitch;
            WriteViewModel();

            // Posting to the main thread's synchronization context runs the table refresh after
            // this event handler returns.
            Android.App.Application.SynchronizationContext.Post(_ => UpdateOutputTable(), null);
        }

        /// <summary>
        /// Position changes only redraw the table; nothing is written.
        /// </summary>
        private void SwitchA_PositionChanged(object sender, EventArgs e)
        {
            if (_updateInProgress) return;
            Android.App.Application.SynchronizationContext.Post(_ => UpdateOutputTable(), null);
        }

        private void SwitchB_SelectedSwitchChanged(object sender, EventArgs e)
        {
            if (_updateInProgress || ViewModel == null) return;

            ViewModel.SwitchB = _switchBSelector.SelectedSwitch;
            WriteViewModel();

            Android.App.Application.SynchronizationContext.Post(_ => UpdateOutputTable(), null);
        }

        private void SwitchB_PositionChanged(object sender, EventArgs e)
        {
            if (_updateInProgress) return;

            Android.App.Application.SynchronizationContext.Post(_ => UpdateOutputTable(), null);
        }

        /// <summary>
        /// Hands the control both selectors' current position and available positions together with
        /// the stored table.
        /// </summary>
        private void UpdateOutputTable()
        {
            if (ViewModel == null) return;

            _outputTable.UpdateOutputTableInfo(
                _switchASelector.Position,
                _switchASelector.AvailablePositions,
                _switchBSelector.Position,
                _switchBSelector.AvailablePositions,
                ViewModel.OutputTable);
        }
    }
}
