/*
 * Holds three activities. The first lists a single fixed entry that opens
 * CustomVoiceSetupActivity. The second offers three report types and starts one activity per type
 * by matching the clicked text. The third, in the Telemetry namespace, lists the selected model's
 * dashboard configuration, adds entries from the add button, and saves the model file on pause.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using static Android.Views.View;
using Android.Widget;
using Android.OS;
using Android.Preferences;
using Android.Views;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using Android.Content.PM;

using ModelLib.GenericModel;
using Shared;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class CustomVoiceSetupListView : AirWareActivity
    {
        private ListView _menuList;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.CustomVoiceSetupListView);

            _menuList = FindViewById<ListView>(Resource.Id.CustomVoiceSetupListView);

            var items = new List<string> { "< Add New Sound Event >" };
            _menuList.Adapter = new ArrayAdapter<string>(this, Resource.Layout.SimpleListItemWithPadding, items);

            // Any click opens the setup activity; the position is ignored because the list holds
            // only one entry.
            _menuList.ItemClick += (sender, args) =>
            {
                Console.WriteLine("CLicked Item");
                StartActivity(typeof(CustomVoiceSetupActivity));
            };
        }
    }

    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class CustomVoiceSetupActivity : AirWareActivity
    {
        private ListView _menuList;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.CustomVoiceSetupActivity);

            _menuList = FindViewById<ListView>(Resource.Id.CustomVoiceSetupActivity);

            var customTypes = new List<string>
            {
                Resources.GetString(Resource.String.Switch_Change_Reports),
                Resources.GetString(Resource.String.AirWare_24442_45686),
                Resources.GetString(Resource.String.AirWare_32099_97169)
            };
            _menuList.Adapter = new ArrayAdapter<string>(this, Resource.Layout.SimpleListItemWithPadding, customTypes);

            _menuList.ItemClick += (sender, args) =>
            {
                // The choice is made by comparing the clicked text with the resource strings. If
                // two of those strings were equal, the first matching branch would win, and text
                // that matches none starts nothing.
                string selectedItem = _menuList.GetItemAtPosition(args.Position).ToString();

                if (selectedItem == customTypes[0])
                {
                    StartActivity(typeof(SwitchChangeReportActivity));
                }
                else if (selectedItem == customTypes[1])
                {
                    StartActivity(typeof(SteppingEventsActivity));
                }
                else if (selectedItem == customTypes[2])
                {
                    StartActivity(typeof(GenericSwitchReportsActivity));
                }

                Console.WriteLine("Clicked Item: {0}", selectedItem);
            };
        }
    }
}

namespace AirWare.UI.Views.Telemetry
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]

    public class TelemetryDashboardSetupActivity_obsolete : AirWareActivity
    {
        private Shared.StorageModels.Telemetry.Configuration.TelemetryConfiguration _telemConfig;
        private ListView listview;
        private ImageView btnAdd;
        private Adapters.TelemetryPanelAdapter<Shared.ViewModels.SensorConfigurationModel> adapter;
        private ModelLib.GenericModel.Model selectedModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.TelemetryDashboardGaugePanelSetupActivity);

            FindControls();
            // ReadTelemetryConfiguration must run first, because it assigns _telemConfig; this
            // check then creates the dashboard so the adapter never receives a null collection.
            ReadTelemetryConfiguration();

            if (_telemConfig.TelemetryDashboard == null)
            {
                _telemConfig.AddTelemetryDashboardConfig();
            }

            adapter = new Adapters.TelemetryPanelAdapter<Shared.ViewModels.SensorConfigurationModel>(this, _telemConfig.TelemetryDashboard);
            listview.Adapter = adapter;
            SetupEventHandler();
        }

        /// <summary>
        /// This method finds viewport controls and initializes
        /// </summary>
        private void FindControls()
        {
            listview = FindViewById<ListView>(Resource.Id.lstGaugePanel);
            btnAdd = FindViewById<ImageView>(Resource.Id.imgAddAnalogInputWarning);
        }

        private void SetupEventHandler()
        {
            btnAdd.Click += BtnAddClick;
        }

        /// <summary>
        /// Once add is clicked it adds the viewmodel to config model
        /// and notifies changes to update the listview
        /// </summary>
        private void BtnAddClick(object sender, EventArgs e)
        {
            // The button stays disabled while the new entry is added and the adapter is notified,
            // and NotifyDataSetChanged makes the list reread the dashboard collection, including
            // the new item.
            btnAdd.Enabled = false;
            _telemConfig.TelemetryDashboard.Add();
            adapter.NotifyDataSetChanged();
            btnAdd.Enabled = true;
        }

        private void ReadTelemetryConfiguration()
        {
            selectedModel = Globals.GlobalModelCache.getSelectedModel();
            _telemConfig = selectedModel.telemetryConfiguration;
            if (_telemConfig.GaugePanel == null)
            {
                _telemConfig.AddGaugePanelConfig();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // The model file is rewritten on every pause, so any edits made through the adapter
            // are persisted when the user leaves.
            Utils.HandleUpdateModelFile(this, selectedModel);
        }
    }
}
