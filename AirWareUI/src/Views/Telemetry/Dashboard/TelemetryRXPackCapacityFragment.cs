/*
 * Shows receiver battery pack telemetry in two columns (A and B): voltage, current with its
 * maximum, used capacity, alert state, and for smart batteries temperature, imbalance/cycles and
 * cell voltages. Two TelemetryHandler events drive it: RxPackmAh packets fill the first rows and
 * may queue audio alarms, and RxBattery updates fill the smart rows of one column. Both handlers
 * only marshal the work onto the UI thread through Application.SynchronizationContext and share
 * one busy flag, so at most one UI update is pending at a time and further events are dropped
 * until it runs. Alarm sounds, their repeat intervals and last play times come from the selected
 * model's PowerSafeCapacity sensor configuration, loaded in GetRxPackAlertConfig.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.ComponentModel;
using Android.App;
using ModelLib.Audio_Events;
using Shared;
using Shared.StorageModels.Telemetry.Configuration;
using static Shared.StorageModels.Telemetry.TelemetrySensor;
using AirWare.UI.Util;
using System.Threading;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    partial class TelemetryRXPackCapacityFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Container of the smart-battery rows; it is only visible while TelemetryHandler reports a
        /// smart receiver battery.
        /// </summary>
        LinearLayout _SmartRxLayout;
        Button _resetButton;

        string _invalid;
        string _unitVolt;
        string _unitCurrent;
        string _unitCapacity;
        string _unitTemp;
        string _maxStr;

        /// <summary>
        /// Set by either event handler before posting to the UI thread and cleared inside the
        /// posted callback, so an RxPack packet that arrives while a battery update is still queued
        /// is dropped as well, and the reverse.
        /// </summary>
        bool isInEvent;

        /// <summary>
        /// Minimum seconds between two plays of the same alarm; 10 until GetRxPackAlertConfig
        /// overwrites them from the configuration.
        /// </summary>
        int _VoltageA_Frequency = 10;
        int _RxVoltage_Frequency = 10;
        int _VoltageB_Frequency = 10;

        /// <summary>
        /// Set far in the past so that the first alert of each kind plays at once: the elapsed
        /// seconds are already far above any repeat interval.
        /// </summary>
        DateTime _VoltageA_Alert_DateTime_Last = new DateTime(1970, 1, 1);
        DateTime _VoltageB_Alert_DateTime_Last = new DateTime(1970, 1, 1);
        DateTime _RxVoltage_Alert_DateTime_Last = new DateTime(1970, 1, 1);

        /// <summary>
        /// Stays null while the selected model has no PowerSafeCapacity sensor, and UpdateUI then
        /// skips every alarm.
        /// </summary>
        ReceiverBatteryChargeSensorConfiguration _RxConfig;

        /// <summary>
        /// Audio events handed to AudioEventHandler; they are rebuilt from _RxConfig each time the
        /// configuration is reloaded.
        /// </summary>
        IContent _IContent_VoltageA;
        IContent _IContent_VoltageB;
        IContent _IContent_RxVoltage;

        /// <summary>
        /// One RowItems per displayed row; Items[0] is column A and Items[1] column B, filled in
        /// FindControls.
        /// </summary>
        RowItems _headerItems = new RowItems();
        RowItems _voltsItems = new RowItems();
        RowItems _currentItems = new RowItems();
        RowItems _capacityItems = new RowItems();
        RowItems _alertItems = new RowItems();
        RowItems _tempItems = new RowItems();
        RowItems _imbCycItems = new RowItems();
        RowItems _cellVoltItems = new RowItems();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            // A page that is no longer shown stops listening so that hidden pages don't post UI
            // work.
            if (!menuVisible)
            {
                TelemetryHandler.GetInstance().RxPackmAhPropertyChanged -= new PropertyChangedEventHandler(TelemetryRXPackCapacityFragment_RxPackmAhPropertyChanged);
                TelemetryHandler.GetInstance().RxBatteryPropertyChanged -= new PropertyChangedEventHandler(TelemetryRXPackCapacityFragment_RxBatteryPropertyChanged);
            }
            else
            {
                // The alarm configuration is reloaded each time the page becomes visible, so
                // alarms edited in between take effect here.
                GetRxPackAlertConfig();

                // Removing before adding keeps a single subscription even when this runs
                // repeatedly; C# delegates with the same target and method compare equal, so the
                // new instance removes the old one.
                TelemetryHandler.GetInstance().RxPackmAhPropertyChanged -= new PropertyChangedEventHandler(TelemetryRXPackCapacityFragment_RxPackmAhPropertyChanged);
                TelemetryHandler.GetInstance().RxPackmAhPropertyChanged += new PropertyChangedEventHandler(TelemetryRXPackCapacityFragment_RxPackmAhPropertyChanged);

                TelemetryHandler.GetInstance().RxBatteryPropertyChanged -= new PropertyChangedEventHandler(TelemetryRXPackCapacityFragment_RxBatteryPropertyChanged);
                TelemetryHandler.GetInstance().RxBatteryPropertyChanged += new PropertyChangedEventHandler(TelemetryRXPackCapacityFragment_RxBatteryPropertyChanged);
            }
            // Runs in both branches; the null check inside covers calls that come before
            // OnCreateView has found the layout.
            UpdateSmartRxVisibility();
        }

        void UpdateSmartRxVisibility()
        {
            if (null != _SmartRxLayout)
            {
                _SmartRxLayout.Visibility = TelemetryHandler.GetInstance().IsSmartRxBatt
                                            ? ViewStates.Visible
                                            : ViewStates.Gone;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // A shown page reloads the alarms and re-subscribes through SetMenuVisibility.
            if (IsMenuVisible)
                SetMenuVisibility(true);
            else
            {
                // A hidden page refreshes only its configuration and layout and stays
                // unsubscribed.
                GetRxPackAlertConfig();
                UpdateSmartRxVisibility();
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Unsubscribing here stops events while paused; OnResume subscribes again only if the
            // page is shown.
            TelemetryHandler.GetInstance().RxPackmAhPropertyChanged -= new PropertyChangedEventHandler(TelemetryRXPackCapacityFragment_RxPackmAhPropertyChanged);
            TelemetryHandler.GetInstance().RxBatteryPropertyChanged -= new PropertyChangedEventHandler(TelemetryRXPackCapacityFragment_RxBatteryPropertyChanged);
        }

        private void TelemetryRXPackCapacityFragment_RxPackmAhPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // No UI work is queued for an activity that is closing.
            if (this.Activity.IsFinishing) return;
            // While an earlier update still waits on the UI thread this packet is dropped, not
            // queued, and the next packet after it runs will show fresh values.
            if (isInEvent)
                return;
            isInEvent = true;
            UpdateUI((ChannelProcessor.Telemetry.RxPackmAhPacket)sender);
        }

        private void UpdateUI(ChannelProcessor.Telemetry.RxPackmAhPacket pkt)
        {
            // Posting runs the lambda on the main thread, where Android views may be changed; the
            // packet is captured and read there.
            var uiContext = Application.SynchronizationContext;

            uiContext.Post((_) =>
            {
                // Cleared first so that the next event is accepted even if the rest of this
                // callback throws.
                isInEvent = false;

                // Column B is hidden only when all three B values are invalid; one valid B value
                // keeps the whole column shown. The alert row is not touched because it has no
                // second column.
                if (!pkt.IsValid_Current_B && !pkt.IsValid_chargeUsed_B && !pkt.IsValid_volts_B)
                {
                    _headerItems.Items[1].Visibility = ViewStates.Invisible;
                    _voltsItems.Items[1].Visibility = ViewStates.Invisible;
                    _currentItems.Items[1].Visibility = ViewStates.Invisible;
                    _capacityItems.Items[1].Visibility = ViewStates.Invisible;
                    _tempItems.Items[1].Visibility = ViewStates.Invisible;
                    _imbCycItems.Items[1].Visibility = ViewStates.Invisible;
                    _cellVoltItems.Items[1].Visibility = ViewStates.Invisible;
                }
                else
                {
                    _headerItems.Items[1].Visibility = ViewStates.Visible;
                    _voltsItems.Items[1].Visibility = ViewStates.Visible;
                    _currentItems.Items[1].Visibility = ViewStates.Visible;
                    _capacityItems.Items[1].Visibility = ViewStates.Visible;
                    _tempItems.Items[1].Visibility = ViewStates.Visible;
                    _imbCycItems.Items[1].Visibility = ViewStates.Visible;
                    _cellVoltItems.Items[1].Visibility = ViewStates.Visible;
                }

                // The maximum comes from the handler's stored pack state, not from this packet, so
                // it can show a maximum while the current value is "----".
                var a_max = (TelemetryHandler.GetInstance().oRxPack.Current_A.IsValid) ? String.Format(" ({0} {1:F3}{2})", _maxStr, TelemetryHandler.GetInstance().oRxPack.Current_A.Max, _unitCurrent) : " (" + _maxStr + " ---" + _unitCurrent + ")";
                var b_max = (TelemetryHandler.GetInstance().oRxPack.Current_B.IsValid) ? String.Format(" ({0} {1:F3}{2})", _maxStr, TelemetryHandler.GetInstance().oRxPack.Current_B.Max, _unitCurrent) : " (" + _maxStr + " ---" + _unitCurrent + ")";

                // For example, a current of 1.5 shows as "1.500" followed by the unit and the max
                // suffix.
                _currentItems.Items[0].Text = (pkt.IsValid_Current_A ? String.Format("{0:F3}", pkt.current_A) : "----") + _unitCurrent + a_max;
                _currentItems.Items[1].Text = (pkt.IsValid_Current_B ? String.Format("{0:F3}", pkt.current_B) : "----") + _unitCurrent + b_max;

                _capacityItems.Items[0].Text = (pkt.IsValid_chargeUsed_A ? String.Format("{0:F1}", pkt.chargeUsed_A) : "----") + _unitCapacity;
                _capacityItems.Items[1].Text = (pkt.IsValid_chargeUsed_B ? String.Format("{0:F1}", pkt.chargeUsed_B) : "----") + _unitCapacity;

                _voltsItems.Items[0].Text = (pkt.IsValid_volts_A ? String.Format("{0:F2}", pkt.volts_A) : "----") + _unitVolt;
                _voltsItems.Items[1].Text = (pkt.IsValid_volts_B ? String.Format("{0:F2}", pkt.volts_B) : "----") + _unitVolt;

                // Reset on each packet, so the alarm file name shows only for the packet that
                // actually played an alarm.
                _alertItems.Items[0].Text = "---";
                if (null != _RxConfig) 
                {
                    // Alert_Processed picks one alarm: 1 to 9 the receiver voltage alarm, 11
                    // voltage A, 12 and up voltage B; 0, 10 and negative values play nothing. The
                    // branches are exclusive, so only the first matching one that is enabled in
                    // the configuration is checked.
                    if (_RxConfig.PowerSafeAlertsRxVoltage && (pkt.Alert_Processed > 0 && pkt.Alert_Processed < 10))
                    {
                        // The cast truncates whole seconds; with a 10 second interval, 9.9 seconds
                        // gives 9 and no play, while 10.2 gives 10 and plays.
                        int diff = (int)DateTime.Now.Subtract(_RxVoltage_Alert_DateTime_Last).TotalSeconds;
                        if (diff >= _RxVoltage_Frequency)
                        {
                            AudioEventHandler.QueueInAudioEvent(_IContent_RxVoltage);
                            _alertItems.Items[0].Text = _RxConfig.PowerSafeAlertsRxVoltageAlarmFileName ?? "";
                            // Recorded only when the alarm plays, so skipped packets don't push
                            // the next play back.
                            _RxVoltage_Alert_DateTime_Last = DateTime.Now;
                        }
                    }
                    else if (_RxConfig.PowerSafeAlertsVoltageA && pkt.Alert_Processed == 11)
                    {
                        int diff = (int)DateTime.Now.Subtract(_VoltageA_Alert_DateTime_Last).TotalSeconds;
                        if (diff >= _VoltageA_Frequency)
                        {
                            AudioEventHandler.QueueInAudioEvent(_IContent_VoltageA);
                            _alertItems.Items[0].Text = _RxConfig.PowerSafeAlertsVoltageAAlarmFileName ?? "";
                            _VoltageA_Alert_DateTime_Last = DateTime.Now;
                        }
                    }
                    else if (_RxConfig.PowerSafeAlertsVoltageB && pkt.Alert_Processed >= 12)
                    {
                        int diff = (int)DateTime.Now.Subtract(_VoltageB_Alert_DateTime_Last).TotalSeconds;
                        if (diff >= _VoltageB_Frequency)
                        {
                            AudioEventHandler.QueueInAudioEvent(_IContent_VoltageB);
                            _alertItems.Items[0].Text = _RxConfig.PowerSafeAlertsVoltageBAlarmFileName ?? "";
                            _VoltageB_Alert_DateTime_Last = DateTime.Now;
                        }
                    }
                }
            }, null);
        }

        void TelemetryRXPackCapacityFragment_RxBatteryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same finishing check and shared busy flag as the RxPackmAh handler.
            if (Activity.IsFinishing)
                return;

            // We have to skip the current invocation if the previous one hasn't finished yet...
            if (isInEvent)
                return;
            isInEvent = true;

            // The sender is the updated battery, and its Index selects the display column.
            var batt = (AirWare.UI.Util.Battery)sender;
            var idx  = batt.Index;

            UpdateSmartUI(batt, idx);
        }

        string BuildImbCycString(AirWare.UI.Util.Battery battery)
        {
            // Imbalance is formatted without a validity check, while an invalid cycle count shows
            // the invalid marker; for example 0.05 and 12 cycles give "0.05", the volts unit, " /
            // 12".
            var imb = battery.Imbalance.ToString("0.00");
            var cyc = battery.Cycles.IsValid ? battery.Cycles.Value.ToString() : _invalid;

            var ImbCycStr = imb + _unitVolt + " / " + cyc;
            return ImbCycStr;
        }

        string BuildVoltsString(AirWare.UI.Util.Battery battery)
        {
            // An invalid or missing first cell shows the invalid marker, while missing second and
            // third cells are left out; for example a 2-cell pack at 3.91 and 3.92 gives the two
            // readings joined by " / ", each with the volts unit.
            var volts1 = _invalid;
            var volts2 = string.Empty;
            var volts3 = string.Empty;

            // The CellCount checks come before each index, so a pack with fewer cells never reads
            // past its count.
            if (battery.CellCount > 0 && battery.CellVoltages[0].IsValid)
            {
                volts1 = battery.CellVoltages[0].Value.ToString("0.00") + _unitVolt;
            }

            if (battery.CellCount > 1 && battery.CellVoltages[1].IsValid)
            {
                volts2 = battery.CellVoltages[1].Value.ToString("0.00") + _unitVolt;
            }

            if (battery.CellCount > 2 && battery.CellVoltages[2].IsValid)
            {
                volts3 = battery.CellVoltages[2].Value.ToString("0.00") + _unitVolt;
            }

            var BuildVoltsString = volts1;
            if (!string.IsNullOrEmpty(volts2)) BuildVoltsString += " / " + volts2;
            if (!string.IsNullOrEmpty(volts3)) BuildVoltsString += " / " + volts3;

            return BuildVoltsString;
        }

        void UpdateSmartUI(AirWare.UI.Util.Battery battery, int index)
        {
            var uiContext = Application.SynchronizationContext;
            
            uiContext.Post((_) =>
            {
                // Cleared before the updates so that an exception below cannot leave events
                // blocked.
                isInEvent = false;

                try
                {
                    // An index that the row arrays cannot hold, or a missing view, throws here;
                    // the exception is caught and only its message is logged.
                    _tempItems.Items[index].Text     = (battery.Temperature.IsValid ? battery.Temperature.Value.ToString() : _invalid) + " " + _unitTemp;
                    _imbCycItems.Items[index].Text   = BuildImbCycString(battery);
                    _cellVoltItems.Items[index].Text = BuildVoltsString(battery);
                }
                catch (Exception ex)
                {
                    SollazaLogger.WriteLine(ex.Message);
                }
            }, null);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The order matters: the controls must be found before the alarm configuration,
            // shading and theme colour are applied, and before the reset click handler is attached
            // to the button.
            var view = inflater.Inflate(Resource.Layout.TelemetryRXPackCapacity, null);
            FindControls(view);
            InitializeMessages();
            GetRxPackAlertConfig();
            UpdateShading(view);
            UpdateBkgColorForTheme(view, Resource.Id.RxPackRootLayout);

            // Resetting goes through the shared TelemetryHandler; the display changes only when
            // later events report the new values.
            _resetButton.Click += (s, e) => { TelemetryHandler.GetInstance().ResetRxPack(); };

            return view;
        }

        /// <summary>
        /// Finds one row's views and sizes them; an id of -1 stores null for that slot, and each
        /// later step checks for null.
        /// </summary>
        void FindRowItems(View view, RowItems items, 
            int layoutId, 
            int labelId, 
            int item1Id, 
            int item2Id,
            string item1DefText,
            string item2DefText)
        {
            var topMargin = Utils.dpToPx(2);
            var textSize  = 16;

            // On xhigh density screens rows get a 6 dp top margin and 17 dip text instead of 2 dp
            // and 16 dip.
            if (Resources.DisplayMetrics.DensityDpi == Android.Util.DisplayMetricsDensity.Xhigh)
            {
                topMargin = Utils.dpToPx(6);
                textSize  = 17;
            }

            items.RowLayout = layoutId  == -1 ? null : view.FindViewById<LinearLayout>(layoutId);
            items.Label     = labelId   == -1 ? null : view.FindViewById<TextView>(labelId);
            items.Items[0]  = item1Id   == -1 ? null : view.FindViewById<TextView>(item1Id);
            items.Items[1]  = item2Id   == -1 ? null : view.FindViewById<TextView>(item2Id);

            if (null != items.RowLayout)
            {
                // The cast assumes each row sits in a LinearLayout; assigning the parameters back
                // applies the new margin.
                var layoutParams = (LinearLayout.LayoutParams)items.RowLayout.LayoutParameters;
                layoutParams.TopMargin = topMargin;
                items.RowLayout.LayoutParameters = layoutParams;
            }

            if (null != items.Label)
            {
                items.Label.SetTextSize(Android.Util.ComplexUnitType.Dip, textSize);
            }

            if (null != items.Items[0])
            {
                items.Items[0].SetTextSize(Android.Util.ComplexUnitType.Dip, textSize);
                // Empty default text keeps whatever text the layout defines.
                if (!string.IsNullOrEmpty(item1DefText)) items.Items[0].Text = item1DefText;
            }
            if (null != items.Items[1])
            {
                items.Items[1].SetTextSize(Android.Util.ComplexUnitType.Dip, textSize);
                if (!string.IsNullOrEmpty(item2DefText)) items.Items[1].Text = item2DefText;
            }
        }

        void FindControls(View view)
        {
            FindRowItems(view, _headerItems,
                         Resource.Id.light_row_1, Resource.Id.HeaderLabel, Resource.Id.HeaderItem1, Resource.Id.HeaderItem2,
                         string.Empty, string.Empty);

            FindRowItems(view, _voltsItems,
                         Resource.Id.dark_row_1, Resource.Id.voltsLabel, Resource.Id.voltsItem1, Resource.Id.voltsItem2,
                         "---", "---");

            FindRowItems(view, _currentItems,
                         Resource.Id.light_row_2, Resource.Id.currentLabel, Resource.Id.currentItem1, Resource.Id.currentItem2,
                        "---", "---");

            FindRowItems(view, _capacityItems,
                         Resource.Id.dark_row_2, Resource.Id.capacityLabel, Resource.Id.capacityItem1, Resource.Id.capacityItem2,
                        "---", "---");

            // The alert row passes -1 for its second item, so _alertItems.Items[1] stays null and
            // UpdateUI only writes Items[0].
            FindRowItems(view, _alertItems,
                         Resource.Id.light_row_3, Resource.Id.alertLabel, Resource.Id.alertText, -1,
                         string.Empty, string.Empty);

            FindRowItems(view, _tempItems,
                         Resource.Id.dark_row_3, Resource.Id.tempLabel, Resource.Id.tempItem1, Resource.Id.tempItem2,
                        "---", "---");

            FindRowItems(view, _imbCycItems,
                         Resource.Id.light_row_4, Resource.Id.imbCycLabel, Resource.Id.imbCycItem1, Resource.Id.imbCycItem2,
                        "---", "---");

            FindRowItems(view, _cellVoltItems,
                         Resource.Id.dark_row_4, Resource.Id.cellVoltsLabel, Resource.Id.cellVoltsItem1, Resource.Id.cellVoltsItem2,
                        "---", "---");

            _SmartRxLayout = view.FindViewById<LinearLayout>(Resource.Id.SmartLayout);
            _resetButton   = view.FindViewById<Button>(Resource.Id.resetButton);
        }

        void InitializeMessages()
        {
            // Each unit label gets a leading space so that concatenation yields a value, a space,
            // then the unit.
            _invalid              = "---";
            _unitVolt             = " " + ConfigureFragmentHelper.GetUnitLabel(UnitType.Volts);
            _unitCapacity         = " " + ConfigureFragmentHelper.GetUnitLabel(UnitType.MilliampHour);
            _unitCurrent          = " " + ConfigureFragmentHelper.GetUnitLabel(UnitType.Amperes);
            _unitTemp             = " " + ConfigureFragmentHelper.GetUnitLabel(UnitType.Celsius);
            // Text used in front of the maximum current in the current row.
            _maxStr               = Resources.GetString(Resource.String.AirWare_19413_22934);
        }

        void GetRxPackAlertConfig()
        {
            // The sensor list of the currently selected model is read again on each call.
            TelemetrySensorConfiguration[] cfgs =  Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration.SensorConfigurations;
            foreach (TelemetrySensorConfiguration sensor_config in cfgs)
            {
                // Only the first PowerSafeCapacity sensor is used, and the loop stops there. If
                // none exists, the fields keep their earlier values.
                if (sensor_config.SensorType == SensorType.PowerSafeCapacity)
                {
                    _RxConfig = (ReceiverBatteryChargeSensorConfiguration)sensor_config.Configuration;

                    _IContent_VoltageA  = new IContent();
                    _IContent_VoltageA.data = _RxConfig.PowerSafeAlertsVoltageAAlarmFileName;
                    _IContent_VoltageA.type = (WarningReportTypes)_RxConfig.PowerSafeAlertsVoltageAAlarmType.Value;
                    _VoltageA_Frequency     = _RxConfig.PowerSafeAlertsVoltageAAlarmFrequency.Value;
                    // For the two beep types an interval of zero or less becomes 5 seconds. For
                    // other types the configured value is used as it is, so an interval of 0 lets
                    // the alarm play on each matching packet.
                    if (_IContent_VoltageA.type == WarningReportTypes.animal_noise_beep || _IContent_VoltageA.type == WarningReportTypes.animal_noise_beep_3 ) 
                    { 
                        if (_VoltageA_Frequency <= 0) _VoltageA_Frequency = 5; 
                    } 

                    _IContent_VoltageB = new IContent();
                    _IContent_VoltageB.data = _RxConfig.PowerSafeAlertsVoltageBAlarmFileName;
                    _IContent_VoltageB.type = (WarningReportTypes)_RxConfig.PowerSafeAlertsVoltageBAlarmType.Value;
                    _VoltageB_Frequency     = _RxConfig.PowerSafeAlertsVoltageBAlarmFrequency.Value;
                    if (_IContent_VoltageB.type == WarningReportTypes.animal_noise_beep || _IContent_VoltageB.type == WarningReportTypes.animal_noise_beep_3) 
                    { 
                        if (_VoltageB_Frequency <= 0) _VoltageB_Frequency = 5; 
                    } 

                    _IContent_RxVoltage = new IContent();
                    _IContent_RxVoltage.data = _RxConfig.PowerSafeAlertsRxVoltageAlarmFileName;
                    _IContent_RxVoltage.type = (WarningReportTypes)_RxConfig.PowerSafeAlertsRxVoltageAlarmType.Value;
                    _RxVoltage_Frequency     = _RxConfig.PowerSafeAlertsRxVoltageAlarmFrequency.Value;
                    if (_IContent_RxVoltage.type  == WarningReportTypes.animal_noise_beep || 
                        _IContent_RxVoltage.type  == WarningReportTypes.animal_noise_beep_3) 
                    { 
                        if (_RxVoltage_Frequency <= 0) _RxVoltage_Frequency = 5; 
                    } 
                    break;
                }
            }
        }
    }
}
