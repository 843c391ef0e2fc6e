/*
 * Edits one telemetry slot. The configuration arrives as JSON in the starting intent, and an
 * editor fragment chosen by its configuration type is shown. The result goes back to the caller in
 * that same intent. Save writes the display switch into the fragment's configuration, applies it,
 * rebuilds the selected model's audio events and returns the edited configuration with Ok. Remove
 * returns an Empty sensor configuration with Ok, and Cancel returns Canceled. The display switch
 * shows or hides the fragment container and is locked for the two mAh sensor types.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Telemetry.Configuration;
using Newtonsoft.Json;
using ModelLib.GenericModel;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Telemetry
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    internal class TelemetrySensorConfigurationActivity : AirWareActivity
    {
        /// <summary>
        /// Extra key for the slot configuration JSON, read at start and overwritten in the result.
        /// </summary>
        public const string SensorConfigurationKey = "SensorConfiguration";

        private HeaderBarControl _headerBar;
        private TelemetryConfigurationFragment _configurationFragment;

        private Button _removeButton;
        private Button _cancelButton;
        private Button _saveButton;

        private Switch _displayEnabledSwitch;

        private TelemetryConfiguration _telemetryConfiguration;
        private AndroidX.Fragment.App.FragmentTransaction _transaction;

        private FrameLayout _telemetryConfigurationFragment;

        Model _selectedModel;

        List<int> _events_deleted;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            if (Globals.IsSplashStarted)
            {
                TelemetryUtils.InitializeSensorDictionary();
            }

            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.TelemetrySensorConfigurationActivity);

            _selectedModel = Globals.GlobalModelCache.getSelectedModel();

            _telemetryConfiguration = _selectedModel.telemetryConfiguration;

            // Controls are found first because creating the fragment sets the switch and header;
            // the container's visibility is synced to the switch once the fragment is placed.
            FindControls();
            CreateConfigurationFragment();
            InitializeObservers();

            SetFragment(_configurationFragment);

            EnableDisableFragment();
        }

        private void CreateConfigurationFragment()
        {
            string configurationJson = Intent.GetStringExtra(SensorConfigurationKey);
            // Deserialized with the converter that TelemetryConfiguration supplies for slot
            // configurations.
            var configuration = JsonConvert.DeserializeObject<TelemetrySensorConfiguration>(configurationJson, new TelemetryConfiguration.TelemetrySensorConfigurationConverter());

            _displayEnabledSwitch.Checked = configuration.Configuration.Display;

            // Display cannot be toggled for Rx Pack mAh and Flight Pack mAh sensors; the switch
            // keeps the stored value.
            _displayEnabledSwitch.Enabled = configuration.SensorType != TelemetrySensor.SensorType.RxPackMah && configuration.SensorType != TelemetrySensor.SensorType.FlightPackMah;

            Type fragmentType = GetFragmentTypeFromConfiguration(configuration);
            // The fragment type must have a constructor that takes the configuration object.
            _configurationFragment = (TelemetryConfigurationFragment)Activator.CreateInstance(fragmentType, configuration.Configuration);
            _headerBar.Title = TelemetryUtils.GetSensorLangValue(TelemetrySensor.GetNameForSensorType(configuration.SensorType));
        }

        private Type GetFragmentTypeFromConfiguration(TelemetrySensorConfiguration configuration)
        {
            Type configurationType = TelemetrySensor.GetConfigurationTypeForSensorType(configuration.SensorType);
            return ConfigureFragmentHelper.SensorTypeToFragmentTypeLookup[configurationType];
        }

        private void FindControls()
        {
            _removeButton = FindViewById<Button>(Resource.Id.RemoveButton);
            _cancelButton = FindViewById<Button>(Resource.Id.CancelButton);
            _saveButton = FindViewById<Button>(Resource.Id.SaveButton);

            _headerBar = FindViewById<HeaderBarControl>(Resource.Id.TelemetryConfigurationHeader);

            _displayEnabledSwitch = FindViewById<Switch>(Resource.Id.DisplayEnabledSwitch);

            _telemetryConfigurationFragment = FindViewById<FrameLayout>(Resource.Id.TelemetryConfigurationFragment);
        }

        private void InitializeObservers()
        {
            _removeButton.Click += OnRemoveButtonClick;
            _cancelButton.Click += OnCancelButtonClick;
            _saveButton.Click += OnSaveButtonClick;

            _displayEnabledSwitch.CheckedChange += DisplayEnabledToggled;
        }
        private void DisplayEnabledToggled(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            EnableDisableFragment();
        }

        private void EnableDisableFragment()
        {
            // Only hides or shows the container; Display is written into the configuration on
            // Save.
            _telemetryConfigurationFragment.Visibility = _displayEnabledSwitch.Checked ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OnRemoveButtonClick(object sender, EventArgs eventArgs)
        {
            _events_deleted = new List<int>();
            // Display is turned off in the fragment before the telemetry handler is told that
            // min/max warnings changed.
            _configurationFragment.SetDisplayValue(false, true,_events_deleted);
            TelemetryHandler.GetInstance().OnMinMaxWarningPropertyChanged();

            var configuration = new EmptySensorConfiguration();

            // Reusing the starting intent keeps the slot position extra that the caller sent, and
            // the caller reads it back with the result.
            Intent.PutExtra("SensorSelect", TelemetrySensor.GetNameForConfigurationType(typeof(EmptySensorConfiguration)));
            Intent.PutExtra(SensorConfigurationKey, JsonConvert.SerializeObject(configuration));

            SetResult(Result.Ok, Intent);
            Finish();
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

        private void OnSaveButtonClick(object sender, EventArgs eventArgs)
        {
            _events_deleted = new List<int>();
            ITelemetrySensorConfiguration currentConfig = _configurationFragment.Configuration;
            // Display is written before Configure so the applied settings match the switch.
            currentConfig.Display = _displayEnabledSwitch.Checked;

            _configurationFragment.Configure(_displayEnabledSwitch.Checked, _events_deleted);
            TelemetryHandler.GetInstance().OnMinMaxWarningPropertyChanged();

            // Audio events are rebuilt from the global event data and WarningSync is set after the
            // fragment has applied its settings.
            _selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
            _selectedModel.AudioEvent.WarningSync = true;

            // The sensor name extra is left as it came in, so the caller reads this JSON as that
            // same sensor's type.
            Intent.PutExtra(SensorConfigurationKey, JsonConvert.SerializeObject(currentConfig));

            SetResult(Result.Ok, Intent);
            Finish();
        }

        private void SetFragment(AndroidX.Fragment.App.Fragment newFragment)
        {
            _transaction = SupportFragmentManager.BeginTransaction();
            _transaction.Replace(Resource.Id.TelemetryConfigurationFragment, newFragment);
            _transaction.Commit();
        }
    }
}
