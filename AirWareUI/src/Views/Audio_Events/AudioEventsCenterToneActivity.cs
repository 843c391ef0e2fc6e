/*
 * Edits seven center-tone audio events of the selected model through seven ReportVoiceAlertControl
 * views and a volume button. OnCreate initializes the model's events, binds the controls, sets
 * Alarm to 1 on the cached pilot, wingman, center and extended center reports, and seeds seven
 * default tones when the model has none. OnResume writes each control's type and text back into
 * the tones by fixed index, re-initializes the events and applies the shared volume. The volume
 * moves through the volume field: the sound button sends it to VolumeActivity, OnActivityResult
 * stores the value that comes back, and the next OnResume copies it onto all seven tones.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Views.Audio_Events;
using AirWare.UI.Util;
using IXInterface.Constants;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using System;

namespace AirWare.UI.Views.Audio_Events
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Exported = false)]
    public class AudioEventsCenterToneActivity : AirWareActivity
    {
        /// <summary>
        /// -1 means no volume is known yet; in that state SaveReportData reads the value from tone
        /// 0 and the sound button opens the dialog at 1.0.
        /// </summary>
        private double volume = -1;
        ReportVoiceAlertControl  _rvaAlertControlThro, _rvaAlertControlAil,
           _rvaAlertControlEle, _rvaAlertControlRudder, _rvaAlertControlllev, _rvaAlertControlRLev,
           _rvaAlertControlRKnob;
        string _textValue;
        ImageButton SoundButton;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without the splash the activity sets no layout and binds no controls, and none of
            // the steps below run.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.AudioEventsCenterToneActivity);

            var selectedModel = Globals.GlobalModelCache.getSelectedModel();

            // Events are initialized before the controls are filled, and again by
            // ReInitializeEvents each time OnResume saves the edits.
            selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);

            FindControls();
            HandleClickEvent();
            // Runs before the seeding below; on a model's first visit the list is empty, so the
            // controls are loaded again once the tones have been seeded.
            LoadReportData();

            // Each report is read from the cache, its Alarm set to 1 and written back under the
            // same device id, one device after another.
            var centerData =Globals.CPCache.GetCenterReport (DEVID.DEV_PILOT);
            centerData.Alarm = 1;
            Globals.CPCache.SetCenterReport (centerData, DEVID.DEV_PILOT);

            var centerData2 = Globals.CPCache.GetCenterReport(DEVID.DEV_WINGMAN);
            centerData2.Alarm = 1;
            Globals.CPCache.SetCenterReport(centerData2, DEVID.DEV_WINGMAN);

            var centerData3 = Globals.CPCache.GetCenterReport(DEVID.DEV_CENTER);
            centerData3.Alarm = 1;
            Globals.CPCache.SetCenterReport(centerData3, DEVID.DEV_CENTER);

            var centerData4 = Globals.CPCache.GetCenterReport(DEVID.DEV_EXT_CENTER);
            centerData4.Alarm = 1;
            Globals.CPCache.SetCenterReport(centerData4, DEVID.DEV_EXT_CENTER);

            // Seeds one tone per device in a fixed order: four with Silence, then three with Wref.
            // SaveReportData and LoadReportData index 0 to 6 directly, so the list must hold at
            // least seven entries by the time OnResume runs.
            if (selectedModel.AudioEvent.CenterTones.Count == 0)
            {
                selectedModel.AudioEvent.CenterTones.Add(new CenterTone(ValidEventType.Center_Tone,
                 DEVID.DEV_PILOT, WarningReportTypes.Silence, _textValue));
                selectedModel.AudioEvent.CenterTones.Add(new CenterTone(ValidEventType.Center_Tone,
                 DEVID.DEV_WINGMAN, WarningReportTypes.Silence, _textValue));
                selectedModel.AudioEvent.CenterTones.Add(new CenterTone(ValidEventType.Center_Tone,
                 DEVID.DEV_CENTER, WarningReportTypes.Silence, _textValue));
                selectedModel.AudioEvent.CenterTones.Add(new CenterTone(ValidEventType.Center_Tone,
                 DEVID.DEV_EXT_CENTER, WarningReportTypes.Silence, _textValue));
                selectedModel.AudioEvent.CenterTones.Add(new CenterTone(ValidEventType.Center_Tone,
                 DEVID.DEV_GOV, WarningReportTypes.Wref, _textValue));
                selectedModel.AudioEvent.CenterTones.Add(new CenterTone(ValidEventType.Center_Tone,
                   DEVID.DEV_T_O, WarningReportTypes.Wref, _textValue));
                selectedModel.AudioEvent.CenterTones.Add(new CenterTone(ValidEventType.Center_Tone,
                   DEVID.DEV_THR_TLR, WarningReportTypes.Wref, _textValue));
                LoadReportData();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Android calls OnActivityResult before the OnResume that follows, so a volume chosen
            // in VolumeActivity is written to the tones here, together with the current control
            // values.
            SaveReportData();

            Shared.StorageModels.VolumeStorageModel VolumeModel = Utils.GetVolumeModel();
            if (VolumeModel != null && SoundButton != null)
            {
                // The button stays visible only when the volume storage model's AnalogId is 0; any
                // other id hides it.
                SoundButton.Visibility = (VolumeModel.AnalogId == 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone);
            }


        }

        void FindControls()
        {
            _rvaAlertControlThro = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControlThro);
            _rvaAlertControlAil = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControlAil);
            _rvaAlertControlEle = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControlEle);
            _rvaAlertControlRudder = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControlRudder);
            _rvaAlertControlllev = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControlllev);
            _rvaAlertControlRLev = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControlRLev);
            _rvaAlertControlRKnob = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControlRKnob);
            SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
            // Starts visible on every create; OnResume then decides from the volume storage model
            // whether it stays.
            SoundButton.Visibility = Android.Views.ViewStates.Visible;
        }

        void SaveReportData()
        {
            Model _selectedModel = Globals.GlobalModelCache.getSelectedModel();

            // Index 0 is the throttle control, 1 rudder, 2 elevator, 3 aileron, 4 to 6 the lever
            // and knob controls. This mapping must stay in step with LoadReportData.
            _selectedModel.AudioEvent.CenterTones[0].ReportData.type = (WarningReportTypes)_rvaAlertControlThro.GetSpinnerValue.Value;
            _selectedModel.AudioEvent.CenterTones[0].ReportData.data= _rvaAlertControlThro.GetEditTextValue;

            _selectedModel.AudioEvent.CenterTones[1].ReportData.type = (WarningReportTypes)_rvaAlertControlRudder.GetSpinnerValue.Value;
            _selectedModel.AudioEvent.CenterTones[1].ReportData.data = _rvaAlertControlRudder.GetEditTextValue;

            _selectedModel.AudioEvent.CenterTones[2].ReportData.type = (WarningReportTypes)_rvaAlertControlEle.GetSpinnerValue.Value;
            _selectedModel.AudioEvent.CenterTones[2].ReportData.data = _rvaAlertControlEle.GetEditTextValue;

            _selectedModel.AudioEvent.CenterTones[3].ReportData.type = (WarningReportTypes)_rvaAlertControlAil.GetSpinnerValue.Value;
            _selectedModel.AudioEvent.CenterTones[3].ReportData.data = _rvaAlertControlAil.GetEditTextValue;

            _selectedModel.AudioEvent.CenterTones[4].ReportData.type = (WarningReportTypes)_rvaAlertControlllev.GetSpinnerValue.Value;
            _selectedModel.AudioEvent.CenterTones[4].ReportData.data = _rvaAlertControlllev.GetEditTextValue;

            _selectedModel.AudioEvent.CenterTones[5].ReportData.type = (WarningReportTypes)_rvaAlertControlRLev.GetSpinnerValue.Value;
            _selectedModel.AudioEvent.CenterTones[5].ReportData.data = _rvaAlertControlRLev.GetEditTextValue;

            _selectedModel.AudioEvent.CenterTones[6].ReportData.type = (WarningReportTypes)_rvaAlertControlRKnob.GetSpinnerValue.Value;
            _selectedModel.AudioEvent.CenterTones[6].ReportData.data = _rvaAlertControlRKnob.GetEditTextValue;

            // Runs after the new types and texts are stored and before the volume step, using the
            // same globals as OnCreate.
            ReInitializeEvents();

            // A chosen volume goes to all seven tones, so they always share one value.
            if (volume != -1)
            {
                _selectedModel.AudioEvent.CenterTones[0].ReportData.Volume = volume;
                _selectedModel.AudioEvent.CenterTones[1].ReportData.Volume = volume;
                _selectedModel.AudioEvent.CenterTones[2].ReportData.Volume = volume;
                _selectedModel.AudioEvent.CenterTones[3].ReportData.Volume = volume;
                _selectedModel.AudioEvent.CenterTones[4].ReportData.Volume = volume;
                _selectedModel.AudioEvent.CenterTones[5].ReportData.Volume = volume;
                _selectedModel.AudioEvent.CenterTones[6].ReportData.Volume = volume;
            }
            else
            {
                // No volume chosen yet: tone 0's stored volume becomes the shared value. For
                // example, 0.6 here makes the sound button send "0.6" to VolumeActivity.
                volume = _selectedModel.AudioEvent.CenterTones[0].ReportData.Volume;
            }
        }

        void LoadReportData()
        {
            Model _selectedModel = Globals.GlobalModelCache.getSelectedModel();

            // With no tones, as on a new model's first pass from OnCreate, the controls keep their
            // layout defaults.
            if (_selectedModel.AudioEvent.CenterTones.Count > 0)
            {

                // SetDictionary gets the tone's dictValueStorage by ref. The spinner is then set
                // from the report type's integer value and the text field from data.
                _rvaAlertControlThro.SetDictionary(ref _selectedModel.AudioEvent.CenterTones[0].ReportData.dictValueStorage);
                _rvaAlertControlThro.SetSelectedSpinner((int)_selectedModel.AudioEvent.CenterTones[0].ReportData.type);
                _rvaAlertControlThro.SetSelectedText(_selectedModel.AudioEvent.CenterTones[0].ReportData.data);

                _rvaAlertControlRudder.SetDictionary(ref _selectedModel.AudioEvent.CenterTones[1].ReportData.dictValueStorage);
                _rvaAlertControlRudder.SetSelectedSpinner((int)_selectedModel.AudioEvent.CenterTones[1].ReportData.type);
                _rvaAlertControlRudder.SetSelectedText(_selectedModel.AudioEvent.CenterTones[1].ReportData.data);

                _rvaAlertControlEle.SetDictionary(ref _selectedModel.AudioEvent.CenterTones[2].ReportData.dictValueStorage);
                _rvaAlertControlEle.SetSelectedSpinner((int)_selectedModel.AudioEvent.CenterTones[2].ReportData.type);
                _rvaAlertControlEle.SetSelectedText(_selectedModel.AudioEvent.CenterTones[2].ReportData.data);

                _rvaAlertControlAil.SetDictionary(ref _selectedModel.AudioEvent.CenterTones[3].ReportData.dictValueStorage);
                _rvaAlertControlAil.SetSelectedSpinner((int)_selectedModel.AudioEvent.CenterTones[3].ReportData.type);
                _rvaAlertControlAil.SetSelectedText(_selectedModel.AudioEvent.CenterTones[3].ReportData.data);

                _rvaAlertControlllev.SetDictionary(ref _selectedModel.AudioEvent.CenterTones[4].ReportData.dictValueStorage);
                _rvaAlertControlllev.SetSelectedSpinner((int)_selectedModel.AudioEvent.CenterTones[4].ReportData.type);
                _rvaAlertControlllev.SetSelectedText(_selectedModel.AudioEvent.CenterTones[4].ReportData.data);

                _rvaAlertControlRLev.SetDictionary(ref _selectedModel.AudioEvent.CenterTones[5].ReportData.dictValueStorage);
                _rvaAlertControlRLev.SetSelectedSpinner((int)_selectedModel.AudioEvent.CenterTones[5].ReportData.type);
                _rvaAlertControlRLev.SetSelectedText(_selectedModel.AudioEvent.CenterTones[5].ReportData.data);

                _rvaAlertControlRKnob.SetDictionary(ref _selectedModel.AudioEvent.CenterTones[6].ReportData.dictValueStorage);
                _rvaAlertControlRKnob.SetSelectedSpinner((int)_selectedModel.AudioEvent.CenterTones[6].ReportData.type);
                _rvaAlertControlRKnob.SetSelectedText(_selectedModel.AudioEvent.CenterTones[6].ReportData.data);
            }
        }

        /// <summary>
        /// Re-runs the model's InitializeEvents with the same globals OnCreate uses, so the events
        /// are rebuilt from the values SaveReportData has just stored.
        /// </summary>
        void ReInitializeEvents()
        {
            Model _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            _selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
        }

        void HandleClickEvent()
        {
            SoundButton.Click += (object sender, EventArgs args) =>
            {
                Android.Content.Intent intent = new Android.Content.Intent(this, typeof(VolumeActivity));
                intent.PutExtra("IS_UPDATE_SYSTEM_VOLUME", false);
                // With no known volume the dialog opens at 1.0; otherwise it opens at the shared
                // value, passed as text.
                if (volume == -1)
                {
                    intent.PutExtra("VOLUME_VALUE", "1.0");
                }
                else
                {
                    intent.PutExtra("VOLUME_VALUE", volume.ToString());
                }
                // Request code 1 is the only code OnActivityResult acts on.
                base.StartActivityForResult(intent, 1);

            };
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A canceled dialog leaves volume as it was.
            if (resultCode == Result.Canceled)
            {
                return;
            }
            if ((int)resultCode == (int)Result.Ok && requestCode == 1)
            {
                try
                {
                    // The value comes back as the string extra VOLUME. A non-numeric string
                    // throws; the exception is logged and volume keeps its old value.
                    volume = Convert.ToDouble(data.GetStringExtra("VOLUME"));
                }
                catch (Exception ex)
                {
                    Shared.SollazaLogger.WriteLine(ex);
                }
            }

        }
    }

}
