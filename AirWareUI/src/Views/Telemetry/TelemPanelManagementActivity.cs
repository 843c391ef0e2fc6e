/*
 * Lists the selected model's telemetry dashboard panels and lets the user add a panel, delete one,
 * or open one for configuration. OnCreate takes the panel list from the global model cache, and
 * both the activity and its PanelAdapter hold that same list object, so adding and removing rows
 * edits the model directly. Tapping a row or its arrow starts PanelConfigurationActivity with the
 * row index. OnResume refreshes the rows when the screen returns to the front, and OnDestroy saves
 * the selected model through Utils.HandleUpdateModelFile.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Telemetry;
using ModelLib.GenericModel;
using Shared;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Text;

namespace AirWare.UI.Views.Telemetry
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class TelemPanelManagementActivity : AirWareActivity
    {
        private Model _selectedModel;
        private PanelAdapter _adapter;
        /// <summary>
        /// Holds the same List object as _panelGroup.Panels, so changes made through this field are
        /// changes to the model's dashboard.
        /// </summary>
        private List<TelemetryPanel<SensorConfigurationModel>> _panels;
        private TelemetryPanelGroup<SensorConfigurationModel> _panelGroup;
        private string _defaultTitle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without the splash flag, setup returns before the layout, model fields and adapter
            // are assigned.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.GenericListScreen);

            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            _panelGroup = _selectedModel.telemetryConfiguration.TelemetryDashboard;
            _panels = _panelGroup.Panels;

            // Label used to name new panels and to title rows whose panel has no name.
            _defaultTitle = Resources.GetString(Resource.String.TelemetryPanel);

            FindControls();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (!Globals.IsSplashStarted)
            {
                return;
            }

            if (Globals.GlobalModelCache != null)
            {
                Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Rebinds every row so that panel data changed while another screen was in front is
            // shown again.
            _adapter.NotifyDataSetChanged();
        }

        private void FindControls()
        {
            var headerBar = FindViewById<HeaderBarControl>(Resource.Id.headerBar);
            var listView = FindViewById<ListView>(Resource.Id.ListView);
            var imageButtonPlusLayout = FindViewById<LinearLayout>(Resource.Id.imageButtonPlusLayout);
            var imgbuttonPlus = FindViewById<ImageView>(Resource.Id.imageButtonPlus);

            // Theme - Add Button
            int drawableId = (Globals.Theme == AppTheme.Light) ? Resource.Drawable.add : Resource.Drawable.add_dark;
            imgbuttonPlus.SetImageResource(drawableId);

            // The adapter receives the shared list reference, not a copy, so its Count and indexer
            // always reflect the current model list.
            _adapter = new PanelAdapter(this, _panels, _defaultTitle);
            listView.Adapter = _adapter;
            headerBar.Title = Resources.GetString(Resource.String.OverviewSetup);

            imageButtonPlusLayout.Click += (object s, EventArgs e) =>
            {
                // A new panel takes its grid size from the group's default row and column counts.
                var newPanel = new TelemetryPanel<SensorConfigurationModel>(_panelGroup.DefaultRowCount, _panelGroup.DefaultColumnCount);
                // The number is the list size after the add. With 3 panels the new one is named
                // "<title> 4". Names are not checked for uniqueness, so deleting panel 2 of 3 and
                // then adding one gives a second "<title> 3".
                newPanel.Name = _defaultTitle + " " + (_panels.Count + 1);
                _panels.Add(newPanel);
                _adapter.NotifyDataSetChanged();
            };
        }

        // listivew adapter
        private class PanelAdapter : BaseAdapter<TelemetryPanel<SensorConfigurationModel>>
        {
            private Activity _context;
            private List<TelemetryPanel<SensorConfigurationModel>> _panels;
            private string _defaultTitle;

            public PanelAdapter(Activity context, List<TelemetryPanel<SensorConfigurationModel>> panels, string defaultTitle)
            {
                _context = context;
                _panels = panels;
                _defaultTitle = defaultTitle;
            }

            public override TelemetryPanel<SensorConfigurationModel> this[int position]
            {
                get { return _panels[position]; }
            }

            public override int Count
            {
                get { return _panels.Count; }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                // Returns the row position itself rather than the panel. Code that needs the panel
                // uses the typed indexer.
                return position;
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // A fresh row is inflated on every call and convertView is never reused. Because
                // of this, the click handlers below are attached exactly once, to a new view.
                View view = _context.LayoutInflater.Inflate(Resource.Layout.GenericListItemLayout, parent, false);
                TelemetryPanel<SensorConfigurationModel> current = this[position];

                var constaintLayout = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout);
                var imageButtonDelete = view.FindViewById<ImageView>(Resource.Id.imgviewDelete);
                var imageButtonArrow = view.FindViewById<ImageView>(Resource.Id.imgviewArrow);
                var reportTextView = view.FindViewById<TextView>(Resource.Id.lblReport);
                var switchView = view.FindViewById<Switch>(Resource.Id.DisplayEnabledSwitch);

                // Hide Uneeded Switch
                switchView.Visibility = ViewStates.Invisible;

                // Set Report Text based on whether there is a name or not
                reportTextView.Text = string.IsNullOrEmpty(_panels[position].Name) ? _defaultTitle + " " + (position + 1) : _panels[position].Name;

                // Delete Trash
                imageButtonDelete.Click += (object s, EventArgs e) =>
                {
                    // The position was captured when the row was bound. NotifyDataSetChanged
                    // rebinds all rows, so the indices captured in later rows match their new
                    // positions again.
                    var panel = _panels[position];
                    _panels.Remove(panel);
                    NotifyDataSetChanged();
                };

                // Theme - Trash Icon
                int trashDrawableId = (Globals.Theme == AppTheme.Light) ? Resource.Drawable.delete : Resource.Drawable.delete_dark;
                imageButtonDelete.SetImageResource(trashDrawableId);

                // Modify Panel Click
                constaintLayout.Click += (object s, EventArgs e) =>
                {
                    var panelConfigActivityIntent = new Intent(_context, typeof(PanelConfigurationActivity));
                    panelConfigActivityIntent.PutExtra("IsGaugePanel", false);
                    // Passes the list index under "PanelIndex" with "IsGaugePanel" false. The
                    // arrow click below builds the same intent.
                    panelConfigActivityIntent.PutExtra("PanelIndex", position);
                    _context.StartActivity(panelConfigActivityIntent);
                };

                // Theme - Background Color
                int bkgColor = (Globals.Theme == AppTheme.Light) ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
                constaintLayout.SetBackgroundResource(bkgColor);

                // Modify Panel Arrow Click
                imageButtonArrow.Click += (object s, EventArgs e) =>
                {
                    // Same navigation as a tap on the row body, so either target opens the panel's
                    // configuration.
                    var panelConfigActivityIntent = new Intent(_context, typeof(PanelConfigurationActivity));
                    panelConfigActivityIntent.PutExtra("IsGaugePanel", false);
                    panelConfigActivityIntent.PutExtra("PanelIndex", position);
                    _context.StartActivity(panelConfigActivityIntent);
                };

                return view;
            }
        }
    }
}
