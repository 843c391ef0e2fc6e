/*
 * Hosts the editor for one of two model timers, chosen by TimerIndex 0 or 1, and keeps its
 * controls in step with the matching timer view model on the selected model in
 * Globals.GlobalModelCache. OnCreateView inflates the base layout once, and a second layout is
 * then inflated into ExtraLayout, either asynchronously or inline. Only after that does
 * FinishLoadingInternal find the extra controls, register handlers and push the stored settings
 * into them. Settings flow in through InitializeFromCp, which copies the stored model into
 * _currentViewModel, and ApplyCurrentSettings, which writes that copy into the controls while
 * _updateInProgress blocks saving. Edits flow out through SaveTimer, which builds a fresh model
 * from the controls and the working copy and passes it to WriteModel, and most handlers then raise
 * the static initializeTimer event.
 */
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AsyncLayoutInflater.View;
using ModelLib;
using Shared;
using Shared.ViewModelConversionHelpers;
using Shared.ViewModels;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.Constants;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using static Android.Resource;
using static AirWare.UI.Globals;
namespace AirWare.UI.Views
{
    /// <summary>
    /// Fragment that edits a single timer; the timer it edits is fixed by the index passed to the
    /// constructor and can be changed later through SetTimerIndex.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    class TimerFragment : AirWareFragment
    {
        /// <summary>
        /// Signature for initializeTimer listeners: the bool is true for changes that affect how
        /// the timer runs (enable, mode, start switch, countdown time, display) and false for
        /// changes such as name, active positions or threshold; the int is the timer index.
        /// </summary>
        public delegate void initTimer(bool timerStart, int timerIndex);
        /// <summary>
        /// Static, so every TimerFragment instance and ResetTimer raise the same event, and
        /// listeners must use the index argument to tell the timers apart.
        /// </summary>
        public static event initTimer initializeTimer;

        // Constants
        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);
        public static readonly string FilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

        // View Model
        private TimerViewModel _currentViewModel;
        /// <summary>
        /// Cached root view; OnCreateView returns this same instance on later calls instead of
        /// inflating again.
        /// </summary>
        private View _fragmentView;
        private EditTextWithIcon _nameEditText;
        private Switch _enabledSwitch;
        private LinearLayout _timerEnabledLayout;
        private LinearLayout _timerControlsLayout;
        /// <summary>
        /// Countdown minutes slider; its value is stored in DownMinutes as an unsigned int, and its
        /// reset button sets it to 5.
        /// </summary>
        private SingleSettingRowSeekBar _countdownMinutes;
        /// <summary>
        /// Countdown seconds slider; its value is stored in DownSeconds, and its reset button sets
        /// it to 0.
        /// </summary>
        private SingleSettingRowSeekBar _countdownSeconds;
        private LinearLayout _timerMinuteSecondsLayout;
        private SwitchSelectorControl _switchSelector;

        /// <summary>
        /// Threshold slider shown for start switches that are not throttle-type; it works on the
        /// scale produced by _thrToNrmScaleMap.Transform.
        /// </summary>
        private SingleSettingRowSeekBar _normalTrigger;
        /// <summary>
        /// Threshold slider shown when the start switch is throttle out or motor; it works on the
        /// scale that _thrToNrmScaleMap.InvTransform produces from the normal value.
        /// </summary>
        private SingleSettingRowSeekBar _throttleTrigger;

        private AirWareSpinner _displayTypeSpinner;
        private LinearLayout _displayTelemLayout;
        private AirWareSpinner _displayTelemSpinner;

        private LinearLayout _analogUnderOverPercentageLayout;
        private AirWareSpinner _underOverSpinner;
        private SwitchSelectorControl _startSwitchControl;
        private Switch _oneTimeCheckBox;
        private Button _timerAlertsButton;
        private RadioButton _stopWatchRadioButton;
        private RadioButton _countdownRadioButton;
        /// <summary>
        /// Picks which stored timer view model is read and written: 0 is the first timer, 1 the
        /// second, and any other value reads a fresh TimerViewModel and writes no model field.
        /// </summary>
        private int TimerIndex;
        /// <summary>
        /// Set while ApplyCurrentSettings pushes values into controls, so change handlers fired by
        /// those programmatic updates reach SaveTimer but return without writing.
        /// </summary>
        private bool _updateInProgress;

        // loading items
        private LinearLayout _extraLayout;

        // SubscriptionDisposals
        protected IDisposable _countdownMinSubscription;
        /// <summary>
        /// Subscriptions to the sliders' throttled value streams; OnDestroy disposes each one if it
        /// was created.
        /// </summary>
        protected IDisposable _countdownSecSubscription;
        protected IDisposable _normalSubscription;
        protected IDisposable _throttleSubscription;

        // Scalemaps
        private ScaleMap _thrToNrmScaleMap = new ScaleMap { ToMax = 100, ToMin = -100, FromMax = 100, FromMin = 0 };

        //Reset Functions
        public static void ResetTimer(int TimerIndex)
        {
            // Raised with timerStart true and the given index; nothing happens when no listener is
            // attached.
            initializeTimer?.Invoke(true, TimerIndex);
        }

        /// <summary>
        /// Read from Globals.CPCache each time OnCreateView runs; IsHeli and IsSail use it to
        /// choose the start switch label text.
        /// </summary>
        public ModelType AircraftType;

        /// <summary>
        /// Ctor
        /// </summary>
        public TimerFragment(int timerIndex)
        {
            // Only stores the index; no model is loaded until the controls exist.
            TimerIndex = timerIndex;
        }

        /// <summary>
        /// OnCreateView is called when when the fragment is first created. It needs to find and wire-up the controls and any other actions that need to be done
        /// </summary>
        /// <param name="inflater">layout inflator</param>
        /// <param name="container">view group</param>
        /// <param name="savedInstanceState">saved Instance</param>
        /// <returns>Fragment View</returns>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Refreshed on every call, even when the cached view is reused.
            AircraftType = Globals.CPCache.AircraftType;
            // Create your fragment here
            if (_fragmentView == null)
            {
                // Inflated without a parent, so the returned view is the layout root itself.
                // FindControls and LoadInternalStuff run only on this first inflation.
                _fragmentView = inflater.Inflate(Resource.Layout.TimerFragment, null);
                FindControls(_fragmentView);
                LoadInternalStuff(_fragmentView);
            }
            return _fragmentView;
        }

        /// <summary>
        /// Fills ExtraLayout with the TimerFragmentExtra layout. Both branches end in
        /// FinishLoadingInternal, which must not run before the extra views are attached, because
        /// it looks them up by id.
        /// </summary>
        protected void LoadInternalStuff (View view)
        {
            _extraLayout = view.FindViewById<LinearLayout>(Resource.Id.ExtraLayout);

            if (Globals.Features.AsyncLayoutSupported)
            {
                // AsyncLayoutInflater inflates in the background and does not attach the result to
                // the parent; _extraLayout is passed only so the new view gets matching layout
                // parameters, and FinishInflatingRight adds it.
                var layoutFactory = new AsyncLayoutInflater(Context);
                var onInflatedListener = new AsyncInflateFinishedListener(
                    (_view) => FinishInflatingRight(_view));
                layoutFactory.Inflate(
                    Resource.Layout.TimerFragmentExtra, _extraLayout, onInflatedListener);
            }
            else
            {
                // Inline fallback: inflating with _extraLayout as root attaches the views right
                // away, so FinishLoadingInternal can run at once.
                var inflater = (LayoutInflater)Context.GetSystemService(Android.Content.Context.LayoutInflaterService);
                inflater.Inflate(Resource.Layout.TimerFragmentExtra, _extraLayout);
                FinishLoadingInternal();
            }
        }

        /// <summary>
        /// Callback for the async branch; the posted work runs through the application's
        /// synchronization context, so adding the view and wiring the controls happen on the main
        /// looper.
        /// </summary>
        protected void FinishInflatingRight(View view)
        {
            Android.App.Application.SynchronizationContext.Post(
                _ =>
                {
                    // Must come before FinishLoadingInternal, because FindExtraControls searches
                    // _fragmentView and would not find views that are not yet attached.
                    _extraLayout.AddView(view);
                    FinishLoadingInternal();
                }, null);
        }

        /// <summary>
        /// Completes setup once the extra views are attached. Controls are found first, handlers
        /// registered next, and stored values applied last, so the handlers exist when values are
        /// pushed but do not save because of _updateInProgress.
        /// </summary>
        protected void FinishLoadingInternal()
        {
            // Turn off the ProgressBar
            var loading = _fragmentView.FindViewById<LinearLayout>(Resource.Id.loadingLayout);
            // Hides the loading layout; it stays visible until this point, which in the async
            // branch is after inflation completes.
            loading.Visibility = Android.Views.ViewStates.Gone;

            // Do everything else
            FindExtraControls(_fragmentView);
            // Handlers are attached once per fragment instance, since FinishLoadingInternal is
            // reached only from the first OnCreateView inflation.
            RegisterEventHandlers();
            UpdateSwitchSelectorText(); // Causes the telem dropdown to onlyshow heli/sail telem
            UpdateForTimerIndex();
        }

        /// <summary>
        /// Switches this fragment to another timer and reloads it only when the index actually
        /// changes. It touches the controls, so it depends on FinishLoadingInternal having already
        /// found them.
        /// </summary>
        public void SetTimerIndex (int index)
        {
            if (TimerIndex != index)
            {
                TimerIndex = index;
                UpdateForTimerIndex();
            }
        }

        /// <summary>
        /// Reloads the working copy from the cache, pushes it into the controls and updates which
        /// display sections are visible, in that order, since the last two read _currentViewModel.
        /// </summary>
        public void UpdateForTimerIndex ()
        {
            // Because we have recycled views, initialize is called before FindControls, so this should do this again.
            InitializeFromCp();
            ApplyCurrentSettings();
            UpdateDisplayLayout();
        }



        /// <summary>
        /// Relabels the start switch control only when the selected switch is DEVID_THROTTLE and
        /// the aircraft is a heli or a sail; other types and switches keep their current labels.
        /// </summary>
        private void UpdateSwitchSelectorText()
        {
            if (IsHeli() && _startSwitchControl.SelectedSwitch == DEVID.DEVID_THROTTLE)
            {
                _startSwitchControl.UpdateLableTextForHeli();
            }

            if (IsSail() && _startSwitchControl.SelectedSwitch == DEVID.DEVID_THROTTLE)
            {
                _startSwitchControl.UpdateLableTextForSail();
            }
        }

        private bool IsHeli()
        {
            return AircraftType == ModelType.Heli;
        }

        private bool IsSail()
        {
            return AircraftType == ModelType.Sail;
        }

        /// <summary>
        /// Refreshes _currentViewModel from the cache on each resume; the controls are not updated
        /// here.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            InitializeFromCp();
        }

        /// <summary>
        /// Writes every field of _currentViewModel into the controls. When a stored value cannot be
        /// shown as is, such as a start or clear switch the selector replaces, or a telemetry macro
        /// not in the sensor list, the working copy is corrected and the save flag is set. Does
        /// nothing when no view model has been loaded.
        /// </summary>
        private void ApplyCurrentSettings()
        {
            if (_currentViewModel != null)
            {
                _updateInProgress = true;
                try
                {
                    var save = false;
                    _oneTimeCheckBox.Checked = _currentViewModel.IsOneTime;
                    // The enable switch is on for every mode except Disabled.
                    _enabledSwitch.Checked = (_currentViewModel.TimerMode != TimerViewModel.Mode.Disabled) ? true : false;
                    _timerEnabledLayout.Visibility = _enabledSwitch.Checked ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible;

                    _nameEditText.EditText.Text = Utils.GetSwitchLangValue(_currentViewModel.Name, Java.Util.Locale.Default.Language);
                    _nameEditText.SetKeyboardType();

                    // Switch source
                    var actualSwitchSource = _startSwitchControl.SetSelectedSwitch(_currentViewModel.SwitchSource);
                    if (actualSwitchSource != _currentViewModel.SwitchSource)
                    {
                        _currentViewModel.SwitchSource = actualSwitchSource;
                        save = true;
                    }
                    if (_currentViewModel.SwitchActivePosition != null)
                        _startSwitchControl.ActivePositions = _currentViewModel.SwitchActivePosition;
                    // Active position choices are hidden when no switch is selected and for analog
                    // inputs (stick, knob, slider or throttle out), since those are set by
                    // threshold instead.
                    if (_startSwitchControl.SelectedSwitch == DEVID.DEVID_INVALID)
                    {
                        _startSwitchControl.SetActivePositionVisibility(false);
                    }
                    else
                    {
                        var isAnalogInput = IsAnalogInput(_startSwitchControl.SelectedSwitch);
                        _startSwitchControl.SetActivePositionVisibility(!isAnalogInput);
                    }

                    // stopwatch
                    _stopWatchRadioButton.Checked = ((_currentViewModel.TimerMode == TimerViewModel.Mode.Disabled) || (_currentViewModel.TimerMode == TimerViewModel.Mode.ElapsedTimerFull)) ? true : false;
                    // countdown
                    _countdownRadioButton.Checked = (!_stopWatchRadioButton.Checked && (_currentViewModel.TimerMode != TimerViewModel.Mode.Disabled)) ? true : false;
                    _countdownMinutes.FirstValue = (int)_currentViewModel.DownMinutes;
                    _countdownSeconds.FirstValue = (int)_currentViewModel.DownSeconds;
                    // Minutes and seconds sliders are shown only in Countdown mode.
                    _timerMinuteSecondsLayout.Visibility = _currentViewModel.TimerMode == TimerViewModel.Mode.Countdown ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

                    //under over
                    _underOverSpinner.SetSelectedItem(_currentViewModel.StartEvent == 2 ? 2 : 6, true);
                    SetTriggerThreshold(_currentViewModel.StartThreshold);
                    UpdateTriggerThresholdVisibilty(_currentViewModel.SwitchSource);
                    // The over/under section is shown only when the start switch is an analog
                    // input.
                    _analogUnderOverPercentageLayout.Visibility = IsAnalogInput(_currentViewModel.SwitchSource) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;


                    //clear switch
                    actualSwitchSource = _switchSelector.SetSelectedSwitch(_currentViewModel.ClearSwitchSource);
                    if (actualSwitchSource != _currentViewModel.ClearSwitchSource)
                    {
                        _currentViewModel.ClearSwitchSource = actualSwitchSource;
                        save = true;
                    }
                    // The clear active positions are stored as bit flags and converted to the int
                    // array form the selector uses.
                    _switchSelector.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray(_currentViewModel.ClearActivePosition);

                    // display
                    _displayTypeSpinner.SetSelectedItem((int)_currentViewModel.DisplayType, true);
                    // telemetry display
                    int telemIndex = GetIndexOfMacro(_currentViewModel.TelemMacro);
                    if (telemIndex < 0 || telemIndex >= _telemOptions.Count)
                    {
                        telemIndex = 0;
                        _currentViewModel.TelemMacro = _availableSensors[telemIndex].MacroName;
                        save = true;
                    }
                    _displayTelemSpinner.SetSelectedItem(telemIndex, true);

                    if (save)
                    {
                        SaveTimer();
                    }
                }
                catch (Exception e)
                {
                    string message = e.Message;
                }
                _updateInProgress = false;
            }
        }

        /// <summary>
        /// Stores a copy of the new model in the selected model slot for TimerIndex 0 or 1, so
        /// later edits to newModel cannot change the cache, then passes the whole selected model to
        /// Utils.HandleUpdateModelFile.
        /// </summary>
        private void WriteModel(TimerViewModel newModel)
        {
            if (TimerIndex == 0)
            {
                Globals.GlobalModelCache.getSelectedModel().timerFirstViewModel = newModel.Copy();
            } else if (TimerIndex == 1)
            {
                Globals.GlobalModelCache.getSelectedModel().timerSecondViewModel = newModel.Copy();
            }

            Utils.HandleUpdateModelFile(Context, Globals.GlobalModelCache.getSelectedModel());
        }

        /// <summary>
        /// Loads the stored timer model for TimerIndex into _currentViewModel as a copy, so changes
        /// made to the working copy reach the cache only through WriteModel.
        /// </summary>
        private void InitializeFromCp()
        {
            TimerViewModel vm = new TimerViewModel();
            if (TimerIndex == 0)
            {
                vm = Globals.GlobalModelCache.getSelectedModel().timerFirstViewModel;
            } else if (TimerIndex == 1)
            {
                vm = Globals.GlobalModelCache.getSelectedModel().timerSecondViewModel;
            }
            _currentViewModel = vm.Copy();
        }

        /// <summary>
        /// Counts sticks, knobs, sliders and throttle out as analog inputs; these use a threshold
        /// instead of active positions.
        /// </summary>
        private bool IsAnalogInput(DEVID id)
        {
            return (SwitchSelectorData.IsStickKnobSlider(id) || SwitchSelectorData.IsThrottleOut(id));
        }

        /// <summary>
        /// Links layout file to controls from within this fragment
        /// </summary>
        /// <param name="view">View this fragment is related to</param>
        /// <returns>void</returns>
        private void FindControls(View view)
        {
        }

        /// <summary>
        /// Looks up every control in the extra layout, setting titles and options on spinners; it
        /// needs the extra layout attached and must run before RegisterEventHandlers, which uses
        /// these fields.
        /// </summary>
        private void FindExtraControls(View view)
        {
            InitializeAvailability(view);
            InitializeName(view);
            InitializeMode(view);
            InitializeCountdownControls(view);
            InitializeStartMode(view);
            InitializeTriggerControls(view);
            InitializeDisplayControls(view);

            _oneTimeCheckBox = view.FindViewById<Switch>(Resource.Id.TimerOneTimeCheckBox);
            _timerAlertsButton = view.FindViewById<Button>(Resource.Id.TimerAlertsButton);
            _timerAlertsButton.Click += _timerAlertsButton_Click;

            _switchSelector = view.FindViewById<SwitchSelectorControl>(Resource.Id.clearSwitchSelector); // clear switch
        }

        /// <summary>
        /// Opens the alerts screen that matches the timer, TimerAlertsActivity for index 0 and
        /// TimerAlerts2 for index 1, and passes the index as an intent extra.
        /// </summary>
        private void _timerAlertsButton_Click(object sender, EventArgs e)
        {
            Android.Content.Intent intent = null;
            if (TimerIndex == 0)
            {
                intent = new Android.Content.Intent(Activity, typeof(AirWare.UI.Views.TimerAlertsActivity));
            } else if (TimerIndex == 1)
            {
                intent = new Android.Content.Intent(Activity, typeof(AirWare.UI.Views.Audio_Events.TimerAlerts2));
            }
            intent.PutExtra(TimerActivity.TIMER_INDEX_EXTRA_INTENT_LABEL, TimerIndex);
            StartActivity(intent);
        }

        private void InitializeAvailability(View view)
        {
            _timerEnabledLayout = view.FindViewById<LinearLayout>(Resource.Id.TimerEnabledLayout);
            _enabledSwitch = view.FindViewById<Switch>(Resource.Id.TimerEnabledSwitch);
        }

        private void InitializeName(View view)
        {
            _nameEditText = view.FindViewById<EditTextWithIcon>(Resource.Id.nameEditText);
            // Limits the timer name to 15 characters on one line.
            _nameEditText.SetMaxLength(15);
            _nameEditText.SetMaxLines(1);
        }

        /// <summary>
        /// Finds the start switch selector and, for sail aircraft only, removes the eight GEN and
        /// eight GENOUT devices, counting up from DEVID_GEN1 and DEVID_GENOUT1. Gliders then also
        /// lose the motor entry; other sail subtypes have it removed and added back under the
        /// MotorOut label.
        /// </summary>
        private void InitializeStartMode(View view)
        {
            _startSwitchControl = view.FindViewById<SwitchSelectorControl>(Resource.Id.startSwitchControl); // Start switch

            if (Globals.CPCache.AircraftType == ModelType.Sail)
            {
                for (int i = 0; i < 8; i++)
                {
                    _startSwitchControl.RemoveSwitch((DEVID)((int)DEVID.DEVID_GEN1 + i), false);
                    _startSwitchControl.RemoveSwitch((DEVID)((int)DEVID.DEVID_GENOUT1 + i), false);
                }

                if (Globals.CPCache.SubTypeC == (uint)SailPlaneSubType.Glider)
                {
                    _startSwitchControl.RemoveSwitch(DEVID.DEVID_MOTOR, true);
                }
                else
                {
                    _startSwitchControl.RemoveSwitch(DEVID.DEVID_MOTOR, false);
                    _startSwitchControl.AddSwitch(DEVID.DEVID_MOTOR, Resources.GetString(Resource.String.MotorOut));
                }
            }
        }

        private void InitializeMode(View view)
        {
            _stopWatchRadioButton = view.FindViewById<RadioButton>(Resource.Id.StopwatchRadioButton);
            _countdownRadioButton = view.FindViewById<RadioButton>(Resource.Id.CountdownRadioButton);
        }

        private void InitializeCountdownControls(View view)
        {
            _countdownMinutes = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.TimeMinSeekBar);
            _countdownSeconds = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.TimeSecSeekBar);
            _timerMinuteSecondsLayout = view.FindViewById<LinearLayout>(Resource.Id.timerMinuteSecondsLayout);
        }

        private void InitializeTriggerControls(View view)
        {

            _underOverSpinner = view.FindViewById<AirWareSpinner>(Resource.Id.UnderOverSpinner);
            _underOverSpinner.Title = Resources.GetString(Resource.String.Over_Under);
            _underOverSpinner.HelperText = Resources.GetString(Resource.String.Spinner_Helper_Text);
            // Over is given the value 2 and Under the value 6; SaveTimer stores the selected value
            // in StartEvent as a byte.
            var options = new Dictionary<string, int>
            {
                { Resources.GetString(Resource.String.Overkey), 2 },
                { Resources.GetString(Resource.String.Underkey), 6 }
            };
            _underOverSpinner.SetOptions(options, true);
            _analogUnderOverPercentageLayout = view.FindViewById<LinearLayout>(Resource.Id.AnalogOverUnder);

            _normalTrigger = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.TimerNormalTriggerSeekBar);
            _throttleTrigger = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.TimerThrottleTriggerSeekBar);
        }

        private void InitializeDisplayControls(View view)
        {
            _timerControlsLayout = view.FindViewById<LinearLayout>(Resource.Id.TimerControlsContainer);

            // Display type spinner
            _displayTypeSpinner = view.FindViewById<AirWareSpinner>(Resource.Id.DisplayTypeSpinner);
            _displayTypeSpinner.Title = Resources.GetString(Resource.String.Over_Under);
            _displayTypeSpinner.HelperText = Resources.GetString(Resource.String.Spinner_Helper_Text);
            // Option values are the Display enum values cast to int, and the display type handler
            // casts them back.
            var displayOptions = new Dictionary<string, int>
            {
                { Resources.GetString(Resource.String.AirWare_30562_79170), (int)TimerViewModel.Display.Timer },
                { Resources.GetString(Resource.String.TelemetryItemLabel), (int)TimerViewModel.Display.Telemetry },
            };
            _displayTypeSpinner.SetOptions(displayOptions, true);

            // Telem Value
            _displayTelemLayout = view.FindViewById<LinearLayout>(Resource.Id.DisplayTelemLayout);
            _displayTelemSpinner = view.FindViewById<AirWareSpinner>(Resource.Id.DisplayTelemSpinner);
            _displayTelemSpinner.Title = Resources.GetString(Resource.String.Over_Under);
            _displayTelemSpinner.HelperText = Resources.GetString(Resource.String.Spinner_Helper_Text);
            // Must run before SetOptions so _telemOptions exists; it also fills _availableSensors,
            // which GetIndexOfMacro and GetCurrentMacro index into.
            BuildTelemSensorLists();
            _displayTelemSpinner.SetOptions(_telemOptions, true);
        }

        protected Dictionary<string, int> _telemOptions;
        protected List<SensorConfigurationModel> _availableSensors;

        /// <summary>
        /// Builds the telemetry spinner options as display name to list position, so a spinner
        /// value is an index into _availableSensors. Every sensor needs a distinct DisplayName,
        /// since Dictionary.Add throws on a repeated key.
        /// </summary>
        protected void BuildTelemSensorLists()
        {
            _telemOptions = new Dictionary<string, int>();

            _availableSensors = TelemetryUtils.PrepareSensorList(false);
            for (int i = 0; i < _availableSensors.Count; i++)
            {
                _telemOptions.Add(_availableSensors[i].DisplayName, i);
            }
        }

        /// <summary>
        /// Returns the position of the first sensor whose MacroName equals the macro, or -1 when
        /// none matches or the search throws.
        /// </summary>
        protected int GetIndexOfMacro (string macro)
        {
            int index = -1;
            try
            {
                for (int i = 0; i < _availableSensors.Count; i++)
                {
                    if (_availableSensors[i].MacroName == macro)
                    {
                        index = i;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                index = -1;
            }
            return index;
        }

        /// <summary>
        /// Converts the stored position to a percentage and loads it into both sliders, directly
        /// into the normal one and through InvTransform into the throttle one, so whichever slider
        /// is visible shows the same threshold.
        /// </summary>
        private void SetTriggerThreshold(short threshold)
        {
            // The throttle slider is fed through a scale map whose From bounds are 0 to 100 and
            // whose To bounds are -100 to 100.
            int percentage = MathUtils.PositionToPercent(threshold);
            _normalTrigger.FirstValue = percentage;
            _throttleTrigger.FirstValue = _thrToNrmScaleMap.InvTransform(percentage);
        }

        /// <summary>
        /// Reverse of SetTriggerThreshold: reads the slider that matches the current start switch,
        /// brings a throttle value onto the normal scale with Transform, and converts the
        /// percentage back to a position.
        /// </summary>
        private short GetTrimmerThreshold()
        {
            short threshold;
            if (IsThrottle(_startSwitchControl.SelectedSwitch))
            {
                threshold = (short)_thrToNrmScaleMap.Transform(_throttleTrigger.FirstValue);
            }
            else
            {
                threshold = (short)_normalTrigger.FirstValue;
            }
            return (short)(MathUtils.PercentToPosition(threshold));
        }

        /// <summary>
        /// Only throttle out and motor count as throttle here; this decides which threshold slider
        /// is used and shown.
        /// </summary>
        private bool IsThrottle(DEVID id)
        {
            return id == DEVID.DEVID_THROTTLE_OUT || id == DEVID.DEVID_MOTOR;
        }

        private void UpdateTriggerThresholdVisibilty(DEVID id)
        {
            bool isThrottle = IsThrottle(id);
            _normalTrigger.Visibility = isThrottle ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            _throttleTrigger.Visibility = isThrottle ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
        }

        /// <summary>
        /// Attaches every control handler. Most handlers save and then raise initializeTimer with
        /// true when timing behaviour changes or false for cosmetic changes; all of them go through
        /// SaveTimer, so none write while _updateInProgress is set or while the fragment is not
        /// visible.
        /// </summary>
        private void RegisterEventHandlers()
        {
            _enabledSwitch.CheckedChange += (sender, args) =>
            {
                _timerEnabledLayout.Visibility = args.IsChecked ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                // Turning the timer on first selects stopwatch; UpdateUi may then switch to
                // countdown if the working copy still holds Countdown.
                if (args.IsChecked == true)
                {
                    _stopWatchRadioButton.Checked = true;
                    _countdownRadioButton.Checked = false;
                }
                UpdateUi(args.IsChecked);
                SaveTimer();
                initializeTimer?.Invoke(true, TimerIndex);
            };
            _nameEditText.TextChanged += (sender, args) =>
            {
                SaveTimer();
                initializeTimer?.Invoke(false, TimerIndex);
            };
            _startSwitchControl.SelectedSwitchChanged += (sender, args) =>
            {
                UpdateSwitchSelectorText();
                _analogUnderOverPercentageLayout.Visibility = IsAnalogInput(_startSwitchControl.SelectedSwitch) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                if (_startSwitchControl.SelectedSwitch == DEVID.DEVID_INVALID)
                {
                    _startSwitchControl.SetActivePositionVisibility(false);
                }
                else
                {
                    _startSwitchControl.SetActivePositionVisibility(!IsAnalogInput(_startSwitchControl.SelectedSwitch));
                }

                // The old switch comes from the working copy loaded from the cache, and the new
                // one from the control.
                var oldSwitchId = _currentViewModel.SwitchSource;
                var newSwitchId = _startSwitchControl.SelectedSwitch;
                if (oldSwitchId != newSwitchId)
                {
                    // When moving between a throttle-type and a non-throttle switch, the value of
                    // the slider being hidden is converted onto the slider being shown, so
                    // GetTrimmerThreshold in the following SaveTimer keeps the same threshold.
                    if (IsThrottle(oldSwitchId) && !IsThrottle(newSwitchId))
                    {
                        _normalTrigger.FirstValue = _thrToNrmScaleMap.Transform(_throttleTrigger.FirstValue);
                    }
                    else if (IsThrottle(newSwitchId) && !IsThrottle(oldSwitchId))
                    {
                        _throttleTrigger.FirstValue = _thrToNrmScaleMap.InvTransform(_normalTrigger.FirstValue);
                    }
                }
                UpdateTriggerThresholdVisibilty(newSwitchId);
                SaveTimer();
                if (oldSwitchId != newSwitchId)
                {
                    initializeTimer?.Invoke(true, TimerIndex);
                }
            };
            _startSwitchControl.ActivePositionsChanged += (sender, args) =>
            {
                SaveTimer();
                initializeTimer?.Invoke(false, TimerIndex);
            };
            _stopWatchRadioButton.Click += (sender, args) =>
            {
                _timerMinuteSecondsLayout.Visibility = _stopWatchRadioButton.Checked ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
                SaveTimer();
                initializeTimer?.Invoke(true, TimerIndex);
            }; //(sender stopwatch mode changed)
            _countdownRadioButton.Click += (sender, args) =>
            {
                _timerMinuteSecondsLayout.Visibility = _countdownRadioButton.Checked ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                SaveTimer();
                initializeTimer?.Invoke(true, TimerIndex);
            }; //(sender countdown mode changed)
            _oneTimeCheckBox.CheckedChange += (sender, args) =>
            {
                SaveTimer();
                initializeTimer?.Invoke(true, TimerIndex);
            }; // one time checkbox changed
            // minute/seconds changed
            _countdownMinutes.OkClicked += (sender, args) =>
            {
                SaveTimer();
                initializeTimer?.Invoke(true, TimerIndex);
            }; // OK CLICKED (Countdown minutes)
            _countdownMinutes.ResetClicked += (sender, args) => { _countdownMinutes.FirstValue = 5; };
            // Besides the OK button, each slider saves through a stream subscribed with the 100 ms
            // UserLetGoOfSliderTimeout; that path saves but does not raise initializeTimer.
            _countdownMinSubscription = _countdownMinutes.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => SaveTimer());

            _countdownSeconds.OkClicked += (sender, args) =>
            {
                SaveTimer();
                initializeTimer?.Invoke(true, TimerIndex);
            }; // OK CLICKED (Countdown seconds)
            _countdownSeconds.ResetClicked += (sender, args) => { _countdownSeconds.FirstValue = 0; };
            _countdownSecSubscription = _countdownSeconds.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => SaveTimer());// Same as above as they both could be called, but when the user changes one we want to validate the other with it also.

            // under over change
            _underOverSpinner.ItemSelected += (sender, pair) =>
            {
                SaveTimer();
                initializeTimer?.Invoke(false, TimerIndex);
            };
            _normalTrigger.OkClicked += (sender, args) =>
            {
                SaveTimer();
                initializeTimer?.Invoke(false, TimerIndex);
            };
            // Reset puts the normal threshold at -50 and the throttle threshold at 25.
            _normalTrigger.ResetClicked += (sender, args) => { _normalTrigger.FirstValue = -50; };
            _normalSubscription = _normalTrigger.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => SaveTimer());

            _throttleTrigger.OkClicked += (sender, args) =>
            {
                SaveTimer();
                initializeTimer?.Invoke(false, TimerIndex);
            };
            _throttleTrigger.ResetClicked += (sender, args) => { _throttleTrigger.FirstValue = 25; };
            _throttleSubscription = _throttleTrigger.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => SaveTimer());

            // clear switch change
            int[] onactiveposition = { 1 };
            _switchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                var oldSwitchId = _currentViewModel.SwitchSource;
                var newSwitchId = _startSwitchControl.SelectedSwitch;
                if (_switchSelector.SelectedSwitch == DEVID.DEVID_BACK_SWITCH)
                {
                    _switchSelector.ActivePositions = onactiveposition;
                    // The clear switch and its positions are written to the working copy before
                    // SaveTimer, which reads them from there and not from the selector.
                    _currentViewModel.ClearActivePosition = ActivePositionConverter.ConvertStringArrayToBitFlags(_switchSelector.ActivePositions);
                }
                _currentViewModel.ClearSwitchSource = _switchSelector.SelectedSwitch;
                if (oldSwitchId != newSwitchId)
                {
                    initializeTimer?.Invoke(true, TimerIndex);
                }
                SaveTimer();
            };
            _switchSelector.ActivePositionsChanged += (sender, args) =>
            {

                if (_switchSelector.SelectedSwitch == DEVID.DEVID_BACK_SWITCH)
                {
                    _switchSelector.ActivePositions = onactiveposition;
                }
                // Every active position change is stored as bit flags in the working copy before
                // saving, including the forced position 1 for the back switch.
                _currentViewModel.ClearActivePosition = ActivePositionConverter.ConvertStringArrayToBitFlags(_switchSelector.ActivePositions);
                SaveTimer();
            }; // Clear switch changed
            // Acts only when the type actually changes, then takes the macro from the telemetry
            // spinner's current selection and shows the section for the new type.
            _displayTypeSpinner.ItemSelected += (sender, pair) =>
            {
                TimerViewModel.Display newType = (TimerViewModel.Display)pair.Value;
                if (_currentViewModel.DisplayType != newType)
                {
                    _currentViewModel.DisplayType = newType;
                    _currentViewModel.TelemMacro = GetCurrentMacro();
                    UpdateDisplayLayout();
                    SaveTimer();
                    initializeTimer?.Invoke(true, TimerIndex);
                }
            };
            // Saves only when the selected sensor's macro differs from the stored one.
            _displayTelemSpinner.ItemSelected += (sender, pair) =>
            {
                var newMacro = GetCurrentMacro();
                if (_currentViewModel.TelemMacro != newMacro)
                {
                    _currentViewModel.TelemMacro = newMacro;
                    SaveTimer();
                    initializeTimer?.Invoke(true, TimerIndex);
                }
            };
        }

        /// <summary>
        /// Maps the telemetry spinner's selected index to that sensor's MacroName; any exception
        /// during the lookup yields an empty string.
        /// </summary>
        private string GetCurrentMacro()
        {
            string telemMacro = string.Empty;
            try
            {
                var telemIndex = _displayTelemSpinner.SelectedItem;
                telemMacro = _availableSensors[telemIndex.Value].MacroName;
            }
            catch (Exception)
            {
                telemMacro = "";
            }
            return telemMacro;
        }

        /// <summary>
        /// Only acts when enabling: a Disabled working copy becomes ElapsedTimerFull, and otherwise
        /// the stored mode picks the radio button. For example, a timer saved as Countdown and then
        /// turned off still holds Countdown in _currentViewModel, so turning it back on selects
        /// countdown and shows the minutes and seconds sliders.
        /// </summary>
        private void UpdateUi(bool enabled)
        {
            if (enabled == true)
            {
                if (_currentViewModel.TimerMode == TimerViewModel.Mode.Disabled)
                {
                    _currentViewModel.TimerMode = TimerViewModel.Mode.ElapsedTimerFull;
                }
                if (_currentViewModel.TimerMode == TimerViewModel.Mode.ElapsedTimerFull)
                {
                    _stopWatchRadioButton.Checked = true;
                    _countdownRadioButton.Checked = false;
                }
                else
                {
                    _stopWatchRadioButton.Checked = false;
                    _countdownRadioButton.Checked = true;
                }
                _timerMinuteSecondsLayout.Visibility = _stopWatchRadioButton.Checked ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
                _oneTimeCheckBox.Checked = _currentViewModel.IsOneTime;
                UpdateDisplayLayout();
            }
        }

        /// <summary>
        /// Exactly one of the telemetry and timer sections is visible for the two Display values.
        /// </summary>
        private void UpdateDisplayLayout()
        {
            _displayTelemLayout.Visibility = (_currentViewModel.DisplayType == TimerViewModel.Display.Telemetry) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _timerControlsLayout.Visibility = (_currentViewModel.DisplayType == TimerViewModel.Display.Timer) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
        }

        /// <summary>
        /// Builds a new model from the controls for name, mode, countdown time, start switch,
        /// one-time flag, start event and threshold, and from _currentViewModel for the reset and
        /// start flags, clear switch, display type and telemetry macro, then writes it. Returns
        /// without writing while the fragment is not user visible or while settings are being
        /// applied.
        /// </summary>
        private void SaveTimer()
        {
            if (UserVisibleHint == false)
                return;

            if (_updateInProgress == true)
                return;

            TimerViewModel newModel = new TimerViewModel
            {
                // Need to do final check of boundaries to avoid data issues
                Name = _nameEditText.EditText.Text,
                TimerMode = GetTimerMode(),
                DownMinutes = (uint)_countdownMinutes.FirstValue,
                DownSeconds = (uint)_countdownSeconds.FirstValue,
                SwitchSource = _startSwitchControl.SelectedSwitch,
                SwitchActivePosition = _startSwitchControl.ActivePositions,
                IsOneTime = _oneTimeCheckBox.Checked,
                StartEvent = (byte)_underOverSpinner.SelectedItem.Value,
                StartThreshold = GetTrimmerThreshold(),
                ShouldTimerReset = _currentViewModel.ShouldTimerReset,
                shouldTimerStart = _currentViewModel.shouldTimerStart,
                ClearSwitchSource = _currentViewModel.ClearSwitchSource,
                ClearActivePosition = _currentViewModel.ClearActivePosition,
                DisplayType = _currentViewModel.DisplayType,
                TelemMacro = _currentViewModel.TelemMacro
            };
            WriteModel(newModel);
        }

        /// <summary>
        /// Enable switch off gives Disabled; on with stopwatch unchecked gives Countdown; on with
        /// stopwatch checked gives ElapsedTimerFull.
        /// </summary>
        private TimerViewModel.Mode GetTimerMode()
        {
            if (_enabledSwitch.Checked == false)
            {
                return TimerViewModel.Mode.Disabled;
            }
            else if (!_stopWatchRadioButton.Checked)
            {
                return TimerViewModel.Mode.Countdown;
            }
            else
            {
                return TimerViewModel.Mode.ElapsedTimerFull;
            }
        }

        /// <summary>
        /// Null-conditional calls cover a fragment destroyed before FinishLoadingInternal found the
        /// controls and created the subscriptions.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            _startSwitchControl?.UnsubscribeSwitchEvent();
            _switchSelector?.UnsubscribeSwitchEvent();
            _countdownMinSubscription?.Dispose();
            _countdownSecSubscription?.Dispose();
            _normalSubscription?.Dispose();
            _throttleSubscription?.Dispose();
        }

        /// <summary>
        /// Adapts the AsyncLayoutInflater Java callback to a C# delegate; it derives from
        /// Java.Lang.Object as Android callback interfaces require, and passes on only the inflated
        /// view.
        /// </summary>
        private class AsyncInflateFinishedListener :
            Java.Lang.Object, AsyncLayoutInflater.IOnInflateFinishedListener
        {
            private readonly Action<View> _onCreated;

            public AsyncInflateFinishedListener(
                Action<View> onCreated)
            {
                _onCreated = onCreated;
            }

            public void OnInflateFinished(View p0, int p1, ViewGroup p2)
            {
                _onCreated(p0);
            }
        }
    }
}
