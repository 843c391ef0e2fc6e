/*
 * Edits the selected model's trainer-state report, which holds three entries, for instructor,
 * student and no signal; each entry has a switch and a voice alert control for type, text and
 * volume. OnCreate finds the controls with default states, takes the model's audio events, loads
 * the report into the controls, and only then attaches handlers. Each switch change and each
 * OnResume calls SaveTrainerDetails, which copies every control back into the report. A volume
 * returned by VolumeActivity is kept in a field and written to all three entries at the next save.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using ModelLib.Audio_Events;
using Shared.StorageModels;
using System;
using Model = ModelLib.GenericModel.Model;

namespace AirWare.UI.Views.Audio_Events
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]
    public class AudioEventsTrainerStateReportsActivity : AirWareActivity
    {
        private HeaderBarControl _headerBar;
        private Switch _tsrSwitchInstructor;
        private Switch _tsrSwitchStudent;
        private Switch _tsrSwitchNoSignal;
        private ReportVoiceAlertControl _reportVoiceAlertControlInstrutor;
        private ReportVoiceAlertControl _reportVoiceAlertControlStudent;
        private ReportVoiceAlertControl _reportVoiceAlertControlNoSignal;

        /// <summary>
        /// The same model instance is used for the whole life of the activity; the report is read
        /// from and written to it through _audioEvents.
        /// </summary>
        private Model _selectedModel;

        private AudioEvents _audioEvents;
        /// <summary>
        /// Minus one means no volume is known yet, and SaveTrainerDetails then reads it from the
        /// instructor entry. There is no chosen flag, so once any other value is held it is written
        /// to all three entries on every save.
        /// </summary>
        private double volume = -1;
        private ImageButton SoundButton;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without a started splash the activity stops after the base call, so none of the
            // setup below runs.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.AudioEventsTrainerStateReportsActivity);
            FindControls();
            // GetSystemConfiguration needs _selectedModel, and InitializeFromModelCache needs
            // _audioEvents, so these calls must keep this order.
            _selectedModel = GetSelectedModel();
            GetSystemConfiguration();
            InitializeFromModelCache();
            // Handlers are attached last; attached earlier, the Checked assignments made while
            // loading would fire saves before every control holds its model value.
            InitiateHandler();
        }

        // get all the controls from layout 
        private void FindControls()
        {
            _headerBar = FindViewById<HeaderBarControl>(Resource.Id.headerBar);
            _headerBar.HideRightSideControls();
            _tsrSwitchInstructor = FindViewById<Switch>(Resource.Id.SwitchInstructor);
            _tsrSwitchStudent = FindViewById<Switch>(Resource.Id.SwitchStudent);
            _tsrSwitchNoSignal = FindViewById<Switch>(Resource.Id.SwitchNoSignal);
            _reportVoiceAlertControlInstrutor = (ReportVoiceAlertControl)FindViewById(Resource.Id.rvaAlertControlInstructor);
            _reportVoiceAlertControlStudent = (ReportVoiceAlertControl)FindViewById(Resource.Id.rvaAlertControlStudent);
            _reportVoiceAlertControlNoSignal = (ReportVoiceAlertControl)FindViewById(Resource.Id.rvaAlertControlNoSignal);
            SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
            SoundButton.Visibility = Android.Views.ViewStates.Visible;
            // Defaults until InitializeFromModelCache replaces them: only the no-signal entry is
            // on, and each alert control is enabled only when its switch is on.
            _reportVoiceAlertControlInstrutor.IsEnabled = false;
            _reportVoiceAlertControlStudent.IsEnabled = false;
            _reportVoiceAlertControlNoSignal.IsEnabled = true;
            _tsrSwitchNoSignal.Checked = true;
            _tsrSwitchInstructor.Checked = false;
            _tsrSwitchStudent.Checked = false;
        }

        // Initiate all event handlers.
        private void InitiateHandler()
        {
            // Each switch enables or disables only its own alert control, but then saves all three
            // entries together.
            _tsrSwitchInstructor.CheckedChange += delegate (object senderSwitch, CompoundButton.CheckedChangeEventArgs switchArgs)
            {
                if (switchArgs.IsChecked)
                    _reportVoiceAlertControlInstrutor.IsEnabled = true;
                else
                    _reportVoiceAlertControlInstrutor.IsEnabled = false;

                // Save Data into Model.
                SaveTrainerDetails();
            };

            _tsrSwitchStudent.CheckedChange += delegate (object senderSwitch, CompoundButton.CheckedChangeEventArgs switchArgs)
            {

                if (switchArgs.IsChecked)
                    _reportVoiceAlertControlStudent.IsEnabled = true;
                else
                    _reportVoiceAlertControlStudent.IsEnabled = false;

                // Save Data into Model.
                SaveTrainerDetails();
            };

            _tsrSwitchNoSignal.CheckedChange += delegate (object senderSwitch, CompoundButton.CheckedChangeEventArgs switchArgs)
            {
                if (switchArgs.IsChecked)
                    _reportVoiceAlertControlNoSignal.IsEnabled = true;
                else
                    _reportVoiceAlertControlNoSignal.IsEnabled = false;

                // Save Data into Model.
                SaveTrainerDetails();
            };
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

        //Initialize all controls with values from Model.
        private void InitializeFromModelCache()
        {
            TrainerStateReport report = _audioEvents.TrainerStateReport;

            // A missing report is replaced by a new instance that is stored in the model.
            if (report == null)
                report = _audioEvents.TrainerStateReport = new TrainerStateReport();

            // The switches are set from the model while no handlers are attached, so no save is
            // triggered here.
            _tsrSwitchInstructor.Checked = report.InstructorSwitch;
            _tsrSwitchNoSignal.Checked = report.NoSignalSwitch;
            _tsrSwitchStudent.Checked = report.StudentSwitch;

            if (_tsrSwitchInstructor.Checked)
                _reportVoiceAlertControlInstrutor.IsEnabled = true;
            else
                _reportVoiceAlertControlInstrutor.IsEnabled = false;

            if (_tsrSwitchNoSignal.Checked)
                _reportVoiceAlertControlNoSignal.IsEnabled = true;
            else
                _reportVoiceAlertControlNoSignal.IsEnabled = false;

            if (_tsrSwitchStudent.Checked)
                _reportVoiceAlertControlStudent.IsEnabled = true;
            else
                _reportVoiceAlertControlStudent.IsEnabled = false;

            // Set WarningReport Controls value for the selected type
            _reportVoiceAlertControlInstrutor.SetDictionary(ref report.Instructor._IContent.dictValueStorage);
            // The spinner is set from the stored type, and then the text is filled in.
            SetWarningReportType(_reportVoiceAlertControlInstrutor, report.Instructor._IContent.type);
            // The stored text goes through SetLangDefaultValue, so any of the three fixed English
            // phrases is shown as its resource string.
            _reportVoiceAlertControlInstrutor.SetSelectedText(SetLangDefaultValue(report.Instructor._IContent.data));

            _reportVoiceAlertControlStudent.SetDictionary(ref report.Student._IContent.dictValueStorage);
            SetWarningReportType(_reportVoiceAlertControlStudent, report.Student._IContent.type);
            _reportVoiceAlertControlStudent.SetSelectedText(SetLangDefaultValue(report.Student._IContent.data));

            _reportVoiceAlertControlNoSignal.SetDictionary(ref report.NoSignal._IContent.dictValueStorage);
            SetWarningReportType(_reportVoiceAlertControlNoSignal, report.NoSignal._IContent.type);
            _reportVoiceAlertControlNoSignal.SetSelectedText(SetLangDefaultValue(report.NoSignal._IContent.data));

        }

        private string SetLangDefaultValue(string str)
        {
            // The text is lower-cased and trimmed first, so " Student Control " matches the first
            // case; any other text is returned unchanged. The text must not be null, because
            // ToLower is called on it.
            if (str.ToLower().Trim() == "student control")
                return this.Resources.GetString(Resource.String.AirWare_30385_76515);
            else if (str.ToLower().Trim() == "instructor control")
                return this.Resources.GetString(Resource.String.AirWare_30386_76530);
            else if (str.ToLower().Trim() == "no student signal")
                return this.Resources.GetString(Resource.String.AirWare_30387_76545);
            else
                return str;
        }

        // get selected model
        private Model GetSelectedModel()
        {
            return Globals.GlobalModelCache.getSelectedModel();
        }

        // get Audio Event configuration from selected model.
        private void GetSystemConfiguration()
        {
            // Must run after _selectedModel is set; every later read and write of the report goes
            // through this reference.
            _audioEvents = _selectedModel.AudioEvent;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // When VolumeActivity returns, OnActivityResult has already stored the new volume, so
            // this save writes it into all three entries. On the first resume with no pick yet,
            // the save reads the volume instead.
            SaveTrainerDetails();
            VolumeStorageModel analogDevice = Utils.GetVolumeModel();
            if ((analogDevice != null) && SoundButton != null)
                SoundButton.Visibility = analogDevice.AnalogId == 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
        }

        // Save data to model
        private void SaveTrainerDetails()
        {
            TrainerStateReport report = _audioEvents.TrainerStateReport;

            // As in loading, a new report made here is attached to the model.
            if (report == null)
                report = _audioEvents.TrainerStateReport = new TrainerStateReport();

            report.InstructorSwitch = _tsrSwitchInstructor.Checked;
            // Every save sets each entry's event id to -1 together with its type and text.
            report.Instructor._Ievents.EventId = -1;
            // The spinner position is mapped by GetWarningReportType. The text is stored as typed,
            // so a default shown through SetLangDefaultValue is saved as its resource string, not
            // the English phrase.
            report.Instructor._IContent.type = GetWarningReportType(_reportVoiceAlertControlInstrutor.GetSpinnerValue.Value);
            report.Instructor._IContent.data = _reportVoiceAlertControlInstrutor.GetEditTextValue;

            report.NoSignalSwitch = _tsrSwitchNoSignal.Checked;
            report.NoSignal._Ievents.EventId = -1;
            report.NoSignal._IContent.type = GetWarningReportType(_reportVoiceAlertControlNoSignal.GetSpinnerValue.Value);
            report.NoSignal._IContent.data = _reportVoiceAlertControlNoSignal.GetEditTextValue;

            report.StudentSwitch = _tsrSwitchStudent.Checked;
            report.Student._Ievents.EventId = -1;
            report.Student._IContent.type = GetWarningReportType(_reportVoiceAlertControlStudent.GetSpinnerValue.Value);
            report.Student._IContent.data = _reportVoiceAlertControlStudent.GetEditTextValue;
            // Example: with no pick yet and an instructor volume of 0.5, the first save sets
            // volume to 0.5. Each later save then writes 0.5 to all three entries, even if the
            // student entry held 0.8. If the instructor volume is -1 itself, later saves keep
            // reading.
            if (volume != -1)
            {
                report.Instructor._IContent.Volume = volume;
                report.NoSignal._IContent.Volume = volume;
                report.Student._IContent.Volume = volume;
            }
            else
            {
                volume = report.Instructor._IContent.Volume;
            }
        }

        // get Audio Event Type.
        private ModelLib.Audio_Events.WarningReportTypes GetWarningReportType(int val)
        {
            // Positions 1 to 11 each map to one type; 12, and any value outside 1 to 12 such as 0,
            // give Empty.
            WarningReportTypes type = WarningReportTypes.Empty;
            switch (val)
            {
                case 1:
                    type = ModelLib.Audio_Events.WarningReportTypes.ExceedMaxSplLimit;
                    break;
                case 2:
                    type = ModelLib.Audio_Events.WarningReportTypes.ExceedMetLimit;
                    break;
                case 3:
                    type = ModelLib.Audio_Events.WarningReportTypes.ExceedMinSplLimit;
                    break;
                case 4:
                    type = ModelLib.Audio_Events.WarningReportTypes.MicFail;
                    break;
                case 5:
                    type = ModelLib.Audio_Events.WarningReportTypes.BatteryFaultLowBatt;
                    break;
                case 6:
                    type = ModelLib.Audio_Events.WarningReportTypes.MenuLock;
                    break;
                case 7:
                    type = ModelLib.Audio_Events.WarningReportTypes.SollazaFault;
                    break;
                case 8:
                    type = ModelLib.Audio_Events.WarningReportTypes.BulbFail;
                    break;
                case 9:
                    type = ModelLib.Audio_Events.WarningReportTypes.SignalError;
                    break;
                case 10:
                    type = ModelLib.Audio_Events.WarningReportTypes.ExceedVsLimit;
                    break;
                case 11:
                    type = ModelLib.Audio_Events.WarningReportTypes.ExceedLepAverageLimit;
                    break;
                case 12:
                    type = ModelLib.Audio_Events.WarningReportTypes.Empty;
                    break;
            }
            return type;
        }

        // Select the item in the Spinner for the report type.
        private void SetWarningReportType(ReportVoiceAlertControl rva, WarningReportTypes WarningTypeVal)
        {
            // The enum's numeric value is used as the spinner position directly, while
            // GetWarningReportType maps positions through its switch; the two agree only where
            // those numbers match.
            rva.SetSelectedSpinner(Convert.ToInt32(WarningTypeVal));
        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A cancelled picker leaves the held volume unchanged.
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
                        // Only the field is set here; the OnResume that follows saves it. A
                        // malformed string throws and is logged, keeping the previous volume; a
                        // missing string converts to 0.
                        volume = System.Convert.ToDouble(data.GetStringExtra("VOLUME"));
                    }
                    catch (System.Exception exception)
                    {
                        Shared.SollazaLogger.WriteLine(exception);
                    }
                }
            }
        }
    }

}
