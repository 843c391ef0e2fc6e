/*
 * Shows one row for each switch report of the selected model, lets the user add reports, and lets
 * one volume be picked for all of them. OnCreate builds a row for every report without filtering,
 * so row i matches model report i; FindControls binds the rows to the adapter and wires the plus
 * and sound buttons. OnActivityResult stores a picked volume and sets volumeChosen. The next
 * OnResume then writes that volume into every content of each report; before any pick, it reads
 * the volume from the reports instead.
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
using ModelLib;
using Shared;
using Shared.StorageModels;
using Shared.ViewModels;
using System.Collections.Generic;
using Model = ModelLib.GenericModel.Model;

namespace AirWare.UI.Views.Audio_Events
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]
    public class AudioEventSwitchChangeReportActivity :AirWareActivity
    {
        private AudioEventSwitchChangeAdapter _audioEventSwitchChangeAdapter;
        private List<AudioEventsSwitchChangedViewModel> list = new List<AudioEventsSwitchChangedViewModel>();
        /// <summary>
        /// Minus one means no volume is known yet. Until one is chosen here, OnResume reads it from
        /// the reports.
        /// </summary>
        private double volume = -1;
        /// <summary>
        /// Becomes true only after a volume parses successfully, and stays true for the life of the
        /// activity.
        /// </summary>
        private bool volumeChosen = false;
        private ImageButton SoundButton;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without a started splash the activity stops after the base call, so no layout is set
            // and FindControls never runs.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.AudioEventSwitchChangeReports);
            
            int id = 1;
            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
            if (selectedModel.AudioEvent.SwitchReports != null)
            {
                foreach (ModelLib.Audio_Events.SwitchReport itm in selectedModel.AudioEvent.SwitchReports)
                {
                    // The row text is the device name from the report's switch event id, and the
                    // toggle copies the report's Enable flag.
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
            foreach (ModelLib.Audio_Events.SwitchReport itm in Globals.GlobalModelCache.getSelectedModel().AudioEvent.SwitchReports)
            {
                // Stops once the model holds more reports than there are rows, so the list index
                // stays in range.
                if (itemIndex >= list.Count)
                    break;
                list[itemIndex].ReportText = Utils.GetInputDeviceName((Constants.DEVID)itm.AssociatedSwitch.EventId);

                // OnActivityResult runs before OnResume when VolumeActivity returns, so a fresh
                // pick is applied here to every content of every report.
                if (volumeChosen)
                {
                    foreach (ModelLib.Audio_Events.IContent content in itm.Reports)
                    {
                        content.Volume = volume;
                    }
                }
                else {
                    foreach (ModelLib.Audio_Events.IContent content in itm.Reports)
                    {
                        // The last content read wins: contents at 0.3 and then 0.9 leave volume at
                        // 0.9.
                        volume = content.Volume;
                    }
                }
                itemIndex++;
            }
            _audioEventSwitchChangeAdapter.NotifyDataSetChanged();

            VolumeStorageModel analogDevice = Utils.GetVolumeModel();
            // The sound button is shown only when the stored volume model has an analog id of
            // zero; with no volume model it keeps its earlier visibility.
            if ((analogDevice != null) && SoundButton != null)
                SoundButton.Visibility = analogDevice.AnalogId == 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
        }

        private void FindControls()
        {
            LinearLayout imageButtonPlus = FindViewById<LinearLayout>(Resource.Id.imageButtonPlusLayout);
            ImageView imageButtonPlusImage = FindViewById<ImageView>(Resource.Id.imageButtonPlus);
            SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);

            // The dark theme takes the drawable named add; every other theme takes add_dark.
            int addcolorKey = (Globals.Theme == AppTheme.Dark) ? Resource.Drawable.add : Resource.Drawable.add_dark;
            imageButtonPlusImage.SetImageResource(addcolorKey);
            SoundButton.Visibility = Android.Views.ViewStates.Visible;
            ListView listView = FindViewById<ListView>(Resource.Id.ListView);
            imageButtonPlus.Click += (object sender, System.EventArgs args) =>
             {
                 AudioEventsSwitchChangedViewModel itemart = new AudioEventsSwitchChangedViewModel();
                 itemart.ReportText = Resources.GetString(Resource.String.AirWare_16853_13370);
                 itemart.ToggleSwitch = true;
                 list.Add(itemart);
                 //update the model
                 Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                 selectedModel.AudioEvent.SwitchReports.Add(new ModelLib.Audio_Events.SwitchReport());
                 // The new report's model index is taken from the row count, which relies on the
                 // model list and the row list having the same length, as OnCreate builds them.
                 selectedModel.AudioEvent.SwitchReports[list.Count - 1].Enable = true;

                 // The volume is written only when the new report came with content; any exception
                 // from the content lookup is swallowed so the list still refreshes.
                 if (list.Count > 0 && selectedModel.AudioEvent.SwitchReports.Count > 0 && selectedModel.AudioEvent.SwitchReports[list.Count - 1].Reports.Count > 0)
                     try
                     {
                         selectedModel.AudioEvent.SwitchReports[list.Count - 1].Reports[list.Count - 1].Volume = volume;
                     }
                     catch (System.Exception) { }
                 _audioEventSwitchChangeAdapter.NotifyDataSetChanged();
             };
            _audioEventSwitchChangeAdapter = new AudioEventSwitchChangeAdapter(this, list);
            listView.Adapter = _audioEventSwitchChangeAdapter;
            SoundButton.Click += (object sender, System.EventArgs args) =>
                        {
                            Intent intent = new Intent(this, typeof(VolumeActivity));
                            intent.PutExtra("IS_UPDATE_SYSTEM_VOLUME", false);
                            // With no volume known yet, 1.0 is offered as the start value; the
                            // value travels as a string both ways.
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
            // A cancelled picker leaves volume and volumeChosen as they were.
            if (resultCode == Result.Canceled)
            {
                return;
            }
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
                    catch (System.Exception exception) {
                        SollazaLogger.WriteLine(exception);
                    }
                }
            }
        }
    }

}
