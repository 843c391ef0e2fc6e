/*
 * Lets the user edit the battery and inactivity voice alerts and pick a volume on a separate
 * screen, keeping everything in one stored system configuration record. On create, the activity
 * finds its controls, loads the record or makes a new one, fills both alert controls from it, and
 * wires the sound button. Each OnResume copies the controls' text and spinner positions back into
 * the record, applies any volume returned from VolumeActivity, and saves the record.
 * CommonProperty holds static values shared across screens: two inverse report-frequency tables, a
 * lazily built map from localized warning labels to report types, and a sensor display-name
 * lookup.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface;
using Constants = IXInterface.Constants;
using ModelLib.Audio_Events;
using Obderex.Toolbox.StorageInterfaces;
using Shared;
using Shared.StorageModels;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Audio_Events
{
    /// <summary>
    /// Static state lives for the whole process, so a value set here by one screen stays visible to
    /// every later screen.
    /// </summary>
    public static class CommonProperty
    {
        /// <summary>
        /// The options map is built from the Resources passed on the first call only; later calls
        /// return that same dictionary and ignore their argument.
        /// </summary>
        private static bool _optionsCreated = false;
        private static Dictionary<String, int> _warningOptions;

        public static int TrimTitleRes { set; get; }
        public static int TrimLabel1Res { set; get; }
        public static int TrimLabel2Res { set; get; }
        public static Constants.DEVID TrimDevId { set; get; }
        public static String SelectedSwitchName { set; get; }

        /// <summary>
        /// Maps a report interval to a 1-based spinner position, with 0 giving position 1
        /// (disabled); ReportFrequencyLookup below is its exact inverse.
        /// </summary>
        public static Dictionary<int, int> WarningReportFrequency = new Dictionary<int, int>
        {
            { 0, 1 },   // Disabled
            { 5, 2 },
            { 10, 3 },
            { 15, 4 },
            { 20, 5 },
            { 30, 6 },
            { 45, 7 },
            { 60, 8 }
        };

        /// <summary>
        /// Inverse of WarningReportFrequency: spinner position to interval, so position 3 gives 10
        /// and position 1 gives 0.
        /// </summary>
        public static Dictionary<int, int> ReportFrequencyLookup = new Dictionary<int, int>
        {
            { 1, 0 },           // Disabled
            { 2, 5 },
            { 3, 10 },
            { 4, 15 },
            { 5, 20 },
            { 6, 30 },
            { 7, 45 },
            { 8, 60 }
        };

        /// <summary>
        /// Keys are localized labels, so two options that translate to the same text would make the
        /// collection initializer throw on the duplicate key.
        /// </summary>
        public static Dictionary<String, int> GetWarningOptions(Android.Content.Res.Resources resources)
        {
            if (!_optionsCreated)
            {
                _optionsCreated = true;
                _warningOptions = new Dictionary<string, int>
                {
                    {resources.GetString(Resource.String.Warning_Option_One), (int) ModelLib.Audio_Events.WarningReportTypes.OFF},
                    {resources.GetString(Resource.String.Warning_Option_Two), (int) ModelLib.Audio_Events.WarningReportTypes.WARNING},
                    {resources.GetString(Resource.String.Warning_Option_Three), (int) ModelLib.Audio_Events.WarningReportTypes.WARNING_AND_VALUE},
                    {resources.GetString(Resource.String.Warning_Option_Four), (int) ModelLib.Audio_Events.WarningReportTypes.WARNING_AND_MIN},
                    {resources.GetString(Resource.String.Warning_Option_Five), (int) ModelLib.Audio_Events.WarningReportTypes.WARNING_AND_MAX},
                    {resources.GetString(Resource.String.Warning_Option_Six), (int) ModelLib.Audio_Events.WarningReportTypes.WARNING_MIN_MAX},
                    {resources.GetString(Resource.String.Warning_Option_Seven), (int) ModelLib.Audio_Events.WarningReportTypes.WARNING_MIN_VALUE_MAX},
                    {resources.GetString(Resource.String.Warning_Option_Eight), (int) ModelLib.Audio_Events.WarningReportTypes.WARNING_FULL},
                };
            }

            return _warningOptions;
        }

        /// <summary>
        /// Looks up the interval for a spinner position: index 4 gives 15, while an unknown index
        /// such as 0 or 9 gives 0, the same as disabled.
        /// </summary>
        public static int GetWarningInterval(int index)
        {
            if (ReportFrequencyLookup.ContainsKey(index))
                return ReportFrequencyLookup[index];

            return 0;
        }

        /// <summary>
        /// Casts the raw id to TeleAttributes without a range check and returns the DisplayName of
        /// the matching telemetry attribute.
        /// </summary>
        public static string GetSensorTypeName(int EventId)
        {
            var convert = (TeleAttributes) EventId;
            var teleAttributes = TelemetryAttributes.GetInstance().GetValueByEnum(convert);
            return teleAttributes.DisplayName;
        }
    }

    [Activity(Label = "SystemSoundsActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape,
        Exported = false)]
    public class SystemSoundsActivity : AirWareActivity
    {
        private HeaderBarControl _headerBarControl;


        private ReportVoiceAlertControl _rvaBatteryAlarm;
        private ReportVoiceAlertControl _rvaInActivityAlarm;
        private SystemConfigurationRequest _systemConfigurationRequest;
        /// <summary>
        /// Starts at -1; it is set either by a VolumeActivity result or, on the first resume
        /// without one, from the stored inactivity alarm volume.
        /// </summary>
        private double volume = -1;
        private ImageButton SoundButton;

        /// <summary>
        /// When the splash has not started, this returns before any layout or field is set up, so
        /// every control field stays null.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.SystemSounds);

            // Order matters: the controls and the configuration record must both exist before
            // InitializeFromCp reads one into the other.
            FindControls();
            GetSystemConfiguration();
            InitializeFromCp();
            HandleClickEvent();
        }

        private void FindControls()
        {
            _headerBarControl = (HeaderBarControl) FindViewById(Resource.Id.headerBar);
            _headerBarControl.HideRightSideControls();
            _rvaBatteryAlarm = (ReportVoiceAlertControl) FindViewById(Resource.Id.rvaBatteryWarning);
            _rvaInActivityAlarm = (ReportVoiceAlertControl) FindViewById(Resource.Id.rvaInactivityWarning);
            SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
            // Visible by default; OnResume may hide it again depending on the stored volume model.
            SoundButton.Visibility = ViewStates.Visible;
        }

        private void HandleClickEvent()
        {          
            // Request code 1 is the only code OnActivityResult reacts to, so the two must stay in
            // step.
            SoundButton.Click += (sender, args) =>
            {
                Intent intent = new Intent(this, typeof(VolumeActivity));
                intent.PutExtra("IS_UPDATE_SYSTEM_VOLUME", false);
                // With no known volume, "1.0" is sent; otherwise the double is sent as text,
                // formatted with the current culture.
                if (volume == -1)
                    intent.PutExtra("VOLUME_VALUE", "1.0");
                else
                    intent.PutExtra("VOLUME_VALUE", volume.ToString());

                StartActivityForResult(intent, 1);
            };
        }

        /// <summary>
        /// Each alarm block runs only when its message object exists, so a record missing one alarm
        /// leaves that control untouched.
        /// </summary>
        private void InitializeFromCp()
        {
            try
            {
                if (_systemConfigurationRequest.BatteryAlarmMessages != null)
                {
                    _rvaBatteryAlarm.SetDictionary(ref _systemConfigurationRequest.BatteryAlarmMessages.dictValueStorage); //Making sure that this initializes before the SetSelectedText call.
                    SetWarningReportType(_rvaBatteryAlarm, _systemConfigurationRequest.BatteryAlarmMessages.type);
                    _rvaBatteryAlarm.SetSelectedText(GetLangDefault(_systemConfigurationRequest.BatteryAlarmMessages.data));
                }
                    

                if (_systemConfigurationRequest.InactivityAlarmMessage != null)
                {
                    _rvaInActivityAlarm.SetDictionary(ref _systemConfigurationRequest.InactivityAlarmMessage
                        .dictValueStorage);
                    // The spinner is set before the text, in the same order as the battery block
                    // above.
                    SetWarningReportType(_rvaInActivityAlarm, _systemConfigurationRequest.InactivityAlarmMessage.type);
                    _rvaInActivityAlarm.SetSelectedText(
                        GetLangDefault(_systemConfigurationRequest.InactivityAlarmMessage.data));
                }
                    
            }
            catch (Java.Lang.Exception e)
            {
                var ex = e.Message;
            }
        }

        /// <summary>
        /// Only these two exact stored strings are swapped for resource strings; any other text,
        /// including null, is returned unchanged.
        /// </summary>
        private string GetLangDefault(string str)
        {
            String langDefault = str;

            if (str == "Transmitter Battery Low")
                langDefault = this.Resources.GetString(Resource.String.AirWare_82797_103794);

            if (str =="Inactivity")
                langDefault = this.Resources.GetString(Resource.String.AirWare_30406_76830);

            return langDefault;
        }
        private ModelLib.GenericModel.Model GetSelectedModel()
        {
            return Globals.GlobalModelCache.getSelectedModel();
        }

        /// <summary>
        /// Only one configuration record is used, found by a fixed Id; when none is stored, a new
        /// default object is used and later saved by OnResume.
        /// </summary>
        private void GetSystemConfiguration()
        {
            _systemConfigurationRequest =
                Globals.Storage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ");
            if (_systemConfigurationRequest == null)
            {
                _systemConfigurationRequest = new SystemConfigurationRequest();
            }
        }

        /// <summary>
        /// Writes the whole configuration record back through the storage layer; nothing about the
        /// selected model is involved.
        /// </summary>
        private void WriteSelectedModel()
        {
            Globals.Storage.AddOrUpdate(_systemConfigurationRequest);
        }

        /// <summary>
        /// Android calls OnActivityResult before OnResume, so a volume just returned from
        /// VolumeActivity is already in the field when this copies it into the record.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            _systemConfigurationRequest.InactivityAlarmMessage.data = _rvaInActivityAlarm.GetEditTextValue;
            _systemConfigurationRequest.BatteryAlarmMessages.data = _rvaBatteryAlarm.GetEditTextValue;
            // Spinner positions are turned back into report types through GetWarningReportType,
            // the inverse of SetWarningReportType.
            _systemConfigurationRequest.BatteryAlarmMessages.type =
                GetWarningReportType(_rvaBatteryAlarm.GetSpinnerValue.Value);
            _systemConfigurationRequest.InactivityAlarmMessage.type =
                GetWarningReportType(_rvaInActivityAlarm.GetSpinnerValue.Value);

            // The value -1 means no volume has come back from VolumeActivity yet.
            if (volume != -1)
            {
                _systemConfigurationRequest.InactivityAlarmMessage.Volume = volume;
                // Both alarms always get the same volume.
                _systemConfigurationRequest.BatteryAlarmMessages.Volume = volume;
            }
            else
                volume = _systemConfigurationRequest.InactivityAlarmMessage.Volume;
            // Saves on every resume, including the first one after OnCreate, which writes back the
            // values just loaded.
            WriteSelectedModel();

            // The button is shown only when the stored volume model's AnalogId is SWITCH_BOX; with
            // no model, the visibility set in FindControls stays.
            VolumeStorageModel audioDevice = Utils.GetVolumeModel();
            if (audioDevice != null && SoundButton != null)
                SoundButton.Visibility = audioDevice.AnalogId == (int)Constants.DEVID.SWITCH_BOX ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// The enum's integer value is used directly as the spinner position, so the spinner's
        /// order must match the enum for GetWarningReportType to give back the same type.
        /// </summary>
        private void SetWarningReportType(ReportVoiceAlertControl rva,
            ModelLib.Audio_Events.WarningReportTypes WarningTypeVal)
        {
            rva.SetSelectedSpinner(Convert.ToInt32(WarningTypeVal));
        }

        /// <summary>
        /// Maps spinner positions 1 to 12 onto report types; any other value, such as 0 or 13,
        /// falls back to VALUE_MIN_MAX, the same type that 12 gives.
        /// </summary>
        private ModelLib.Audio_Events.WarningReportTypes GetWarningReportType(int val)
        {
            var type = ModelLib.Audio_Events.WarningReportTypes.VALUE_MIN_MAX;
            switch (val)
            {
                case 1:
                    type = ModelLib.Audio_Events.WarningReportTypes.OFF;
                    break;
                case 2:
                    type = ModelLib.Audio_Events.WarningReportTypes.WARNING;
                    break;
                case 3:
                    type = ModelLib.Audio_Events.WarningReportTypes.WARNING_AND_VALUE;
                    break;
                case 4:
                    type = ModelLib.Audio_Events.WarningReportTypes.WARNING_AND_MIN;
                    break;
                case 5:
                    type = ModelLib.Audio_Events.WarningReportTypes.WARNING_AND_MAX;
                    break;
                case 6:
                    type = ModelLib.Audio_Events.WarningReportTypes.WARNING_MIN_MAX;
                    break;
                case 7:
                    type = ModelLib.Audio_Events.WarningReportTypes.WARNING_MIN_VALUE_MAX;
                    break;
                case 8:
                    type = ModelLib.Audio_Events.WarningReportTypes.WARNING_FULL;
                    break;
                case 9:
                    type = ModelLib.Audio_Events.WarningReportTypes.VALUE;
                    break;
                case 10:
                    type = ModelLib.Audio_Events.WarningReportTypes.VALUE_AND_MIN;
                    break;
                case 11:
                    type = ModelLib.Audio_Events.WarningReportTypes.VALUE_AND_MAX;
                    break;
                case 12:
                    type = ModelLib.Audio_Events.WarningReportTypes.VALUE_MIN_MAX;
                    break;
            }


            return type;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only an Ok result with request code 1 changes the volume; any other result or code
            // leaves it as it was.
            if (resultCode == Result.Canceled) return;
            if (resultCode == Result.Ok)
            {
                if (requestCode == 1)
                {
                    try
                    {
                        volume = Convert.ToDouble(data.GetStringExtra("VOLUME"));
                    }
                    catch (Exception e)
                    {
                        // A failed parse is only logged, so the volume stays at its previous
                        // value, or at -1 if none was known yet.
                        SollazaLogger.WriteLine(e);
                    }
                }
            }
        }
    }
}
