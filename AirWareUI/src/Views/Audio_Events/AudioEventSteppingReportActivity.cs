/*
 * Shows one row for each of the selected model's stepping reports whose associated switch is an
 * available input, lets the user add reports, and lets one volume be picked for all of them.
 * OnCreate builds the row view models from the model, and FindControls binds them to the adapter
 * and wires the plus and sound buttons. The plus button appends both a row and a blank model
 * report. A volume returned by VolumeActivity is stored by OnActivityResult, and the next OnResume
 * writes it into every content of the listed reports; before any pick, OnResume reads the volume
 * from the model instead.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using ModelLib;
using Shared;
using Shared.StorageModels;
using Shared.ViewModels;
using System.Collections.Generic;
using System.Linq;
using Model = ModelLib.GenericModel.Model;

namespace AirWare.UI.Views.Audio_Events
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]
    public class AudioEventSteppingReportActivity :AirWareActivity
    {
        private AudioEventSteppingAdapter _audioEventSteppingAdapter;
        private List<AudioEventsSwitchChangedViewModel> list = new List<AudioEventsSwitchChangedViewModel>();
        private ImageButton SoundButton;
        /// <summary>
        /// Minus one means no volume is known yet. Until one is chosen on this screen, OnResume
        /// reads it from the model instead of writing it.
        /// </summary>
        private double volume = -1;
        /// <summary>
        /// Set only by a successful volume result, and never cleared afterwards, so from then on
        /// each OnResume writes volume to the model rather than reading it.
        /// </summary>
        private bool volumeChosen = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without a started splash the activity stops after the base call, so no layout is set
            // and FindControls never runs.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.AudioEventSteppingReports);

            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
            if (selectedModel.AudioEvent.SteppingReports != null)
            {
                foreach (ModelLib.Audio_Events.SteppingReport itm in selectedModel.AudioEvent.SteppingReports)
                {
                    IXInterface.Constants.DEVID steppingSwitch = (IXInterface.Constants.DEVID)itm.AssociatedSteppingSwitch.EventId;

                    // Reports for unavailable inputs get no row, so the row list can be shorter
                    // than the model's list; OnResume applies the same filter so each row still
                    // lines up with its report.
                    if (!Globals.Features.AvailableInputs.Contains(steppingSwitch))
                        continue;

                    list.Add(new AudioEventsSwitchChangedViewModel { ReportText = Utils.GetInputDeviceName(steppingSwitch),ToggleSwitch = itm.Enable });
                }
            }
            // Runs after the list is filled, because the adapter is built on this list.
            FindControls();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Counts only reports that pass the input filter, so it indexes the row built for the
            // same report in OnCreate.
            int itemIndex = 0;
            foreach (ModelLib.Audio_Events.SteppingReport itm in Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports)
            {
                IXInterface.Constants.DEVID steppingSwitch = (IXInterface.Constants.DEVID)itm.AssociatedSteppingSwitch.EventId;

                if (!Globals.Features.AvailableInputs.Contains(steppingSwitch))
                    continue;

                list[itemIndex].ReportText = Utils.GetInputDeviceName(steppingSwitch);

                // OnActivityResult runs before OnResume when VolumeActivity returns, so a fresh
                // pick is applied here; reports without content keep their volumes.
                if (volumeChosen)
                {
                    if (itm.SReports.Count > 0)
                    {
                        foreach (ModelLib.Audio_Events.IContent content in itm.SReports)
                        {
                            content.Volume = volume;
                        }
                    }
                }
                else
                {
                    if (itm.SReports.Count > 0)
                    {
                        foreach (ModelLib.Audio_Events.IContent content in itm.SReports)
                        {
                            // Example: contents at 0.4 and then 0.7 leave volume at 0.7, because
                            // the last content read wins, across all listed reports.
                            volume = content.Volume;
                        }
                    }
                }
                itemIndex++;
            }
            _audioEventSteppingAdapter.NotifyDataSetChanged();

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
            ListView listView = FindViewById<ListView>(Resource.Id.ListView);
            int addcolorKey = (Globals.Theme == AppTheme.Dark) ? Resource.Drawable.add : Resource.Drawable.add_dark;
            imageButtonPlusImage.SetImageResource(addcolorKey);
            SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
            SoundButton.Visibility = Android.Views.ViewStates.Visible;
            imageButtonPlus.Click += (object sender, System.EventArgs args) =>
            {
                AudioEventsSwitchChangedViewModel itemart = new AudioEventsSwitchChangedViewModel();
                itemart.ReportText = Resources.GetString(Resource.String.AirWare_16853_13370);
                itemart.ToggleSwitch = true;
                // Id is the row's position at the time of adding, e.g. 3 when three rows already
                // exist.
                itemart.Id = list.Count;
                list.Add(itemart);
                //update the model
                Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                selectedModel.AudioEvent.SteppingReports.Add(new ModelLib.Audio_Events.SteppingReport());
                // The new report is the last one in the model.
                selectedModel.AudioEvent.SteppingReports[selectedModel.AudioEvent.SteppingReports.Count - 1].Enable = true;

                // The volume is written only when the new report came with content, at the content
                // index given by the row count; any exception from that lookup is swallowed so the
                // list still refreshes.
                if (list.Count > 0 && selectedModel.AudioEvent.SteppingReports.Count > 0 && selectedModel.AudioEvent.SteppingReports[selectedModel.AudioEvent.SteppingReports.Count - 1].SReports.Count > 0)
                {
                    try { selectedModel.AudioEvent.SteppingReports[selectedModel.AudioEvent.SteppingReports.Count - 1].SReports[list.Count - 1].Volume = volume; }
                    catch (System.Exception) { } 
                }

                _audioEventSteppingAdapter.NotifyDataSetChanged();

            };
            // The adapter holds this same list instance, so rows added later show after
            // NotifyDataSetChanged.
            _audioEventSteppingAdapter = new AudioEventSteppingAdapter(this, list);
            listView.Adapter = _audioEventSteppingAdapter;

            SoundButton.Click += (object sender, System.EventArgs args) =>
            {
                Intent intent = new Intent(this, typeof(VolumeActivity));
                intent.PutExtra("IS_UPDATE_SYSTEM_VOLUME", false);
                // With no volume known yet, 1.0 is offered as the start value; the value travels
                // as a string both ways.
                if (volume == -1)
                    intent.PutExtra("VOLUME_VALUE", "1.0");
                else
                    intent.PutExtra("VOLUME_VALUE", volume.ToString());
                // Request code 1 is the one OnActivityResult accepts.
                StartActivityForResult(intent, 1);
            };

        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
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
                        // A malformed string throws and is logged, leaving volume and volumeChosen
                        // unchanged; a missing string converts to 0.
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
