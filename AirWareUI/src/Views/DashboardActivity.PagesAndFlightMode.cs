/*
 * Builds the dashboard's page list and keeps the flight-mode label and spoken flight-mode
 * announcements up to date. Page setup runs in stages against the shared adapter. Those stages are
 * the base pages, an optional X-plus page, the pages derived from _fullTelemetryConfiguration, and
 * a text-generator page once that data has arrived. Flight mode is read from the device when the
 * model text is refreshed, and is then followed through a process-wide observable whose handler
 * posts its UI work to the application's synchronization context. The telemetry reset methods
 * clear first-arrival flags and re-attach handlers on the telemetry singletons, detaching each one
 * first so that repeated calls here do not stack handlers.
 */
using Android.App;
using Android.Content.PM;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using System.Timers;
using Android.Content;
using System.Collections.Generic;
using Exception = System.Exception;
using Shared;
using ModelLib;
using AirWare.UI.Util;
using IXInterface;
using AirWare.UI.Views.Adapters;
using Java.Lang;
using Java.Util;
using ModelLib.GenericModel;
using ModelLib.Audio_Events;
using System.Reactive.Linq;
using Shared.Events;
using Shared.StorageModels.Telemetry;
using Android.Util;
using AirWare.UI.Views.Telemetry.Dashboard;

namespace AirWare.UI.Views
{
    public partial class DashboardActivity : TimerContentActivity, Application.IActivityLifecycleCallbacks, MediaPlayer.IOnPreparedListener
    {
        /// <summary>
        /// Starts the page list with the fixed dashboard and servo monitor pages. The selectedModel
        /// argument is not read here.
        /// </summary>
        void SetBaseFragments(Model selectedModel)
        {
            // Passes the current count of the cached pager list to the adapter before the two
            // fixed pages are appended.
            adapter.RemoveFragment(adapter._cachedPagerItemList.Count);
            adapter.AddItem(new GenericPagerItem(new DashboardFragment(), GetString(Resource.String.Untranslated_26)));
            adapter.AddItem(new GenericPagerItem(new ServoMonitorFragment(), GetString(Resource.String.AirWare_28414_65640)));
        }

        /// <summary>
        /// Adds the X-plus monitor page only when the feature flag is on and the selected model has
        /// EnableXPlusAccess equal to 1.
        /// </summary>
        void SetXplusFragment(Model selectedModel)
        {
            // This is the list that SetConfiguredFragments scans for an existing page of the same
            // fragment type, so clearing it here empties it before that scan.
            adapter._telemetryConfigPagerItemList.Clear();

            if (Globals.Features.XPlusSupported && selectedModel.EnableXPlusAccess == 1)
            {
                adapter.AddorRemoveItem(new GenericPagerItem(new XPlusMonitorFragment(), GetString(Resource.String.AirWare_19517_23249)), true);
            }
            
        }

        /// <summary>
        /// Maps the handler's signal bar value to a drawable, with out-of-range values clamped at
        /// both ends. Zero or less picks the five-signal icon, 1 picks four-signal, 2 picks the
        /// plain signal icon, 3 picks three-signal, 4 picks one-signal, and 5 or more picks the
        /// all-signal icon.
        /// </summary>
        private void setTelemetrySignalStrength()
        {
            int signalStrength = TelemetryHandler.GetInstance().Get_Signal_Strength_Bar();
            if (signalStrength <= 0)
            { _telemetryPlaceholder.SetImageResource(Resource.Drawable.icon_telemetry_five_signal); }
            else if (signalStrength == 1)
            { _telemetryPlaceholder.SetImageResource(Resource.Drawable.icon_telemetry_four_signal); }
            else if (signalStrength == 2)
            { _telemetryPlaceholder.SetImageResource(Resource.Drawable.icon_telemetry_signal); }
            else if (signalStrength == 3)
            { _telemetryPlaceholder.SetImageResource(Resource.Drawable.icon_telemetry_three_signal); }
            else if (signalStrength == 4)
            { _telemetryPlaceholder.SetImageResource(Resource.Drawable.icon_telemetry_one_signal); }
            else if (signalStrength >= 5)
            { _telemetryPlaceholder.SetImageResource(Resource.Drawable.icon_telemetry_all_signal); }
        }

        /// <summary>
        /// Returns true as soon as any sensor configuration of type ESC status, or of one of the
        /// four SMART types, has its Display flag set. An empty configuration array returns false.
        /// </summary>
        private bool SmartEscScreenConditionsSatisfied()
        {
            for (int j = 0; j < _fullTelemetryConfiguration.SensorConfigurations.Length; j++)
            {
                var a = _fullTelemetryConfiguration.SensorConfigurations[j].Configuration.Display;
                var b = _fullTelemetryConfiguration.SensorConfigurations[j].SensorType;
                if (b == TelemetrySensor.SensorType.EscStatus || b == TelemetrySensor.SensorType.SMARTBattery || b == TelemetrySensor.SensorType.SMARTPowerAH
                    || b == TelemetrySensor.SensorType.SMARTPowerWH || b == TelemetrySensor.SensorType.SMARTStatus)
                {
                    
                    if(a)
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Appends pages in a fixed order: the dashboard panels, the SmartESC page, the flight log,
        /// min/max, the gauge panels, one page per sensor priority, and finally the priority
        /// monitor. Fixed pages pass true to AddorRemoveItem, while sensor pages pass that sensor's
        /// Display flag.
        /// </summary>
        void SetConfiguredFragments(Model CurrentSelectedModel)
        {
            if (_fullTelemetryConfiguration.TelemetryDashboard != null)
            {
                //Add Dashboard evergreen header
                for (int i = 1; i <= _fullTelemetryConfiguration.TelemetryDashboard.Panels.Count; i++)
                {
                    // Panels are walked with a 1-based i, because the fragment takes the 1-based
                    // panel number while the name is read from the 0-based list. For example, i =
                    // 1 reads Panels[0] and builds TelemetryDashboardGaugePanelFragment(1).
                    string customDevicePageName = _fullTelemetryConfiguration.TelemetryDashboard.Panels[i - 1].Name;
                    string pageName;
                    // An unnamed panel falls back to the localized Telemetry title.
                    if (string.IsNullOrEmpty(customDevicePageName))
                        pageName = GetString(Resource.String.Telemetry);
                    else
                        pageName = customDevicePageName;
                    adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryDashboardGaugePanelFragment(i) , pageName), true);
                }
            }
            //Add SmartESC telemetry Screen here

            if (SmartEscScreenConditionsSatisfied() && Globals.Features.SmartDashboardSupported)
            {
                // When the SmartESC conditions hold and the smart-dashboard feature is on, the
                // graph variant is used. If the conditions hold but the feature is off, the else
                // branch uses the plain SmartEscFragment. If the conditions fail, neither page is
                // added.
                adapter.AddorRemoveItem(new GenericPagerItem(new SmartESCGraphFragment(), GetString(Resource.String.SmartESC)), true);
            }
            else if (SmartEscScreenConditionsSatisfied())
            {
                adapter.AddorRemoveItem(new GenericPagerItem(new SmartEscFragment(), GetString(Resource.String.SmartESC)), true);
            }

            //Add additional evergreen headers
            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryFlightLog() , GetString(Resource.String.Untranslated_31)), true);
            // The flight log and min/max pages are added for every model, whatever its sensor
            // configuration.
            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryMinMax(), GetString(Resource.String.Untranslated_29)), true);

            // Gauge panels need both a configured GaugePanel and the feature flag. Their naming
            // and 1-based numbering follow the dashboard panel loop above.
            if (_fullTelemetryConfiguration.GaugePanel != null && Globals.Features.TelemetryGaugesSupported)
            {
                //Add Telemetry GaugePanel header here
                for (int i = 1; i <= _fullTelemetryConfiguration.GaugePanel.Panels.Count; i++)
                {
                    string customDevicePageName = _fullTelemetryConfiguration.GaugePanel.Panels[i - 1].Name;
                    string pageName;
                    if (string.IsNullOrEmpty(customDevicePageName))
                        pageName = GetString(Resource.String.GaugePanel);
                    else
                        pageName = customDevicePageName;
                    adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryGaugePanelFragment(i), pageName), true);
                }
            }
            //Add sensors here
            var priortySensors = new Dictionary<int, int>();
            // Keys the dictionary by priority rather than by sensor index, so that sorting the
            // keys later gives the page order. TryAdd keeps the first index for a priority and
            // ignores later ones without throwing. If an exception is thrown, the entries gathered
            // before it are kept.
            try
            {
                for (int j = 0; j < _fullTelemetryConfiguration.SensorConfigurations.Length; j++)
                {
                    // Each sensor type has a priority of its own: the first sensor of a type (and
                    // the first empty slot) takes it, a second one of that type adds no page.
                    priortySensors.TryAdd(SensorPriority.GetPriority(_fullTelemetryConfiguration.SensorConfigurations[j].SensorType) , j);
                }
            }
            catch (Exception ex)
            { }

            // Example: if configurations 0, 1 and 2 have priorities 5, 2 and 5, the dictionary
            // holds {5:0, 2:1}. The sorted keys [2, 5] then add the page for index 1 before the
            // page for index 0, and index 2 adds no page.
            if (priortySensors.Count > 0)
            {
                var sorted = priortySensors.Keys.ToList();

                sorted.Sort();

                foreach (int key in sorted)
                {
                    if (priortySensors.ContainsKey(key))
                    {
                        var i = priortySensors[key];
                        // a is the sensor's Display flag. Each branch below passes it as the
                        // add-or-remove argument for that sensor's page.
                        var a = _fullTelemetryConfiguration.SensorConfigurations[i].Configuration.Display;
                        // TextGen sensors add nothing here. Their page comes from
                        // SetTextGenFragment once text data has arrived.
                        if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.TextGen)
                        {
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.Alpha6)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryAlphaSixFragment(), GetString(Resource.String.AirWare_32397_100189)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.VoltsAmpsMah || _fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.Altitude || _fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.GspPeedKm)
                        {
                            // Volts/amps/mAh, altitude and GPS speed share one fragment. This
                            // first item is built only so that its fragment type can be compared.
                            var fragment = new GenericPagerItem(new TelemetryAltitudeSpeedAmpsFragment(), GetString(Resource.String.AirWare_25462_54878));
                            // Skips the page when _telemetryConfigPagerItemList already holds a
                            // fragment of the same runtime type, so two of these sensor types with
                            // different priorities still give a single page.
                            var pagerItem = adapter._telemetryConfigPagerItemList.Any(item => item.Fragment.GetType() == fragment.Fragment.GetType());
                            //We skip add the same sensor page, only render one sensor page for the same sensor type
                            if (pagerItem == false)
                            {
                                adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryAltitudeSpeedAmpsFragment(), GetString(Resource.String.AirWare_25462_54878)), a);
                            }
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.Gyro)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryGyroscopeFragment(), GetString(Resource.String.AirWare_32346_99889)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.EscStatus)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryEscFragment(), GetString(Resource.String.AirWare_19427_22969)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.AS3X)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryASThreeXFragment(), GetString(Resource.String.AirWare_24361_44981)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.SixSLipo)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryDashboardSixSLipoMonitorFragment(), GetString(Resource.String.AirWare_32649_102529)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.FourteenSLipo)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryDashboardForteenSLipoMonitorFragment(), GetString(Resource.String.AirWare_32680_102829)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.Vario)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryVarioGraphFragment(), GetString(Resource.String.Vario)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.GForce)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryGForceFragment(), GetString(Resource.String.GForce)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.GPS || _fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.GPSCoord 
                        || _fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.GPSStatistic)
                        {
                            // The three GPS sensor types share one GPS page. Unlike the two
                            // grouped cases above, there is no duplicate check before adding it.
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryGPSFragment(), GetString(Resource.String.GPS)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.Voltage || _fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.RPM ||
                            _fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.Temperature)
                        {
                            // Voltage, RPM and temperature share one fragment. The same type-based
                            // duplicate check as the altitude/speed/amps group applies here.
                            var fragment = new GenericPagerItem(new TelemetryVoltsRPMTempFragment(), GetString(Resource.String.AirWare_52147_2310));
                            var pagerItem = adapter._telemetryConfigPagerItemList.Any(item => item.Fragment.GetType() == fragment.Fragment.GetType());
                            //We skip add the same sensor page, only render one sensor page for the same sensor type
                            if (pagerItem == false)
                            {
                                adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryVoltsRPMTempFragment(), GetString(Resource.String.AirWare_52147_2310)), a);
                            }
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.Turbine)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryTurbineStatusFragment(), GetString(Resource.String.AirWare_19386_22879)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.PowerBox)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryPowerBoxFragment(), GetString(Resource.String.PowerBox)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.FlightPackCapacity)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryDashBoardFlightPackCapacityFragment(), GetString(Resource.String.AirWare_27224_59155)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.RXPackCapacity)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryRXPackCapacityFragment(), GetString(Resource.String.AirWare_27227_59160)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.UserDataOne)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryUserDefinedOneFragment(), GetString(Resource.String.AirWare_30018_71955)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.UserDataTwo)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryUserDefinedTwoFragment(), GetString(Resource.String.AirWare_30063_72300)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.UserDataThree)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryUserDefinedThreeFragment(), GetString(Resource.String.AirWare_30090_72450)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.UserDataFour)
                        {
                            adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryUserDefinedFourFragment(), GetString(Resource.String.AirWare_30120_72675)), a);
                        }
                        else if (_fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.SMARTBattery              //09/2021 Added for Smart Battery support
                            || _fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.SMARTPowerAH
                            || _fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.SMARTPowerWH
                            || _fullTelemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.SMARTStatus)
                        {
                            //10/2021 Added condition for Smart Battery
                            var smartBatteryEnabled = true;
                            // Reads the first battery slot from the telemetry handler. If that
                            // slot is null, smartBatteryEnabled stays true and both battery pages
                            // are added.
                            Battery battery = TelemetryHandler.GetInstance().oBattery[0];
                            if (null != battery)
                            {
                                // A battery whose Manufacturer equals that one specific
                                // SmartBatteryManufacturers value disables the pages.
                                smartBatteryEnabled = battery.Manufacturer != SmartBatteryManufacturers.Futaba;
                                //See if SOLLAZA Smart Battery packet still exists, if not, turn off this sensor.
                                
                                var packets = AirWare.ChannelProcessor.Protocol.RawTelemetry.TelemetryPacketCollection.GetInstance().LatestPackets;
                                // The pages are also disabled when the latest packet collection
                                // has no RawSmartBatteryPacket entry, even if the manufacturer
                                // check passed.
                                if (!packets.ContainsKey(typeof(AirWare.ChannelProcessor.Protocol.RawTelemetry.RawSmartBatteryPacket)))
                                {
                                    smartBatteryEnabled = false;
                                }
                            }
                            if (smartBatteryEnabled)
                            {
                                // Both the battery page and the cell-voltage page use the same
                                // Display flag, so they are added or removed together.
                                adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryBatteryFragment(), GetString(Resource.String.AirWare_32804_103804)), a);
                                adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryBatteryVoltFragment(), GetString(Resource.String.CellVolt)), a);
                            }
                        }
                    }
                }

            }

            // The priority monitor page is added last, and only when the global priority monitor
            // is enabled.
            if (Globals.PriorityMon.Enabled)
            {
                adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryPriorityMonitorFragment(), GetString(Resource.String.PriorityMonitor)), true);
            }
        }
        
        /// <summary>
        /// Adds the text-generator page only after the first text data has been flagged as
        /// received. The page is titled with _textGenLabel, or with a localized default when that
        /// label is null or empty.
        /// </summary>
        void SetTextGenFragment(Model CurrentSelectedModel)
        {
            if (_isRecievedTextGenFirstTime)
            {
                var label = !string.IsNullOrEmpty(_textGenLabel) ? _textGenLabel : GetString(Resource.String.AirWare_24373_45161);
                adapter.AddorRemoveItem(new GenericPagerItem(new TelemetryTextGenFragment(), label), true);
            }
        }

        /// <summary>
        /// Refreshes the model name, slot-based Filename and flight-mode label from the selected
        /// model and the device position. It rebuilds the spoken flight-mode list when its size no
        /// longer matches the available modes. Any exception is logged and the remaining steps are
        /// skipped.
        /// </summary>
        void UpdateSelectedModelText()
        {
            try
            {
                var selectedModel = Globals.GlobalModelCache.getSelectedModel();

                // With no selected model, Filename becomes an empty string and the name text is
                // set to null.
                Filename = selectedModel?.ModelSlotNumber.ToString() ?? "";
                _selectedModelNameTextView.Text = selectedModel?.Name;
                // Reads the flight-condition device position and stores it in
                // Globals.CurrentFlightModeIndex for other readers.
                var currentFlightMode = Globals.ixCp.GetDevicePosition(IXInterface.Constants.DEVID.FLTCNDTN);
                Globals.CurrentFlightModeIndex = currentFlightMode;
                var availableModes = SwitchSelectorData.GetTotalAvailableFlightModes();
                // The available list may repeat positions, so the spoken-list comparison uses the
                // distinct count. For example, [0, 1, 1, 2] has a count of 4 but 3 unique modes.
                var uniquemodes = availableModes.Distinct().ToList();

                //FlightMode
                if (availableModes.Count > 1)
                {
                    // If the current mode has no display name, the label keeps whatever text it
                    // had before.
                    if (selectedModel.FlightModeDisplayName.ContainsKey(currentFlightMode))
                    { 
                        _FlightModeLangVale = selectedModel.FlightModeDisplayName[currentFlightMode];
                        _flightMode.Text = _FlightModeLangVale;
                    }
                }
                else
                {
                    // With at most one available mode, no flight-mode label is shown.
                    _flightMode.Text = string.Empty;
                
                }

                //Speaks FlightMode
                if (availableModes.Count > 1)
                {
                    // The list is rebuilt, and the current mode announced, only when the spoken
                    // list size differs from the unique mode count. If the sizes already match,
                    // nothing is queued from here.
                    if (selectedModel.AudioEvent.SpokenFlightModes.Count != uniquemodes.Count)
                    {
                        InitializeSpokenFlightMode(uniquemodes);

                        if (selectedModel.AudioEvent.SpokenFlightModes.Count > 0)
                        {
                            var spokenModes = selectedModel.AudioEvent.SpokenFlightModes;
                            // SingleOrDefault throws if two entries share a mode number. After the
                            // rebuild above, each unique mode has one entry.
                            SpokenFlightMode selectedFlightModeString = spokenModes.SingleOrDefault(s => s.FlightModeNumber == currentFlightMode);

                            if (selectedFlightModeString != null)
                            {
                                Globals.CurrentFlightMode = selectedModel.FlightModeDisplayName[currentFlightMode];
                                AudioEventHandler.QueueInAudioEvent(selectedFlightModeString.FlightModeReports);
                            }

                        }
                    }
                }
                else
                {
                    // With at most one available mode, the model's spoken flight-mode list is
                    // emptied.
                    selectedModel.AudioEvent.SpokenFlightModes.Clear();
                }
            }
            catch (System.Exception ex)
            {
                SollazaLogger.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// The subscription is kept in Globals, so only the first call made while it is null
        /// subscribes. Later calls, including those from other instances, leave it as it is.
        /// </summary>
        void SubscribeToFlightMode()
        {
            try
            {
                if (Globals.FlightModeChangedObservableSubscription == null)
                {
                    _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();
                    Globals.FlightModeChangedObservableSubscription = _flightModeChangedObservable.Subscribe(HandleFlightModeChange);
                }
            }
            catch (System.Exception ex)
            {
                SollazaLogger.WriteLine(ex);
            }
        }

        /// <summary>
        /// Raises FlightModeEvent on the calling thread first. The label, globals and audio work
        /// are then posted to the application's synchronization context, because the TextView is
        /// updated there.
        /// </summary>
        void HandleFlightModeChange(FlightModeEvent flightModeEvent)
        {
            FlightModeEvent?.Invoke(this, flightModeEvent);
            Application.SynchronizationContext.Post(_ =>
            {
                try
                {
                    var selectedModel = Globals.GlobalModelCache.getSelectedModel();
                    if (selectedModel == null)
                        return;

                    //FlightMode
                    if (selectedModel.FlightModeDisplayName.ContainsKey(flightModeEvent.FlightMode))
                    { 
                        _FlightModeLangVale = selectedModel.FlightModeDisplayName[flightModeEvent.FlightMode];
                        _flightMode.Text = _FlightModeLangVale;
                    }
                    else
                        _flightMode.Text = string.Empty;

                    // Globals.CurrentFlightMode takes _FlightModeLangVale here. It is overwritten
                    // below when a spoken entry exists for the new mode.
                    Globals.CurrentFlightMode = _FlightModeLangVale;
                    Globals.CurrentFlightModeIndex = flightModeEvent.FlightMode;
                    // A model with no AudioEvent still gets its label and globals updated, but
                    // nothing is announced.
                    if (selectedModel.AudioEvent == null) { return; }
                    if (selectedModel.AudioEvent.SpokenFlightModes.Count > 0)
                    {
                        var spokenModes = selectedModel.AudioEvent.SpokenFlightModes;
                        // Looks up the spoken entry for the new mode number and queues its reports
                        // on the audio event handler.
                        var selectedFlightModeString = spokenModes.SingleOrDefault(s => s.FlightModeNumber == flightModeEvent.FlightMode);

                        if (selectedFlightModeString != null)
                        {
                            Globals.CurrentFlightMode = selectedModel.FlightModeDisplayName[flightModeEvent.FlightMode];
                            AudioEventHandler.QueueInAudioEvent(selectedFlightModeString.FlightModeReports);
                        }

                    }
                }
                catch (System.Exception ex)
                {
                    SollazaLogger.WriteLine(ex);
                }
            }, null);
        }

        /// <summary>
        /// Rebuilds the model's spoken flight-mode list so that it holds exactly one entry per
        /// given position, in the given order. Existing entries keep their report data and type,
        /// new entries get the "$FMODE" report with the default type, and entries for positions not
        /// in the list are dropped. The local _flightMode here hides the TextView field of the same
        /// name.
        /// </summary>
        void InitializeSpokenFlightMode(List<int> availableFlightModes )
        {
            SpokenFlightMode _flightMode;
            List<SpokenFlightMode> flightModes = new List<SpokenFlightMode>();
            var selectedModel = Globals.GlobalModelCache.getSelectedModel();

            foreach (int currentFlightModePosition in availableFlightModes)
            {
                // Find returns the first existing entry with this mode number, or null when there
                // is none.
                _flightMode = selectedModel.AudioEvent.SpokenFlightModes
                            .Find(p => p.FlightModeNumber == currentFlightModePosition);

                if (null != _flightMode)
                {
                    _flightMode.FlightModeNumber = currentFlightModePosition;

                    if (null != selectedModel)
                    {
                        if (selectedModel.FlightModeDisplayName.ContainsKey(currentFlightModePosition))
                        {
                            // Refreshes the stored display name from the model whenever the model
                            // has one for this position.
                            _flightMode.FlightModeDisplayName = selectedModel.FlightModeDisplayName[currentFlightModePosition].ToString();
                        }
                    }

                    // Copies data and type from the first entry with this mode number. That is the
                    // entry Find returned above.
                    _flightMode.FlightModeReports.data = selectedModel.AudioEvent.SpokenFlightModes
                        .Where(s => s.FlightModeNumber == _flightMode.FlightModeNumber)
                        .FirstOrDefault().FlightModeReports.data;

                    _flightMode.FlightModeReports.type = selectedModel.AudioEvent.SpokenFlightModes
                        .Where(s => s.FlightModeNumber == _flightMode.FlightModeNumber)
                        .FirstOrDefault().FlightModeReports.type;
                }
                else
                {
                    // A position with no existing entry gets a new entry with the "$FMODE" report
                    // and the default report type.
                    _flightMode = new SpokenFlightMode();

                    if (null != selectedModel)
                    {
                        if (selectedModel.FlightModeDisplayName.ContainsKey(currentFlightModePosition))
                        {
                            _flightMode.FlightModeDisplayName = selectedModel.FlightModeDisplayName[currentFlightModePosition].ToString();
                        }
                    }

                    _flightMode.FlightModeNumber = currentFlightModePosition;
                    _flightMode.FlightModeReports.data = "$FMODE";
                    _flightMode.FlightModeReports.type = WarningReportTypes.Default;
                }

                flightModes.Add(_flightMode);

            }
            // Replaces the model's list in place with the rebuilt entries, so any code holding a
            // reference to that list sees the new contents.
            selectedModel.AudioEvent.SpokenFlightModes.Clear();
            selectedModel.AudioEvent.SpokenFlightModes.AddRange(flightModes);
            
        }

        /// <summary>
        /// Clears only the first-telemetry flag, resets the telemetry handler with true, and
        /// re-attaches the handlers. The AS3X and text-generator state is left as it was.
        /// </summary>
        public void ResetTelemertyDataForSleepMode()
        {
            _isRecievedTelemetryDataFirstTime = false;
            TelemetryHandler.GetInstance().Reset(true);
            SetupTelemetrySubscription();
        }

        /// <summary>
        /// Clears the AS3X and text-generator first-arrival flags and the text label, so their
        /// pages and titles are set up again on new data. Unlike the sleep-mode reset, it does not
        /// call TelemetryHandler.Reset.
        /// </summary>
        public void ResetTelemetry()
        {
            _isRecievedTelemetryDataFirstTime = false;
            _isRecievedAS3XDataFirstTime = false;
            _isAS6XData = false;

            _isRecievedTextGenFirstTime = false;
            _isTextGenTitleUpdated = false;
            _textGenLabel = string.Empty;
            SetupTelemetrySubscription();
        }

        /// <summary>
        /// Each handler is removed before it is added. Removing a handler that is not attached does
        /// nothing, so every call leaves exactly one attachment from this code for each of the six
        /// handlers on the packet collection and telemetry handler singletons.
        /// </summary>
        void SetupTelemetrySubscription()
        {
            ChannelProcessor.Protocol.RawTelemetry.TelemetryPacketCollection.GetInstance().PropertyChanged -= DashboardActivity_PropertyChanged1;
            ChannelProcessor.Protocol.RawTelemetry.TelemetryPacketCollection.GetInstance().PropertyChanged += DashboardActivity_PropertyChanged1;
            TelemetryHandler.GetInstance().AS3XPropertyChanged -= DashboardActivity_AS3XPropertyChanged;
            TelemetryHandler.GetInstance().AS3XPropertyChanged += DashboardActivity_AS3XPropertyChanged;
            TelemetryHandler.GetInstance().TextGenPropertyChanged -= TelemetryTextGenFragment_TextGenPropertyChanged;
            TelemetryHandler.GetInstance().TextGenPropertyChanged += TelemetryTextGenFragment_TextGenPropertyChanged;
            TelemetryHandler.GetInstance().SignalStrengthChanged -= DashboardActivity_SignalStrengthChanged;
            TelemetryHandler.GetInstance().SignalStrengthChanged += DashboardActivity_SignalStrengthChanged;
            ChannelProcessor.Protocol.RawTelemetry.TelemetryPacketCollection.GetInstance().PropertyNotChanged -= DashboardActivity_PropertyNotChanged;
            ChannelProcessor.Protocol.RawTelemetry.TelemetryPacketCollection.GetInstance().PropertyNotChanged += DashboardActivity_PropertyNotChanged;
            ChannelProcessor.Protocol.RawTelemetry.TelemetryPacketCollection.GetInstance().PropertyFirstPacketFound -= DashboardActivity_PropertyFirstPacketFound;
            ChannelProcessor.Protocol.RawTelemetry.TelemetryPacketCollection.GetInstance().PropertyFirstPacketFound += DashboardActivity_PropertyFirstPacketFound;
            TelemetryHandler.GetInstance().BaseAltitudeChanged -= DashboardActivity_BaseAltitudeChanged;
            TelemetryHandler.GetInstance().BaseAltitudeChanged += DashboardActivity_BaseAltitudeChanged;
        }

    }

}
