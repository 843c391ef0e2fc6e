/*
 * Lists the selected model's custom reports whose switch is an available input, with a toggle per
 * row, and lets the user add reports and set one volume for all of them. OnCreate builds the row
 * view models from the model. OnResume walks the same filtered reports in the same order to
 * refresh each row's text, and it either pushes a chosen volume into every CReports item or reads
 * the current volume back. The plus layout appends a row and a CustomReport together.
 * OnActivityResult stores the volume from VolumeActivity and sets volumeChosen, and OnStop hands
 * the model to the file update.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Views.Adapters;
using IXInterface.Constants;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using AirWare.UI.Util;
using Activity = Android.App.Activity;

namespace AirWare.UI.Views.Audio_Events
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Exported = false)]
    public class AudioEventsCustomReportActivity : AirWareActivity
    {
        /// <summary>
        /// Rows for the adapter. Entry n stands for the n-th custom report whose EventId is an
        /// available input, so rows and filtered reports must be added in the same order.
        /// </summary>
        List<AudioEventsSwitchChangedViewModel> list = new List<AudioEventsSwitchChangedViewModel>();
        double volume = -1;
        /// <summary>
        /// Becomes true once a volume has come back from VolumeActivity. From then on every
        /// OnResume overwrites the volume of every matching report item; before that, OnResume only
        /// reads volume from the model.
        /// </summary>
        bool volumeChosen = false;
        AudioEventCustomAdapter _audioEventCustomAdapter;
        Model selectedModel;
        ImageButton SoundButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.AudioEventCustomReports);

            selectedModel = Globals.GlobalModelCache.getSelectedModel();

            // if custom switch has been previously defined, populate list of switch text to be presented on the page
            if (selectedModel.AudioEvent.CustomReports != null)
            {
                foreach (var customReport in selectedModel.AudioEvent.CustomReports)
                {
                    int currentEventIDCode = customReport.AssociatedCustomSwitch.EventId;
                    // Reports whose switch is not an available input get no row but stay in the
                    // model.
                    if (Globals.Features.AvailableInputs.Contains((DEVID)currentEventIDCode))
                    {
                        AudioEventsSwitchChangedViewModel switchViewModel = new AudioEventsSwitchChangedViewModel()
                        {
                            ReportText = AirWare.UI.Util.Utils.GetInputDeviceName((DEVID)currentEventIDCode),
                            ToggleSwitch = customReport.Enable,
                        };
                        list.Add(switchViewModel);
                    }
                }
            }
            selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);

            FindControls();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Overwrite each individual report's volume if a new value is submitted by user actions
            int itemsCount = 0;
            // Iterate through each custom report item
            foreach (var customReport in selectedModel.AudioEvent.CustomReports)
            {
                // Uses the same filter as OnCreate, and itemsCount only grows for matching
                // reports, which keeps it aligned with row positions in list.
                DEVID eventID = (DEVID)customReport.AssociatedCustomSwitch.EventId;
                if (Globals.Features.AvailableInputs.Contains(eventID))
                {
                    // Get input device name to display in list, e.g., "Switch 1"
                    list[itemsCount].ReportText = AirWare.UI.Util.Utils.GetInputDeviceName(eventID);

                    // A report with no CReports items is skipped in both branches.
                    if (volumeChosen)
                    {
                        if (customReport.CReports.Count > 0)
                        {
                            foreach (var item in customReport.CReports)
                            {
                                item.Volume = volume;
                            }
                        }
                    }
                    else
                    {
                        if (customReport.CReports.Count > 0)
                        {
                            foreach (var item in customReport.CReports)
                            {
                                // Each item overwrites volume in turn, so the last item of the
                                // last matching report wins. For example, items at 0.5 then 0.8
                                // leave volume at 0.8.
                                volume = item.Volume;
                            }
                        }

                    }
                    itemsCount += 1;
                }
            }
            // Refreshes the list so the row texts and any added rows are shown.
            _audioEventCustomAdapter.NotifyDataSetChanged();

            // reset report audio icon display visibility
            Shared.StorageModels.VolumeStorageModel VolumeModel = Utils.GetVolumeModel();
            if (VolumeModel != null && SoundButton != null)
            {
                // The sound button stays visible only when the volume storage model's AnalogId is
                // 0.
                SoundButton.Visibility = (VolumeModel.AnalogId == 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone);
            }

        }

        void FindControls()
        {
            LinearLayout customSwitchLayout = FindViewById<LinearLayout>(Resource.Id.imageButtonPlusLayout);
            ImageView addButton = FindViewById<ImageView>(Resource.Id.imageButtonPlus);
            ListView listView = FindViewById<ListView>(Resource.Id.ListView);
            SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
            int iconResource = (Globals.Theme == AppTheme.Light) ? Resource.Drawable.add : Resource.Drawable.add_dark;
            addButton.SetImageResource(iconResource);

            // Audio icon visibility
            SoundButton.Visibility = Android.Views.ViewStates.Visible;

            // Each click grows list and CustomReports by one entry each, the new row enabled and
            // given the default text from resources.
            customSwitchLayout.Click += (object sender, EventArgs args) =>
            {
                // Add a new custom switch to the list
                AudioEventsSwitchChangedViewModel listItem = new AudioEventsSwitchChangedViewModel();
                listItem.ReportText = this.Resources.GetString(Resource.String.AirWare_16853_13370);
                listItem.ToggleSwitch = true;
                list.Add(listItem);

                // Add a new custom report to selectedModel
                selectedModel.AudioEvent.CustomReports.Add(new CustomReport());
                // Set default RepeatEvent (without actual content) for the new custom report
                selectedModel.AudioEvent.CustomReports[selectedModel.AudioEvent.CustomReports.Count - 1].RepeatEvent = null;
                // Enable this custom report
                selectedModel.AudioEvent.CustomReports[selectedModel.AudioEvent.CustomReports.Count - 1].Enable = true;
                // list.Count - 1, the new row's position, is used as an index into the new
                // report's CReports. If that index is past the end, the empty catch drops the
                // exception and no volume is set.
                if (list.Count > 0 && selectedModel.AudioEvent.CustomReports.Count > 0
                    && selectedModel.AudioEvent.CustomReports[selectedModel.AudioEvent.CustomReports.Count - 1].CReports.Count > 0)
                {
                    try
                    {
                        selectedModel.AudioEvent.CustomReports[selectedModel.AudioEvent.CustomReports.Count - 1].CReports[list.Count - 1].Volume = volume;
                    }
                    catch (Exception)
                    {

                    }
                }
                _audioEventCustomAdapter.NotifyDataSetChanged();
            };
            // The adapter is given list itself; the handlers in this class change list and then
            // call NotifyDataSetChanged.
            _audioEventCustomAdapter = new AudioEventCustomAdapter(this, list);
            listView.Adapter = _audioEventCustomAdapter;

            SoundButton.Click += (object sender, EventArgs args) =>
            {
                Android.Content.Intent intent = new Android.Content.Intent(this, typeof(VolumeActivity));
                intent.PutExtra("IS_UPDATE_SYSTEM_VOLUME", false);
                // With no known volume the dialog opens at 1.0; otherwise it opens at the current
                // shared value, passed as text.
                if (volume == -1)
                {
                    intent.PutExtra("VOLUME_VALUE", "1.0");
                }
                else
                {
                    intent.PutExtra("VOLUME_VALUE", volume.ToString());
                }
                base.StartActivityForResult(intent, 1);

            };
        }


        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Canceled)
            {
                return;
            }
            // Only request code 1 with an Ok result is handled.
            if ((int)resultCode == (int)Result.Ok && requestCode == 1)
            {
                try
                {
                    volume = Convert.ToDouble(data.GetStringExtra("VOLUME"));
                    // Set only when the conversion succeeds. A non-numeric string goes to the log
                    // and leaves both fields unchanged.
                    volumeChosen = true;
                }
                catch (Exception ex)
                {
                    Shared.SollazaLogger.WriteLine(ex);
                }
            }

        }

        protected override void OnStop()
        {
            base.OnStop();
            // Runs on every stop, after this visit's volume changes and added reports have been
            // written into selectedModel.
            AirWare.UI.Util.Utils.HandleUpdateModelFile(this, selectedModel);
        }
    }
}
