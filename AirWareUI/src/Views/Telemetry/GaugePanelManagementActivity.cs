/*
 * Lists the gauge panels of the selected model and lets the user add, delete and open them. The
 * activity and its adapter share the model's own panel list, so adds and deletes change the model
 * directly, and OnDestroy writes the selected model to file. OnResume refreshes the list, so
 * changes made on the panel configuration screen, such as a new name, show up on return.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using ModelLib.GenericModel;
using Shared;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;
using static Android.Widget.AdapterView;

namespace AirWare.UI.Views.Telemetry
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public class GaugePanelManagementActivity : AirWareActivity
    {
        private Model _selectedModel;
        private PanelAdapter _adapter;
        /// <summary>
        /// This is the same List instance as the model's GaugePanel.Panels, held by reference, so
        /// adding or removing here changes the model itself.
        /// </summary>
        private List<TelemetryPanel<SensorGaugeModel>> _panels;
        private TelemetryPanelGroup<SensorGaugeModel> _panelGroup;
        /// <summary>
        /// Localized base text used to name new panels and label unnamed ones.
        /// </summary>
        private string _defaultTitle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.GenericListScreen);

            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            _panelGroup = _selectedModel.telemetryConfiguration.GaugePanel;
            _panels = _selectedModel.telemetryConfiguration.GaugePanel.Panels;
            _defaultTitle = Resources.GetString(Resource.String.GaugePanel);

            FindControls();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            // Update file
            if (Globals.GlobalModelCache != null)
            {
                Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Rebinds every row so that panel names edited on another screen are shown.
            _adapter.NotifyDataSetChanged();
        }

        private void FindControls()
        {
            // Instruction field
            HeaderBarControl headerMsg = FindViewById<HeaderBarControl>(Resource.Id.headerBar);

            // List view to contain the gauge panels
            ListView listView = FindViewById<ListView>(Resource.Id.ListView);
            LinearLayout imageButtonPlusLayout = FindViewById<LinearLayout>(Resource.Id.imageButtonPlusLayout);
            ImageView imageButtonPlus = FindViewById<ImageView>(Resource.Id.imageButtonPlus);
            int imageRecoure = (Globals.Theme == AppTheme.Light) ? Resource.Drawable.add : Resource.Drawable.add_dark;
            imageButtonPlus.SetImageResource(imageRecoure);

            headerMsg.Title = Resources.GetString(Resource.String.GaugePanelSetup);

            //Adding panels
            imageButtonPlusLayout.Click += (s, e) =>
            {
                // A new panel takes the group's default row and column counts. It is named with
                // the default title plus count + 1, so with two panels it gets "<title> 3". After
                // a deletion this can repeat an existing name: from panels 1, 2 and 3, deleting
                // the first and then adding one gives a second "3".
                TelemetryPanel<SensorGaugeModel> newPanel = new TelemetryPanel<SensorGaugeModel>(_panelGroup.DefaultRowCount, _panelGroup.DefaultColumnCount);
                newPanel.Name = _defaultTitle + " " + (_panels.Count + 1).ToString();
                _panels.Add(newPanel);
                _adapter.NotifyDataSetChanged();
            };

            _adapter = new PanelAdapter(this, _panels, _defaultTitle);
            listView.Adapter = _adapter;
        }

        /// <summary>
        /// Adapter rows over the shared panel list. Because it holds the list reference, calling
        /// NotifyDataSetChanged is enough after the list changes.
        /// </summary>
        private class PanelAdapter : BaseAdapter<TelemetryPanel<SensorGaugeModel>>
        {
            private Activity _context = null;
            private List<TelemetryPanel<SensorGaugeModel>> _panels;
            private string _defaultTitle;

            public PanelAdapter(Activity context, List<TelemetryPanel<SensorGaugeModel>> panels, string defaultTitle) :
                base()
            {
                _context = context;
                _panels = panels;
                _defaultTitle = defaultTitle;
            }

            public override TelemetryPanel<SensorGaugeModel> this[int position]
            {
                get { return _panels[position]; }
            }

            public override int Count
            {
                get { return _panels.Count; }
            }

            /// <summary>
            /// Returns the position itself, boxed as the Java object; the indexer is what returns
            /// the panel.
            /// </summary>
            public override Java.Lang.Object GetItem(int position)
            {
                return position;
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            /// <summary>
            /// A new row view is inflated on every call and convertView is not reused. So each
            /// handler below is attached to a fresh view exactly once and captures this call's
            /// position.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                //Loading panels

                View view = _context.LayoutInflater.Inflate(Resource.Layout.GenericListItemLayout, parent, false);
                TelemetryPanel<SensorGaugeModel> panel = this[position];
                RelativeLayout panelLayout = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout);
                TextView panelName = view.FindViewById<TextView>(Resource.Id.lblReport);
                Switch switchButton = view.FindViewById<Switch>(Resource.Id.DisplayEnabledSwitch);
                ImageView deleteButton = view.FindViewById<ImageView>(Resource.Id.imgviewDelete);
                ImageView arrowButton = view.FindViewById<ImageView>(Resource.Id.imgviewArrow);

                // The enable switch in the shared row layout is hidden, because panel rows have no
                // toggle.
                switchButton.Visibility = ViewStates.Invisible;

                // An unnamed panel shows the default title with its 1-based position, for example
                // "<title> 1" at position 0. This label is not written back to the panel.
                if (string.IsNullOrEmpty(_panels[position].Name))
                {
                    panelName.Text = _defaultTitle + " " + (position + 1).ToString();
                }
                else
                {
                    panelName.Text = _panels[position].Name;
                }

                //Deleting panels
                deleteButton.Click += (s, e) =>
                {
                    // Removes the panel at the captured position from the shared list. The removal
                    // reaches the file only when the activity is destroyed.
                    var itemToRemove = _panels[position];
                    _panels.Remove(itemToRemove);
                    NotifyDataSetChanged();
                };
                int deleteColor = (Globals.Theme == AppTheme.Light) ? Resource.Drawable.delete : Resource.Drawable.delete_dark;
                deleteButton.SetImageResource(deleteColor);

                //Start Panel Configure Activity for selected panel
                panelLayout.Click += (s, e) =>
                {
                    // Both the row and the arrow open PanelConfigurationActivity with the
                    // gauge-panel flag and this row's index.
                    Intent PanelNumberIntent = new Intent(_context, typeof(PanelConfigurationActivity));
                    PanelNumberIntent.PutExtra("IsGaugePanel", true);
                    PanelNumberIntent.PutExtra("PanelIndex", position);
                    _context.StartActivity(PanelNumberIntent);
                };

                //Set here for background changes
                int back = (Globals.Theme == AppTheme.Light) ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
                panelLayout.SetBackgroundResource(back);

                //Start Panel Configure Activity for selected panel
                arrowButton.Click += (s, e) =>
                {
                    Intent PanelNumberIntent = new Intent(_context, typeof(PanelConfigurationActivity));
                    PanelNumberIntent.PutExtra("IsGaugePanel", true);
                    PanelNumberIntent.PutExtra("PanelIndex", position);
                    _context.StartActivity(PanelNumberIntent);
                };

                return view;
            }
        }
    }
}
