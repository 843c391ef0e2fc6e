/*
 * Shows the telemetry slots of the selected model as a menu and sends each slot to either a
 * sensor-type picker or a sensor editor. Menu items are built from
 * TelemetryConfiguration.SensorConfigurations, one per slot, and reordered into columns for the
 * adapter. Tapping an empty slot starts TelemetrySensorTypeSelectionActivity, and the picker's
 * result then opens TelemetrySensorConfigurationActivity with a default configuration. Tapping a
 * filled slot opens the editor with the stored configuration. An editor result is written into the
 * slot and the model file is saved, while OnResume rebuilds every item from the configuration. The
 * last two slots can be edited but never switched to another sensor type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using Newtonsoft.Json;
using ModelLib.GenericModel;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using AirWare.UI.BaseClass;
using Java.IO;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;

namespace AirWare.UI.Views.Telemetry
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class TelemetryConfigurationActivity : ListMenuActivity
    {
        /// <summary>
        /// Request codes that OnActivityResult uses to tell a type-picker result from an editor
        /// result.
        /// </summary>
        private const int SensorSelectRequestCode = 0;
        private const int SensorConfigurationRequestCode = 1;

        private const int NumberOfTelemetrySlotsDividedByTwo = TelemetryConfiguration.NumberOfTelemetrySlots / 2;

        /// <summary>
        /// Extra key that carries the slot index out to both child activities and back in their
        /// results.
        /// </summary>
        private const string SelectedPositionKey = "SelectedPosition";
        private const string LabelForEmptySlot = "Empty";

        private List<MenuItem> _menuItems;
        private TelemetryConfiguration _config;
        private TelemetryAutoConfig _autoConfig;

        private Button autoConfig;
        private Button _resetTelem;

        protected override string GetTitle()
        {
            return Resources.GetString(Resource.String.Untranslated_28);
        }

        public Dictionary<string, string> SensorLangTitleList;

        protected override IListAdapter GetListAdapter()
        {
            MenuItem[] menuItemsIninitContainer = ReorderItemsSoTheyAppearInColumnsInsteadOfRows(_menuItems);
            return new MenuItemAdapter(this, menuItemsIninitContainer);
        }

        /// <summary>
        /// The list view produced by the SensorConfigurationMenuItemAdapter stacks the entries vertically.
        /// In order to display them in columns, we need to reorder their X,Y pairs.
        /// We are expecting an even number of entries (12).
        /// </summary>
        /// <returns>A reordered array.</returns>
        /// <param name="menuItems">Menu items.</param>
        private MenuItem[] ReorderItemsSoTheyAppearInColumnsInsteadOfRows(List<MenuItem> menuItems)
        {
            // The array is sized to the slot count, so menuItems must hold no more than
            // NumberOfTelemetrySlots entries; any index not filled stays null.
            MenuItem[] reorderedItems = new MenuItem[TelemetryConfiguration.NumberOfTelemetrySlots];
            for (int i = 0; i < menuItems.Count; i++)
            {
                int newPosition = GetReorderedPositionFromOriginal(i);
                reorderedItems[newPosition] = menuItems[i];
            }
            return reorderedItems;
        }

        /// <summary>
        /// Maps a slot index to an adapter index: the first half goes to even indexes and the
        /// second half to odd ones. With 12 slots half is 6, so 0 becomes 0, 5 becomes 10, 6
        /// becomes 1 and 11 becomes 11, placing slots 1–6 in one column and 7–12 beside them.
        /// </summary>
        private int GetReorderedPositionFromOriginal(int p)
        {
            if (p < NumberOfTelemetrySlotsDividedByTwo)
            {   
                return 2 * p;   
            }   
            else   
            return 2 * (p - NumberOfTelemetrySlotsDividedByTwo) + 1;   
        }
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The language dictionary, configuration, menu items and layout id are prepared before
            // base.OnCreate, and GetListAdapter reads _menuItems. When the splash has not started,
            // all of this is skipped and the method returns right after base.OnCreate without
            // wiring any button.
            PreOnCreate();

            if (Globals.IsSplashStarted)
            {
                FillLangTitlesvalues();
                _config = GetTelemetryConfiguration();
                InitializeMenuItemsFromConfiguration(_config.SensorConfigurations);
                LayoutResourceId = Resource.Layout.TelemetryConfigurationActivity;
            } 

            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
                return;

            Button addBtn = FindViewById<Button>(Resource.Id.FileSettingsButton);
            addBtn.Click += OnFileSettingsButtonClicked;

            Button overview = FindViewById<Button>(Resource.Id.OverViewSetupButton);
            overview.Click += OverViewSetupButton_Click;

            autoConfig = FindViewById<Button>(Resource.Id.AutoConfig);
            autoConfig.Click += AutoConfig_Click;

            _resetTelem = FindViewById<Button>(Resource.Id.ResetTelem);
            _resetTelem.Click += ResetTelem_Click;

            Button settingsButton = FindViewById<Button>(Resource.Id.SettingsButton);
            settingsButton.Click += SettingsButton_Click;

            Button addGuagePanelBtn = FindViewById<Button>(Resource.Id.GaugePanelSetupButton);
            addGuagePanelBtn.Click += GaugePanelSetupButton_Click;
            // The gauge panel button is shown only when the feature flags report telemetry gauges
            // as supported.
            addGuagePanelBtn.Visibility = Globals.Features.TelemetryGaugesSupported ? ViewStates.Visible : ViewStates.Gone;
        }

        private void GaugePanelSetupButton_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(GaugePanelManagementActivity));
        }

        private void OverViewSetupButton_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(TelemPanelManagementActivity));
        }

        private void AutoConfig_Click(object sender, EventArgs e)
        {
            // The button is disabled and handed to TelemetryAutoConfig together with this
            // activity; the result comes back through AnalysisComplete.
            autoConfig.Enabled = false;
            _autoConfig = new TelemetryAutoConfig(this, autoConfig);
            _autoConfig.AnalysisComplete += AutoConfig_AnalysisComplete;
        }

        private void ResetTelem_Click(object sender, EventArgs e)
        {
            TelemetryHandler.GetInstance().Reset();
            Toast.MakeText(Application.Context, GetString(Resource.String.Toast_TelemetryReset), ToastLength.Short).Show();
        }

        private void SettingsButton_Click(object sender, System.EventArgs e)
        {
            StartActivity(typeof(TelemetrySettingsActivity));
        }

        private void OnFileSettingsButtonClicked(object sender, System.EventArgs e)
        {
            StartActivity(typeof(TelemetryFileSettingsActivity));
        }

        private void AutoConfig_AnalysisComplete(object sender, PropertyChangedEventArgs e)
        {
            // Unsubscribes first, so each click handles a single analysis result.
            _autoConfig.AnalysisComplete -= AutoConfig_AnalysisComplete;

            // The detected sensor types arrive as the sender; if it is not that list type, the
            // cast yields null.
            List<TelemetrySensor.SensorType> sensorTypes = sender as List<TelemetrySensor.SensorType>;

            // The menu is rebuilt from _config, on the UI thread, only when the helper reports a
            // change; the model file is saved either way.
            bool updated = AutoConfigHelper.DoAutoConfig(this, sensorTypes);
            if (updated) 
            {
                RunOnUiThread(() => 
                {
                    InitializeMenuItemsFromConfiguration(_config.SensorConfigurations);
                    RefreshList();
                    TelemetryWarningProcessor.ResetPowerOnCheck();
                });
            }

            Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
        }

        private void InitializeMenuItemsFromConfiguration(TelemetrySensorConfiguration[] sensorConfigurations)
        {
            _menuItems = new List<MenuItem>();

            // One item per configuration entry in slot order, so an item's index in _menuItems
            // equals its slot position, which UpdateMenuItemForSelection relies on.
            for (int position = 0; position < sensorConfigurations.Count(); position++)
            {
                AddMenuItemFromConfiguration(position, sensorConfigurations[position]);
            }
        }

        private void AddMenuItemFromConfiguration(int position, TelemetrySensorConfiguration configuredSensor)
        {
            string sensorTitle = GetMenuLabelForConfiguredSensor(configuredSensor);

            // Maps the sensor name to its display string using the dictionary loaded by
            // FillLangTitlesvalues.
            string sensorlang = TelemetryUtils.GetSensorLangValue(sensorTitle);
            AddMenuItem(position, sensorlang);
        }

        private static string GetMenuLabelForConfiguredSensor(TelemetrySensorConfiguration configuredSensor)
        {
            // A null slot is labelled "Empty"; otherwise the label is the name for the stored
            // sensor type.
            return configuredSensor != null ? TelemetrySensor.GetNameForSensorType(configuredSensor.SensorType) : LabelForEmptySlot;
        }

        private void AddMenuItem(int position, string title)
        {
            // The lambda captures this item's own position parameter, so each entry reopens its
            // own slot.
            _menuItems.Add(new MenuItemWithTitlesAndDrawables
            {
                RightDrawable = Resource.Drawable.icon_chevron,
                Title = FormatTitleForPositionAndSensorType(position, title),
                TargetFunction = () => StartAppropriateActivity(position),
            });
        }

        private void StartAppropriateActivity(int position)
        {
            // Three cases: an empty slot that may change opens the type picker, a filled slot
            // opens its editor with the stored configuration, and an empty slot in one of the last
            // two positions does nothing.
            if (PositionIsEmpty(position) && UserCanChangeSensorInPosition(position))
            {
                StartSensorSelectActivity(position);
            }
            else if(!PositionIsEmpty(position))
            {
                var selectedSensor = TelemetrySensor.GetNameForSensorType(_config.SensorConfigurations[position].SensorType);
                StartSensorConfigurationActivity(position, selectedSensor);
            }                       
        }

        private bool PositionIsEmpty(int position)
        {
            return _config.SensorConfigurations[position].SensorType == TelemetrySensor.SensorType.Empty;
        }

        private static bool UserCanChangeSensorInPosition(int position)
        {
            int numberOfTelemetrySlots = TelemetryConfiguration.NumberOfTelemetrySlots;
            // The last two slots are fixed: with 12 slots, positions 10 and 11 (shown as 11 and
            // 12) return false.
            return position != numberOfTelemetrySlots - 2 && position != numberOfTelemetrySlots - 1;
        }

        private void StartSensorSelectActivity(int position)
        {
            var intent = new Intent(this, typeof(TelemetrySensorTypeSelectionActivity));
            intent.PutExtra(SelectedPositionKey, position);
            StartActivityForResult(intent, SensorSelectRequestCode);
        }

        private static TelemetryConfiguration GetTelemetryConfiguration()
        {
            Model model = Globals.GlobalModelCache.getSelectedModel();
            return model.telemetryConfiguration;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent resultIntent)
        {
            base.OnActivityResult(requestCode, resultCode, resultIntent);

            // A cancelled child changes nothing; otherwise the request code picks the result
            // handler.
            if (resultCode == Result.Canceled)
                return;

            if (requestCode == SensorSelectRequestCode)
                OnSensorSelectResult(resultIntent);

            if (requestCode == SensorConfigurationRequestCode)
                OnSensorConfigurationResult(resultIntent);
        }

        private void OnSensorSelectResult(Intent resultIntent)
        {
            int selectedPosition = GetSelectedPositionFromIntent(resultIntent);
            // A missing position reads as -1 and is ignored, as is a fixed slot.
            if (selectedPosition == -1 || !UserCanChangeSensorInPosition(selectedPosition))
                return;

            string sensorSelected = resultIntent.GetStringExtra("SensorSelect");
            Type configType = TelemetrySensor.GetConfigurationTypeForName(sensorSelected);
            // Creates a fresh configuration of the class registered for the picked name, which
            // needs a parameterless constructor and must implement ITelemetrySensorConfiguration.
            // Nothing is stored yet; the slot only changes when the editor returns Ok.
            var initialConfig = new TelemetrySensorConfiguration((ITelemetrySensorConfiguration)Activator.CreateInstance(configType));

            StartSensorConfigurationActivity(selectedPosition, sensorSelected, initialConfig);
        }

       
        private void StartSensorConfigurationActivity(int position, string selectedSensor, TelemetrySensorConfiguration configuration = null)
        {
            var intent = new Intent(this, typeof(TelemetrySensorConfigurationActivity));
            intent.PutExtra(SelectedPositionKey, position);
            intent.PutExtra("SensorSelect", selectedSensor);

            // The editor gets the passed configuration for a newly picked sensor, or the slot's
            // stored one when editing an existing sensor.
            if (configuration != null)
            {
                intent.PutExtra("SensorConfiguration", JsonConvert.SerializeObject(configuration));
            }
            else
            {
                intent.PutExtra("SensorConfiguration", JsonConvert.SerializeObject(_config.SensorConfigurations[position]));
            }

            StartActivityForResult(intent, SensorConfigurationRequestCode);
        }

        private void OnSensorConfigurationResult(Intent resultIntent)
        {
            string sensorSelected = resultIntent.GetStringExtra("SensorSelect");
            int selectedPosition = GetSelectedPositionFromIntent(resultIntent);
            TelemetrySensorConfiguration sensorConfiguration = GetSensorConfigurationFromIntent(resultIntent);

            // A fixed slot accepts only a result of the type it already holds, so a Remove there,
            // which returns an Empty configuration, is dropped.
            if (!UserCanChangeSensorInPosition(selectedPosition) && !ConfigurationIsForSameTypeAsExisting(selectedPosition, sensorConfiguration))
                return;
            UpdateMenuItemForSelection(selectedPosition, sensorSelected);
            // Writes into the model's configuration array and then saves the model file.
            StoreSensorSlotAssignment(selectedPosition, sensorConfiguration);
        }

        private bool ConfigurationIsForSameTypeAsExisting(int position, TelemetrySensorConfiguration sensorConfiguration)
        {
            return _config.SensorConfigurations[position].SensorType == sensorConfiguration.SensorType;
        }

        private void StoreSensorSlotAssignment(int position, TelemetrySensorConfiguration sensorConfiguration)
        {
            _config.SensorConfigurations[position] = sensorConfiguration;
            Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
        }

        private void UpdateMenuItemForSelection(int position, string selectedSensor)
        {
            // Sets the title from the name as returned; OnResume, which Android runs after
            // OnActivityResult, then rebuilds every item from the stored configuration.
            var menuItem = _menuItems[position] as MenuItemWithTitlesAndDrawables;
            if (menuItem == null)
                return;

            menuItem.Title = FormatTitleForPositionAndSensorType(position, selectedSensor);
        }

        protected override void OnResume()
        {
            base.OnResume();
            FillLangTitlesvalues();
            // The configuration is reloaded each time the activity comes to the front, so changes
            // made by the child activities show up.
            _config = GetTelemetryConfiguration();
            InitializeMenuItemsFromConfiguration(_config.SensorConfigurations);
            RefreshList();
        }

        private static string FormatTitleForPositionAndSensorType(int position, string selectedSensor)
        {
            // Produces the 1-based slot label: position 0 with "Volts" gives "1: Volts".
            return string.Format("{0}: {1}", position + 1, selectedSensor);
        }

        private static int GetSelectedPositionFromIntent(Intent intent)
        {
            return intent.GetIntExtra(SelectedPositionKey, -1);
        }

        private static TelemetrySensorConfiguration GetSensorConfigurationFromIntent(Intent intent)
        {
            string configJson = intent.GetStringExtra("SensorConfiguration");
            var sensorSelected = intent.GetStringExtra("SensorSelect");

            // The JSON is read back as the configuration class registered for the sensor name
            // returned in the same intent.
            return new TelemetrySensorConfiguration(configJson, TelemetrySensor.GetConfigurationTypeForName(sensorSelected));
        }

        private void FillLangTitlesvalues()
        {
            TelemetryUtils.InitializeSensorDictionary();
        }

    }
}
