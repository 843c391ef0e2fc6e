/*
 * Android screen that assigns physical switches to flight-mode selection and maps each
 * switch-position combination to an output flight mode, with extra handling for helicopters and
 * sailplanes. OnCreate binds the views, loads the flight-mode view model from Globals.CmContainer
 * and then wires the handlers. Each edit updates that shared ViewModel and is pushed back with
 * CmContainer.SetFlightModes. A six-row, three-column grid mirrors ViewModel.OutputFlightModes,
 * indexed by the switch A and switch B positions, with a second group of rows selected by switch
 * C. Names typed for the active mode go into the selected model's display names and spoken-mode
 * list, and the model is saved on pause.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Audio_Events;
using ModelLib.GenericModel;
using Shared.Events;
using Shared.ViewModels;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using AndroidX.Core.Content;
using Android.Graphics;
using System.Collections.Generic;
using System;
using System.Linq;
using ModelLib.Audio_Events;
using IXInterface.Constants;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Runs in landscape only. Because it is not exported, only this application can start it.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public class FlightModeSetupActivity : AirWareActivity
    {

        /// <summary>
        /// Bit values stored in ViewModel.ActivePositions for switch C positions 0, 1 and 2. A set
        /// of positions is saved as the sum of its bits, so positions 0 and 2 become 1 + 4 = 5.
        /// UpdateUi reads them back by testing 1 &lt;&lt; position, which gives the same three
        /// values.
        /// </summary>
        public enum Active
        {
            None=0,
            Zero=1,
            One=2,
            Two=4
        }

        /// <summary>
        /// Flight-mode setup shared with the control layer. It is read from
        /// Globals.CmContainer.GetFlightModes and every change is written back with SetFlightModes.
        /// It stays null until InitializeSettingsFromCp runs, and that happens after FindControls.
        /// </summary>
        private FlightModeViewModel ViewModel;
        /// <summary>
        /// Fixed names for zero-based modes 0-4, or 0-9 with extended modes, used as fallback text
        /// for F3A and fixed-wing modes that have no stored display name. It is built only in
        /// FindControls's branch for types other than helicopter and sailplane.
        /// </summary>
        private Dictionary<string, int> defaultOption;
        /// <summary>
        /// Sailplane names for modes 0-9. They serve as the sailplane options of the desired-mode
        /// spinner and as the sailplane fallback display name.
        /// </summary>
        private Dictionary<string, int> priorityOption;
        /// <summary>
        /// The same ten sailplane names plus an entry valued 255, which the switch D position
        /// spinners use to mean that no priority mode is set.
        /// </summary>
        private Dictionary<string, int> priorityDefaultOption;
        /// <summary>
        /// Options handed to the three switch D position spinners, taken from
        /// priorityDefaultOption.
        /// </summary>
        private Dictionary<string, int> availableflightmodeOptions;
        private Dictionary<string, int> sailSpokenFMnames;
        private Dictionary<int, string> priorityFMOption;
        private Dictionary<int, string> priorityFMOptionNormal;
        private Dictionary<string, int> sailFMnames;
        /// <summary>
        /// Short helicopter labels for output modes 0-4, shown in the grid cells instead of FM
        /// numbers.
        /// </summary>
        private Dictionary<string, int> heliFMnames;
        /// <summary>
        /// Helicopter display names for modes 0-4. They are the helicopter options of the
        /// desired-mode spinner and the helicopter fallback when a mode has no stored name.
        /// </summary>
        private Dictionary<string, int> heliDisplayNames;
        private Dictionary<string, int> heliSpokenNames;
        private AirWare.UI.Controls.SwitchSelectorControl _switchASelector;
        private AirWare.UI.Controls.SwitchSelectorControl _switchBSelector;
        private AirWare.UI.Controls.SwitchSelectorControl _switchCSelector;
        private AirWare.UI.Controls.SwitchSelectorControl _switchDSelector;
        private TextView _totalFlightModesAvailable;
        private TextView _currentFlightModeValue;
        private Button _SpokenFlightModeName;
        private AirWareSpinner _desiredFlightModeSpinner;
        private AirWare.UI.Controls.HorizontalRuleControl _switchCHorizontalRuleControl;
        private AirWare.UI.Controls.HorizontalRuleControl _switchDHorizontalRuleControl;
        /// <summary>
        /// Grid cells indexed [row, column]. The row is the switch B position, with rows 3-5
        /// forming the switch C group, and the column is the switch A position. Cell [i, j]
        /// therefore shows ViewModel.OutputFlightModes[j, i].
        /// </summary>
        private TextView[,] _flightModeTable;
        /// <summary>
        /// Read from Globals.CPCache in FindControls before anything else uses it. Every
        /// type-specific branch in this class tests it.
        /// </summary>
        public IXInterface.Constants.ModelType AircraftType;
        /// <summary>
        /// Sailplane-only spinners that pick the priority flight mode for switch D positions 0, 1
        /// and 2. Each is stored in ViewModel.PriorityMode at the same index.
        /// </summary>
        private AirWareSpinner _position0;
        private AirWareSpinner _position1;
        private AirWareSpinner _position2;
        /// <summary>
        /// Rows holding the position spinners. A row is shown only when the selected switch D has
        /// that position.
        /// </summary>
        private LinearLayout _row0;
        private LinearLayout _row1;
        private LinearLayout _row2;
        /// <summary>
        /// Highlight frames around the position rows. Only the frame for switch D's current
        /// position is visible.
        /// </summary>
        private FrameLayout _rowHighlight0;
        private FrameLayout _rowHighlight1;
        private FrameLayout _rowHighlight2;
        /// <summary>
        /// Stream of flight-mode changes from Globals.cpEvents. It is assigned in
        /// InitializeSettingsFromCp and subscribed into fmSubscription.
        /// </summary>
        private IObservable<FlightModeEvent> _flightModeChangedObservable;
        /// <summary>
        /// Subscription handles are disposed in OnDestroy and replaced in OnActivityResult, so this
        /// activity keeps at most one live subscription per stream.
        /// </summary>
        private IDisposable fmSubscription;
        private IDisposable switchDSubscription;
        private IDisposable buttonEventSubscription;
        private EditTextWithIcon _FlightmodeName;
        private ModelLib.GenericModel.Model _selectedModel;
        public static String displayNameKey;
        /// <summary>
        /// Position of the flight mode currently active on the device. It is read from TC_FMODE at
        /// start and updated by each flight-mode event, and it is the key under which display names
        /// are read and written.
        /// </summary>
        private int ModeEventKey;
        private TableRow _tableRow1;
        private TableRow _tableRow2;
        private TableRow _tableRow3;
        private TableRow _tableRow4;
        private TableRow _tableRow5;
        private TableRow _tableRow6;
        /// <summary>
        /// True while InitializePrioritySpinner fills the position spinners. The spinners'
        /// ItemSelected handlers check it so that programmatic selections are not written back into
        /// ViewModel.PriorityMode.
        /// </summary>
        private bool IsViewInitializing;
        /// <summary>
        /// Set when the desired-mode spinner changes a grid cell. RecalcTotalFlightModesAvailable
        /// reads it, clears it and rebuilds the spoken flight-mode list.
        /// </summary>
        private bool IsFlightModeReAssigned;
        /// <summary>
        /// Set when a name is confirmed in the name box. It is read and cleared together with
        /// IsFlightModeReAssigned.
        /// </summary>
        private bool IsFlightModeDisplayNameChanged;

        private static Obderex.Toolbox.StorageInterfaces.IStorage Storage { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returns before any view is bound if the splash sequence has not run. The null checks
            // and null-conditional calls in OnDestroy cover this half-built state.
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.FlightModeSetupActivity);
            // Must run first because it sets AircraftType and every view reference that the next
            // two calls use.
            FindControls();
            _selectedModel = GetSelectedModel();
            // Assigns _flightModeChangedObservable and ViewModel, which RegisterEventHandlers
            // subscribes to and its handlers read. Swapping the two calls would make
            // RegisterEventHandlers call Subscribe on a null observable.
            InitializeSettingsFromCp();
            RegisterEventHandlers();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Globals.IsRFStateSelectionDisabled = false;
            // Disposing ends the flight-mode, switch D and button-event streams so they stop
            // posting into the destroyed activity.
            fmSubscription?.Dispose();
            fmSubscription = null;
            switchDSubscription?.Dispose();
            switchDSubscription = null;
            buttonEventSubscription?.Dispose();
            buttonEventSubscription = null;
            // Detaches the named selector handlers that RegisterEventHandlers attached.
            if (_switchASelector != null)
            {
                _switchASelector.SelectedSwitchChanged -= _switchASelector_SelectedSwitchChanged;
                _switchASelector.PositionChanged -= _switchASelector_PositionChanged;
            }
            if (_switchBSelector != null)
            {
                _switchBSelector.SelectedSwitchChanged -= _switchBSelector_SelectedSwitchChanged;
                _switchBSelector.PositionChanged -= _switchBSelector_PositionChanged;
            }
            if (_switchCSelector != null)
            {
                _switchCSelector.SelectedSwitchChanged -= _switchCSelector_SelectedSwitchChanged;
                _switchCSelector.PositionChanged -= _switchCSelector_PositionChanged;
            }
            if (_switchDSelector != null)
            {
                _switchDSelector.SelectedSwitchChanged -= _switchDSelector_SelectedSwitchChanged;
                _switchDSelector.PositionChanged -= _switchDSelector_PositionChanged;
            }
            // Each selector also drops its own switch-event subscription.
            _switchASelector?.UnsubscribeSwitchEvent();
            _switchBSelector?.UnsubscribeSwitchEvent();
            _switchCSelector?.UnsubscribeSwitchEvent();
            _switchDSelector?.UnsubscribeSwitchEvent();
        }

        private void InitializeSettingsFromCp()
        {
            _selectedModel = GetSelectedModel();
            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();
            ViewModel = Globals.CmContainer.GetFlightModes();

            // UpdateUi reconciles the stored switches with what the selectors accept and redraws,
            // before the current mode is shown.
            UpdateUi();
            // Reads the mode active on the device now, so the label and name box are correct
            // before any change event arrives.
            ModeEventKey = Globals.ixCp.GetDevicePosition(DEVID.TC_FMODE);
            UpdateCurrentFlightModeUI(ModeEventKey);
        }

        /// <summary>
        /// Syncs the sailplane position rows with switch D. The highlight follows its current
        /// position, and a row is shown only if SwitchSelectorData lists that position's control id
        /// for the selected switch. For example, if the ids contain only SwitchValue0 and
        /// SwitchValue1, row 2 is hidden.
        /// </summary>
        private void UpdateVisiblePosFields()
        {
            var id = _switchDSelector.SelectedSwitch;
            var controlIds = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(id);
            var pos = _switchDSelector.Position;
            _rowHighlight0.Visibility = pos == 0 ? ViewStates.Visible : ViewStates.Gone;
            _rowHighlight1.Visibility = pos == 1 ? ViewStates.Visible : ViewStates.Gone;
            _rowHighlight2.Visibility = pos == 2 ? ViewStates.Visible : ViewStates.Gone;
            _row0.Visibility = controlIds.Contains(Resource.Id.SwitchValue0) ? ViewStates.Visible : ViewStates.Gone;
            _row1.Visibility = controlIds.Contains(Resource.Id.SwitchValue1) ? ViewStates.Visible : ViewStates.Gone;
            _row2.Visibility = controlIds.Contains(Resource.Id.SwitchValue2) ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Brings the four selectors into line with ViewModel and the device features. Any switch
        /// it has to change is written back into ViewModel, and ViewModel is pushed once at the
        /// end, only if something changed.
        /// </summary>
        private void UpdateUi()
        {
            var dataChanged = false;
            // Without extended flight modes, F3A and fixed-wing models keep switch C at GND, so a
            // stored switch C is reset here.
            if (AircraftType == ModelType.F3A || AircraftType == ModelType.FWAirplane)
            {
                if (!Globals.Features.ExtendedFlightModesSupported && ViewModel.SwitchC != DEVID.GND)
                {
                    ViewModel.SwitchC = DEVID.GND; dataChanged = true;
                }
            }

            // A logical switch that takes TC_FMODE as an input is removed from all four selectors.
            // A switch driven by the flight mode therefore cannot be chosen to drive the flight
            // mode.
            if (Globals.Features.LogicalSwitchesSupported)
            {
                // Any exception ends the scan silently. Switches already removed stay removed and
                // the rest are left in place.
                try
                {
                    int nmLogical = Globals.CPCache.NumLogicalSwitches;
                    for (int idx = 0; idx < nmLogical; idx++)
                    {
                        // Logical switches use consecutive DEVID values from LOGICAL0, so index
                        // idx maps to LOGICAL0 + idx.
                        DEVID logicalSwitchID = (DEVID)((int)DEVID.LOGICAL0 + idx);
                        ILogicalSwitch logical = Globals.CPCache.GetLogicalSwitch(logicalSwitchID);
                        if (logical != null)
                        {
                            if (logical.SwitchA == DEVID.TC_FMODE || logical.SwitchB == DEVID.TC_FMODE)
                            {
                                _switchASelector.RemoveSwitch(logicalSwitchID, false);
                                _switchBSelector.RemoveSwitch(logicalSwitchID, false);
                                _switchCSelector.RemoveSwitch(logicalSwitchID, false);
                                _switchDSelector.RemoveSwitch(logicalSwitchID, false);
                            }
                        }

                    }
                }
                catch (System.Exception)
                {
                }

            }

            // Combo switches follow the same rule: one that has TC_FMODE as either condition is
            // removed from all selectors. Their DEVID values count up from COMBO0.
            if (Globals.Features.ComboSwitchesSupported)
            {
                try
                {
                    int nmCombos = Globals.CPCache.NumComboSwitches;
                    for (int idx = 0; idx < nmCombos; idx++)
                    {
                        DEVID comboSwitchID = (DEVID)((int)DEVID.COMBO0 + idx);
                        IComboSwitch combo = Globals.CPCache.GetComboSwitch(comboSwitchID);
                        if (combo != null)
                        {
                            if (combo.ConditionId1 == DEVID.TC_FMODE || combo.ConditionId2 == DEVID.TC_FMODE)
                            {
                                _switchASelector.RemoveSwitch(comboSwitchID, false);
                                _switchBSelector.RemoveSwitch(comboSwitchID, false);
                                _switchCSelector.RemoveSwitch(comboSwitchID, false);
                                _switchDSelector.RemoveSwitch(comboSwitchID, false);
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
            // SetSelectedSwitch returns the switch the selector actually holds. When that differs
            // from the stored value, the selector's choice replaces it in ViewModel and marks the
            // data as changed.
            var switchId = _switchASelector.SetSelectedSwitch(ViewModel.SwitchA);
            if (switchId != ViewModel.SwitchA)
            {
                ViewModel.SwitchA = switchId;
                dataChanged = true;
            }

            switchId = _switchBSelector.SetSelectedSwitch(ViewModel.SwitchB);
            if (switchId != ViewModel.SwitchB)
            {
                ViewModel.SwitchB = switchId;
                dataChanged = true;
            }

            switchId = _switchCSelector.SetSelectedSwitch(ViewModel.SwitchC);
            if (switchId != ViewModel.SwitchC)
            {
                ViewModel.SwitchC = switchId;
                dataChanged = true;
            }

            switchId = _switchDSelector.SetSelectedSwitch(ViewModel.SwitchD);
            if (switchId != ViewModel.SwitchD)
            {
                ViewModel.SwitchD = switchId;
                dataChanged = true;
            }

            // Runs after switch D has been set, so the position rows match the selected switch.
            UpdateVisiblePosFields();
            // Make sure active positions represents selectable radio buttons
            if (AircraftType == ModelType.HELICOPTER)
            {
                // Turns the ActivePositions bit mask back into a list of switch C positions. A
                // mask of 5 (1 + 4) keeps positions 0 and 2 and drops 1, because bit value 2 is
                // clear.
                var bits = ViewModel.ActivePositions;
                var retVal = new[] { 0, 1, 2 };
                foreach (var i in new[] { 0, 1, 2 })
                {
                    var active = (bits & (1 << i)) != 0;
                    if (!active)
                        retVal = retVal.Where(s => s != i).ToArray();
                }
                _switchCSelector.ActivePositions = retVal;
            }
            RecalcTotalFlightModesAvailable();
            UpdateFlightModeTable();
            // Pushes only when a switch was changed above; an unchanged setup sends nothing back.
            if(dataChanged)
            {
                Globals.CmContainer.SetFlightModes(ViewModel);
            }
        }

        /// <summary>
        /// Decides whether the second group of three rows, selected by switch C, applies. It is
        /// true for sailplanes always, for F3A and fixed-wing only with
        /// ExtendedFlightModesSupported, and false for every other type, helicopters included.
        /// </summary>
        private bool ExtendedFMsSupported(ModelType aircraftType)
        {
            bool retVal = false;
            if (aircraftType == ModelType.SAILPLANE)
            {
                retVal = true;
            }
            else if (aircraftType == ModelType.F3A || aircraftType == ModelType.FWAirplane)
            {
                retVal = Globals.Features.ExtendedFlightModesSupported;
            }
            return retVal;
        }


        /// <summary>
        /// Binds the views and configures them by aircraft type. It also sets AircraftType and,
        /// through InitializePrioritySpinner, builds the name dictionaries that later code relies
        /// on.
        /// </summary>
        private void FindControls()
        {
            _tableRow1 = FindViewById<TableRow>(Resource.Id.tableRow1);
            _tableRow2 = FindViewById<TableRow>(Resource.Id.tableRow2);
            _tableRow3 = FindViewById<TableRow>(Resource.Id.tableRow3);
            _tableRow4 = FindViewById<TableRow>(Resource.Id.tableRow4);
            _tableRow5 = FindViewById<TableRow>(Resource.Id.tableRow5);
            _tableRow6 = FindViewById<TableRow>(Resource.Id.tableRow6);
            _switchASelector = FindViewById<AirWare.UI.Controls.SwitchSelectorControl>(Resource.Id.SwitchASelector);
            _switchBSelector = FindViewById<AirWare.UI.Controls.SwitchSelectorControl>(Resource.Id.SwitchBSelector);
            _totalFlightModesAvailable = FindViewById<TextView>(Resource.Id.TotalFlightModesAvailable);
            _currentFlightModeValue = FindViewById<TextView>(Resource.Id.CurrentFlightModeValue);
            _desiredFlightModeSpinner = FindViewById<AirWareSpinner>(Resource.Id.DesiredFlightModeSpinner);
            _desiredFlightModeSpinner.Title = Resources.GetString(Resource.String.AirWare_30454_77550);
            _desiredFlightModeSpinner.HelperText = Resources.GetString(Resource.String.Spinner_Helper_Text);
            _switchCSelector = FindViewById<AirWare.UI.Controls.SwitchSelectorControl>(Resource.Id.SwitchCSelector);
            _switchCHorizontalRuleControl = FindViewById<AirWare.UI.Controls.HorizontalRuleControl>(Resource.Id.SwitchCHorizontalControl);
            _switchDSelector = FindViewById<AirWare.UI.Controls.SwitchSelectorControl>(Resource.Id.SwitchDSelector);
            _switchDHorizontalRuleControl = FindViewById<AirWare.UI.Controls.HorizontalRuleControl>(Resource.Id.SwitchDHorizontalControl);
            _position0 = FindViewById<AirWareSpinner>(Resource.Id.Position0Setting);
            _position1 = FindViewById<AirWareSpinner>(Resource.Id.Position1Setting);
            _position2 = FindViewById<AirWareSpinner>(Resource.Id.Position2Setting);
            _row0 = FindViewById<LinearLayout>(Resource.Id.Row0);
            _row1 = FindViewById<LinearLayout>(Resource.Id.Row1);
            _row2 = FindViewById<LinearLayout>(Resource.Id.Row2);
            _rowHighlight0 = FindViewById<FrameLayout>(Resource.Id.RowHighlight0);
            _rowHighlight1 = FindViewById<FrameLayout>(Resource.Id.RowHighlight1);
            _rowHighlight2 = FindViewById<FrameLayout>(Resource.Id.RowHighlight2);
            AircraftType = Globals.CPCache.AircraftType;
            // Switch C appears for helicopters, where it also shows active-position choices, and
            // for types with extended modes, where it selects the second row group.
            bool switchCHasValue = AircraftType == ModelType.HELICOPTER || ExtendedFMsSupported(AircraftType);
            _switchCSelector.Visibility = switchCHasValue ? ViewStates.Visible : ViewStates.Gone;
            _switchCHorizontalRuleControl.Visibility = switchCHasValue ? ViewStates.Visible : ViewStates.Gone;

            // Switch D and its position spinners apply only to sailplanes.
            _switchDSelector.Visibility = AircraftType == ModelType.SAILPLANE ? ViewStates.Visible : ViewStates.Gone;
            _switchDHorizontalRuleControl.Visibility = AircraftType == ModelType.SAILPLANE ? ViewStates.Visible : ViewStates.Gone;
            if (AircraftType == ModelType.HELICOPTER)
            {
                _switchCSelector.SwitchLabel = GetString(Resource.String.AirWare_14845_10181);
                _switchCSelector.SetActivePositionVisibility(true);
            }
            else if (ExtendedFMsSupported(AircraftType))
            {
                _switchCSelector.SwitchLabel = GetString(Resource.String.AirWare_16997_15946);
                _switchCSelector.SetActivePositionVisibility(false);
            }

            // Must run before the spinner options below, because it creates heliDisplayNames and,
            // for sailplanes, priorityOption. ViewModel is still null here, so the position
            // spinners get their options but no selection until a later call.
            InitializePrioritySpinner();
            if(AircraftType == ModelType.HELICOPTER)
            {
                _desiredFlightModeSpinner.SetOptions(heliDisplayNames, true);
            }
            else if (AircraftType == ModelType.SAILPLANE)
            {
                _desiredFlightModeSpinner.SetOptions(priorityOption, true);
            }
            else
            {
                // Fixed names used only as fallback text for F3A and fixed-wing modes that have no
                // display name. The spinner itself shows the localized displayOption names.
                defaultOption = new Dictionary<string, int>()
                {
                    { "Flight Mode 1", 0 },
                    { "Flight Mode 2", 1 },
                    { "Flight Mode 3", 2 },
                    { "Flight Mode 4", 3 },
                    { "Flight Mode 5", 4 }
                };
                Dictionary<string, int> displayOption = new Dictionary<string, int>()
                {
                    {Resources.GetString(Resource.String.Flight_Mode_1_Name), 0 },
                    { Resources.GetString(Resource.String.Flight_Mode_2_Name), 1 },
                    { Resources.GetString(Resource.String.Flight_Mode_3_Name), 2 },
                    { Resources.GetString(Resource.String.Flight_Mode_4_Name), 3 },
                    { Resources.GetString(Resource.String.Flight_Mode_5_Name), 4 },
                };
                // With extended flight modes, both lists grow from five to ten entries, values
                // 0-9.
                if (Globals.Features.ExtendedFlightModesSupported)
                {
                    defaultOption.Add("Flight Mode 6", 5);
                    defaultOption.Add("Flight Mode 7", 6);
                    defaultOption.Add("Flight Mode 8", 7);
                    defaultOption.Add("Flight Mode 9", 8);
                    defaultOption.Add("Flight Mode 10", 9);
                    displayOption.Add(Resources.GetString(Resource.String.Flight_Mode_6_Name), 5);
                    displayOption.Add(Resources.GetString(Resource.String.Flight_Mode_7_Name), 6);
                    displayOption.Add(Resources.GetString(Resource.String.Flight_Mode_8_Name), 7);
                    displayOption.Add(Resources.GetString(Resource.String.Flight_Mode_9_Name), 8);
                    displayOption.Add(Resources.GetString(Resource.String.Flight_Mode_10_Name), 9);
                }
                _desiredFlightModeSpinner.SetOptions(displayOption, true);
            }


            // The layout numbers the cells down the columns: FM1-FM6 fill the first column,
            // FM7-FM12 the second and FM13-FM18 the third.
            _flightModeTable = new TextView[,]
            {
                {FindViewById<TextView>(Resource.Id.FM1),  FindViewById<TextView>(Resource.Id.FM7),  FindViewById<TextView>(Resource.Id.FM13)},
                {FindViewById<TextView>(Resource.Id.FM2),  FindViewById<TextView>(Resource.Id.FM8),  FindViewById<TextView>(Resource.Id.FM14)},
                {FindViewById<TextView>(Resource.Id.FM3),  FindViewById<TextView>(Resource.Id.FM9),  FindViewById<TextView>(Resource.Id.FM15)},
                {FindViewById<TextView>(Resource.Id.FM4),  FindViewById<TextView>(Resource.Id.FM10), FindViewById<TextView>(Resource.Id.FM16)},
                {FindViewById<TextView>(Resource.Id.FM5),  FindViewById<TextView>(Resource.Id.FM11), FindViewById<TextView>(Resource.Id.FM17)},
                {FindViewById<TextView>(Resource.Id.FM6),  FindViewById<TextView>(Resource.Id.FM12), FindViewById<TextView>(Resource.Id.FM18)}
            };
            _FlightmodeName = FindViewById<EditTextWithIcon>(Resource.Id.FMNameEditText);
            _FlightmodeName.SetMaxLength(20);
            _FlightmodeName.SetKeyboardType();
            // Confirming with Done saves the typed text as the display name of the active mode.
            _FlightmodeName.EditText.EditorAction += Edittext_EditorAction;
            _SpokenFlightModeName = FindViewById<Button>(Resource.Id.Spokenflightmode);

            // The spoken-mode screen opens from this button.
            _SpokenFlightModeName.Click += LoadSpokenFlightModeActivity;
        }

        /// <summary>
        /// Rebuilds the name dictionaries and, for sailplanes, refills the three switch D position
        /// spinners and reselects their stored priority modes. It runs from FindControls and again
        /// after every recount in RecalcTotalFlightModesAvailable, so the dictionaries are
        /// recreated on each call.
        /// </summary>
        private void InitializePrioritySpinner()
        {
            if (AircraftType == ModelType.SAILPLANE)
            {
                
                priorityOption = new Dictionary<string, int>()
                {
                    { Resources.GetString(Resource.String.FlightMode_1), 0 },
                    { Resources.GetString(Resource.String.FlightMode_2), 1 },
                    { Resources.GetString(Resource.String.FlightMode_3), 2 },
                    { Resources.GetString(Resource.String.FlightMode_4), 3 },
                    { Resources.GetString(Resource.String.FlightMode_5), 4 },
                    { Resources.GetString(Resource.String.FlightMode_6), 5 },
                    { Resources.GetString(Resource.String.FlightMode_7), 6 },
                    { Resources.GetString(Resource.String.FlightMode_8), 7 },
                    { Resources.GetString(Resource.String.FlightMode_9), 8 },
                    { Resources.GetString(Resource.String.FlightMode_10), 9 }
                };

                // The 255 entry lets a position spinner show that no priority mode is set.
                priorityDefaultOption = new Dictionary<string, int>()
                {
                    { Resources.GetString(Resource.String.AirWare_16853_13370), 255 },
                    { Resources.GetString(Resource.String.FlightMode_1), 0 },
                    { Resources.GetString(Resource.String.FlightMode_2), 1 },
                    { Resources.GetString(Resource.String.FlightMode_3), 2 },
                    { Resources.GetString(Resource.String.FlightMode_4), 3 },
                    { Resources.GetString(Resource.String.FlightMode_5), 4 },
                    { Resources.GetString(Resource.String.FlightMode_6), 5 },
                    { Resources.GetString(Resource.String.FlightMode_7), 6 },
                    { Resources.GetString(Resource.String.FlightMode_8), 7 },
                    { Resources.GetString(Resource.String.FlightMode_9), 8 },
                    { Resources.GetString(Resource.String.FlightMode_10), 9 }
                };

                priorityFMOptionNormal = new Dictionary<int, string>()
                {
                    { 0, Resources.GetString(Resource.String.AirWare_21821_28002) },
                    { 1, Resources.GetString(Resource.String.AirWare_21824_28007) },
                    { 2, Resources.GetString(Resource.String.AirWare_21827_28012) },
                    { 3, Resources.GetString(Resource.String.AirWare_21830_28017) },
                    { 4, Resources.GetString(Resource.String.AirWare_21833_28192) },
                    { 5, Resources.GetString(Resource.String.AirWare_18252_18662) },
                    { 6, Resources.GetString(Resource.String.AirWare_18253_18667) },
                    { 7, Resources.GetString(Resource.String.AirWare_20057_24462) },
                    { 8, Resources.GetString(Resource.String.AirWare_16486_12870) },
                    { 9, Resources.GetString(Resource.String.AirWare_20059_24466) }
                };

                priorityFMOption = new Dictionary<int, string>()
                {
                    { 0, Resources.GetString(Resource.String.AirWare_18957_21167) },
                    { 1, Resources.GetString(Resource.String.AirWare_18958_21172) },
                    { 2, Resources.GetString(Resource.String.AirWare_18959_21177) },
                    { 3, Resources.GetString(Resource.String.AirWare_18960_21182) },
                    { 4, Resources.GetString(Resource.String.AirWare_18961_21187) },
                    { 5, Resources.GetString(Resource.String.AirWare_18962_21192) },
                    { 6, Resources.GetString(Resource.String.AirWare_18963_21197) },
                    { 7, Resources.GetString(Resource.String.AirWare_18964_21202) },
                    { 8, Resources.GetString(Resource.String.AirWare_18965_21207) },
                    { 9, Resources.GetString(Resource.String.AirWare_18966_21212) },
                };
                int availablefms = Convert.ToInt16(_totalFlightModesAvailable.Text);

                // Keeps the 255 entry and modes below 10, which with the entries above is all of
                // them.
                availableflightmodeOptions = priorityDefaultOption.Where(d => d.Value == 255 || d.Value < 10).ToDictionary(x => x.Key, x => x.Value);

                // Raised while options and selections are set in code and lowered at the end, so
                // the position handlers do not write these selections back.
                IsViewInitializing = true;
                _position0.SetOptions(availableflightmodeOptions, true);
                _position1.SetOptions(availableflightmodeOptions, true);
                _position2.SetOptions(availableflightmodeOptions, true);

                if (AircraftType == ModelType.SAILPLANE)
                {
                    if (ViewModel != null && ViewModel.PriorityMode.Length > 0)
                    {
                        // A stored priority mode that is not among the options selects the 255
                        // entry. For example, PriorityMode[0] = 12 shows position 0 as unset.
                        if (availableflightmodeOptions.Any(fm => fm.Value == ViewModel.PriorityMode[0]))
                        {
                            _position0.SetSelectedItem(Convert.ToInt16(ViewModel.PriorityMode[0]), true);
                        }
                        else
                        {
                            _position0.SetSelectedItem(255, true);
                        }
                        if (availableflightmodeOptions.Any(fm => fm.Value == ViewModel.PriorityMode[1]))
                        {
                            _position1.SetSelectedItem(Convert.ToInt16(ViewModel.PriorityMode[1]), true);
                        }
                        else
                        {
                            _position1.SetSelectedItem(255, true);
                        }

                        if (availableflightmodeOptions.Any(fm => fm.Value == ViewModel.PriorityMode[2]))
                        {
                            _position2.SetSelectedItem(Convert.ToInt16(ViewModel.PriorityMode[2]), true);
                        }
                        else
                        {
                            _position2.SetSelectedItem(255, true);
                        }
                    }
                }
                IsViewInitializing = false;
            }

            // Used for flight mode name assignment and retrieving only. Actual flight mode assignment is based on position.
            sailFMnames = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.SailFM_1), 0},
                { Resources.GetString(Resource.String.SailFM_2), 1},
                { Resources.GetString(Resource.String.SailFM_3), 2},
                { Resources.GetString(Resource.String.SailFM_4), 3},
                { Resources.GetString(Resource.String.SailFM_5), 4},
                { Resources.GetString(Resource.String.SailFM_6), 5},
                { Resources.GetString(Resource.String.SailFM_7), 6},
                { Resources.GetString(Resource.String.SailFM_8), 7},
                { Resources.GetString(Resource.String.SailFM_9), 8},
                { Resources.GetString(Resource.String.SailFM_10), 9},
            };

            // Used for flight mode name assignment and retrieving only. Actual flight mode assignment is based on position.
            sailSpokenFMnames = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.SailSpokenFM_1), 0},
                { Resources.GetString(Resource.String.SailSpokenFM_2), 1},
                { Resources.GetString(Resource.String.SailSpokenFM_3), 2},
                { Resources.GetString(Resource.String.SailSpokenFM_4), 3},
                { Resources.GetString(Resource.String.SailSpokenFM_5), 4},
                { Resources.GetString(Resource.String.SailSpokenFM_6), 5},
                { Resources.GetString(Resource.String.SailSpokenFM_7), 6},
                { Resources.GetString(Resource.String.SailSpokenFM_8), 7},
                { Resources.GetString(Resource.String.SailSpokenFM_9), 8},
                { Resources.GetString(Resource.String.SailSpokenFM_10), 9},
            };

            // Values 0-4 match OutputFlightModes values, so the grid looks up a cell's label by
            // the stored number; a stored 1, for example, shows the FM_N label.
            heliFMnames = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.FM_H), 0},
                { Resources.GetString(Resource.String.FM_N), 1},
                { Resources.GetString(Resource.String.FM_1), 2},
                { Resources.GetString(Resource.String.FM_2), 3},
                { Resources.GetString(Resource.String.FM_3), 4},
            };

            // These names are keyed the same way and are also looked up by ModeEventKey when a
            // helicopter mode has no stored name.
            heliDisplayNames = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.DisplayFM_H), 0},
                { Resources.GetString(Resource.String.DisplayFM_N), 1},
                { Resources.GetString(Resource.String.DisplayFM_1), 2},
                { Resources.GetString(Resource.String.DisplayFM_2), 3},
                { Resources.GetString(Resource.String.DisplayFM_3), 4},
            };

            heliSpokenNames = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.SpokenFM_H), 0},
                { Resources.GetString(Resource.String.SpokenFM_N), 1},
                { Resources.GetString(Resource.String.SpokenFM_1), 2},
                { Resources.GetString(Resource.String.SpokenFM_2), 3},
                { Resources.GetString(Resource.String.SpokenFM_3), 4},
            };
        }

        /// <summary>
        /// Button events arrive through Globals.cpEvents. One for the switch chosen as switch D
        /// refreshes the position rows, and RunOnUiThread makes the view change on the UI thread
        /// whatever thread delivers the event.
        /// </summary>
        private void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            if (buttonClick.Button == _switchDSelector.SelectedSwitch)
            {
                RunOnUiThread(UpdateVisiblePosFields);
            }
        }


        private ModelLib.GenericModel.Model GetSelectedModel()
        {
            return Globals.GlobalModelCache.getSelectedModel();
        }

        /// <summary>
        /// On Done, flags a name change so the spoken list is rebuilt, then stores the text under
        /// the active mode.
        /// </summary>
        private void Edittext_EditorAction(object sender, TextView.EditorActionEventArgs args)
        {
            if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                IsFlightModeDisplayNameChanged = true;
                SetDisplayName(1, ((EditText)sender).Text);

                // Left unhandled so that the default Done processing still runs.
                args.Handled = false;
            }
        }

        /// <summary>
        /// Opens the spoken flight-mode screen with request code 2. OnActivityResult renews the
        /// subscriptions when it returns.
        /// </summary>
        private void LoadSpokenFlightModeActivity(object sender, EventArgs args)
        {
            StartActivityForResult(typeof(AudioEventsSpokenFlightModeActivity), 2);
        }

        /// <summary>
        /// On any return, whatever the request code or result, disposes and recreates the
        /// flight-mode, switch D and button-event subscriptions with the same bodies that
        /// RegisterEventHandlers uses. Disposing first keeps each stream at a single subscription.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            fmSubscription?.Dispose();
            fmSubscription = null;
            fmSubscription = _flightModeChangedObservable
                .Subscribe(flightModeEvent =>
                {
                    // Posting to the application's synchronization context moves the label and
                    // name-box updates onto the UI thread.
                    Android.App.Application.SynchronizationContext.Post(_ =>
                    {
                        ModeEventKey = flightModeEvent.FlightMode;
                        UpdateCurrentFlightModeUI(flightModeEvent.FlightMode);
                    }, null);

                });

            switchDSubscription?.Dispose();
            switchDSubscription = Observable.FromEventPattern<EventHandler, EventArgs>(
                handler => _switchDSelector.SelectedSwitchChanged += handler,
                handler => _switchDSelector.SelectedSwitchChanged -= handler
                )
                .Subscribe(_ =>
                {
                    ViewModel.SwitchD = _switchDSelector.SelectedSwitch;
                    UpdateVisiblePosFields();
                });

            buttonEventSubscription?.Dispose();
            buttonEventSubscription = Globals.cpEvents.GetButonEventObservable()
                .Subscribe(OnButtonEvent);

            
        }

        /// <summary>
        /// On Done, routes to case 2 of SetDisplayName, which replaces the model's spoken-name
        /// dictionary with a clone.
        /// </summary>
        private void EditSpokentext_EditorAction(object sender, TextView.EditorActionEventArgs args)
        {
            if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                SetDisplayName(2, ((EditText)sender).Text);
                args.Handled = false;
            }
        }

        /// <summary>
        /// Stores the new switch A and pushes the setup, then posts the recount and redraw to the
        /// UI context, since the reachable cells depend on this switch.
        /// </summary>
        private void _switchASelector_SelectedSwitchChanged(object sender, EventArgs e)
        {
            ViewModel.SwitchA = _switchASelector.SelectedSwitch;
            Globals.CmContainer.SetFlightModes(ViewModel);
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                RecalcTotalFlightModesAvailable();
                UpdateFlightModeTable();
            }, null);
        }

        /// <summary>
        /// A position change only moves the current cell, so only the recount and redraw run;
        /// ViewModel is untouched.
        /// </summary>
        private void _switchASelector_PositionChanged(object sender, EventArgs e)
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                RecalcTotalFlightModesAvailable();
                UpdateFlightModeTable();
            }, null);
        }

        /// <summary>
        /// Same pattern as switch A: the new switch B is stored and pushed, and the recount and
        /// grid redraw are posted to the UI context.
        /// </summary>
        private void _switchBSelector_SelectedSwitchChanged(object sender, EventArgs e)
        {
            ViewModel.SwitchB = _switchBSelector.SelectedSwitch;
            Globals.CmContainer.SetFlightModes(ViewModel);
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                RecalcTotalFlightModesAvailable();
                UpdateFlightModeTable();
            }, null);
        }

        private void _switchBSelector_PositionChanged(object sender, EventArgs e)
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                RecalcTotalFlightModesAvailable();
                UpdateFlightModeTable();
            }, null);
        }

        /// <summary>
        /// Besides storing switch C, seeds the second group of modes for F3A and fixed-wing models
        /// with extended modes when all of those cells are still 0.
        /// </summary>
        private void _switchCSelector_SelectedSwitchChanged(object sender, EventArgs e)
        {
            ViewModel.SwitchC = _switchCSelector.SelectedSwitch;
            if (Globals.Features.ExtendedFlightModesSupported)
            {
                if (AircraftType == ModelType.F3A || AircraftType == ModelType.FWAirplane)
                {
                    // Sums the nine second-group cells, columns 3-5 for switch A positions 0-2.
                    // The cells are byte values, which cannot be negative, so a sum of 0 means
                    // every one is 0.
                    var sum = 0;
                    for (int i = 0; i < 3; ++i)
                        for (int j = 3; j < 6; ++j)
                            sum += ViewModel.OutputFlightModes[i, j];



                    // If all the FM values are unassigned, initialize them
                    if (sum == 0)
                    {
                        // The seeds are zero-based and the grid shows value + 1. Switch A position
                        // 0 gets FM6 in all three cells, position 1 gets FM7, FM9 and FM10, and
                        // position 2 gets FM8.
                        ViewModel.OutputFlightModes[0, 3] = 5;
                        ViewModel.OutputFlightModes[0, 4] = 5;
                        ViewModel.OutputFlightModes[0, 5] = 5;
                        ViewModel.OutputFlightModes[1, 3] = 6;
                        ViewModel.OutputFlightModes[1, 4] = 8;
                        ViewModel.OutputFlightModes[1, 5] = 9;
                        ViewModel.OutputFlightModes[2, 3] = 7;
                        ViewModel.OutputFlightModes[2, 4] = 7;
                        ViewModel.OutputFlightModes[2, 5] = 7;
                    }
                }
            }

            Globals.CmContainer.SetFlightModes(ViewModel);
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                RecalcTotalFlightModesAvailable();
                UpdateFlightModeTable();
            }, null);
        }

        /// <summary>
        /// Moving switch C can swap between the two row groups, so the grid is recounted and
        /// redrawn.
        /// </summary>
        private void _switchCSelector_PositionChanged(object sender, EventArgs e)
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                RecalcTotalFlightModesAvailable();
                UpdateFlightModeTable();
            }, null);
        }

        /// <summary>
        /// Refreshes the position rows, then stores and pushes the new switch D. The
        /// switchDSubscription attached to the same event also stores it and refreshes the rows.
        /// </summary>
        private void _switchDSelector_SelectedSwitchChanged(object sender, EventArgs e)
        {
            UpdateVisiblePosFields();
            ViewModel.SwitchD = _switchDSelector.SelectedSwitch;
            Globals.CmContainer.SetFlightModes(ViewModel);
        }

        /// <summary>
        /// Switch D has no row or column in the grid, so a move only reloads the name and label for
        /// ModeEventKey.
        /// </summary>
        private void _switchDSelector_PositionChanged(object sender, EventArgs e)
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                UpdateCurrentFlightModeUI(ModeEventKey);
            }, null);
        }

        /// <summary>
        /// Wires every control to ViewModel. It relies on ViewModel and
        /// _flightModeChangedObservable already being set by InitializeSettingsFromCp.
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Switch Assignment
            _switchASelector.SelectedSwitchChanged += _switchASelector_SelectedSwitchChanged;
            _switchASelector.PositionChanged += _switchASelector_PositionChanged;
            _switchBSelector.SelectedSwitchChanged += _switchBSelector_SelectedSwitchChanged;
            _switchBSelector.PositionChanged += _switchBSelector_PositionChanged;
            _switchCSelector.SelectedSwitchChanged += _switchCSelector_SelectedSwitchChanged;
            _switchCSelector.PositionChanged += _switchCSelector_PositionChanged;

            switchDSubscription = Observable.FromEventPattern<EventHandler, EventArgs>(
                handler => _switchDSelector.SelectedSwitchChanged += handler,
                handler => _switchDSelector.SelectedSwitchChanged -= handler
                )
                .Subscribe(_ =>
                {
                    ViewModel.SwitchD = _switchDSelector.SelectedSwitch;
                    UpdateVisiblePosFields();
                });

            buttonEventSubscription = Globals.cpEvents.GetButonEventObservable()
                .Subscribe(OnButtonEvent);

            _switchDSelector.SelectedSwitchChanged += _switchDSelector_SelectedSwitchChanged;
            _switchDSelector.PositionChanged += _switchDSelector_PositionChanged;

            if (AircraftType == ModelType.SAILPLANE)
            {
               
                // Keeps at least one switch D position unassigned. With three positions, giving
                // position 0 a mode while 1 and 2 both hold one resets 2 to 255. With two
                // positions, giving 0 a mode resets 1. For example, if 1 holds FM5 and 2 holds
                // FM7, choosing FM2 for 0 clears 2.
                _position0.ItemSelected += (object sender, KeyValuePair<string, int> pair) =>
                {
                    if(_position0.SelectedItem.Value != 255)
                    {
                        if (_switchDSelector.AvailablePositions == 3)
                        {
                            if (_position1.SelectedItem.Value != 255)
                            {
                                if (_position2.SelectedItem.Value != 255)
                                {
                                    _position2.SetSelectedItem(255, true);
                                }
                            }
                        }
                        else if (_switchDSelector.AvailablePositions == 2)
                        {
                            if (_position1.SelectedItem.Value != 255)
                            {
                                _position1.SetSelectedItem(255, true);
                            }
                        }
                    }

                    // Only user choices are saved. PriorityMode[0] takes 255 or the chosen mode as
                    // a byte, then the setup is pushed, the count refreshed and the grid redrawn.
                    if (!IsViewInitializing)
                    {
                        UpdateCurrentFlightModeUI(ModeEventKey);
                        if (_position0.SelectedItem.Value == 255)
                        {
                            ViewModel.PriorityMode[0] = 255;
                        }
                        else
                        {
                            ViewModel.PriorityMode[0] = Convert.ToByte(_position0.SelectedItem.Value);
                        }
                        Globals.CmContainer.SetFlightModes(ViewModel);
                        RecalcTotalFlightModesAvailable();
                        UpdateFlightModeTable();
                    }
                };

                // Same rule for position 1: with three positions, choosing a mode while 0 and 2
                // are set resets 0; with two positions, it also resets 0.
                _position1.ItemSelected += (object sender, KeyValuePair<string, int> pair) =>
                {
                    if (_position1.SelectedItem.Value != 255)
                    {
                        if (_switchDSelector.AvailablePositions == 3)
                        {
                            if (_position0.SelectedItem.Value != 255)
                            {
                                if (_position2.SelectedItem.Value != 255)
                                {
                                    _position0.SetSelectedItem(255, true);
                                }
                            }
                        }
                        else if (_switchDSelector.AvailablePositions == 2)
                        {
                            if (_position0.SelectedItem.Value != 255)
                            {
                                _position0.SetSelectedItem(255, true);
                            }
                        }
                    }

                    if (!IsViewInitializing)
                    {
                        UpdateCurrentFlightModeUI(ModeEventKey);
                        if (_position1.SelectedItem.Value == 255)
                        {
                            ViewModel.PriorityMode[1] = 255;
                        }
                        else
                        {
                            ViewModel.PriorityMode[1] = Convert.ToByte(_position1.SelectedItem.Value);
                        }
                        Globals.CmContainer.SetFlightModes(ViewModel);
                        RecalcTotalFlightModesAvailable();
                        UpdateFlightModeTable();
                    }
                };
                // Position 2 has only the three-position rule: choosing a mode while 0 and 1 are
                // set resets 1.
                _position2.ItemSelected += (object sender, KeyValuePair<string, int> pair) =>
                {
                    if (_position2.SelectedItem.Value != 255)
                    {
                        if (_switchDSelector.AvailablePositions == 3)
                        {
                            if (_position0.SelectedItem.Value != 255)
                            {
                                if (_position1.SelectedItem.Value != 255)
                                {
                                    _position1.SetSelectedItem(255, true);
                                }
                            }
                        }
                    }

                    if (!IsViewInitializing)
                    {
                        UpdateCurrentFlightModeUI(ModeEventKey);
                        if (_position2.SelectedItem.Value == 255)
                        {
                            ViewModel.PriorityMode[2] = 255;
                        }
                        else
                        {
                            ViewModel.PriorityMode[2] = Convert.ToByte(_position2.SelectedItem.Value);
                        }
                        Globals.CmContainer.SetFlightModes(ViewModel);
                        RecalcTotalFlightModesAvailable();
                        UpdateFlightModeTable();
                    }
                };
            }

            // Converts switch C's active positions into the Active bit mask, stores it in
            // ViewModel.ActivePositions, pushes and recounts. For example, positions 0 and 1 give
            // 1 + 2 = 3.
            _switchCSelector.ActivePositionsChanged += (senderSwitch, argsSwitch) =>
            {
                var retVal = 0;
                var positions = _switchCSelector.ActivePositions;
                foreach (var pos in positions)
                {
                    if(pos == 0)
                        retVal = Convert.ToUInt16(retVal + (int)Active.Zero);
                    else if(pos == 1)
                        retVal = Convert.ToUInt16(retVal + (int)Active.One);
                    else if(pos == 2)
                        retVal = Convert.ToUInt16(retVal + (int)Active.Two);
                }
                ViewModel.ActivePositions = (ushort)retVal;
                Globals.CmContainer.SetFlightModes(ViewModel);
                RecalcTotalFlightModesAvailable();
            };

            // Each flight-mode event updates ModeEventKey first, so the name box and
            // SetDisplayName work on the mode just reported.
            fmSubscription = _flightModeChangedObservable
              .Subscribe(flightModeEvent =>
              {
                  Android.App.Application.SynchronizationContext.Post(_ =>
                  {
                      ModeEventKey = flightModeEvent.FlightMode;
                      UpdateCurrentFlightModeUI(flightModeEvent.FlightMode);
                  }, null);

              });
            // Set Desired Flight Mode event handlers
            _desiredFlightModeSpinner.ItemSelected += (object sender, KeyValuePair<string, int> pair) =>
            {
                // Writes the chosen mode into the cell the switches select right now: the first
                // index comes from switch A and the second from switch B, plus 3 when switch C's
                // second group is active. Positions of 3 or more are clamped to 2. For example, A
                // at 1, B at 4 and C at 1 with extended modes write OutputFlightModes[1, 5].
                var column = 0;
                var row = _switchASelector.Position;
                var flight2from0 = _switchBSelector.Position;
                var pos2 = _switchCSelector.Position;
                // Ensure positions outside of our flight mode table are mirrored in the table
                if (row >= 3) row = 2;
                if (flight2from0 >= 3) flight2from0 = 2;
                if (pos2 >= 3) pos2 = 2;
                
                if (ExtendedFMsSupported(AircraftType) && _switchCSelector != null && _switchCSelector.SelectedSwitch != DEVID.GND 
                    && pos2 != 0)
                {
                    // We have two sets of 3 flight modes based on if pos2
                    // is high or low. So when high, we make FM group 4, 5, and 6
                    column = flight2from0 + 3;
                }
                else
                {
                    column = flight2from0;
                }
				// Writes only on a real change. UpdateFlightModeTable sets this spinner to the
				// stored value, and a selection equal to the stored value stores, pushes and
				// redraws nothing.
				if (ViewModel.OutputFlightModes[row, column] != (byte)pair.Value){
                	ViewModel.OutputFlightModes[row, column] = (byte)pair.Value;
                	Globals.CmContainer.SetFlightModes(ViewModel);
                	// Flags a reassignment so the recount rebuilds the spoken list with the new
                	// mapping.
                	IsFlightModeReAssigned = true;
                	RecalcTotalFlightModesAvailable();
                	UpdateFlightModeTable();
				}
            };
        }

        /// <summary>
        /// Shows the stored display name of the active mode ModeEventKey, or empty text when that
        /// mode has none.
        /// </summary>
        private void UpdateCurrentFlightModeText()
        {
            string lPosText = "";
            if (_selectedModel.FlightModeDisplayName.ContainsKey(ModeEventKey))
            {
                _currentFlightModeValue.Text = lPosText + _selectedModel.FlightModeDisplayName.Where(x => x.Key == ModeEventKey).FirstOrDefault().Value;
            }
            else
                _currentFlightModeValue.Text = "";
        }

        /// <summary>
        /// Refreshes the label, then loads the stored name for flightModePos into the name box,
        /// falls back to a type default when it is empty, converts it for the device language, and
        /// saves it through SetDisplayName. Every caller here passes the current ModeEventKey,
        /// which is also the key SetDisplayName writes under.
        /// </summary>
        private void UpdateCurrentFlightModeUI(int flightModePos)
        {
            UpdateCurrentFlightModeText(); //current fight mode changed ui

            if (_selectedModel.FlightModeDisplayName.ContainsKey(flightModePos))
            {
                _FlightmodeName.EditText.Text = _selectedModel.FlightModeDisplayName[flightModePos];
                // An empty stored name is replaced by the type's default name for that position:
                // heliDisplayNames for helicopters, priorityOption for sailplanes, and
                // defaultOption for F3A and fixed-wing.
                if (AircraftType == ModelType.HELICOPTER)
                {
                    if (_FlightmodeName.EditText.Text == "" || _FlightmodeName.EditText.Text == string.Empty)
                    {
                        var _displayName = heliDisplayNames.Where(x => x.Value == flightModePos).FirstOrDefault().Key;
                        _FlightmodeName.EditText.Text = _displayName;
                    }
                }

                if (AircraftType == ModelType.SAILPLANE)
                {
                    if (_FlightmodeName.EditText.Text == "" || _FlightmodeName.EditText.Text == string.Empty)
                    {
                        var _displayName = priorityOption.Where(x => x.Value == flightModePos).FirstOrDefault().Key;
                        _FlightmodeName.EditText.Text = _displayName;
                    }
                }

                if(AircraftType == ModelType.F3A || AircraftType == ModelType.FWAirplane)
                {
                    if (_FlightmodeName.EditText.Text == "" || _FlightmodeName.EditText.Text == string.Empty)
                    {
                        var _displayName = defaultOption.Where(x => x.Value == flightModePos).FirstOrDefault().Key;
                        _FlightmodeName.EditText.Text = _displayName;
                    }
                }
                
                // Conversion through Utils.GetFlightModeLangValue happens after the fallback, so
                // default names are converted too.
                _FlightmodeName.EditText.Text = Utils.GetFlightModeLangValue(_FlightmodeName.EditText.Text, Java.Util.Locale.Default.Language);
            }
            else
            {
                // When the mode has no stored name the box is emptied. SetDisplayName below then
                // applies the type's default and stores it.
                _FlightmodeName.EditText.Text = string.Empty;
            }
            // Writes the shown text, including any default, back into FlightModeDisplayName and
            // redraws the grid.
            SetDisplayName(1, _FlightmodeName.EditText.Text);
        }

        /// <summary>
        /// Counts the distinct flight modes reachable with the current switches and keeps the
        /// model's spoken flight-mode list in step. It then posts the count label and a spinner
        /// rebuild to the UI context. For example, reachable modes [0, 1, 1, 2] show 3.
        /// </summary>
        private void RecalcTotalFlightModesAvailable()
        {
            var total = SwitchSelectorData.GetTotalAvailableFlightModes();
            var availableFlightModes = total.Distinct().ToList();

            // A list of one or zero entries empties the spoken list instead of rebuilding it.
            if (total.Count > 1)
            {

                // The spoken list is rebuilt after a rename or reassignment, or when its length
                // differs from total.Count. Because the list is built from the distinct modes, a
                // total with repeats differs in length each time and triggers a rebuild on every
                // call.
                if (IsFlightModeDisplayNameChanged || IsFlightModeReAssigned || Globals.GlobalModelCache.getSelectedModel().AudioEvent.SpokenFlightModes.Count != total.Count)
                {
                    // Both flags are cleared before the rebuild, so one change causes one rebuild.
                    IsFlightModeReAssigned = false;
                    IsFlightModeDisplayNameChanged = false;
                    InitializeSpokenFlightMode(availableFlightModes);
                }

            }
            else
            {
                Globals.GlobalModelCache.getSelectedModel().AudioEvent.SpokenFlightModes.Clear();
            }

            // Posted, so the label and InitializePrioritySpinner run on the UI context after the
            // current handler finishes.
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                _totalFlightModesAvailable.Text = availableFlightModes.Count.ToString();
                InitializePrioritySpinner();
            }, null);
        }

        /// <summary>
        /// Rebuilds the spoken flight-mode list in the order of availableFlightModes. Existing
        /// entries keep their report settings and take the current display name. New ones get the
        /// $FMODE report with type SWITCH. Entries for modes that are no longer reachable are
        /// dropped.
        /// </summary>
        private void InitializeSpokenFlightMode(List<int> availableFlightModes)
        {
            SpokenFlightMode _flightMode;
            List<SpokenFlightMode> _spokenFlightModes = new List<SpokenFlightMode>();
            ModelLib.GenericModel.Model _model = Globals.GlobalModelCache.getSelectedModel();
            foreach (int i in availableFlightModes)
            {
                _flightMode = _model.AudioEvent.SpokenFlightModes.Find(p => p.FlightModeNumber == i);
                if (_flightMode != null)
                {
                    _flightMode.FlightModeNumber = i;
                    if (_selectedModel != null)
                    {
                        if(_selectedModel.FlightModeDisplayName.ContainsKey(i))
                            _flightMode.FlightModeDisplayName = _selectedModel.FlightModeDisplayName[i].ToString();
                    }

                    
                    _flightMode.FlightModeReports.data = (_model.AudioEvent.SpokenFlightModes.Where(s => s.FlightModeNumber == _flightMode.FlightModeNumber).FirstOrDefault()).FlightModeReports.data;
                    _flightMode.FlightModeReports.type = (_model.AudioEvent.SpokenFlightModes.Where(s => s.FlightModeNumber == _flightMode.FlightModeNumber).FirstOrDefault()).FlightModeReports.type;
                }
                else
                {
                    _flightMode = new SpokenFlightMode();
                    if (_selectedModel != null && _selectedModel.FlightModeDisplayName.ContainsKey(i))
                    {
                        _flightMode.FlightModeDisplayName = _selectedModel.FlightModeDisplayName[i].ToString();
                    }
                    _flightMode.FlightModeNumber = i;
                    _flightMode.FlightModeReports.data = "$FMODE";
                    _flightMode.FlightModeReports.type = WarningReportTypes.SWITCH;
                }
                _spokenFlightModes.Add(_flightMode);
            }

            // The list is cleared and refilled, so the model keeps the same list object.
            _model.AudioEvent.SpokenFlightModes.Clear();
            _model.AudioEvent.SpokenFlightModes.AddRange(_spokenFlightModes);
        }

        /// <summary>
        /// Shows or hides table rows 4-6, the second group that is used only when switch C is
        /// active with extended modes.
        /// </summary>
        private void ShowHideRows(bool IsVisible)
        {
            if (IsVisible)
            {
                _tableRow4.Visibility = ViewStates.Visible;
                _tableRow5.Visibility = ViewStates.Visible;
                _tableRow6.Visibility = ViewStates.Visible;
            }
            else
            {
                _tableRow4.Visibility = ViewStates.Gone;
                _tableRow5.Visibility = ViewStates.Gone;
                _tableRow6.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Redraws the grid from ViewModel.OutputFlightModes. Cells not reachable with the current
        /// switches show "-", the others show their mode. The cell the switches select now is
        /// highlighted, and its mode is mirrored into the desired-mode spinner.
        /// </summary>
        private void UpdateFlightModeTable()
        {
            // The theme picks the normal and unused text colours; highlight text is white in both
            // themes.
            var tableFGColor = (Globals.Theme == AppTheme.Light ? Resource.Color.TextDarkGrey : Resource.Color.White);
            var unusedCellTextColor = (Globals.Theme == AppTheme.Light ? Resource.Color.BorderGrey : Resource.Color.WarmGrey);

            var color = new Android.Graphics.Color(ContextCompat.GetColor(this.ApplicationContext, tableFGColor));
            var highlightColor = new Android.Graphics.Color(ContextCompat.GetColor(this.ApplicationContext, Resource.Color.White));
            var unusedCellColor = new Android.Graphics.Color(ContextCompat.GetColor(this.ApplicationContext, unusedCellTextColor));
            var numRows = 3;
            // Six rows are drawn only when extended modes apply and switch C is assigned.
            // Otherwise rows 3-5 are hidden and skipped.
            if (ExtendedFMsSupported(AircraftType) && _switchCSelector != null && _switchCSelector.SelectedSwitch != DEVID.GND) 
            {
                numRows += 3;
                ShowHideRows(true);
            }

            else
            {
                ShowHideRows(false);
            }
            for (var i = 0; i < numRows; ++i)
            {
                for (var j = 0; j < 3; ++j)
                {
                    if(IsCellDisabled(i, j))
                    {
                        _flightModeTable[i, j].Text = "-";
                        _flightModeTable[i, j].SetTextColor(unusedCellColor);
                    }    
                    else
                    {
                        // The default label is the one-based mode, so a stored 2 shows FM3.
                        // Helicopters and sailplanes overwrite it below.
                        _flightModeTable[i, j].Text = "FM" + (ViewModel.OutputFlightModes[j, i] + 1);
                        _flightModeTable[i, j].SetTextColor(color);
                        if (AircraftType == ModelType.HELICOPTER)
                        {
                            // Helicopters show the heliFMnames key for the stored value.
                            _flightModeTable[i, j].Text = heliFMnames.Where(x => x.Value == ViewModel.OutputFlightModes[j, i]).FirstOrDefault().Key;
                        }

                        if (AircraftType == ModelType.SAILPLANE)
                        {
                            // Sailplanes show the stored display name of that mode cut to four
                            // characters, so a seven-letter name shows its first four. A mode with
                            // no name shows an empty cell.
                            int outputfm = ViewModel.OutputFlightModes[j, i];
                            var _text = _selectedModel.FlightModeDisplayName.Where(x => x.Key == outputfm).FirstOrDefault().Value;
                            if (_text == null || _text == "")
                            {
                                _flightModeTable[i, j].Text = "";
                            }
                            else if (_text.Length > 4)
                            {
                                _flightModeTable[i, j].Text = _text.Substring(0, 4);
                            }
                            else
                            {
                                _flightModeTable[i, j].Text = _text;
                            }
                        }
                    }
                    // Colour is set again after the type branches. The highlight below overrides
                    // it for the current cell.
                    _flightModeTable[i, j].SetTextColor(IsCellDisabled(i, j) ? unusedCellColor : color);
                    // Uses the same clamping and switch C offset as the desired-mode handler, so
                    // the highlighted cell is the one that handler writes.
                    var row = _switchASelector.Position;
                    var flight2from0 = _switchBSelector.Position;
                    var pos2 = _switchCSelector.Position;
                    // Ensure positions outside of our flight mode table are mirrored in the table
                    if (row >= 3) row = 2;
                    if (flight2from0 >= 3) flight2from0 = 2;
                    if (pos2 >= 3) pos2 = 2;
                    var realFlight2from0 = flight2from0;
                    if(ExtendedFMsSupported(AircraftType) && _switchCSelector != null && _switchCSelector.SelectedSwitch != DEVID.GND 
                        && pos2 != 0)
                    {
                        // We have two sets of 3 flight modes based on if pos2
                        // is high or low. So when high, we make FM group 4, 5, and 6
                        realFlight2from0 = flight2from0 + 3;
                    }
                    if (row == j && realFlight2from0 == i)
                    {
                        var outputfm = ViewModel.OutputFlightModes[j, i];
                        // Keeps the desired-mode spinner on the current cell's mode. Its
                        // ItemSelected handler ignores this because the value already matches.
                        _desiredFlightModeSpinner.SetSelectedItem(outputfm, true);
                        _flightModeTable[i, j].SetBackgroundResource(Resource.Color.PeacockBlue);
                        _flightModeTable[i, j].SetTextColor(highlightColor);
                    }	
                    else
                    {
                        _flightModeTable[i, j].SetBackgroundResource(Resource.Color.Transparent);
                    }
                }
            }
        }

        /// <summary>
        /// Case 1 stores a display name for ModeEventKey, substituting the type's default when the
        /// text is empty, then refreshes the label, spoken list and grid. Case 2 replaces the
        /// spoken-name dictionary with a clone, and any other value does nothing. Nothing happens
        /// when no model is selected.
        /// </summary>
        private void SetDisplayName(int param, string Keyvalue)
        {
            if (_selectedModel != null)
            {
                switch (param)
                {
                    case 1:
                        Dictionary<int, string> _flightModeDisplayNames = _selectedModel.FlightModeDisplayName;
                        if (AircraftType == ModelType.HELICOPTER)
                        {
                            if (Keyvalue == "" || Keyvalue == string.Empty)
                            {
                                var _displayName = heliDisplayNames.Where(x => x.Value == ModeEventKey).FirstOrDefault().Key;
                                // The default is written into the name box as well as stored.
                                _FlightmodeName.EditText.Text = Keyvalue = _displayName;
                            }
                        }

                        if (AircraftType == ModelType.SAILPLANE)
                        {
                            if (Keyvalue == "" || Keyvalue == string.Empty)
                            {
                                var _displayName = priorityOption.Where(x => x.Value == ModeEventKey).FirstOrDefault().Key;
                                _FlightmodeName.EditText.Text = Keyvalue = _displayName;
                            }
                        }
                        if(AircraftType == ModelType.F3A || AircraftType == ModelType.FWAirplane)
                        {
                            if (Keyvalue == "" || Keyvalue == string.Empty)
                            {
                                var _displayName = defaultOption.Where(x => x.Value == ModeEventKey).FirstOrDefault().Key;
                                _FlightmodeName.EditText.Text = Keyvalue=_displayName;
                            }
                        }
                        
                        // The key is ModeEventKey, the mode active on the device, not the grid
                        // cell being edited.
                        _flightModeDisplayNames[ModeEventKey] = Keyvalue;
                        _selectedModel.FlightModeDisplayName = _flightModeDisplayNames;
                        UpdateCurrentFlightModeText();
                        RecalcTotalFlightModesAvailable();
                        UpdateFlightModeTable();
                        break;
                    case 2:
                        Dictionary<int, string> _spokenFMnames = _selectedModel.SpokenFlightModeName;
                        // The model gets a new dictionary holding the same names, made by
                        // CloneNameDictionary.
                        _selectedModel.SpokenFlightModeName = ModelLib.GenericModel.Model.CloneNameDictionary(_spokenFMnames);
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Saves the selected model, including the names edited here, each time the screen pauses.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            Utils.HandleUpdateModelFile(this, _selectedModel);
        }

        /// <summary>
        /// Tells whether grid cell (a = row, b = column) is unreachable. Columns beyond switch A's
        /// positions are disabled, and so are rows beyond switch B's positions in either group. An
        /// unassigned switch (GND) counts as one position.
        /// </summary>
        private bool IsCellDisabled(int a, int b)
        {
            var isDisabled = false;
            var switchAPositions = 0;
            var switchBPositions = 0;
            if (_switchASelector.SelectedSwitch == DEVID.GND)
                switchAPositions = 1;
            else
                switchAPositions = _switchASelector.AvailablePositions;
            if (_switchBSelector.SelectedSwitch == DEVID.GND)
                switchBPositions = 1;
            else
                switchBPositions = _switchBSelector.AvailablePositions;
            // Check column
            if (b >= Math.Max(switchAPositions,1))
            {
                isDisabled = true;
            }
            // Check Row First Group
            else if(a < 3)
            {
                // In the first group, rows 0 to positions - 1 are usable. With switch B at GND
                // only row 0 stays.
                if (a >= Math.Max(switchBPositions,1))
                    isDisabled = true;
            }
            // Check Row Second Group
            else if(a > Math.Max(switchBPositions-1+3,1))
            {
                isDisabled = true;
            }
            return isDisabled;
        }
    }
}
