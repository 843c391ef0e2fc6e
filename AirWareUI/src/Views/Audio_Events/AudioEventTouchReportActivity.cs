/*
 * Shows one row for each touch report of the selected model, lets the user add reports, and lets
 * one volume be picked for all of them. OnCreate builds a row for every report in model order, and
 * FindControls binds the rows to the adapter and wires the plus and sound buttons.
 * OnActivityResult stores a picked volume and sets volumeChosen. The next OnResume then writes
 * that volume into every content of each report; before any pick, it reads the volume from the
 * reports instead.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using IXInterface;
using Constants = IXInterface.Constants;
using ModelLib.Audio_Events;
using Shared;
using Shared.StorageModels;
using Shared.ViewModels;
using System;
using System.Collections.Generic;
using Model = ModelLib.GenericModel.Model;

namespace AirWare.UI.Views.Audio_Events
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]
    class AudioEventTouchReportActivity :AirWareActivity
    {
        private AudioEventTouchAdapter _adapter;
        private List<AudioEventsSwitchChangedViewModel> list = new List<AudioEventsSwitchChangedViewModel>();
        /// <summary>
        /// Minus one means no volume is known yet. Until one is chosen here, OnResume reads it from
        /// the reports.
        /// </summary>
        private double volume = -1;
        /// <summary>
        /// Becomes true only after a volume parses successfully, and then decides that OnResume
        /// writes rather than reads.
        /// </summary>
        private bool volumeChosen = false;
        private ImageButton SoundButton;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            int id = 1;
            base.OnCreate(savedInstanceState);
            // Without a started splash the activity stops after the base call, so no layout is set
            // and FindControls never runs.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.AudioEventTouchSwitchReportActivity);

            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
            if (selectedModel.AudioEvent.TouchReports != null)
            {
                foreach (TouchReport itm in selectedModel.AudioEvent.TouchReports)
                {
                    // Each report adds one row, in model order, so row i stands for report i.
                    list.Add(new AudioEventsSwitchChangedViewModel { ReportText = Utils.GetInputDeviceName((Constants.DEVID)itm.AssociatedSwitch.EventId), ToggleSwitch = itm.Enable });
                    id++;
                }
            }

            selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);

            // Runs after the list is filled, because the adapter is built on this list.
            FindControls();
        }

        protected override void OnResume()
        {
            base.OnResume();
            int itemIndex = 0;
            foreach (ModelLib.Audio_Events.TouchReport itm in Globals.GlobalModelCache.getSelectedModel().AudioEvent.TouchReports)
            {
                // Rows and reports are matched by position, so both lists must keep the same order
                // and length.
                list[itemIndex].ReportText = Utils.GetInputDeviceName((Constants.DEVID)itm.AssociatedSwitch.EventId);
                // OnActivityResult runs before OnResume when VolumeActivity returns, so a fresh
                // pick reaches every content here.
                if (volumeChosen)
                {
                    foreach (ModelLib.Audio_Events.IContent content in itm.Reports)
                    {
                        content.Volume = volume;
                    }
                }else
                {
                    foreach (ModelLib.Audio_Events.IContent content in itm.Reports)
                    {
                        // The last content read wins: contents at 0.2 and then 0.6 leave volume at
                        // 0.6.
                        volume = content.Volume;
                    }
                }
                
                itemIndex++;
            }
            _adapter.NotifyDataSetChanged();

            VolumeStorageModel analogDevice = Utils.GetVolumeModel();
            // The sound button is shown only when the stored volume model has an analog id of
            // zero; otherwise it keeps the visibility the layout gave it.
            if ((analogDevice != null) && SoundButton != null)
                SoundButton.Visibility = analogDevice.AnalogId == 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
        }

        private void FindControls()
        {
            ListView lstView = FindViewById<ListView>(Resource.Id.ListView);
            LinearLayout imageButtonPlus = FindViewById<LinearLayout>(Resource.Id.imageButtonPlusLayout);
            ImageView imageButtonPlusImage = FindViewById<ImageView>(Resource.Id.imageButtonPlus);
            SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
            // The dark theme takes the drawable named add; every other theme takes add_dark.
            int addcolorKey = (Globals.Theme == AppTheme.Dark) ? Resource.Drawable.add : Resource.Drawable.add_dark;
            imageButtonPlusImage.SetImageResource(addcolorKey);
            _adapter = new AudioEventTouchAdapter(this, list);
            lstView.Adapter = _adapter;
            imageButtonPlus.Click += (object sender, System.EventArgs args) =>
            {
                AudioEventsSwitchChangedViewModel itemart = new AudioEventsSwitchChangedViewModel();
                itemart.ReportText = Resources.GetString(Resource.String.AirWare_16853_13370);
                itemart.ToggleSwitch = true;
                list.Add(itemart);
                //update the model
                Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                selectedModel.AudioEvent.TouchReports.Add(new TouchReport());
                // The new report's model index is taken from the row count, which relies on the
                // model list and the row list having the same length.
                selectedModel.AudioEvent.TouchReports[list.Count - 1].Enable = true;

                // The volume is written only when the new report came with content; any exception
                // from the content lookup is swallowed so the list still refreshes.
                if (list.Count > 0 && selectedModel.AudioEvent.TouchReports.Count > 0 && selectedModel.AudioEvent.TouchReports[list.Count - 1].Reports.Count > 0)
                    try
                    {
                        selectedModel.AudioEvent.TouchReports[list.Count - 1].Reports[list.Count - 1].Volume = volume;
                    }
                    catch (System.Exception) { } 

                _adapter.NotifyDataSetChanged();
            };
            SoundButton.Click += (object sender, System.EventArgs args) =>
                        {
                            Intent intent = new Intent(this, typeof(VolumeActivity));
                            intent.PutExtra("IS_UPDATE_SYSTEM_VOLUME", false);
                            // With no volume known yet, 1.0 is offered as the start value.
                            if (volume == -1)
                                intent.PutExtra("VOLUME_VALUE", "1.0");
                            else
                                intent.PutExtra("VOLUME_VALUE", volume.ToString());
                            StartActivityForResult(intent, 1);
                        };
        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {

            base.OnActivityResult(requestCode, resultCode, data);
            // A cancelled result is not Ok, so it also leaves the state untouched.
            if (resultCode == Result.Ok)
            {
                if (requestCode == 1)
                {
                    try
                    {
                        // A malformed string throws and is logged, leaving the previous state; a
                        // missing string converts to 0.
                        volume = System.Convert.ToDouble(data.GetStringExtra("VOLUME"));
                        volumeChosen = true;
                    }
                    catch (System.Exception exception)
                    {
                        SollazaLogger.WriteLine(exception);
                    }
                }
            }
        }
    }
}
