using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Text;
using System.Linq;
using AirWare.Ui.Services;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Controls;
using AirWare.UI.Views;
using Shared.Records;
using Obderex;
using ModelLib.Audio_Events;
using ModelLib;
using static Android.Views.View;
using static AirWare.UI.Controls.AirWareSpinner;
using IXInterface.CPComms;
using Shared.ViewModels;
using AirWare.UI.Views.Dialogs;
using Android.App;
using Newtonsoft.Json.Linq;


namespace AirWare.UI.Views
{
    /// <summary>
    /// Exported = false keeps other apps from launching this activity; Nosensor ignores the
    /// orientation sensor.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Nosensor)]
    internal class SystemSettingsActivity : AirWareActivity, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Spinner values for the inactivity alarm are these ordinals (Two = 0 through Thirty = 6),
        /// not minutes; _inactivityMapping turns an ordinal into its minute count.
        /// </summary>
        private enum InactivityMinutes
        {
            Two,
            Five,
            Ten,
            Fifteen,
            Twenty,
            TwentyFive,
            Thirty

        }

        /// <summary>
        /// Hibernate ordinals run from One = 0 to Thirty = 7; _hibernateMapping turns each one into
        /// minutes, so Ten (3) becomes 10.
        /// </summary>
        private enum HibernateMinutes
        {
            One,
            Two,
            Five,
            Ten,
            Fifteen,
            Twenty,
            TwentyFive,
            Thirty
        }

        EditTextWithIcon _userName;
        AirWareSpinner _stickModeSpinner;
        private AirWareSpinner _sleepModeTriggerSpinner;

        private LinearLayout _sleepModeTriggerLayout;
        AirWareSpinner _languageSpinner;
        AirWareSpinner _inactivityAlarmMinSpinner;
        AirWareSpinner _hibernateAlarmMinSpinner;
        /// <summary>
        /// Each ReportVoiceAlertControl edits the message text and the report type for one alarm;
        /// OnResume reads both back into the stored entity.
        /// </summary>
        ReportVoiceAlertControl _rvaBatteryAlarm;
        ReportVoiceAlertControl _rvaInActivityAlarm;
        AirWareSpinner _batteryAlarmMinSpinner;

        /// <summary>
        /// Set by any text change in the user name box and cleared in OnPause, so the name is
        /// pushed to preferences and the CP only after an edit, and once per pause.
        /// </summary>
        bool _isUserNameRenamed;

        /// <summary>
        /// CP-backed configuration; it is assigned only inside SanityCheckModel, which therefore
        /// has to run before any handler or WriteModel reads it.
        /// </summary>
        TxSystemConfigViewModel _viewModel;
        Button _resetButton;

        byte selectedLanguage;
        static string ChangedLanguage;


        private Switch _audioEventQueueIn;

        private Switch _telemetryWarningPopup;

        private Switch _startupTone;

        private Switch _darkModeEnable;

        private LinearLayout _darkModeLayout;

        private LinearLayout _telemetryWarningPopupLayout;

        private SeekBar _screenBrightness;

        private LinearLayout _bluetoothTelemLayout;
        private Switch _bluetoothTelemEnable;

        /// <summary>
        /// Locally stored settings entity loaded by GetSystemConfiguration; handlers change it in
        /// place, and WriteSelectedModel persists the whole object.
        /// </summary>
        SystemConfigurationRequest _systemConfigurationRequest;


        /// <summary>
        /// Device languages the app supports. Only membership is tested, so the order here does not
        /// have to match the codes in SetCurrentLanguage.
        /// </summary>
        private List<string> languageList = new List<string>();

        /// <summary>
        /// Locale string chosen by SetCurrentLanguage and handed to
        /// Utils.GetLangValueForSystemSettings; for Chinese it is "zh_CN" rather than "zh".
        /// </summary>
        string currentLanguage;

        /*Inactivity timer values -> drop-down value mapping*/
        Dictionary<int, int> _inactivityMapping = new Dictionary<int, int>
        {
            { (int)InactivityMinutes.Two, 2 },
            { (int)InactivityMinutes.Five, 5 },
            { (int)InactivityMinutes.Ten, 10 },
            { (int)InactivityMinutes.Fifteen, 15 },
            { (int)InactivityMinutes.Twenty, 20 },
            { (int)InactivityMinutes.TwentyFive, 25 },
            { (int)InactivityMinutes.Thirty, 30 }
        };

        /*Hibernate timer values -> drop-down value mapping*/
        Dictionary<int, int> _hibernateMapping = new Dictionary<int, int>
        {
            { (int)HibernateMinutes.One, 1 },
            { (int)HibernateMinutes.Two, 2 },
            { (int)HibernateMinutes.Five, 5 },
            { (int)HibernateMinutes.Ten, 10 },
            { (int)HibernateMinutes.Fifteen, 15 },
            { (int)HibernateMinutes.Twenty, 20 },
            { (int)HibernateMinutes.TwentyFive, 25 },
            { (int)HibernateMinutes.Thirty, 30 }
        };

        /// <summary>
        /// Set true only in the saved-state branch of OnCreate. It makes OnResume and
        /// OnActivityResult skip their work, since that branch never calls FindControls.
        /// </summary>
        private bool IsActivityRecreating;
        /// <summary>
        /// Also set only on recreation; OnActivityResult checks it together with
        /// IsActivityRecreating.
        /// </summary>
        private bool IsLocaleChanged;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When the flag is false the activity shows nothing: no layout is set and no callbacks
            // are registered.
            if (Globals.IsSplashStarted) // Should Start only When Main Thread (CPInit and App Config ) Finishes.
            {
                SetContentView(Resource.Layout.SystemSettingsActivity);
                // The callbacks are registered with the Application, so they fire for every
                // activity in the app; OnDestroy removes them again.
                this.Application.RegisterActivityLifecycleCallbacks(this);

                languageList.Clear();
                languageList.Add("en");
                languageList.Add("es");
                languageList.Add("it");
                languageList.Add("fr");
                languageList.Add("de");
                languageList.Add("zh");
                languageList.Add("ko");
                languageList.Add("cs");//Adding Czech Language


                // Saved state means the activity was rebuilt, for example after the system locale
                // changed through SelectLanguage. This branch syncs the new locale and asks for a
                // restart instead of showing the settings.
                if (savedInstanceState != null)
                {
                    IsLocaleChanged = true;
                    var now = Java.Util.Locale.Default.Language;
                    string toastMsg = null;
                    TxSystemConfigViewModel localViewModel = GetTxViewModel();

                    // An unsupported locale still proceeds: SetCurrentLanguage falls back to
                    // English (code 0), and the dialog shows the not-supported text in place of
                    // the restart message.
                    if (!languageList.Contains(now))
                    {
                        toastMsg = Resources.GetString(Resource.String.lang_not_supported_msg);

                    }

                    IsActivityRecreating = savedInstanceState == null ? false : true;
                    // SanityCheckModel must come first, because it is what assigns _viewModel
                    // before the next line uses it.
                    SanityCheckModel(localViewModel);
                    // Example: device locale "de" yields code 1 here and sets currentLanguage to
                    // "de" for the storage update below.
                    _viewModel.Language = SetCurrentLanguage(now);
                    // WriteModel compares against a fresh CP read, so only fields that differ,
                    // here usually the language, are sent.
                    WriteModel();
                    
                    //Changing Wrt System Settings Defaults
                    GetSystemConfiguration();
                    // Passing by ref lets the helper change or replace the loaded entity before
                    // WriteSelectedModel stores it.
                    Utils.GetLangValueForSystemSettings(ref _systemConfigurationRequest, currentLanguage);
                    WriteSelectedModel();
                    // The dialog cannot be dismissed by back or an outside touch, so it stays over
                    // this recreated screen until the user acts on it.
                    ShowDialog(toastMsg);
                }
                else
                {
                    // Order matters: controls must be found before the spinners get options,
                    // options must exist before InitializeFromCp selects items, and handlers are
                    // attached last so the values set during loading do not run them.
                    FindControls();
                    GetSystemConfiguration();
                    InitializeSpinners();
                    InitializeSpinnersHelpText();
                    InitializeFromCp();
                    RegisterEventHandlers();
                }
                SetupSimpleHelp(Resource.Id.headerControl, MenuActivityID.VoiceSettingsMenu);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.Application.UnregisterActivityLifecycleCallbacks(this);
        }

        /// <summary>
        /// Reads the whole system config record from the CP on every call; WriteModel also calls it
        /// for its comparison values, so each write starts with a read.
        /// </summary>
        TxSystemConfigViewModel GetTxViewModel()
        {
            FieldDataX fieldData = new FieldDataX
            {
                GroupId = 171, //SID_TX_SYSTEM_CONFIG_ID
                SubGroupId = 128 //TX_SYSTEM_CONFIG_VALUES
            };
            TxSystemConfigRecord record = Globals.ixCp.GetCPField<TxSystemConfigRecord>(fieldData);
            return record.ToViewModel();
        }
        private void GetSystemConfiguration()
        {
            // Loads the single stored entity with the fixed Id. If none is stored, a new default
            // entity is used, and it is persisted the first time WriteSelectedModel runs.
            this._systemConfigurationRequest = Globals.Storage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ");
            if (_systemConfigurationRequest == null)
            {
                _systemConfigurationRequest = new SystemConfigurationRequest();
            }
        }

        //Method to Launch the Locale Settings
        private void SelectLanguage()
        {
            // Opens the system locale screen; the result comes back through OnActivityResult,
            // which does not check the request code 0 given here.
            Intent intent = new Intent(Android.Provider.Settings.ActionLocaleSettings);
            this.StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// Maps an ISO language code to the CP language code and sets currentLanguage as a side
        /// effect. Codes follow the language spinner order (English 0 through Czech 7), and any
        /// other code falls back to English, code 0.
        /// </summary>
        private byte SetCurrentLanguage(string language)
        {

            byte languageCode;
            if (language == "en")
            {
                currentLanguage = "en";
                languageCode = 0;
            }
            else if (language == "de")
            {
                currentLanguage = "de";
                languageCode = 1;
            }
            else if (language == "fr")
            {
                currentLanguage = "fr";
                languageCode = 2;
            }
            else if (language == "es")
            {
                currentLanguage = "es";
                languageCode = 3;
            }
            else if (language == "it")
            {
                currentLanguage = "it";
                languageCode = 4;
            }
            else if (language == "zh")
            {
                // Chinese is the one case where the stored locale string differs from the input:
                // "zh" becomes "zh_CN".
                currentLanguage = "zh_CN";
                languageCode = 5;
            }
            else if (language == "ko")
            {
                currentLanguage = "ko";
                languageCode = 6;
            }
            else if (language == "cs")
            {
                currentLanguage = "cs";
                languageCode = 7;
            }
            else
            {

                currentLanguage = "en"; //en - English
                languageCode = 0;
            }

            return languageCode;

        }


        //Method to check if user successfully Change a Language
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);



            // Only a normal, non-recreated instance acts here. If the user left the device on a
            // language the app does not support, reloading from the CP resets the controls, with
            // English selected through SetCurrentLanguage's fallback.
            if (!IsActivityRecreating && !IsLocaleChanged)
            {
                var now = Java.Util.Locale.Default.Language;

                if (!languageList.Contains(now))

                {
                    InitializeFromCp();

                }
            }
        }
        /// <summary>
        /// Shows the restart message, or the given message (e.g. when the device language is not supported)
        /// </summary>
        public void ShowDialog(string prefixStr = null)
        {



            Dialog CurrentDialog = new AirWareDialog(this);
            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

            View contentView = LayoutInflater.From(this).Inflate(Resource.Layout.CloseDialog, null);
            CurrentDialog.SetContentView(contentView);
            Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);

            TextView messageLabel = CurrentDialog.FindViewById<TextView>(Resource.Id.DialogMessage);
            Button confirmButton = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonRight);

            // A null or blank prefixStr shows the restart message. OnCreate passes the
            // not-supported text only when the locale is outside languageList.
            messageLabel.Text = !string.IsNullOrWhiteSpace(prefixStr) ? prefixStr : Resources.GetString(Resource.String.Restart_MSG);

            // Confirming restarts the app. NewTask with ClearTask clears the current task, so
            // SplashActivity starts with no activities left behind it, and SplashShouldExit is set
            // before the start.
            confirmButton.Click += (s, e) =>
            {
                Intent intent = new Intent(ApplicationContext, typeof(SplashActivity));
                intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                intent.AddFlags(ActivityFlags.ClearTop);
                Globals.SplashShouldExit = true;
                StartActivity(intent);

                CurrentDialog?.Dismiss();
            };

            // Back presses and outside touches are ignored, keeping the dialog up until the user
            // responds to it.
            CurrentDialog.SetCanceledOnTouchOutside(false);
            CurrentDialog.SetCancelable(false);
            CurrentDialog.Show();
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Only an edit since the last pause triggers a save, and the flag is cleared first.
            // The name goes to app preferences and, through WriteModel, to the CP, which receives
            // it only if it differs from what the CP holds.
            if (_isUserNameRenamed)
            {
                _isUserNameRenamed = false;
                _viewModel.UserName = _userName.EditText.Text;
                AppPreferences._appPrefererence.SetUserName(_userName.EditText.Text);
                WriteModel();
            }
        }

        private void FindControls()
        {
            _userName = FindViewById<EditTextWithIcon>(Resource.Id.userName);
            _userName.EditText.SetMaxLines(1);
            // The 20-character input limit matches the length WriteModel passes to SetFieldString
            // for the name.
            _userName.EditText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
            _stickModeSpinner = FindViewById<AirWareSpinner>(Resource.Id.stickModeSpinner);
            _sleepModeTriggerSpinner = FindViewById<AirWareSpinner>(Resource.Id.sleepModeTriggerSpinner);
            _sleepModeTriggerLayout = FindViewById<LinearLayout>(Resource.Id.sleepModeTriggerLayout);
            _languageSpinner = FindViewById<AirWareSpinner>(Resource.Id.languageSpinner);
            _rvaBatteryAlarm = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaBatteryAlarmMessgae);
            _rvaInActivityAlarm = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaInactivityAlarmMessgae);
            _inactivityAlarmMinSpinner = FindViewById<AirWareSpinner>(Resource.Id.InactivityAlarmMinSpinner);
            _hibernateAlarmMinSpinner = FindViewById<AirWareSpinner>(Resource.Id.HibernateAlarmMinSpinner);
            _batteryAlarmMinSpinner = FindViewById<AirWareSpinner>(Resource.Id.BatteryAlarmMinSpinner);
            _resetButton = FindViewById<Button>(Resource.Id.resetAll);
            _audioEventQueueIn = FindViewById<Switch>(Resource.Id.audioQueueIn);
            _telemetryWarningPopup = FindViewById<Switch>(Resource.Id.switchTelemetryWarningPopup);
            _telemetryWarningPopupLayout = FindViewById<LinearLayout>(Resource.Id.switchTelemetryWarningPopupLayout);
            _startupTone = FindViewById<Switch>(Resource.Id.switchStartupTone);
            _darkModeLayout = FindViewById<LinearLayout>(Resource.Id.switchDarkModeLayout);
            _darkModeEnable = FindViewById<Switch>(Resource.Id.switchDarkMode);
            // Feature flags only hide rows; the hidden switches are still filled from storage and
            // still wired to handlers.
            _darkModeLayout.Visibility = Globals.Features.DarkModeSupported ? ViewStates.Visible : ViewStates.Gone;
            _screenBrightness = FindViewById<SeekBar>(Resource.Id.screenBrightness);
            _bluetoothTelemLayout = FindViewById<LinearLayout>(Resource.Id.switchBluetoothTelemLayout);
            _bluetoothTelemEnable = FindViewById<Switch>(Resource.Id.switchBluetoothTelem);
            _bluetoothTelemLayout.Visibility = Globals.Features.BluetoothTelemetrySupported ? ViewStates.Visible : ViewStates.Gone;


        }

        private void InitializeSpinnersHelpText()
        {
            _inactivityAlarmMinSpinner.HelperText = Resources.GetString(Resource.String.Spinner_Helper_Text);
            _hibernateAlarmMinSpinner.HelperText = Resources.GetString(Resource.String.Spinner_Helper_Text);
            _batteryAlarmMinSpinner.HelperText = Resources.GetString(Resource.String.Spinner_Helper_Text);
        }

        private void InitializeSpinners()
        {
            // Spinner values are what gets stored: stick mode 0 to 3, the same range WriteModel
            // clamps to.
            Dictionary<string, int> stickModeValues = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.One), 0 },
                { Resources.GetString(Resource.String.Two), 1 },
                { Resources.GetString(Resource.String.Three), 2 },
                { Resources.GetString(Resource.String.Four), 3 }
            };
            _stickModeSpinner.SetOptions(stickModeValues, true);

            Dictionary<string, int> sleepModeValues = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.DoubleClick),0 },
                {Resources.GetString(Resource.String.SingleClick),1 }
            };
            _sleepModeTriggerSpinner.SetOptions(sleepModeValues, true);
            _sleepModeTriggerLayout.Visibility = Globals.Features.ConfigurablePowerButtonSupported ? ViewStates.Visible : ViewStates.Gone;

            // These values must stay in step with SetCurrentLanguage, because the spinner is
            // selected by the CP language code; code 5, for example, shows Chinese.
            Dictionary<string, int> languageValues = new Dictionary<string, int>
            {
                { Resources.GetString(Resource.String.English), 0 },
                { Resources.GetString(Resource.String.German), 1 },
                { Resources.GetString(Resource.String.French), 2 },
                { Resources.GetString(Resource.String.Spanish), 3 },
                { Resources.GetString(Resource.String.Italian), 4 },
                { Resources.GetString(Resource.String.Chinese), 5 },
                { Resources.GetString(Resource.String.Korean), 6 },
                { Resources.GetString(Resource.String.Czech), 7 }
            };
            _languageSpinner.SetOptions(languageValues, true);

            // Builds twenty entries labelled 5% to 100% in steps of 5, with values 0 to 19; j = 3
            // gives the label "20%" and the value 3. The stored key is this index, not the
            // percentage.
            Dictionary<string, int> batteryAlarmMin = new Dictionary<string, int>();
            int i = 5;
            for (int j = 0; j < 20; j++)
            {
                batteryAlarmMin.Add(i.ToString() + "%", j);
                i = i + 5;
            }
            _batteryAlarmMinSpinner.SetOptions(batteryAlarmMin, true);

            // Values are enum ordinals; the handlers translate them to minutes through
            // _inactivityMapping.
            Dictionary<string, int> inactivityAlarmMin = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.Two_Min), (int)InactivityMinutes.Two },
                { Resources.GetString(Resource.String.Five_Min), (int)InactivityMinutes.Five },
                { Resources.GetString(Resource.String.Ten_Min), (int)InactivityMinutes.Ten },
                { Resources.GetString(Resource.String.Fifteen_Min),(int) InactivityMinutes.Fifteen },
                { Resources.GetString(Resource.String.Twenty_Min), (int)InactivityMinutes.Twenty },
                { Resources.GetString(Resource.String.Twenty_Five_Min), (int)InactivityMinutes.TwentyFive },
                { Resources.GetString(Resource.String.Thirty_Min), (int)InactivityMinutes.Thirty }
            };
            _inactivityAlarmMinSpinner.SetOptions(inactivityAlarmMin, true);

            Dictionary<string, int> hibernateAlarmMin = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.One_Min), (int)HibernateMinutes.One },
                { Resources.GetString(Resource.String.Two_Min), (int)HibernateMinutes.Two },
                { Resources.GetString(Resource.String.Five_Min), (int)HibernateMinutes.Five },
                { Resources.GetString(Resource.String.Ten_Min), (int)HibernateMinutes.Ten },
                { Resources.GetString(Resource.String.Fifteen_Min), (int)HibernateMinutes.Fifteen },
                { Resources.GetString(Resource.String.Twenty_Min), (int)HibernateMinutes.Twenty },
                { Resources.GetString(Resource.String.Twenty_Five_Min), (int)HibernateMinutes.TwentyFive },
                { Resources.GetString(Resource.String.Thirty_Min), (int)HibernateMinutes.Thirty }
            };
            _hibernateAlarmMinSpinner.SetOptions(hibernateAlarmMin, true);
        }

        private void InitializeFromCp()
        {
            // SanityCheckModel stores this same object in _viewModel, so setting
            // tempViewModel.Language below also changes what WriteModel sends and what the
            // language spinner shows.
            TxSystemConfigViewModel tempViewModel = GetTxViewModel();

            SanityCheckModel(tempViewModel);

            // The user name shown comes from app preferences, not from the CP record.
            _userName.EditText.Text = AppPreferences._appPrefererence.GetUserName();
            _stickModeSpinner.SetSelectedItem((int)_viewModel.StickMode, true);
            _sleepModeTriggerSpinner.SetSelectedItem(_systemConfigurationRequest.SleepModeTriggerKey, true);

            //Changing Wrt System Settings Defaults
            tempViewModel.Language = SetCurrentLanguage(Java.Util.Locale.Default.Language);
            // The device locale overrides the CP language on every load, so this write sends the
            // locale's code to the CP whenever the two differ.
            WriteModel();
            Utils.GetLangValueForSystemSettings(ref _systemConfigurationRequest, currentLanguage);
            WriteSelectedModel();
            _languageSpinner.SetSelectedItem((int)_viewModel.Language, true);
            // A Java exception from any step stops the remaining control updates in this block and
            // is caught here, so the screen still opens with whatever was set up to that point.
            try
            {

                //............ReportVoiceAlert Battery Alarm Implementation..............//


                _batteryAlarmMinSpinner.SetSelectedItem(_systemConfigurationRequest.BatteryAlarmPercentageValue, true);
                // Alarm spinners are selected from the ...Value fields, which OnResume fills from
                // the spinners themselves, while the handlers write the ...Key fields.
                _inactivityAlarmMinSpinner.SetSelectedItem(_systemConfigurationRequest.InactiveAlarmMinutesValue, true);
                _hibernateAlarmMinSpinner.SetSelectedItem(_systemConfigurationRequest.HibernateAlarmMinutesValue, true);


                // A message is optional; when it is null, the control keeps its defaults.
                // SetDictionary takes the entity's storage by ref, so the control can change or
                // replace it inside the entity.
                if (_systemConfigurationRequest.InactivityAlarmMessage != null)
                {
                    _rvaInActivityAlarm.SetDictionary(ref _systemConfigurationRequest.InactivityAlarmMessage.dictValueStorage);
                    SetWarningReportType(_rvaInActivityAlarm, _systemConfigurationRequest.InactivityAlarmMessage.type);
                    _rvaInActivityAlarm.SetSelectedText(_systemConfigurationRequest.InactivityAlarmMessage.data);
                }

                if (_systemConfigurationRequest.BatteryAlarmMessages != null)
                {
                    _rvaBatteryAlarm.SetDictionary(ref _systemConfigurationRequest.BatteryAlarmMessages.dictValueStorage);

                    SetWarningReportType(_rvaBatteryAlarm, _systemConfigurationRequest.BatteryAlarmMessages.type);

                    _rvaBatteryAlarm.SetSelectedText(_systemConfigurationRequest.BatteryAlarmMessages.data);
                }

                // The switches are set before their handlers exist, so these assignments do not
                // write back to storage.
                _audioEventQueueIn.Checked = _systemConfigurationRequest.queueIn;
                _telemetryWarningPopup.Checked = _systemConfigurationRequest.IsTelemetryWarningPopupEnable;
                _startupTone.Checked = _systemConfigurationRequest.IsStartupToneEnable;
                _darkModeEnable.Checked = _systemConfigurationRequest.DarkModeEnable;
                _bluetoothTelemEnable.Checked = _systemConfigurationRequest.BluetoothTelemetryEnable;

            }
            catch (Java.Lang.Exception e)
            {
                string ex = e.Message;

            }


        }

        /// <summary>
        /// Adopts the given model as _viewModel and repairs values the screen cannot show. Stick
        /// mode above 3 becomes 1, a language above 7 becomes English (0), and the ASCII round trip
        /// turns each non-ASCII character of the user name into '?', so "Ä1" becomes "?1". The CP
        /// is written only when something was repaired.
        /// </summary>
        private void SanityCheckModel(TxSystemConfigViewModel model)
        {

            bool isModified = false;
            _viewModel = model;

            if (_viewModel.StickMode > 3)
            {
                _viewModel.StickMode = 1;
                isModified = true;
            }

            if (_viewModel.Language > 7)
            {
                _viewModel.Language = 0;
                isModified = true;
            }

            byte[] asciiBytes = System.Text.Encoding.ASCII.GetBytes(_viewModel.UserName);
            string asciiClean = System.Text.Encoding.ASCII.GetString(asciiBytes);

            if (asciiClean != _viewModel.UserName)
            {
                _viewModel.UserName = asciiClean;
                isModified = true;
            }

            if (isModified)
            {
                WriteModel();
            }
        }

        private void RegisterEventHandlers()
        {
            // Any text change marks the name as edited; the save itself waits for OnPause, so
            // individual keystrokes are not sent to the CP.
            _userName.TextChanged += (sender, args) =>
            {
                _isUserNameRenamed = true;
            };

            _stickModeSpinner.ItemSelected += (sender, args) =>
            {
                // Stick mode goes to the CP through WriteModel; the other handlers write the
                // stored entity instead.
                _viewModel.StickMode = (byte)args.Value;
                WriteModel();
            };

            _sleepModeTriggerSpinner.ItemSelected += (sender, args) =>
            {
                _systemConfigurationRequest.SleepModeTriggerKey = args.Value;
                WriteSelectedModel();
            };

            _languageSpinner.ItemSelected += (sender, args) =>
            {

                // The chosen language is not saved here. If it differs from the CP's language, the
                // system locale screen opens, and the language is applied only when the locale
                // change comes back through a recreated activity.
                selectedLanguage = (byte)args.Value;
                ChangedLanguage = Java.Util.Locale.Default.Language;

                if ((byte)args.Value != _viewModel.Language)
                {
                    SelectLanguage();
                }
            };

            _batteryAlarmMinSpinner.ItemSelected += (sender, args) =>
            {
                // The key is the spinner index (0 for 5%), and the battery alarm is restarted
                // after the save.
                _systemConfigurationRequest.BatteryAlarmPercentageKey = args.Value;
                WriteSelectedModel();
                StartBatteryAlarm();
            };

            _inactivityAlarmMinSpinner.ItemSelected += (sender, args) =>
            {
                // Example: picking Fifteen gives value 3, which is stored as the key 15 minutes.
                // Values outside the mapping are ignored, so nothing is written.
                if (_inactivityMapping.ContainsKey(args.Value))
                {
                    _systemConfigurationRequest.InactiveAlarmMinutesKey = _inactivityMapping[args.Value];
                    WriteSelectedModel();
                }
            };

            _hibernateAlarmMinSpinner.ItemSelected += (sender, args) =>
            {
                // Same translation for hibernate: One (0) stores 1 and Thirty (7) stores 30.
                if (_hibernateMapping.ContainsKey(args.Value))
                {
                    _systemConfigurationRequest.HibernateAlarmMinutesKey = _hibernateMapping[args.Value];
                    WriteSelectedModel();
                }
            };

            _resetButton.Click += (sender, args) =>
            {
                StartActivity(typeof(ResetAllDialogActivity));
            };
            _audioEventQueueIn.CheckedChange += (sender, args) =>
            {
                // The text-to-speech engine's static flag is updated immediately, alongside the
                // stored setting.
                TextToSpeechEngine.queuein = args.IsChecked;
                _systemConfigurationRequest.queueIn = _audioEventQueueIn.Checked;
                WriteSelectedModel();
            };


            _telemetryWarningPopup.CheckedChange += (sender, args) =>
            {
                _systemConfigurationRequest.IsTelemetryWarningPopupEnable = args.IsChecked;
                WriteSelectedModel();
            };


            _startupTone.CheckedChange += (sender, args) =>
            {
                _systemConfigurationRequest.IsStartupToneEnable = args.IsChecked;
                WriteSelectedModel();
            };


            _darkModeEnable.CheckedChange += (sender, args) =>
            {
                _systemConfigurationRequest.DarkModeEnable = args.IsChecked;
                WriteSelectedModel();
            };

            // Brightness is not part of the stored entity; it is read and set only through Utils.
            // The initial progress is assigned before the handler is attached, so loading the
            // current level does not write it back.
            _screenBrightness.Progress = Utils.GetScreenBrightness(this);
            _screenBrightness.ProgressChanged += (sender, args) =>
            {
                Utils.SetScreenBrightness(this, _screenBrightness.Progress);
            };
            _bluetoothTelemEnable.CheckedChange += (sender, args) =>
            {
                _systemConfigurationRequest.BluetoothTelemetryEnable = args.IsChecked;
                WriteSelectedModel();
            };
        }

        /// <summary>
        /// Persists the entire entity on every call, whichever field changed.
        /// </summary>
        private void WriteSelectedModel()
        {
            Globals.Storage.AddOrUpdate(_systemConfigurationRequest);
        }


        /// <summary>
        /// Pushes _viewModel to the CP field by field. It re-reads the CP record, clamps stick mode
        /// to 0 to 3 and language to 0 to 7, then sends only the user name, language or stick mode
        /// values that differ. Example: with the CP at stick mode 1 and _viewModel at 5, the value
        /// is clamped to 3 and sent to the stick mode subgroup.
        /// </summary>
        private void WriteModel()
        {
            TxSystemConfigViewModel oldConfig = GetTxViewModel();

            _viewModel.StickMode = (byte)(Math.Min(Math.Max((int)_viewModel.StickMode, 0), 3));
            _viewModel.Language = (byte)(Math.Min(Math.Max((int)_viewModel.Language, 0), 7));

            if (_viewModel.UserName != oldConfig.UserName)
            {
                FieldDataX fieldData = new FieldDataX
                {
                    GroupId = 171, //SID_TX_SYSTEM_CONFIG_ID 
                    SubGroupId = 9 //TX_SYSTEM_CONFIG_USERNAME
                };
                Globals.ixCp.SetFieldString(fieldData, _viewModel.UserName, 20);
            }

            if (_viewModel.Language != oldConfig.Language)
            {
                FieldDataX fieldData = new FieldDataX
                {
                    GroupId = 171, //SID_TX_SYSTEM_CONFIG_ID
                    SubGroupId = 15 //TX_SYSTEM_CONFIG_LANGUAGE
                };
                Globals.ixCp.SetField(fieldData, _viewModel.Language);
            }

            if (_viewModel.StickMode != oldConfig.StickMode)
            {
                FieldDataX fieldData = new FieldDataX
                {
                    GroupId = 171, //SID_TX_SYSTEM_CONFIG_ID
                    SubGroupId = 7 //TX_SYSTEM_CONFIG_STICKMODE
                };
                Globals.ixCp.SetField(fieldData, _viewModel.StickMode);
            }
        }

        /// <summary>
        /// Arms the battery alarm only when battery alarm messages are configured. Depending on the
        /// feature flag, it either calls the shared alarm manager with 30 or schedules
        /// BatteryAlarmReciever 30000 ms, that is 30 seconds, from now.
        /// </summary>
        private void StartBatteryAlarm()
        {

            //Start the alarm

            if (_systemConfigurationRequest != null && _systemConfigurationRequest.BatteryAlarmMessages != null)
            {

                if (Globals.Features.BatteryAlarmUsesTimers)
                {
                    if (Globals.BattAlarmMgr != null)
                        Globals.BattAlarmMgr.SetAlarm(30);
                }
                else
                    BatteryAlarmReciever.SetAlarm(DateTimeOffset.Now.ToUnixTimeMilliseconds() + (long)30000, Android.App.Application.Context);

                Android.Util.Log.Debug("Alarm", "Battery Alarm Started");
            }

        }

        protected override void OnResume()
        {
            base.OnResume();
            // Skipped on a recreated instance. Otherwise it runs after OnCreate and after
            // returning from any other screen, copying the current control values back into the
            // stored entity and saving it.
            if (!IsActivityRecreating)
            {
                //Update the dictionary value first as soon as Edit Box is saved, so that even if user changes the warning type after that, new saved value would be retained
                _systemConfigurationRequest.InactivityAlarmMessage.data = _rvaInActivityAlarm.GetEditTextValue;
                _systemConfigurationRequest.BatteryAlarmMessages.data = _rvaBatteryAlarm.GetEditTextValue;
                _systemConfigurationRequest.BatteryAlarmMessages.type = GetWarningReportType(_rvaBatteryAlarm.GetSpinnerValue.Value);
                _systemConfigurationRequest.InactivityAlarmMessage.type = GetWarningReportType(_rvaInActivityAlarm.GetSpinnerValue.Value);
                // The percentage value and the key both come from the battery spinner index, so
                // they agree after every resume.
                _systemConfigurationRequest.BatteryAlarmPercentageValue = _batteryAlarmMinSpinner.SelectedItem.Value;

                _systemConfigurationRequest.InactiveAlarmMinutesValue = _inactivityAlarmMinSpinner.SelectedItem.Value;
                _systemConfigurationRequest.HibernateAlarmMinutesValue = _hibernateAlarmMinSpinner.SelectedItem.Value;
                _systemConfigurationRequest.BatteryAlarmPercentageKey = _batteryAlarmMinSpinner.SelectedItem.Value;


                // The minute key is derived from the spinner ordinal again, and an ordinal missing
                // from the mapping falls back to ten minutes. Example: value 4 (Twenty) gives the
                // key 20.
                var keyValue = _inactivityMapping.ContainsKey(_systemConfigurationRequest.InactiveAlarmMinutesValue) ? _inactivityMapping[_systemConfigurationRequest.InactiveAlarmMinutesValue] : _inactivityMapping[(int)InactivityMinutes.Ten];

                _systemConfigurationRequest.InactiveAlarmMinutesKey = keyValue;

                // Hibernate falls back to thirty minutes instead.
                keyValue = _hibernateMapping.ContainsKey(_systemConfigurationRequest.HibernateAlarmMinutesValue) ? _hibernateMapping[_systemConfigurationRequest.HibernateAlarmMinutesValue] : _hibernateMapping[(int)HibernateMinutes.Thirty];

                _systemConfigurationRequest.HibernateAlarmMinutesKey = keyValue;

                WriteSelectedModel();

            }

        }

        /// <summary>
        /// The report spinner's position is the enum's integer value, so the enum order must match
        /// the spinner entries.
        /// </summary>
        private void SetWarningReportType(ReportVoiceAlertControl rva, ModelLib.Audio_Events.WarningReportTypes WarningTypeVal)
        {
            rva.SetSelectedSpinner(Convert.ToInt32(WarningTypeVal));
        }

        /// <summary>
        /// Keeps a spinner position inside the enum: anything below ReportByName or above
        /// DefaultWithCustomLastLocation becomes DefaultWithCustomLastLocation. For example, a
        /// value one past the last member maps to DefaultWithCustomLastLocation.
        /// </summary>
        private ModelLib.Audio_Events.WarningReportTypes GetWarningReportType(int val)
        {
            if (val < (int)WarningReportTypes.ReportByName
                || val > (int)WarningReportTypes.DefaultWithCustomLastLocation
                )
            {
                return WarningReportTypes.DefaultWithCustomLastLocation;
            }
            return (ModelLib.Audio_Events.WarningReportTypes)val;
        }

        /// <summary>
        /// Required by Application.IActivityLifecycleCallbacks. These callbacks fire for every
        /// activity in the app, and the empty ones need no action.
        /// </summary>
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {

        }

        /// <summary>
        /// When any activity in the app is destroyed, the telemetry switch is reset to the stored
        /// value on the UI thread. If the stored value differs from the switch, its CheckedChange
        /// handler runs and saves the value again.
        /// </summary>
        public void OnActivityDestroyed(Activity activity)
        {
            RunOnUiThread(delegate
            {
                if (this._telemetryWarningPopup != null)
                    this._telemetryWarningPopup.Checked = this._systemConfigurationRequest.IsTelemetryWarningPopupEnable;
            });
        }

        public void OnActivityPaused(Activity activity)
        {

        }

        public void OnActivityResumed(Activity activity)
        {

        }

        /// <summary>
        /// Same resync as OnActivityDestroyed, run when any activity saves its instance state.
        /// </summary>
        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
            RunOnUiThread(delegate
            {
                if (this._telemetryWarningPopup != null)
                    this._telemetryWarningPopup.Checked = this._systemConfigurationRequest.IsTelemetryWarningPopupEnable;
            });
        }

        public void OnActivityStarted(Activity activity)
        {

        }

        /// <summary>
        /// Same resync when any activity stops, including this one when another screen opens over
        /// it.
        /// </summary>
        public void OnActivityStopped(Activity activity)
        {
            RunOnUiThread(delegate
            {
                if (this._telemetryWarningPopup != null)
                    this._telemetryWarningPopup.Checked = this._systemConfigurationRequest.IsTelemetryWarningPopupEnable;
            });
        }
    }
}
