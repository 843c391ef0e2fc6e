/*
 * Lists the sensor types that can be put into a slot and returns the one tapped. Names are
 * gathered in a fixed order, with Smart RX Battery added only when that feature is supported. Any
 * name already assigned to a slot of the selected model is left out. Tapping an item puts the name
 * under SensorSelect in the starting intent, so the slot position sent by the caller comes back
 * with it, and finishes with Ok.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using AirWare.UI.Controls;
using ModelLib.GenericModel;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using AirWare.UI.Views.Adapters;
using AirWare.UI.Util;

namespace AirWare.UI.Views.Telemetry
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    internal class TelemetrySensorTypeSelectionActivity : ListMenuActivity
    {
        public const string SelectedSensorKey = "SensorSelect";

        private List<MenuItem> _menuItems;
        private TelemetryConfiguration _config;

        protected override string GetTitle()
        {
            return Resources.GetString(Resource.String.Sensor_Type);
        }

        protected override Android.Widget.IListAdapter GetListAdapter()
        {
            return new MenuItemAdapter(this, _menuItems);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // _menuItems is filled before base.OnCreate; when the splash has not started it is
            // never created.
            if (Globals.IsSplashStarted)
            {
                TelemetryUtils.InitializeSensorDictionary();
                _config = Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration;
                _menuItems = new List<MenuItem>();
                string sensorlang = string.Empty;
                List<string> tsensor = new List<string>() { "Volts", "Temperature", "Amps","GForce", "GPS", "Rx Pack mAh","RPM", "Airspeed", "Altitude", "Vario" , "ESC" };
                
                tsensor.Add("Smart Battery");
                if(Globals.Features.SmartRxBatterySupported)
                    tsensor.Add("Smart RX Battery");
                tsensor.Add("Flight Pack mAh");
                tsensor.Add("6S LiPoMon");
                tsensor.Add("14S LiPoMon");
                tsensor.Add("AS3X");
                tsensor.Add("Alpha-6™");
                tsensor.Add("Gyroscope");
                tsensor.Add("userDef1");
                tsensor.Add("userDef2");
                tsensor.Add("userDef3");
                tsensor.Add("userDef4");
                tsensor.Add("Turbine");
                tsensor.Add("PowerBox");
                tsensor.Add("Text Gen");
                for (int index = 0; index < tsensor.Count; index++)
                {
                    string sensorType = tsensor[index];
                    string configend = string.Empty;
                    try
                    {
                        // configend ends as the name of the matching slot, or of the last slot
                        // checked when none matches, so the inequality below means no slot holds
                        // this type; a null slot counts as "". A name is excluded only if it
                        // equals the string from GetNameForSensorType.
                        for (int ij = 0; ij < _config.SensorConfigurations.Length; ij++)
                        {
                            configend = _config.SensorConfigurations[ij] == null ? "" : TelemetrySensor.GetNameForSensorType(_config.SensorConfigurations[ij].SensorType);
                            if (sensorType == configend)
                                break;
                        }
                    }
                    catch(Exception ex)
                    {
                        // If reading the slots throws, configend keeps its last value and the type
                        // is judged by it.
                        string error = ex.Message;
                    }

                    if (sensorType != configend)
                    {
                        sensorlang = TelemetryUtils.GetSensorLangValue(sensorType);
                        _menuItems.Add(new MenuItemWithTitlesAndDrawables
                        {
                            RightDrawable = Resource.Drawable.icon_chevron,
                            Title = sensorlang ?? "",
                            TargetFunction = () =>
                            {
                                // sensorType is a fresh local on each pass, so each item returns
                                // its own name.
                                Intent.PutExtra(SelectedSensorKey, sensorType);
                                SetResult(Result.Ok, Intent);
                                Finish();
                            }
                        });
                    }
                }
            }             
            base.OnCreate(savedInstanceState);
        }
    }
}
