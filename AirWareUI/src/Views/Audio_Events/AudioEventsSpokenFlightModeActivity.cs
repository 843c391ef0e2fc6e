/*
 * Builds one spoken-report entry per available flight mode for the selected model and shows them
 * in a list with a shared volume. InitializeListView reuses the model's existing SpokenFlightMode
 * for each mode number or creates a default one, applies display names and the volume, then
 * replaces the model's SpokenFlightModes with exactly that set. The sound button opens
 * VolumeActivity with the current volume, and OnActivityResult stores the returned value and
 * rebuilds the list so every mode takes it. SaveSpokenFlightModeData copies report data and type
 * from the working list into model entries numbered 1 to 5.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using AirWare.UI.Views.Adapters;
using IXInterface.Constants;
using AirWare.UI.Util;
using System.Linq;
using System;

namespace AirWare.UI.Views.Audio_Events
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Exported = false)]
    public class AudioEventsSpokenFlightModeActivity : AirWareActivity
    {
        private List<SpokenFlightMode> lstSpokenFlightMode;
        /// <summary>
        /// -1 means no volume is known; in that state InitializeListView takes the value from the
        /// first mode's report.
        /// </summary>
        private double volume = -1;
        /// <summary>
        /// Scratch reference shared by InitializeListView and SaveSpokenFlightModeData; it holds
        /// only the entry being processed at the moment.
        /// </summary>
        SpokenFlightMode _flightMode;
        AudioEventsSpokenFlightModeAdapter adapter;
        ListView listview;
        Model _selectedModel;
        ImageButton SoundButton;
        Dictionary<int, string> DictDispName;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.AudioEventsSpokenFlightModeActivity);

            lstSpokenFlightMode = new List<SpokenFlightMode>();

            _selectedModel = GetSelectedModel();
            FindControls();
            // Reads the model's display names and builds the list before the sound button handler
            // is attached.
            DisplayNameValueExists();
            HandleClickEvent();
        }

        protected override void OnResume()
        {
            base.OnResume();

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
            listview = FindViewById<ListView>(Resource.Id.SpokenFlightModeListView);
            SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
            SoundButton.Visibility = Android.Views.ViewStates.Visible;
        }

        Model GetSelectedModel()
        {
            return Globals.GlobalModelCache.getSelectedModel();
        }

        private void DisplayNameValueExists()
        {
            DictDispName = new Dictionary<int, string>();
            // Maps mode numbers to the names shown for them; a mode with no key keeps the name it
            // already has.
            DictDispName = _selectedModel.FlightModeDisplayName;
            InitializeListView(DictDispName);
        }

        private void InitializeListView(Dictionary<int, string> DictDispName)
        {
            lstSpokenFlightMode.Clear();
            var FMDev = AirWare.UI.Util.SwitchSelectorData.GetAvailableDistinctFlightModes();

            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
            foreach (var val in FMDev)
            {
                // Find returns the first entry with this number, so duplicate numbers collapse to
                // one entry once the model list is rebuilt below.
                _flightMode = selectedModel.AudioEvent.SpokenFlightModes.Find(p => p.FlightModeNumber == val);

                if (_flightMode != null)
                {
                    _flightMode.FlightModeNumber = val;
                    if(DictDispName.ContainsKey(val))
                        _flightMode.FlightModeDisplayName = DictDispName[val].ToString();
                    _flightMode.FlightModeReports.data = selectedModel.AudioEvent.SpokenFlightModes.Where(
                        s => s.FlightModeNumber == _flightMode.FlightModeNumber).FirstOrDefault().FlightModeReports.data;
                    _flightMode.FlightModeReports.type = selectedModel.AudioEvent.SpokenFlightModes.Where(
                        s => s.FlightModeNumber == _flightMode.FlightModeNumber).FirstOrDefault().FlightModeReports.type;
                }
                else
                {
                    // A mode with no stored entry starts with data "$FMODE" and type Labels.
                    _flightMode = new SpokenFlightMode();
                    if(DictDispName.ContainsKey(val))
                        _flightMode.FlightModeDisplayName = DictDispName[val].ToString();
                    _flightMode.FlightModeNumber = val;
                    _flightMode.FlightModeReports.data = "$FMODE";
                    _flightMode.FlightModeReports.type = WarningReportTypes.Labels;
                }

                // With a known volume, every mode gets it. Otherwise the first mode's volume is
                // adopted and then copied to the modes after it. For example, first mode at 0.7
                // and second at 1.0: volume becomes 0.7 and the second is set to 0.7.
                if (volume != -1)
                {
                    _flightMode.FlightModeReports.Volume = volume;
                }
                else
                {
                    volume = _flightMode.FlightModeReports.Volume;
                }
                lstSpokenFlightMode.Add(_flightMode);
            }

            // Remove old SpokenFlightMode Items
            selectedModel.AudioEvent.SpokenFlightModes.Clear();
            // Add Refreshed SpokenFlightMode Items
            selectedModel.AudioEvent.SpokenFlightModes.AddRange(lstSpokenFlightMode);



            // The adapter is created once, around the model's list. Later calls clear and refill
            // that same list object and only notify.
            if (adapter == null)
            {
                adapter = new AudioEventsSpokenFlightModeAdapter(this, selectedModel.AudioEvent.SpokenFlightModes);
                listview.Adapter = adapter;
            }
            else
            {
                adapter.NotifyDataSetChanged();
            }
        }

        private void SaveSpokenFlightModeData()
        {
            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
            if (selectedModel.AudioEvent.SpokenFlightModes != null)
            {

                /* SpokenFlightmode - 1 to 5 only required */
                foreach (var val in lstSpokenFlightMode)
                {
                    // Only numbers 1 to 5 match a case; other modes are left unchanged. Mode 1
                    // also gets its display name and the SW_FMODE_LAUNCH event id, while modes 2
                    // to 5 keep theirs.
                    switch (val.FlightModeNumber)
                    {
                        case 1:
                            _flightMode = selectedModel.AudioEvent.SpokenFlightModes.Find(p => p.FlightModeNumber == val.FlightModeNumber);
                            if (_flightMode != null)
                            {
                                _flightMode.FlightModeNumber = val.FlightModeNumber;
                                _flightMode.FlightModeDisplayName = val.FlightModeDisplayName;
                                _flightMode.AssociatedFlightMode.EventId = (int)DEVID.SW_FMODE_LAUNCH;
                                _flightMode.AssociatedFlightMode.AssociatedEvent = ValidEventType.State;
                                _flightMode.FlightModeReports.data = val.FlightModeReports.data;
                                _flightMode.FlightModeReports.type = val.FlightModeReports.type;
                            }
                            break;
                        case 2:
                            _flightMode = selectedModel.AudioEvent.SpokenFlightModes.Find(p => p.FlightModeNumber == val.FlightModeNumber);
                            if (_flightMode != null)
                            {
                                _flightMode.AssociatedFlightMode.AssociatedEvent = ValidEventType.State;
                                _flightMode.FlightModeReports.data = val.FlightModeReports.data;
                                _flightMode.FlightModeReports.type = val.FlightModeReports.type;
                            }
                            break;
                        case 3:
                            _flightMode = selectedModel.AudioEvent.SpokenFlightModes.Find(p => p.FlightModeNumber == val.FlightModeNumber);
                            if (_flightMode != null)
                            {
                                _flightMode.AssociatedFlightMode.AssociatedEvent = ValidEventType.State;
                                _flightMode.FlightModeReports.data = val.FlightModeReports.data;
                                _flightMode.FlightModeReports.type = val.FlightModeReports.type;
                            }
                            break;
                        case 4:
                            _flightMode = selectedModel.AudioEvent.SpokenFlightModes.Find(p => p.FlightModeNumber == val.FlightModeNumber);
                            if (_flightMode != null)
                            {
                                _flightMode.AssociatedFlightMode.AssociatedEvent = ValidEventType.State;
                                _flightMode.FlightModeReports.data = val.FlightModeReports.data;
                                _flightMode.FlightModeReports.type = val.FlightModeReports.type;
                            }
                            break;
                        case 5:
                            _flightMode = selectedModel.AudioEvent.SpokenFlightModes.Find(p => p.FlightModeNumber == val.FlightModeNumber);
                            if (_flightMode != null)
                            {
                                _flightMode.AssociatedFlightMode.AssociatedEvent = ValidEventType.State;
                                _flightMode.FlightModeReports.data = val.FlightModeReports.data;
                                _flightMode.FlightModeReports.type = val.FlightModeReports.type;
                            }
                            break;
                    }
                }

            }
        }

        void HandleClickEvent()
        {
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

            // A canceled dialog leaves volume and the list as they were.
            if (resultCode == Result.Canceled)
            {
                return;
            }
            if ((int)resultCode == (int)Result.Ok && requestCode == 1)
            {
                try
                {
                    volume = Convert.ToDouble(data.GetStringExtra("VOLUME"));
                    // Rebuilds the list with volume now set, which copies the new value onto every
                    // flight mode's report. A non-numeric result throws before this step and is
                    // only logged.
                    DisplayNameValueExists();
                }
                catch (Exception ex)
                {
                    Shared.SollazaLogger.WriteLine(ex);
                }
            }

        }
    }
}
