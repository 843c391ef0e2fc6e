/*
 * Edits one touch report of the selected model's audio event: which voice alert each position of a
 * chosen switch announces, and whether the report is active on touch. OnCreate reads the report
 * index from the intent, looks up the ten per-position rows, selects the report's stored switch
 * and fills the rows from the saved reports. Selector changes, matching button events and matching
 * touch events all lead to UpdateVisiblePosFields, which shows only the rows the chosen switch
 * uses and highlights its current position. SaveReportData copies the rows back into the report
 * and re-initializes the model's audio events. It runs on resume and on each activation toggle.
 * OnDestroy disposes the subscriptions and passes the model to Utils.HandleUpdateModelFile.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.Constants;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared.Events;

namespace AirWare.UI.Views.Audio_Events
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    class AudioEventSelectedTouchActivity : AirWareActivity
    {
        // Event Handlers
        private IDisposable _switchSubscription;
        private IDisposable _buttonSubscription;
        private IDisposable _touchSubscription;

        /// <summary>
        /// Starts as DEV_FLT_SELECT_RAW_ADC and is then replaced by the report's stored switch.
        /// LoadReportData reads this value, not the selector's live selection.
        /// </summary>
        private DEVID _switchId;
        /// <summary>
        /// Index into TouchReports, taken from the "RptPos" intent extra; it is 0 when the extra is
        /// absent.
        /// </summary>
        private int _rptIndex;
        private Model _selectedModel;
        private TouchReport _touchReport;

        private SwitchSelectorControl _switchSelector;
        private Switch _activationSwitch;
        /// <summary>
        /// These four arrays are parallel. Index i is the same position row in each of them, and
        /// FindControls fills them in that order.
        /// </summary>
        private ReportVoiceAlertControl[] _alertControls;

        private TextView[] _posLabels;
        private LinearLayout[] _rowLayouts;
        private FrameLayout[] _rowHighlights;
        private LinearLayout _activationTypeRow;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returning here leaves every control field null. OnDestroy checks the same flag, so
            // it does not touch them.
            if (!Globals.IsSplashStarted)
                return; // Splash screen is not done. Do not run on call back.
            SetContentView(Resource.Layout.AudioEventSelectedTouch);
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            _switchId = DEVID.DEV_FLT_SELECT_RAW_ADC;
            _rptIndex = Intent.GetIntExtra("RptPos", 0);
            _touchReport = _selectedModel.AudioEvent.TouchReports[_rptIndex];
            
            FindControls();
            
            // The selector starts on the switch whose id the report stored. The cast assumes
            // EventId holds a DEVID value.
            if (_selectedModel.AudioEvent.TouchReports != null)
                _switchId = (DEVID)_touchReport.AssociatedSwitch.EventId;

            // An invalid switch hides the activation row. UpdateVisiblePosFields later recomputes
            // this from the mapped selection.
            if (_switchId == DEVID.DEV_INVALID)
                _activationTypeRow.Visibility = Android.Views.ViewStates.Gone;
            // This is set before RegisterEventHandlers attaches CheckedChange, so the initial
            // value does not trigger SaveReportData.
            _activationSwitch.Checked = _touchReport.ActiveOnTouch;
            _switchSelector.SetSelectedSwitch(_switchId);
            UpdateVisiblePosFields();
            // The alert controls must already be found. Rows beyond the stored report count keep
            // their control defaults.
            LoadReportData();
            RegisterEventHandlers();
        }

        protected override void OnResume()
        {
            base.OnResume();
            SaveReportData();//Save set when resumed as if by X button
            // After a normal OnCreate the subscription already exists, so this does nothing. It is
            // recreated only when the field is null, as OnDestroy leaves it.
            if (_switchSubscription == null)
                InitializeSwitchSelectorSubscription();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!Globals.IsSplashStarted)
                return; // Splash screen is not done. Do not run on call back.

            // Each subscription is nulled after disposal so the null check in OnResume can tell it
            // is gone.
            _switchSubscription?.Dispose();
            _switchSubscription = null;
            _buttonSubscription?.Dispose();
            _buttonSubscription = null;
            _touchSubscription?.Dispose();
            _touchSubscription = null;
            if (_selectedModel != null)
                Utils.HandleUpdateModelFile(this, _selectedModel);
            _switchSelector?.UnsubscribeSwitchEvent();
        }

        private void FindControls()
        {
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.switchAirWareSpinner);
            _activationSwitch = FindViewById<Switch>(Resource.Id.activationSwitch);
            
            var alertControlIds = new[]
            {
                Resource.Id.Position0Setting, Resource.Id.Position1Setting, Resource.Id.Position2Setting,
                Resource.Id.Position3Setting, Resource.Id.Position4Setting, Resource.Id.Position5Setting,
                Resource.Id.Position6Setting, Resource.Id.Position7Setting, Resource.Id.Position8Setting,
                Resource.Id.Position9Setting
            };

            var posLabelIds = new[]
            {
                Resource.Id.lblPosition0, Resource.Id.lblPosition1, Resource.Id.lblPosition2,
                Resource.Id.lblPosition3, Resource.Id.lblPosition4, Resource.Id.lblPosition5,
                Resource.Id.lblPosition6, Resource.Id.lblPosition7, Resource.Id.lblPosition8,
                Resource.Id.lblPosition9
            };
            
            var rowIds = new[]
            {
                Resource.Id.Row0, Resource.Id.Row1, Resource.Id.Row2, Resource.Id.Row3, Resource.Id.Row4,
                Resource.Id.Row5, Resource.Id.Row6, Resource.Id.Row7, Resource.Id.Row8, Resource.Id.Row9
            };

            var rowHighlightIds = new[]
            {
                Resource.Id.RowHighlight0, Resource.Id.RowHighlight1, Resource.Id.RowHighlight2,
                Resource.Id.RowHighlight3, Resource.Id.RowHighlight4, Resource.Id.RowHighlight5,
                Resource.Id.RowHighlight6, Resource.Id.RowHighlight7, Resource.Id.RowHighlight8,
                Resource.Id.RowHighlight9
            };

            // All four arrays take their length from alertControlIds, which has 10 entries. The
            // other id arrays must match it in length and order, because the loop uses index i for
            // every array.
            _alertControls = new ReportVoiceAlertControl[alertControlIds.Length];
            _posLabels = new TextView[alertControlIds.Length];
            _rowLayouts = new LinearLayout[alertControlIds.Length];
            _rowHighlights = new FrameLayout[alertControlIds.Length];
            
            for (int i = 0; i < alertControlIds.Length; i++)
            {
                _alertControls[i] = FindViewById<ReportVoiceAlertControl>(alertControlIds[i]);
                _posLabels[i] = FindViewById<TextView>(posLabelIds[i]);
                _rowLayouts[i] = FindViewById<LinearLayout>(rowIds[i]);
                _rowHighlights[i] = FindViewById<FrameLayout>(rowHighlightIds[i]);
            }

            _activationTypeRow = FindViewById<LinearLayout>(Resource.Id.activationTypeRow);
        }

        private void RegisterEventHandlers()
        {
            InitializeSwitchSelectorSubscription();
            // Both handlers may be called off the UI thread, so they post their view updates
            // through RunOnUiThread.
            _buttonSubscription = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);
            _touchSubscription = Globals.cpEvents.GetTouchEventObservable().Subscribe(OnTouchEvent);
            _touchReport.AssociatedSwitch.AssociatedEvent = ValidEventType.NO_EVENT;
            
            // Attached last, after the initial Checked value is set, so only user toggles save the
            // report.
            _activationSwitch.CheckedChange += OnActivationChange;
        }

        private void InitializeSwitchSelectorSubscription()
        {
            // Wraps the selector's SelectedSwitchChanged event. Disposing the subscription removes
            // the handler. A selection change only refreshes the rows; nothing is saved until
            // SaveReportData runs.
            _switchSubscription = Observable.FromEventPattern(
                    handler => _switchSelector.SelectedSwitchChanged += handler,
                    handler => _switchSelector.SelectedSwitchChanged -= handler)
                .Subscribe(_ => UpdateVisiblePosFields());
        }

        private void OnActivationChange(object sender, EventArgs e)
        {
            SaveReportData();
        }


        private void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            // Button events carry regular ids, so the selected touch id is first mapped to its
            // regular id. Touch events compare the raw selected id instead.
            DEVID selectedFlightMode = SwitchSelectorData.MapTouchIdToRegularId(_switchSelector.SelectedSwitch);
            if (buttonClick.Button == selectedFlightMode)
            {
                RunOnUiThread(() => UpdateVisiblePosFields());
            }
        }

        private void OnTouchEvent(TouchEvent switchTouch)
        {
            if (switchTouch.TouchId ==  _switchSelector.SelectedSwitch)
            {
                RunOnUiThread(() => UpdateVisiblePosFields());
            }
        }
        
        protected override void OnPause()
        {
            base.OnPause();
        }
        
        private void UpdateVisiblePosFields()
        {
            DEVID currentFlightMode = SwitchSelectorData.MapTouchIdToRegularId(_switchSelector.SelectedSwitch);
            // These are the SwitchValue resource ids for the rows this switch uses.
            int[] visibleFields = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(currentFlightMode);
            // The device's current position for the switch is compared with each row index to
            // choose the highlight.
            ushort activeSwitchPos = Globals.ixCp.GetDevicePosition(currentFlightMode);
            
            var switchValueFields = new[]
            {
                Resource.Id.SwitchValue0, Resource.Id.SwitchValue1, Resource.Id.SwitchValue2, Resource.Id.SwitchValue3,
                Resource.Id.SwitchValue4, Resource.Id.SwitchValue5, Resource.Id.SwitchValue6, Resource.Id.SwitchValue7,
                Resource.Id.SwitchValue8, Resource.Id.SwitchValue9
            };

            var positionStringResources = new[]
            {
                Resource.String.AirWare_15503_22449, Resource.String.AirWare_15507_11191, Resource.String.AirWare_15531_31269,
                Resource.String.AirWare_24571_46491, Resource.String.AirWare_24573_46506, Resource.String.AirWare_26930_56234, 
                Resource.String.AirWare_26933_56264, Resource.String.AirWare_26936_56294, Resource.String.AirWare_26939_56324, 
                Resource.String.AirWare_26942_56354
            };

            for (int i = 0; i < switchValueFields.Length; i++)
            {
                // Example: if the position is 2, only RowHighlight2 is Visible. Invisible keeps
                // the space of the other highlights, whereas hidden rows use Gone and collapse.
                _rowHighlights[i].Visibility = (activeSwitchPos == i) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible;
                // Example: if visibleFields holds SwitchValue0 and SwitchValue1, rows 0 and 1 show
                // and rows 2 to 9 collapse.
                _rowLayouts[i].Visibility = visibleFields.Contains(switchValueFields[i]) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                
                // The value is the same on every iteration. It overrides the visibility that
                // OnCreate set from _switchId.
                _activationTypeRow.Visibility = (currentFlightMode == DEVID.DEV_INVALID) ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
                
                // Update position labels based on flight mode
                if (currentFlightMode == DEVID.DEV_FLT_SELECT_RAW_ADC)
                {
                    // Display names are keyed by row index. A missing key leaves that label's
                    // previous text in place.
                    if(_selectedModel.FlightModeDisplayName.ContainsKey(i))
                        _posLabels[i].Text = _selectedModel.FlightModeDisplayName[i];
                }
                else
                {
                    // Other switches use fixed string resources, chosen in row order.
                    _posLabels[i].Text = Resources.GetString(positionStringResources[i]);
                }
            }
        }

        private void SaveReportData()
        {
            DEVID atouchid = SwitchSelectorData.MapTouchIdToRegularId(_switchSelector.SelectedSwitch);
            int[] visibleFields = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(atouchid);
            // Report i is read from row i, so this relies on the visible rows being the first
            // numReports rows.
            int numReports = visibleFields.Count();
            // Initialize or resize the report array if it's different from what's stored
            if (_touchReport.Reports == null || _touchReport.AssociatedSwitch.EventId != (int)_switchSelector.SelectedSwitch)
            {
                // The stored EventId is compared with the unmapped selector id. When the switch
                // changes, the old reports are discarded and replaced by numReports blank entries.
                // For example, moving to a switch with two visible rows yields a list of two new
                // IContent objects.
                _touchReport.AssociatedSwitch.EventId = (int)_switchSelector.SelectedSwitch;
                _touchReport.Reports = new System.Collections.Generic.List<IContent>();
                
                for (int i = 0; i < numReports; i++)
                {
                    _touchReport.Reports.Add(new IContent());
                }
            }
            

            _touchReport.ActiveOnTouch = _activationSwitch.Checked;
            // Iterate over only the visible fields and save spinner position and text data
            for (int i = 0; i < numReports; i++)
            {
                // A report list kept for the same switch may be shorter than numReports. Rows
                // without a matching entry are not saved.
                if (_touchReport.Reports.Count > i)
                {
                    // The spinner value serves both as the report type and as the key into
                    // dictValueStorage. Each alert type therefore keeps its own last text.
                    int alertType = _alertControls[i].GetSpinnerValue.Value;
                    string outputString = _alertControls[i].GetEditTextValue;

                    // Save spinner and text data to the content data structure
                    _touchReport.Reports[i].type = (WarningReportTypes)alertType;
                    _touchReport.Reports[i].data = outputString;
                    _touchReport.Reports[i].dictValueStorage[alertType] = outputString;
                }
            }

            // Runs after every save, including the one in OnResume, so the model's audio events
            // are rebuilt from the edited reports.
            ReInitializeEvents();
        }

        private void LoadReportData()
        {
            // This uses the switch stored in the report, not the selector's current selection.
            DEVID atouchid = SwitchSelectorData.MapTouchIdToRegularId(_switchId);
            int[] visibleFields = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(atouchid);
            int numReports = visibleFields.Count();
            // Update fields based on the loaded report data
            for (int i = 0; i < visibleFields.Count(); i++)
            {
                // A null or short Reports list leaves the remaining rows at their control
                // defaults.
                if (_touchReport.Reports != null && _touchReport.Reports.Count > i)
                {
                    // Restore the dictionary, spinner selection, and text input
                    _alertControls[i].SetDictionary(_touchReport.Reports[i].dictValueStorage);
                    _alertControls[i].SetSelectedSpinner((int)_touchReport.Reports[i].type);
                    _alertControls[i].SetSelectedText(_touchReport.Reports[i].data);
                }
            }
        }

        public void ReInitializeEvents()
        {
            // The model's events are rebuilt with the global ixCp and cpEvents.
            _selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
        }
    }
}
