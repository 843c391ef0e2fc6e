/*
 * Edits one custom audio report of the selected model: the switch that triggers it, an optional
 * two-switch combination condition, the spoken content and the repeat interval. OnCreate fills the
 * controls from the model in LoadReportData before RegisterEventHandlers attaches the change
 * handlers, so loading does not write back into the model. After that, most handlers write
 * straight into CustomReports[_rptIndex]. The combo part keeps the two condition selectors from
 * offering the same switch, and shows a read-only switch that mirrors whether the combined
 * condition currently holds. Spoken content and frequency are written back in SaveReportData on
 * later resumes and on stop; stopping also saves the model file.
 */
using Android.OS;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using Android.Content.Res;
using Android.Widget;
using AirWare.UI.Controls;
using System.Collections.Generic;
using System;
using Shared.ViewModelConversionHelpers;
using System.Reactive.Linq;
using IXInterface;
using Constants = IXInterface.Constants;
using Shared.Events;
using ModelLib.Audio_Events;

namespace AirWare.UI.Views.Audio_Events
{
    [Android.App.Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public class AudioEventSelectedCustomActivity : AirWareActivity
    {
        /// <summary>
        /// Item values for the frequency spinner, from 1 to 9. FREQ_CUSTOM is the only value that
        /// reveals the custom seconds field; the other values go through
        /// CommonProperty.GetWarningInterval when saving.
        /// </summary>
        private const int FREQ_INHIBIT = 1;
        private const int FREQ_5_SEC = 2;
        private const int FREQ_10_SEC = 3;
        private const int FREQ_15_SEC = 4;
        private const int FREQ_20_SEC = 5;
        private const int FREQ_30_SEC = 6;
        private const int FREQ_45_SEC = 7;
        private const int FREQ_60_SEC = 8;
        private const int FREQ_CUSTOM = 9;
        private const int CUSTOM_FREQ_MAX_5MIN = 300;

        /// <summary>
        /// Index into the model's CustomReports list, taken from the "RptPos" intent extra and
        /// defaulting to 0. Every read and write in this activity goes to the report at this index.
        /// </summary>
        private int _rptIndex;
        private AirWareSpinner _frequencyAirWareSpinner;
        private LinearLayout _customFreqLayout;
        private NumberTextEdit _customFreqTextEdit;
        private SwitchSelectorControl _switchSelector;
        private SwitchSelectorControl _comboSwitch1SelectorControl;
        private SwitchSelectorControl _comboSwitch2SelectorControl;
        private AirWareSpinner _relationSpinner;
        private LinearLayout _comboSwitchLayout;
        private LinearLayout _comboSwitch2Layout;
        private Android.Widget.Switch _comboStatusSwitch;
        private ReportVoiceAlertControl _rvaCustomReport;
        private IDisposable _switchSubscription;
        private IDisposable _buttonSubscription;
        /// <summary>
        /// True from OnCreate until the first OnResume. It makes that first resume skip saving,
        /// because the controls have only just been loaded from the model.
        /// </summary>
        private bool _isActivityCreating;
        /// <summary>
        /// One-shot flags set when a selector's option list was trimmed by a change on the other
        /// selector. The selector's next SelectedSwitchChanged handler consumes the flag and
        /// returns early, so re-selecting the stored switch is not written back and does not
        /// trigger the opposite trim again.
        /// </summary>
        private bool _comboSwitch1OptionsChanged;
        private bool _comboSwitch2OptionsChanged;
        private ModelLib.GenericModel.Model _selectedModel;

        /// <summary>
        /// When Globals.IsSplashStarted is false, this returns before the layout is set, so no
        /// controls are found and every control field stays null. The steps after SetContentView
        /// must keep their order: controls are found and given options, then filled from the model,
        /// and only then are handlers attached.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.AudioEventSelectedCustomReport);

            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            _isActivityCreating = true;
            _rptIndex = Intent.GetIntExtra("RptPos", 0);
            FindControl();
            InitializeControls();
            LoadReportData();
            RegisterEventHandlers();
            UpdateSwitchSelectorText();
        }

        /// <summary>
        /// Changes the main selector's label text only when DEVID_195 is selected and the aircraft
        /// type is Helicopter or Sailplane. In every other case the label is left as it is.
        /// </summary>
        private void UpdateSwitchSelectorText()
        {
            if (IsHeli() && _switchSelector.SelectedSwitch == Constants.DEVID.DEVID_195)
            {
                _switchSelector.UpdateLableTextForHeli();
            }
            if (IsSail() && _switchSelector.SelectedSwitch == Constants.DEVID.DEVID_195)
            {
                _switchSelector.UpdateLableTextForSail();
            }
        }
        private bool IsHeli()
        {
            return Globals.CPCache.AircraftType == Constants.ModelType.Helicopter;
        }

        private bool IsSail()
        {
            return Globals.CPCache.AircraftType == Constants.ModelType.Sailplane;
        }

        /// <summary>
        /// The first resume after OnCreate only clears _isActivityCreating. Later resumes save the
        /// report and rebuild its events. A new switch subscription is created only when none
        /// exists, so the handler is not attached twice.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (_isActivityCreating)
            {
                _isActivityCreating = false;
                return;
            }
            SaveReportData();
            if (_switchSubscription == null)
                InitializeSwitchSelectorSubscription();
        }

        /// <summary>
        /// Disposes both Rx subscriptions and nulls them, then asks each selector control to drop
        /// its switch event. The null-conditional calls cover an activity whose OnCreate returned
        /// early.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _switchSubscription?.Dispose();
            _switchSubscription = null;

            _buttonSubscription?.Dispose();
            _buttonSubscription = null;

            _switchSelector?.UnsubscribeSwitchEvent();
            _comboSwitch1SelectorControl?.UnsubscribeSwitchEvent();
            _comboSwitch2SelectorControl?.UnsubscribeSwitchEvent();
        }

        /// <summary>
        /// Binds every control field to its view. The combo status switch is forced to unchecked
        /// and made non-clickable because it is display-only; only CalculateComboStatus sets its
        /// state.
        /// </summary>
        private void FindControl()
        {
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.SwitchSelector);
            _rvaCustomReport = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaCustomReport);
            _frequencyAirWareSpinner = FindViewById<AirWareSpinner>(Resource.Id.frequencyAirWareSpinner);
            _customFreqLayout = FindViewById<LinearLayout>(Resource.Id.CustomFreqLayout);
            _customFreqTextEdit = FindViewById<NumberTextEdit>(Resource.Id.CustomFreqTextEdit);
            _comboSwitchLayout = FindViewById<LinearLayout>(Resource.Id.comboSwitchLayout);
            _comboSwitch2Layout = FindViewById<LinearLayout>(Resource.Id.comboSwitch2Layout);
            _comboSwitch1SelectorControl = FindViewById<SwitchSelectorControl>(Resource.Id.comboSwitch1Selector);
            _comboSwitch2SelectorControl = FindViewById<SwitchSelectorControl>(Resource.Id.comboSwitch2Selector);
            _relationSpinner = FindViewById<AirWareSpinner>(Resource.Id.relationSpinner);
            InitializeSpinner();
            _comboStatusSwitch = FindViewById<Android.Widget.Switch>(Resource.Id.ComboStatusSwitch);
            _comboStatusSwitch.Checked = false;
            _comboStatusSwitch.MakeViewClickable(false);
        }

        private void InitializeSpinner()
        {
            // The values 0, 1 and 2 are the Relation codes that CalculateComboStatus switches on
            // and that the relation handler stores in the model.
            Dictionary<string, int> relationOpt = new Dictionary<string, int>
            {
                {Resources.GetString(Resource.String.AirWare_16853_13370) , 0},
                {Resources.GetString(Resource.String.AirWare_21082_26742) , 1},
                {Resources.GetString(Resource.String.AirWare_21083_26747) , 2},
            };
            _relationSpinner.SetOptions(relationOpt, true);
        }

        /// <summary>
        /// Shows the combo condition section only while the main selector holds the combo switch
        /// id; any other switch collapses it with Gone, so it takes no layout space.
        /// </summary>
        private void ShowHideCombolayout()
        {
            if (_switchSelector.SelectedSwitch == Constants.DEVID.DEVID_312)//combo switch
            {
                _comboSwitchLayout.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                _comboSwitchLayout.Visibility = Android.Views.ViewStates.Gone;
            }
        }

        /// <summary>
        /// The second condition row is shown only when the relation is not 0, since relation 0 uses
        /// the first condition alone.
        /// </summary>
        private void ShowHideLayoutForComboSwitch2(bool show)
        {
            if (show)
            {
                _comboSwitch2Layout.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                _comboSwitch2Layout.Visibility = Android.Views.ViewStates.Gone;
            }
        }
        /// <summary>
        /// Removes the switch chosen in selector 1 from selector 2's options, so both conditions
        /// cannot use the same switch. If something was removed, selector 2 is set back to the
        /// stored ConditionId2. The flag is set only when this call comes from a user change, so
        /// that re-selection is not treated as a new user choice. RemoveItemFromComboSwitch1 is the
        /// mirror image.
        /// </summary>
        private void RemoveItemFromComboSwitch2(bool IsFromSwitchChanged = false)
        {
            bool bRemoved = _comboSwitch2SelectorControl.RemoveSwitch(_comboSwitch1SelectorControl.SelectedSwitch, false);
            if (bRemoved)
            {
                _comboSwitch2OptionsChanged = IsFromSwitchChanged;
                _comboSwitch2SelectorControl.SetSelectedSwitch(_selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ConditionId2);
            }
        }

        private void RemoveItemFromComboSwitch1(bool IsFromSwitchChanged = false)
        {
            bool bRemoved = _comboSwitch1SelectorControl.RemoveSwitch(_comboSwitch2SelectorControl.SelectedSwitch, false);
            if (bRemoved)
            {
                _comboSwitch1OptionsChanged = IsFromSwitchChanged;
                _comboSwitch1SelectorControl.SetSelectedSwitch(_selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ConditionId1);
            }
        }

        /// <summary>
        /// A condition holds when its selector has a switch other than DEVID_NONE and that switch's
        /// current Position is one of its ActivePositions. For example, active positions {0, 2}
        /// with Position 2 gives true, and Position 1 gives false.
        /// </summary>
        private void CalculateComboStatus()
        {
            bool condition1Status = false;
            bool condition2Status = false;
            if (_comboSwitch1SelectorControl.SelectedSwitch != Constants.DEVID.DEVID_NONE)
            {
                foreach (int switch1Pos in _comboSwitch1SelectorControl.ActivePositions)
                {
                    if (switch1Pos == _comboSwitch1SelectorControl.Position)
                    {
                        condition1Status = true;
                    }
                }
            }
            else
                condition1Status = false;
            if (_comboSwitch2SelectorControl.SelectedSwitch != Constants.DEVID.DEVID_NONE)
            {
                foreach (int switch2Pos in _comboSwitch2SelectorControl.ActivePositions)
                {
                    if (switch2Pos == _comboSwitch2SelectorControl.Position)
                    {
                        condition2Status = true;
                    }
                }
            }
            else
                condition2Status = false;


                // Relation 0 uses condition 1 alone, 1 is OR and 2 is AND. For example, with
                // condition 1 false and condition 2 true, relation 1 checks the status switch and
                // relation 2 leaves it unchecked. Any other code leaves it unchecked.
                switch (_selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.Relation)
            {
                case 0:
                    _comboStatusSwitch.Checked = condition1Status;
                    break;
                case 1:
                    _comboStatusSwitch.Checked = (condition1Status || condition2Status);
                    break;
                case 2:
                    _comboStatusSwitch.Checked = (condition1Status && condition2Status);
                    break;
                default:
                    _comboStatusSwitch.Checked = false;
                    break;
            }
        }

        /// <summary>
        /// The custom field accepts whole seconds from 0 up to CUSTOM_FREQ_MAX_5MIN.
        /// </summary>
        private void InitializeControls()
        {
            Dictionary<string, int> frequencyOptions = new Dictionary<string, int>();

            frequencyOptions.Add(Resources.GetString(Resource.String.Warning_Option_One), FREQ_INHIBIT);
            frequencyOptions.Add(Resources.GetString(Resource.String.Warning_Option_Two), FREQ_5_SEC);
            frequencyOptions.Add(Resources.GetString(Resource.String.Warning_Option_Three), FREQ_10_SEC);
            frequencyOptions.Add(Resources.GetString(Resource.String.Warning_Option_Four), FREQ_15_SEC);
            frequencyOptions.Add(Resources.GetString(Resource.String.Warning_Option_Five), FREQ_20_SEC);
            frequencyOptions.Add(Resources.GetString(Resource.String.Warning_Option_Six), FREQ_30_SEC);
            frequencyOptions.Add(Resources.GetString(Resource.String.Warning_Option_Seven), FREQ_45_SEC);
            frequencyOptions.Add(Resources.GetString(Resource.String.Warning_Option_Eight), FREQ_60_SEC);
            frequencyOptions.Add(Resources.GetString(Resource.String.Warning_Option_Nine), FREQ_CUSTOM);

            _frequencyAirWareSpinner.SetOptions(frequencyOptions, true);

            _customFreqTextEdit.InputType = NumberTextEdit.EInputType.Integer;
            _customFreqTextEdit.SetRange(0, CUSTOM_FREQ_MAX_5MIN);  // Max 5 min

        }

        /// <summary>
        /// Reads the current spinner value rather than the event argument, so LoadReportData can
        /// also call this after setting the selection.
        /// </summary>
        private void ShowHideCustomFrequencyLayout()
        {
            int iWarningFrequency = _frequencyAirWareSpinner.SelectedItem.Value;
            if (iWarningFrequency == FREQ_CUSTOM)
            {
                _customFreqLayout.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                _customFreqLayout.Visibility = Android.Views.ViewStates.Gone;
            }
        }

        /// <summary>
        /// Also sets the report's AssociatedEvent to LINEAR every time the screen opens. The
        /// frequency handler is attached only here, after loading, which is why LoadReportData
        /// calls ShowHideCustomFrequencyLayout itself.
        /// </summary>
        private void RegisterEventHandlers()
        {
            InitializeSwitchSelectorSubscription();
            _buttonSubscription = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);
             _selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.AssociatedEvent = ValidEventType.LINEAR;

            _frequencyAirWareSpinner.ItemSelected += (sender,args) => ShowHideCustomFrequencyLayout();
        }

        private void InitializeSwitchSelectorSubscription()
        {
            // Only this handler goes through an Rx subscription that OnDestroy disposes; the other
            // handlers below are attached with plain +=.
            _switchSubscription = Observable.FromEventPattern(
                handler => _switchSelector.SelectedSwitchChanged += handler,
                handler => _switchSelector.SelectedSwitchChanged -= handler)
                .Subscribe(_ =>
                {
                    ShowHideCombolayout();
                    UpdateSwitchSelectorText();
                    // Writes the new switch id into EventId when it differs, or when the report
                    // has no content yet. A missing content list is created with one empty
                    // IContent, so SaveReportData and LoadReportData always find entry 0.
                    if (_selectedModel.AudioEvent.CustomReports[_rptIndex].CReports == null || _selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.EventId != (int)_switchSelector.SelectedSwitch)
                    {
                        _selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.EventId = (int)_switchSelector.SelectedSwitch;
                        if (_selectedModel.AudioEvent.CustomReports[_rptIndex].CReports == null)
                        {
                            _selectedModel.AudioEvent.CustomReports[_rptIndex].CReports = new List<IContent>();
                            _selectedModel.AudioEvent.CustomReports[_rptIndex].CReports.Add(new IContent());
                        }
                    }
                });
            _switchSelector.ActivePositionsChanged += (senderSwitch, argsSwitch) => { 
                // The main selector's active positions are stored as they are in ActiveCustomPos.
                // The combo selectors' positions are instead packed into bit flags.
                _selectedModel.AudioEvent.CustomReports[_rptIndex].ActiveCustomPos = _switchSelector.ActivePositions;
                };
            _relationSpinner.ItemSelected += (sender, args) =>
            {
                // Choosing relation 0 hides condition 2 and resets it to DEVID_NONE in both the
                // control and the model, so a hidden second condition is not kept.
                ShowHideLayoutForComboSwitch2(args.Value != 0);
                if (args.Value == 0)
                {
                    _comboSwitch2SelectorControl.SetSelectedSwitch(Constants.DEVID.DEVID_NONE);
                    _selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ConditionId2 = Constants.DEVID.DEVID_NONE;
                }
                // The value is narrowed to a byte before widening to uint. The codes 0 to 2 pass
                // through unchanged.
                _selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.Relation = (uint)(byte)args.Value;
                CalculateComboStatus();
            };
            _comboSwitch1SelectorControl.SelectedSwitchChanged += (sender, args) =>
            {
                // Consumes the flag set by RemoveItemFromComboSwitch1 and skips exactly one change
                // event.
                if (_comboSwitch1OptionsChanged)
                {
                    _comboSwitch1OptionsChanged = false;
                    return;
                }
                // Stores the chosen switch and its active positions, then trims selector 2 so it
                // cannot offer this switch.
                _selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ConditionId1 = _comboSwitch1SelectorControl.SelectedSwitch;
                _selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ActivePositions1 = (uint)ActivePositionConverter.ConvertStringArrayToBitFlags(_comboSwitch1SelectorControl.ActivePositions);
                RemoveItemFromComboSwitch2(IsFromSwitchChanged: true);
            };
            _comboSwitch1SelectorControl.ActivePositionsChanged += (sender, args) =>
            {
                _selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ActivePositions1 = (uint)ActivePositionConverter.ConvertStringArrayToBitFlags(_comboSwitch1SelectorControl.ActivePositions);
                CalculateComboStatus();
            };
            _comboSwitch1SelectorControl.PositionChanged += (sender, args) =>
            {
                CalculateComboStatus();
            };
            _comboSwitch2SelectorControl.SelectedSwitchChanged += (sender, args) =>
            {
                if (_comboSwitch2OptionsChanged)
                {
                    _comboSwitch2OptionsChanged = false;
                    return;
                }
                _selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ConditionId2 = _comboSwitch2SelectorControl.SelectedSwitch;
                _selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ActivePositions2 = (uint)ActivePositionConverter.ConvertStringArrayToBitFlags(_comboSwitch2SelectorControl.ActivePositions);
                RemoveItemFromComboSwitch1(IsFromSwitchChanged:true);
            };
            _comboSwitch2SelectorControl.ActivePositionsChanged += (sender, args) =>
            {
                _selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ActivePositions2 = (uint)ActivePositionConverter.ConvertStringArrayToBitFlags(_comboSwitch2SelectorControl.ActivePositions);
                CalculateComboStatus();
            };
            _comboSwitch2SelectorControl.PositionChanged += (sender, args) =>
            {
                CalculateComboStatus();
            };
        }

        private void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            Constants.DEVID button = buttonClick.Button;
            Constants.DEVID switchSelected = _switchSelector.SelectedSwitch;
        }

        /// <summary>
        /// Makes sure the report has at least one content entry before writing entry 0. The text is
        /// also cached in dictValueStorage under the chosen type value, so each report type keeps
        /// its own text.
        /// </summary>
        private void SaveReportData()
        {

            var reports = _selectedModel.AudioEvent.CustomReports[_rptIndex].CReports;
            if (reports == null)
                reports = _selectedModel.AudioEvent.CustomReports[_rptIndex].CReports = new List<IContent>();
            if (reports.Count == 0)
                reports.Add(new IContent());
            _selectedModel.AudioEvent.CustomReports[_rptIndex].CReports[0].type = (WarningReportTypes)_rvaCustomReport.GetSpinnerValue.Value;
            _selectedModel.AudioEvent.CustomReports[_rptIndex].CReports[0].data = _rvaCustomReport.GetEditTextValue;
            _selectedModel.AudioEvent.CustomReports[_rptIndex].CReports[0].dictValueStorage[_rvaCustomReport.GetSpinnerValue.Value] = _rvaCustomReport.GetEditTextValue;

            // A custom choice stores the typed seconds. Any preset stores the interval that
            // CommonProperty.GetWarningInterval returns for that option value.
            int iWarningFrequency = _frequencyAirWareSpinner.SelectedItem.Value;
            if (iWarningFrequency == FREQ_CUSTOM)
            {
                _selectedModel.AudioEvent.CustomReports[_rptIndex].FrequencyWarning = (int)_customFreqTextEdit.Value;
            }
            else
            {
                _selectedModel.AudioEvent.CustomReports[_rptIndex].FrequencyWarning = CommonProperty.GetWarningInterval(iWarningFrequency);
            }
            // Drops and re-creates the model's custom report events with the global handles, so
            // the saved values take effect.
            ReInitializeEvents();
        }

        /// <summary>
        /// Handlers are not attached yet while this runs, so setting controls here writes nothing
        /// back into the model; the model is written only by the explicit calls below. When no
        /// report list exists, DEVID_195 is used as the default switch.
        /// </summary>
        private void LoadReportData()
        {
            Constants.DEVID switchselected = Constants.DEVID.DEVID_195;
            if (_selectedModel.AudioEvent.CustomReports != null)
                switchselected = (Constants.DEVID)_selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.EventId;
            _switchSelector.SetSelectedSwitch(switchselected);
            int[] condition1Active = _selectedModel.AudioEvent.CustomReports[_rptIndex].ActiveCustomPos;
            if (condition1Active != null)
                _switchSelector.ActivePositions = condition1Active;
            ShowHideCombolayout();
            _comboSwitch1SelectorControl.SetSelectedSwitch(_selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ConditionId1);
            // The stored flags are cast to ushort, which keeps only their low 16 bits, before they
            // are turned back into position indexes.
            _comboSwitch1SelectorControl.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)_selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ActivePositions1);
            _relationSpinner.SetSelectedItem((int)_selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.Relation, true);
            ShowHideLayoutForComboSwitch2(_selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.Relation != (uint)0);
            _comboSwitch2SelectorControl.SetSelectedSwitch(_selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ConditionId2);
            _comboSwitch2SelectorControl.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)_selectedModel.AudioEvent.CustomReports[_rptIndex].AssociatedCustomSwitch.ComboSwitch.ActivePositions2);
            // Both trims run with the flag false, because no handler is listening yet.
            // CalculateComboStatus then sets the initial status switch.
            RemoveItemFromComboSwitch2();
            RemoveItemFromComboSwitch1();
            CalculateComboStatus();
            var reports = _selectedModel.AudioEvent.CustomReports[_rptIndex].CReports;
            if (reports != null && reports.Count > 0)
            {
                // The control gets the report's per-type text dictionary by reference before type
                // and text are selected, so it can switch between cached texts.
                _rvaCustomReport.SetDictionary(ref _selectedModel.AudioEvent.CustomReports[_rptIndex].CReports[0].dictValueStorage);
                _rvaCustomReport.SetSelectedSpinner((int)_selectedModel.AudioEvent.CustomReports[_rptIndex].CReports[0].type);
                _rvaCustomReport.SetSelectedText(_selectedModel.AudioEvent.CustomReports[_rptIndex].CReports[0].data);
            }

            // A stored 0 leaves the spinner as set and the custom field at 0. A nonzero value
            // found as a key in WarningReportFrequency selects the mapped spinner item. Any other
            // value, for example 37, selects FREQ_CUSTOM and puts 37 in the custom field.
            int iWarningFrequency = _selectedModel.AudioEvent.CustomReports[_rptIndex].FrequencyWarning;
            if (iWarningFrequency != 0)
            {
                if (CommonProperty.WarningReportFrequency.ContainsKey(iWarningFrequency))
                {
                    int  iFrequencyIndex = 0;
                    CommonProperty.WarningReportFrequency.TryGetValue(iWarningFrequency, out iFrequencyIndex);
                    _frequencyAirWareSpinner.SetSelectedItem(iFrequencyIndex, true);
                    _customFreqTextEdit.Value = 0;
                }
                else
                {
                    _frequencyAirWareSpinner.SetSelectedItem(FREQ_CUSTOM, true);
                    _customFreqTextEdit.Value = iWarningFrequency;
                }
            }
            else
            {
                _customFreqTextEdit.Value = 0;
            }
            ShowHideCustomFrequencyLayout();
        }
        private void ReInitializeEvents()
        {
            _selectedModel.AudioEvent.DeInitializeCustomReportEvents();
            _selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
        }
        /// <summary>
        /// The spinner is null only when OnCreate returned before finding controls, and then saving
        /// is skipped. The model file is written on every stop.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            if (_frequencyAirWareSpinner != null)
                SaveReportData();
            Utils.HandleUpdateModelFile(this, _selectedModel);
        }
    }
}
