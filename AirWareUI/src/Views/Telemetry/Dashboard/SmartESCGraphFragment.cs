/*
 * Drives a telemetry dashboard of six widget panels: five SmartGauge graphs and a battery widget
 * at index 5, each taken as the first child of its panel and tagged with its index. A
 * System.Timers timer started in OnResume ticks every gaugeUpdateRate milliseconds off the UI
 * thread to feed the gauges and the battery state, while battery property events from the shared
 * TelemetryHandler update the charge level; UI work from those threads is posted through the
 * application SynchronizationContext. Tapping a widget moves its view into a zoom container next
 * to a SmartZoomManagementView. A long press opens a dialog that edits that gauge's configuration
 * in the selected model and saves it, with sensor choices built from the model's telemetry
 * configuration.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using AirWare.UI.Controls;
using System.ComponentModel;
using System;
using System.Threading;
using static AirWare.UI.Controls.NumberTextEdit;
using AirWare.UI.BaseClass;
using AirWare.UI.Views.Adapters;
using Android.Content;

using Android.Widget;
using System.Collections.Generic;
using Shared.StorageModels;
using Shared.StorageModels.Telemetry.Configuration;
using SM = Shared.StorageModels;

using AW = AirWare;
using Android.Graphics;
using AirWare.UI.Controls.Telemetry;
using Shared.StorageModels.Telemetry;
using ModelLib.GenericModel;
using AirWare.UI.Util;
using static AirWare.UI.Util.TelemetryUtils;


namespace AirWare.UI.Views.Telemetry.Dashboard
{
    /// <summary>
    /// Owns the dashboard state shared between UI-thread handlers and the timer callback: the panel
    /// and widget lists, the zoom flag and the selected widget index.
    /// </summary>
    class SmartESCGraphFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Widget positions: each value is the index of its panel in smartLayouts and of its widget
        /// in smartGauges, so BATTERY (5) is the last panel.
        /// </summary>
        public enum SMART_WIDGETS
        {
            ESC_CURRENT,
            PACK_VOLT,
            MOTOR_RPM,
            ESC_TEMP,
            SPEED,
            BATTERY,
        }

        /// <summary>
        /// Default min and max per gauge input type, built from the selected model's sensor
        /// configurations; the dialog copies these into its range fields when a sensor is picked.
        /// </summary>
        private Dictionary<GaugeInputType, TelemetryUtils.Range> _sensorRanges;
        /// <summary>
        /// Maps a localized sensor display name to the integer value of its GaugeInputType; its
        /// keys fill the dialog's sensor list and are the gaugeKey values LoadSmartSensors looks
        /// up.
        /// </summary>
        private Dictionary<string, int> _sensorTypeOptions;

        /// <summary>
        /// Created anew in each OnResume; its Elapsed handler runs on a thread-pool thread, not the
        /// UI thread.
        /// </summary>
        private System.Timers.Timer gaugeUpdate;
        private int gaugeUpdateRate = 500;// 500 ms = one half second

        /// <summary>
        /// Titles kept in the same order as SMART_WIDGETS.
        /// </summary>
        public string[] SMART_WIDGETS_NAMES = new string[]
        {
            "ECS(A)",
            "PACK(V)",
            "MOTOR(RPM)",
            "ESC(F)",
            "SPEED(MPH)",
            "BATTERY(%)"
        };

        /// <summary>
        /// Captured once in OnCreate; the dialog reads current values from it, while edits are
        /// written through Globals.GlobalModelCache.getSelectedModel().
        /// </summary>
        Model _selectedModel = null;
        readonly TelemetryHandler _telemHandlerInstance;

        public SmartESCGraphFragment()
        {
            // Fetched once so that subscribing and unsubscribing OnBatteryUpdate always use the
            // same handler object.
            _telemHandlerInstance = TelemetryHandler.GetInstance();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            // Ranges and sensor options are built here, before OnCreateView, because
            // LoadSensorConfigurationSettings there looks up gauge keys in _sensorTypeOptions.
            UpdateRangesDictionary();
        }

        /// <summary>
        /// Parent of the zoom container and the management view; its visibility shows or hides the
        /// whole zoom overlay.
        /// </summary>
        private View ZoomedRootView;
        /// <summary>
        /// Its first child is the SmartGaugeBackground that UpdateBattery sets to the charge
        /// percent on a 0 to 100 scale.
        /// </summary>
        private RelativeLayout BatteryZoomWidget;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(AirWare.UI.Resource.Layout.SmartESCGraphFragment, container, false);

            BatteryZoomWidget = view.FindViewById<RelativeLayout>(AirWare.UI.Resource.Id.BatteryZoomWidget);

            batteryStatusStrips = view.FindViewById<BatteryStatusStrips>(AirWare.UI.Resource.Id.BattStatusStrips);

            // Panel order defines the widget indexes used everywhere: Panel_00, Panel_10,
            // Panel_01, Panel_11, RPanel_0 and RPanel_1 become indexes 0 to 5, matching
            // SMART_WIDGETS.
            smartLayouts = new List<LinearLayout>
            {
                view.FindViewById<LinearLayout>(AirWare.UI.Resource.Id.Panel_00),
                view.FindViewById<LinearLayout>(AirWare.UI.Resource.Id.Panel_10),
                view.FindViewById<LinearLayout>(AirWare.UI.Resource.Id.Panel_01),
                view.FindViewById<LinearLayout>(AirWare.UI.Resource.Id.Panel_11),
                view.FindViewById<LinearLayout>(AirWare.UI.Resource.Id.RPanel_0),
                view.FindViewById<LinearLayout>(AirWare.UI.Resource.Id.RPanel_1)
            };
            smartGauges = new List<View>();

            for (var index = 0; index < smartLayouts.Count; index++)
            {
                // Each panel holds its widget as child 0; for the last panel that child is a
                // RelativeLayout rather than a SmartGauge.
                smartGauges.Add(((ViewGroup)smartLayouts[index]).GetChildAt(0));
            }

            //gesture / event listener for main 5 gauges
            for (int i = 0; i < smartLayouts.Count; i++)
            {
                // The tag is the panel index; the click handlers read it back to know which panel
                // a view returns to after zoom.
                smartGauges[i].Tag = i;
                smartGauges[i].Click += Widgets_Click;
                // The battery widget at the last index gets the zoom click but no long press, so
                // only the five gauges open the sensor dialog.
                if (i != smartLayouts.Count - 1)
                {
                    smartGauges[i].LongClick += WidgetsLong_Click;
                }
            }

            // The battery panel nests one level deeper: panel, then RelativeLayout, then the
            // SmartGaugeBackground kept as smartBatteryGauge.
            var innerBLayout = ((ViewGroup)(smartLayouts[5])).GetChildAt(0) as RelativeLayout;
            smartBatteryGauge = ((ViewGroup)innerBLayout).GetChildAt(0) as SmartGaugeBackground;
            smartBatteryGauge.isEnabled = true;
            smartBatteryGauge.isReverse = true;
            // Seeds the state from the latest timer tick; later ticks keep it in step.
            smartBatteryGauge.isTelemetryActive = telemetryActive;

            // Must run before ShowZoomWidgets, which adds views to ZoomViewContainer and shows
            // ZoomedRootView, both looked up here.
            ZoomViewManagementView(view);// zoom widget management
            // IsZoomed survives view recreation on this fragment instance, so a widget that was
            // zoomed is moved into the zoom container of the newly inflated view.
            ShowZoomWidgets();

            // Applies each saved configuration to the freshly inflated gauges, using the
            // _sensorTypeOptions built in OnCreate.
            LoadSensorConfigurationSettings();
            UpdateSensorTypeOptions();

            return view;
        }

        protected override void OnVisibleChanged()
        {
            base.OnVisibleChanged();
            if (IsVisible == true)
            {
                // The null check skips the reset if the strips have not been looked up yet.
                if (batteryStatusStrips != null)
                {
                    batteryStatusStrips.ResetBatteryView();
                }
            }
        }

        public void WidgetsLong_Click(object sender, View.LongClickEventArgs e)
        {
            SmartGaugeBackground gauge = (SmartGaugeBackground)sender;
            int sensorIndex = System.Convert.ToInt32(gauge.Tag);
            // Index 5 is the battery widget, which has no sensor configuration.
            if (sensorIndex == 5)
            {
                return;
            }
            ShowSensorDialog(sensorIndex);
        }

        private void ShowSensorDialog(int _Index)
        {
            // Gauge updates pause while the dialog is open; the DismissEvent handler below
            // restarts the timer after both Apply and Cancel. This needs the timer that OnResume
            // created.
            gaugeUpdate.Stop();
            string _key = null;
            // The list shows the localized sensor names in the enumeration order of
            // _sensorTypeOptions.
            var sensorListArray = new List<string>();
            foreach (var sensorName in _sensorTypeOptions.Keys)
            {
                sensorListArray.Add(sensorName);
            }

            var sensorselected = Globals.GlobalModelCache.getSelectedModel().SmartGaugeSensors.smartGaugeConfiguration[_Index].gaugeKey;

            // _key starts as the stored gaugeKey, so Apply keeps the current sensor when the user
            // changes only the range or window values.
            _key = sensorselected;
            AirWareDialog dialog = new AirWareDialog(Context);
            dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            dialog.SetContentView(Resource.Layout.SmartDashboardConfigDialog);
            Utils.SetWindowLayout(dialog.Window, 550, 280);

            var sensorList = (ListView)dialog.FindViewById(Resource.Id.sensorList);
            sensorList.ChoiceMode = ChoiceMode.Single;
            var sensorAdapter = new StringListAdapter(Context, sensorListArray);
            // If the stored key is not in the list, IndexOf gives -1, which is passed to
            // SetSelection as it is.
            sensorAdapter.SetSelection(sensorListArray.IndexOf(sensorselected));

            sensorList.Adapter = sensorAdapter;

            var applyButton = (Button)dialog.FindViewById(Resource.Id.applyButton);
            var cancelButton = (Button)dialog.FindViewById(Resource.Id.cancelButton);

            var minutes = (NumberTextEdit)dialog.FindViewById(Resource.Id.txtMin);
            var seconds = (NumberTextEdit)dialog.FindViewById(Resource.Id.txtSec);
            // Window limits: minutes 0 to 29 and seconds 0 to 59, so the longest window is 29:59.
            minutes.SetRange(0, 29);
            seconds.SetRange(0, 59);

            var minVal = (NumberTextEdit)dialog.FindViewById(Resource.Id.min_range);
            var maxVal = (NumberTextEdit)dialog.FindViewById(Resource.Id.max_range);
            var reverse = (Switch)dialog.FindViewById(Resource.Id.reverseSwitch);
            var enable = (Switch)dialog.FindViewById(Resource.Id.enableSwitch);
            var displaySettings = (TableLayout)dialog.FindViewById(Resource.Id.displaysettings);

            var unit_min = (TextView)dialog.FindViewById(Resource.Id.min_unit);
            var unit_max = (TextView)dialog.FindViewById(Resource.Id.max_unit);

            
            enable.Checked = _selectedModel.SmartGaugeSensors.smartGaugeConfiguration[_Index].isenable;
            // Invisible rather than Gone keeps the table's space reserved, so the dialog layout
            // does not shift when the switch is toggled.
            displaySettings.Visibility = enable.Checked ? ViewStates.Visible : ViewStates.Invisible;

            reverse.Checked = _selectedModel.SmartGaugeSensors.smartGaugeConfiguration[_Index].isreverse;
            minVal.Value = _selectedModel.SmartGaugeSensors.smartGaugeConfiguration[_Index].rangeMin;
            maxVal.Value = _selectedModel.SmartGaugeSensors.smartGaugeConfiguration[_Index].rangeMax;

            minutes.Value = _selectedModel.SmartGaugeSensors.smartGaugeConfiguration[_Index].window_Mins;
            seconds.Value = _selectedModel.SmartGaugeSensors.smartGaugeConfiguration[_Index].window_Secs;

            // A stored key that is not among the options gives 0, so the unit text is then
            // whatever GetUnitValue returns for input type 0.
            var sensorType = (GaugeInputType)_sensorTypeOptions.GetValueOrDefault<string, int>(sensorselected);
            unit_min.Text = ((SmartGauge)smartGauges[0]).GetUnitValue(sensorType);
            unit_max.Text = unit_min.Text;

            // Picking a sensor overwrites the range fields with that type's defaults from
            // _sensorRanges and discards values typed earlier; the window, enable and reverse
            // settings stay as they are.
            sensorList.ItemClick += (object sender, AdapterView.ItemClickEventArgs eventArgs) =>
            {
                sensorAdapter.SetSelection(eventArgs.Position);
                _key = sensorListArray[eventArgs.Position];

                var option = _sensorTypeOptions.GetValueOrDefault<string, int>(_key);
                var calDefaults = _sensorRanges.GetValueOrDefault<GaugeInputType, TelemetryUtils.Range>((GaugeInputType)option);

                minVal.Value = calDefaults.Min;
                maxVal.Value = calDefaults.Max;
                unit_min.Text = ((SmartGauge)smartGauges[0]).GetUnitValue((GaugeInputType) option);
                unit_max.Text = unit_min.Text;
            };

            enable.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs eventArgs) =>
            {
                displaySettings.Visibility = eventArgs.IsChecked ? ViewStates.Visible : ViewStates.Invisible;
            };

            cancelButton.Click += (object sender, EventArgs eventargs) =>
            {
                dialog.Dismiss();
            };

            applyButton.Click += (object sender, EventArgs eventargs) =>
            {
                // Built from _key rather than from the list state, so an untouched list keeps the
                // stored sensor; gaugeName gets the same localized name, which LoadSmartSensors
                // shows as the gauge title.
                SmartGaugeConfiguration sensorData = new SmartGaugeConfiguration()
                {
                    gaugeKey = _key,
                    gaugeName = _key,
                    rangeMax = maxVal.Value,
                    rangeMin = minVal.Value,
                    window_Mins = (int)minutes.Value,
                    window_Secs = (int)seconds.Value,
                    isenable = enable.Checked,
                    isreverse = reverse.Checked
                };


                // Applies the new settings to the on-screen gauge, then stores them in the model
                // at the same index.
                LoadSmartSensors(_Index, sensorData);
                Globals.GlobalModelCache.getSelectedModel().SmartGaugeSensors.smartGaugeConfiguration[_Index] = sensorData;

                // The time window is shared: the value just entered is copied into all five gauge
                // configs (Count - 1 skips the battery) and onto each gauge. For example, setting
                // 2 min 30 s on gauge 3 also sets 2:30 on gauges 0, 1, 2 and 4.
                for (var index = 0; index < smartGauges.Count - 1; index++)
                {
                    Globals.GlobalModelCache.getSelectedModel().SmartGaugeSensors.smartGaugeConfiguration[index].window_Mins = sensorData.window_Mins;
                    Globals.GlobalModelCache.getSelectedModel().SmartGaugeSensors.smartGaugeConfiguration[index].window_Secs = sensorData.window_Secs;
                    ((SmartGauge)smartGauges[index]).setTimingWindow(sensorData.window_Mins, sensorData.window_Secs);
                }

                // Persists the selected model, including every changed window, to its model file.
                Globals.GlobalModelCache.updateModelFile(Globals.GlobalModelCache.getSelectedModel());
                dialog.Dismiss();
            };

            dialog.DismissEvent += (object sender, EventArgs ev) =>
            {
                // Runs after both Apply and Cancel, resuming the half-second updates stopped when
                // the dialog opened.
                gaugeUpdate.Interval = gaugeUpdateRate;
                gaugeUpdate.Start();
            };

            dialog.Show();
        }

        /// <summary>
        /// Pushes one configuration into the gauge at sensorIndex.
        /// </summary>
        private void LoadSmartSensors(int sensorIndex, SmartGaugeConfiguration _key)
        {
            bool isValid = _sensorTypeOptions.ContainsKey(_key.gaugeKey);
            // A gaugeKey absent from the options gives 0, and so does a type whose value is 0; in
            // either case the gauge is left unchanged and keeps its earlier settings.
            var sensorType = _sensorTypeOptions.GetValueOrDefault<string, int>(_key.gaugeKey);
            
            if (sensorType != 0)
            {
                var sGauge = (SmartGauge)smartGauges[sensorIndex];
                sGauge.SetGaugeInputType((GaugeInputType)sensorType);
                sGauge.SetTitleText(_key.gaugeName);
                sGauge.SetMaxValue(_key.rangeMax);
                sGauge.SetMinValue(_key.rangeMin);
                sGauge.isReverse = _key.isreverse;
                sGauge.isEnabled = _key.isenable && isValid;
                
                sGauge.setTimingWindow(_key.window_Mins, _key.window_Secs);
                // Reset(true) comes after every setter, so the gauge restarts with the new type,
                // range and window together.
                sGauge.Reset(true);
            }
        }

        private void LoadSensorConfigurationSettings()
        {
            // Configuration entry i is applied to widget i, so the stored list is positional:
            // entry 0 configures panel 0, and so on.
            if (_selectedModel.SmartGaugeSensors.smartGaugeConfiguration.Count > 0)
            {
                for (int i = 0; i < _selectedModel.SmartGaugeSensors.smartGaugeConfiguration.Count; i++)
                {
                    var sensor = _selectedModel.SmartGaugeSensors.smartGaugeConfiguration[i];
                    LoadSmartSensors(i, sensor);
                }
            }
        }

        private void ShowZoomWidgets()
        {
            // Nothing to restore unless a widget was zoomed before the view was recreated.
            if (!IsZoomed) return;
            // The battery widget is a RelativeLayout with no IsZoom flag, so it is only moved
            // between containers.
            if (selectedSensor == (int)SMART_WIDGETS.BATTERY)
            {
                ((ViewGroup)smartLayouts[selectedSensor]).RemoveView(smartGauges[selectedSensor]);
                ((ViewGroup)ZoomViewContainer).AddView(smartGauges[selectedSensor]);
                GetManagementView();
                ZoomedRootView.Visibility = ViewStates.Visible;
                return;
            }

            ((ViewGroup)smartLayouts[selectedSensor]).RemoveView(smartGauges[selectedSensor]);
            ((SmartGauge)smartGauges[selectedSensor]).IsZoom = true;
            ((ViewGroup)ZoomViewContainer).AddView(smartGauges[selectedSensor]);
            GetManagementView();
            ZoomedRootView.Visibility = ViewStates.Visible;
            // The battery strip layout follows the zoom state; the battery branch returns before
            // reaching this.
            batteryStatusStrips.SetBatteryLayoutParams(IsZoomed);
        }

        private void Widgets_Click(object sender, EventArgs e)
        {
            // Exact runtime-type comparison: only views whose type is exactly SmartGauge or
            // exactly RelativeLayout are handled. The battery panel's child is a RelativeLayout.
            if (sender.GetType() == typeof(SmartGauge))
            {
                SmartGauge gauge = (SmartGauge)sender;
                int sensorIndex = System.Convert.ToInt32(gauge.Tag);
                
                // For gauges, the zoom direction comes from the gauge's own IsZoom flag.
                if (!gauge.IsZoom)
                { 
                    ((ViewGroup)smartLayouts[sensorIndex]).RemoveView(gauge);
                    gauge.IsZoom = true;
                    ((ViewGroup)ZoomViewContainer).AddView(gauge);
                    selectedSensor = sensorIndex;
                    // Builds a fresh management view for the zoomed gauge inside management_view;
                    // the unzoom branch clears those children again.
                    GetManagementView();
                    ZoomedRootView.Visibility = ViewStates.Visible;
                }
                else
                {
                    ((ViewGroup)ZoomViewContainer).RemoveView(gauge);
                    gauge.IsZoom = false;
                    ((ViewGroup)smartLayouts[sensorIndex]).AddView(gauge);
                    
                    if (((ViewGroup)management_view).ChildCount > 0)
                    {
                        ((ViewGroup)management_view).RemoveAllViews();
                    }
                    ZoomedRootView.Visibility = ViewStates.Gone;
                    // Flags the gauge to recompute its drawing scale now that it is back in its
                    // smaller panel.
                    gauge.rescaleRequired = true;
                }
            }
            else if (sender.GetType() == typeof(RelativeLayout))
            {
                RelativeLayout batLayout = (RelativeLayout)sender;
                int sensorIndex = System.Convert.ToInt32(batLayout.Tag);


                // For the battery layout, the direction comes from the fragment-wide IsZoomed
                // flag.
                if (!IsZoomed)
                {
                    ((ViewGroup)smartLayouts[sensorIndex]).RemoveView(batLayout);
                    ((ViewGroup)ZoomViewContainer).AddView(batLayout);
                    selectedSensor = sensorIndex;
                    GetManagementView(); //Batt Zoom event
                    ZoomedRootView.Visibility = ViewStates.Visible;
                }
                else
                {
                    ((ViewGroup)ZoomViewContainer).RemoveView(batLayout);
                    ((ViewGroup)smartLayouts[sensorIndex]).AddView(batLayout);

                    if (((ViewGroup)management_view).ChildCount > 0)
                    {
                        ((ViewGroup)management_view).RemoveAllViews();//Remove Bat Zoom event
                    }

                    ZoomedRootView.Visibility = ViewStates.Gone;
                }
            }
            // Toggled after either branch, so IsZoomed tracks whether anything is zoomed; the
            // ZoomViewContainer click relies on it.
            IsZoomed = !IsZoomed;
            batteryStatusStrips.SetBatteryLayoutParams(IsZoomed);
        }
        
        /// <summary>
        /// Creates the management view for the current selectedSensor and hooks up its selection
        /// action.
        /// </summary>
        private void GetManagementView()
        {
            managementView = new SmartZoomManagementView(Context, selectedSensor, smartGauges);

            managementView.managementViewAction += (object position, RelativeLayout mLinearLayout) =>
            {
                // position arrives as an object; formatting it as a string and parsing it gives
                // the chosen widget index, and this throws if it is not an integer.
                int selected = int.Parse($"{position}");
                // Order matters: the swap still reads the old selectedSensor to know which panel
                // gets the zoomed view back, then the layout is tagged with that old index, and
                // only then does selectedSensor move. For example, with 1 zoomed and 3 tapped,
                // gauge 1 returns to panel 1, gauge 3 enters the zoom container, the tag becomes 1
                // and selectedSensor becomes 3.
                SwapMainViewToManagement(selected);
                mLinearLayout.Tag = selectedSensor;
                
                selectedSensor = selected;
            };

            ((ViewGroup)management_view).AddView(managementView);
        }
        
        /// <summary>
        /// Swaps which widget sits in the zoom container: tag is the widget to zoom and
        /// selectedSensor is still the one being replaced. The three blocks cover neither index
        /// being the battery, the battery leaving, and the battery arriving.
        /// </summary>
        private void SwapMainViewToManagement(int tag)
        {
            if (selectedSensor != (int)SMART_WIDGETS.BATTERY && tag != (int)SMART_WIDGETS.BATTERY)
            {
                // The zoomed widget is child 0 of ZoomViewContainer.
                var oldSmartGauge = ((ViewGroup)ZoomViewContainer).GetChildAt(0) as SmartGauge;
                ((ViewGroup)ZoomViewContainer).RemoveViewAt(0);
                oldSmartGauge.IsZoom = false;
                ((ViewGroup)smartLayouts[selectedSensor]).AddView(oldSmartGauge);

                var newSmartGauge = (SmartGauge)smartGauges[tag];
                newSmartGauge.IsZoom = true;
                ((ViewGroup)smartLayouts[tag]).RemoveView(newSmartGauge);
                ((ViewGroup)ZoomViewContainer).AddView(newSmartGauge);

            }

            // The zoomed battery layout returns to its panel, and the incoming widget is handled
            // as a SmartGauge.
            if (selectedSensor == (int)SMART_WIDGETS.BATTERY)
            {
                var oldBatteryLayout = ((ViewGroup)ZoomViewContainer).GetChildAt(0) as RelativeLayout;
                ((ViewGroup)ZoomViewContainer).RemoveViewAt(0);
                ((ViewGroup)smartLayouts[selectedSensor]).AddView(oldBatteryLayout);

                var newBatteryLayout = (SmartGauge)smartGauges[tag];
                newBatteryLayout.IsZoom = true;
                ((ViewGroup)smartLayouts[tag]).RemoveView(newBatteryLayout);
                ((ViewGroup)ZoomViewContainer).AddView(newBatteryLayout);
            }

            // The zoomed gauge goes back to its panel, and the battery layout, which has no IsZoom
            // flag, takes its place.
            if (tag == (int)SMART_WIDGETS.BATTERY)
            {
                var oldSmartGauge = ((ViewGroup)ZoomViewContainer).GetChildAt(0) as SmartGauge;
                ((ViewGroup)ZoomViewContainer).RemoveViewAt(0);
                oldSmartGauge.IsZoom = false;
                ((ViewGroup)smartLayouts[selectedSensor]).AddView(oldSmartGauge);

                var newBatteryLayout = (RelativeLayout)smartGauges[tag];
                ((ViewGroup)smartLayouts[tag]).RemoveView(newBatteryLayout);
                ((ViewGroup)ZoomViewContainer).AddView(newBatteryLayout);
            }

        }

        /// <summary>
        /// Holds the zoomed widget as child 0.
        /// </summary>
        RelativeLayout ZoomViewContainer;
        /// <summary>
        /// Hosts the SmartZoomManagementView while a widget is zoomed; it is emptied on unzoom.
        /// </summary>
        LinearLayout management_view;
        /// <summary>
        /// True while a widget sits in the zoom container; toggled only at the end of
        /// Widgets_Click.
        /// </summary>
        bool IsZoomed = false;

        List<LinearLayout> smartLayouts;  // holds smart gauge widget panels
        SmartGaugeBackground smartBatteryGauge;
        List<View> smartGauges;  // App smart gauge widgets
        SmartZoomManagementView managementView;
        BatteryStatusStrips batteryStatusStrips;

        /// <summary>
        /// Index of the zoomed widget; it has meaning only while IsZoomed is true.
        /// </summary>
        int selectedSensor;


        #region [ Telemetry Management View ]

        void ZoomViewManagementView(View view)
        {
            ZoomViewContainer = view.FindViewById<RelativeLayout>(AirWare.UI.Resource.Id.ZoomViewContainer);
            ZoomViewContainer.Click += (object sender, EventArgs args) =>
            {
                // Tapping the zoom background returns the zoomed gauge to its panel and hides
                // the zoom view.
                if (IsZoomed)
                {
                    // Routes through Widgets_Click with the zoomed widget, so the normal unzoom
                    // branch for a gauge or the battery layout runs.
                    Widgets_Click(smartGauges[selectedSensor], args);
                }
                return;
            };

            ZoomedRootView = view.FindViewById<View>(Resource.Id.ZoomedRootView);
            management_view = view.FindViewById<LinearLayout>(AirWare.UI.Resource.Id.management_view);

            //set background
            int bgColorRes = Globals.Theme == default ? AirWare.UI.Resource.Color.BackgroundGrey : AirWare.UI.Resource.Color.themeDark;
            // The default theme gives the grey background and any other theme the dark one, and
            // both zoom views share it; the null-conditional calls skip a view that was not found.
            ZoomedRootView?.SetBackgroundResource(bgColorRes);
            management_view?.SetBackgroundResource(bgColorRes);
        }

        private void OnBatteryUpdate(object sender, PropertyChangedEventArgs e)
        {
            // Battery events that arrive while the activity is finishing are ignored.
            if (Activity.IsFinishing)
            {
                return;
            }
            AW.UI.Util.Battery model = sender as AW.UI.Util.Battery;
            double voltage = model.Voltage.Value;
            int capacity = model.CapacityLevel.Value;
            // Without live telemetry, the charge is shown as 0 rather than as the last reported
            // level.
            if (!telemetryActive)
            {
                capacity = 0;
            }
            UpdateBattery(capacity);
            // While zoomed, the management view is also refreshed, with the battery model passed
            // as the sender.
            if (IsZoomed == true)
            {
                UpdateManagementView(sender);
            }
        }
        #endregion

        /// <summary>
        /// 0 until the first tick, then 1 for valid smart battery data and 2 for invalid data, so
        /// the first tick always posts an update. It is written only inside the posted callback.
        /// </summary>
        private int battTelemValidState;


        /// <summary>
        /// Battery updates follow menu visibility: they are removed when hidden, and on show they
        /// are removed before being added, so repeated calls leave a single subscription.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            if (menuVisible == false)
            {
                _telemHandlerInstance.BatteryPropertyChanged -= OnBatteryUpdate;
            }
            else
            {
                _telemHandlerInstance.BatteryPropertyChanged -= OnBatteryUpdate;
                _telemHandlerInstance.BatteryPropertyChanged += OnBatteryUpdate;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            //Timer for Smart Gauges
            gaugeUpdate = new System.Timers.Timer();
            // The timer ticks every gaugeUpdateRate milliseconds, which is two ticks per second at
            // 500.
            gaugeUpdate.Interval = gaugeUpdateRate;
            gaugeUpdate.Elapsed -= OnGaugeUpdateHandler;
            gaugeUpdate.Elapsed += OnGaugeUpdateHandler;
            gaugeUpdate.Start();
            // Rebuilds the ranges and sensor options from the currently selected model on each
            // resume.
            UpdateRangesDictionary();
        }

        public override void OnPause()
        {
            base.OnPause();
            // Pausing drops the battery subscription and stops the timer; the next OnResume
            // creates a new timer.
            _telemHandlerInstance.BatteryPropertyChanged -= OnBatteryUpdate;
            gaugeUpdate.Elapsed -= OnGaugeUpdateHandler;
            gaugeUpdate.Stop();
        }
        /// <summary>
        /// Written by the timer thread on each tick, and read by OnCreateView and OnBatteryUpdate.
        /// </summary>
        private bool telemetryActive = false;

        private void UpdateMainGauges(object sender)
        {
            // This method is called from a non ui thead so...do not do any updating of 
            // UI elements directly.  String values are a bit more tricky and need to be
            // put into an array for passing to a Android.App.Application.SynchronizationContext.Post call

            try
            {
                // Polled once per tick; the value drives both the gauges' telemetry flag and
                // battery validity.
                telemetryActive = Globals.ixCp.IsRecievingTelemetryData();

                //smart gauges processing
                for (int i = 0; i < smartLayouts.Count - 1; i++)
                {
                    SmartGauge gauge = smartGauges[i] as SmartGauge;
                    // The as-cast gives null for a view that is not a SmartGauge, and that view is
                    // skipped.
                    if (gauge == null)
                    {
                        continue;
                    }
                    if (gauge.isTelemetryActive != telemetryActive)
                    {
                        gauge.isTelemetryActive = telemetryActive;
                    }
                    gauge.ProcessTelemetry();
                    gauge.ProcessGraph();
                    // PostInvalidate queues a redraw from this background thread. Telemetry and
                    // graph processing still run while the fragment is hidden; only the redraw is
                    // skipped.
                    if (IsVisible == true)
                    {
                        gauge.PostInvalidate();
                    }
                }

                // Battery data counts as valid only when telemetry is flowing and the handler
                // reports valid smart battery data.
                bool battTelemValid = telemetryActive && _telemHandlerInstance.SmartBatteryDataValid();

                if (smartBatteryGauge.isTelemetryActive != telemetryActive)
                {
                    smartBatteryGauge.isTelemetryActive = telemetryActive;
                }

                // 0 marks valid battery data and 99 marks no valid data.
                int _errorFlag = battTelemValid ? 0 : 99;

                if (smartBatteryGauge.ErrFlag != _errorFlag)
                {
                    smartBatteryGauge.ErrFlag = _errorFlag;
                }
                if (IsVisible == true)
                {
                    smartBatteryGauge.PostInvalidate();
                }

                batteryStatusStrips.IsTelemetryActive = battTelemValid;

                // Maps validity to 1 or 2, so the UI callback is posted when validity changes, and
                // also once at start while the state is still 0.
                int newState = battTelemValid ? 1 : 2;
                if (battTelemValidState != newState)
                {
                    // Post back to UI thread for any UI updates

                    Android.App.Application.SynchronizationContext.Post((_) =>
                    {
                        try
                        {
                            // The state is recorded on the UI thread, inside the callback.
                            battTelemValidState = newState;
                            batteryStatusStrips.UpdateSmartImage(battTelemValid, IsZoomed);
                        }
                        catch (Exception)
                        {
                        }
                    }, null);
                }
            }
            catch (Exception err)
            {
                // A failure during a tick is logged and ends that tick; the timer keeps running.
                Shared.SollazaLogger.WriteLine("SmartDash: ERROR - " + err.Message);
            }
        }

        private void OnGaugeUpdateHandler(object sender, System.Timers.ElapsedEventArgs arg)
        {
            // Timer ticks pass a null sender, whereas OnBatteryUpdate passes the battery model.
            UpdateMainGauges(null);
            //no need for management view update cause it is not visible or doesn't have any value to update 
            if (IsZoomed)
            {
                UpdateManagementView(null);
            }
        }

        /// <summary>
        /// Set while a management view update is queued on the UI thread; ticks and battery events
        /// that arrive before it runs are dropped, so at most one update is pending.
        /// </summary>
        bool _managmentUpdateActive = false;
        private void UpdateManagementView(object sender)
        {
            if (managementView == null)
            {
                return;
            }
            if (_managmentUpdateActive == true)
            {
                return;
            }
            _managmentUpdateActive = true;
            // This method is called from a non ui thead so...do not do any updating of 
            // UI elements directly.  String values are a bit more tricky and need to be
            // put into an array for passing to a Android.App.Application.SynchronizationContext.Post call
            Android.App.Application.SynchronizationContext.Post((_) =>
            {
                try
                {
                    // Uses the selectedSensor, battery validity and visibility current at the time
                    // the callback runs, not at the time it was posted.
                    managementView.UpdateEscManagementViews(sender, selectedSensor, _telemHandlerInstance.SmartBatteryDataValid(), IsVisible);
                }
                catch (Exception err)
                {
                    Shared.SollazaLogger.WriteLine("SmartDash: ERROR - " + err.Message);
                }
                // Cleared after the try/catch, so an exception in the update does not block later
                // updates.
                _managmentUpdateActive = false;
            }, null);
        }

        #region [ Battery UI Update Methods ]

        private void UpdateBattery(int percent)
        {
            // This method is called from a non ui thead so...do not do any updating of 
            // UI elements directly.  String values are a bit more tricky and need to be
            // put into an array for passing to a Android.App.Application.SynchronizationContext.Post call
            Android.App.Application.SynchronizationContext.Post((_) =>
            {
                try
                {
                    ((SmartGaugeBackground)((ViewGroup)BatteryZoomWidget).GetChildAt(0)).SetMaxValue(100f);
                    ((SmartGaugeBackground)((ViewGroup)BatteryZoomWidget).GetChildAt(0)).Value = percent;

                    // The same percent drives the status strips and the panel battery gauge.
                    batteryStatusStrips.UpdateBattChargeStatus(percent);
                    smartBatteryGauge.Value = percent;
                }
                catch (Exception err)
                {
                    Shared.SollazaLogger.WriteLine("ERROR: " + err.Message);
                }
            }, null);
        }
        #endregion

        private void UpdateRangesDictionary()
        {
            TelemetryConfiguration _telemConfig = Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration;
            // BuildRangesDictionary turns the model's sensor configurations into GaugeInputType to
            // Range entries; the sensor options depend on it, so they are rebuilt right after.
            _sensorRanges = Util.TelemetryUtils.BuildRangesDictionary(_telemConfig.SensorConfigurations);
            UpdateSensorTypeOptions();
        }

        /// <summary>
        /// Each range type that has display info adds its localized name; types without display
        /// info are left out, and when two types share a name the first one enumerated keeps it.
        /// </summary>
        private Dictionary<string, int> UpdateSensorTypeOptions()
        {
            _sensorTypeOptions = new Dictionary<string, int>();
            var typeMap = Util.TelemetryUtils.GetGaugeDisplayInfoMapping();
            foreach (var key in _sensorRanges.Keys)
            {
                if (!typeMap.ContainsKey(key))
                {
                    continue;
                }

                string sensorName = Resources.GetString(typeMap[key].Name);

                if (!_sensorTypeOptions.ContainsKey(sensorName))
                {
                    _sensorTypeOptions.Add(sensorName, (int)key);
                }
            }

            // The same dictionary is kept in _sensorTypeOptions; the callers here ignore the
            // return value.
            return _sensorTypeOptions;
        }
    }
}
