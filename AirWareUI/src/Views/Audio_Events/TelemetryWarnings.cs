/*
 * Shows the telemetry warnings of the selected model in a list and lets the user set one volume
 * for all of them. OnCreate reads the volume back from the warnings and wires the sound button. It
 * then runs the default configuration for the receiver-voltage and frame-loss sensors when their
 * warnings are missing, saves the model and loads the refreshed warnings into the adapter. The
 * sound button opens VolumeActivity with the current volume. OnActivityResult writes the returned
 * volume onto every warning and saves the model. The volume field is shared between these steps
 * and uses -1.0 to mean that no volume is known yet.
 */
#nullable disable // disable null checking to allow soft checking and assignment of nulls to nullable types

using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using ModelLib.Audio_Events;
using Shared.StorageModels;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Audio_Events
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class TelemetryWarnings : AirWareActivity
    {
        /// <summary>
        /// OnActivityResult only handles a result when its request code matches this one.
        /// </summary>
        private const int RequestCodeVolume = 1;
        private ListView _listviewTelemetryWarning;
        private HeaderBarControl backHeader;
        /// <summary>
        /// -1.0 means no volume is known yet; the click handler then sends "1.0" instead.
        /// </summary>
        private double volume = -1.0;
        private TelemetryWarningsAdapter adapter;

        private ImageButton SoundButton;

        /// <summary>
        /// Telemetry Warnings UI Activity
        ///
        /// Shows the telemetry warnings of the selected model, adds the core generic sensors when they are
        /// missing and lets the user set the volume of the warnings.
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Returning here skips the layout setup, so SoundButton stays null; OnResume checks
            // for that.
            if (Globals.IsSplashStarted == false)
                return;

            SetContentView(Resource.Layout.TelemetryWarnings);
            _listviewTelemetryWarning = FindViewById<ListView>(Resource.Id.listTelemetryWarnings);
            backHeader = FindViewById<HeaderBarControl>(Resource.Id.telemetryWarningHeaderControl);
            backHeader.Title = Resources.GetString(Resource.String.Telemetry_Warnings);
            SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
            SoundButton.Visibility = ViewStates.Visible;

            var model = Globals.GlobalModelCache.getSelectedModel();
            List<TelemetryWarning> warnings = model.AudioEvent.TelemetryWarnings.ToList();

            if (warnings.Count > 0) {
                // With a known volume it is pushed onto every warning. Otherwise it is read back
                // from the warnings, and the last one wins: warnings at 0.5 then 0.8 leave volume
                // at 0.8.
                if (volume != -1.0)
                {
                    foreach (TelemetryWarning warning in model.AudioEvent.TelemetryWarnings)
                    {
                        warning.Warning.Volume = volume;
                    }
                }
                else
                {
                    foreach (TelemetryWarning warning in model.AudioEvent.TelemetryWarnings)
                    {
                        volume = warning.Warning.Volume;
                    }
                }
              
            }

            // The handler is attached on each OnCreate call, after the volume has been read above.
            HandleClickEvent();

            //Add the 2 generic telem sensors in the event they dont exist.
            TelemetryWarning rxMinInfos = warnings.Find(x => x.AssociatedAttribute.EventId == (int)TeleAttributes.ReceiverVolt && x.AssociatedAttribute.ComparableState == CompareableState.MIN);
            // Adds the receiver voltage sensor with its default setup when no warning is its
            // minimum (the attribute and comparison its warning's name is built from).
            if (rxMinInfos == null) {
                TelemetrySensor.SensorType sensorType = TelemetrySensor.SensorType.XG14SENSORNVOLTAGESENSOR;
                string modelNameForSensor = TelemetrySensor.GetNameForSensorType(sensorType);
                Type configurationTypeForSensorType = TelemetrySensor.GetConfigurationTypeForSensorType(sensorType);
                // Runs the default configuration for the sensor type's name and configuration
                // type, then saves the selected model.
                AutoConfigHelper.ConfigureFragmentDefault(modelNameForSensor, configurationTypeForSensorType, 10);
                Util.Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
            }
            // A frame-loss warning only counts when it uses the MAX comparison; the receiver
            // voltage check above needs MIN.
            TelemetryWarning framelossInfos = warnings.Find(x => x.AssociatedAttribute.EventId == (int)TeleAttributes.a117_FramesLost && x.AssociatedAttribute.ComparableState == CompareableState.MAX);
            if (framelossInfos == null) {
                TelemetrySensor.SensorType sensorType = TelemetrySensor.SensorType.XG14SENSORFRAMELOSS;
                string modelNameForSensor = TelemetrySensor.GetNameForSensorType(sensorType);
                Type configurationTypeForSensorType = TelemetrySensor.GetConfigurationTypeForSensorType(sensorType);
                AutoConfigHelper.ConfigureFragmentDefault(modelNameForSensor, configurationTypeForSensorType, 11);
           
                Util.Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
            }

            // The list is re-read because the earlier copy was taken before the default
            // configuration steps above ran.
            warnings = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TelemetryWarnings.ToList();
            // A new activity instance has no adapter, so one is created; an existing adapter is
            // only told to refresh.
            if (adapter == null)
            {
                adapter = new TelemetryWarningsAdapter(this, warnings);
                _listviewTelemetryWarning.Adapter = adapter;
            }
            else
            {
                adapter.NotifyDataSetChanged();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            VolumeStorageModel volumeModel = Util.Utils.GetVolumeModel();

            if (volumeModel != null && SoundButton != null)
            {
                // The sound button stays visible only when the volume model's AnalogId is 0. With
                // no volume model, the visibility set in OnCreate is kept.
                SoundButton.Visibility = (volumeModel.AnalogId == 0 ? ViewStates.Visible : ViewStates.Gone);
            }


        }

        void HandleClickEvent()
        {
            SoundButton.Click += (sender, args) =>
            {
                Intent intent = new Intent(this, typeof(VolumeActivity));
                intent.PutExtra("IS_UPDATE_SYSTEM_VOLUME", false);
                if (volume == -1.0)
                {
                    intent.PutExtra("VOLUME_VALUE", "1.0");
                }
                else
                {
                    intent.PutExtra("VOLUME_VALUE", volume.ToString());
                }

                StartActivityForResult(intent, RequestCodeVolume);
            };
        }

        /// <summary>
        /// Maps known attribute names to shorter labels, for example "ESC_tempFET" to "FET Temp"
        /// and "RxPACK_chargeUsed_A" to "Capacity". Any other name gives an empty string.
        /// </summary>
        string GetShortNameForDisplay(string name)
        {
            string shortername = "";
            switch (name)
            {
                case "Voltage":
                    shortername = "Volts";
                    break;
                case "Temperature":
                    shortername = "Temp";
                    break;
                case "RPM":
                    shortername = "Rpm";
                    break;
                case "Altitude":
                    shortername = "Alt";
                    break;
                case "RxPACK_volts_A":
                    shortername = "Volt";
                    break;
                case "RxPACK_current_A":
                    shortername = "Amps";
                    break;
                case "RxPACK_chargeUsed_A":
                    shortername = "Capacity";
                    break;
                case "AIRSPEED_airspeed":
                    shortername = "Airspeed";
                    break;
                case "ESC_voltsInput":
                    shortername = "ESC Volts";
                    break;
                case "ESC_currentMotor":
                    shortername = "ESC Amps";
                    break;
                case "ESC_powerOut":
                    shortername = "ESC Power";
                    break;
                case "ESC_tempFET":
                    shortername = "FET Temp";
                    break;
            }

            return shortername;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A cancelled result leaves both the volume and the model unchanged.
            if (resultCode == Result.Canceled)
                return;

            if (resultCode == Result.Ok && requestCode == RequestCodeVolume)
            {
                try
                {
                    // A missing "VOLUME" extra converts to 0. Text that does not parse throws and
                    // is caught below, leaving volume unchanged.
                    volume = Convert.ToDouble(data.GetStringExtra("VOLUME"));

                    var model = Globals.GlobalModelCache.getSelectedModel();
                    List<TelemetryWarning> warnings = model.AudioEvent.TelemetryWarnings.ToList();

                    if (warnings.Count > 0)
                    {
                        // A returned -1.0 is not saved. Instead, the volume is read back from the
                        // warnings, as in OnCreate.
                        if (volume != -1.0)
                        {
                            foreach (TelemetryWarning warning in model.AudioEvent.TelemetryWarnings)
                            {
                                warning.Warning.Volume = volume;
                            }
                            // The model is saved once, after every warning has the new volume.
                            Util.Utils.HandleUpdateModelFile(this, model);
                        }
                        else
                        {
                            foreach (TelemetryWarning warning in model.AudioEvent.TelemetryWarnings)
                            {
                                volume = warning.Warning.Volume;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a null data intent, is logged and swallowed, so the
                    // screen keeps its previous volume.
                    Shared.SollazaLogger.WriteLine(ex);
                }
            }
        }
    }
}
