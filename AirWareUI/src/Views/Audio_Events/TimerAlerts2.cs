/*
 * Edits the voice alerts of the selected model's airborne timer report. OnCreate sets the layout,
 * looks up eleven alert controls, caches the selected model and its audio events, then fills each
 * control from the stored report: its value dictionary by ref, its spinner from the report type
 * and its text, some of it converted to the device language. saveTimer runs the other way, reading
 * every control back into the report and creating the report when the model has none. It also
 * keeps the static volume on TimerReportsActivity in step with the model. saveTimer runs on every
 * resume and on stop, and only OnStop then writes the model file.
 */
#nullable disable // disable null checking to allow soft checking and assignment of nulls to nullable types

using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;

namespace AirWare.UI.Views.Audio_Events
{
    /// <summary>
    /// Landscape only, and with Exported false the activity cannot be started by other apps.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false, Label = "TimerAlerts2")]
    public class TimerAlerts2 : AirWareActivity
    {
        /// <summary>
        /// This screen edits only the airborne timer report in the model's TimerReportList.
        /// </summary>
        private const TimerAlertsType _timerType = TimerAlertsType.AIRBORNE;
        /// <summary>
        /// Limits saves to at most one per 1000 ms.
        /// </summary>
        private SaveThrottling _saveThrottling = new SaveThrottling(1000);
        /// <summary>
        /// Each control pairs a spinner that picks the report type with an edit text for the alert
        /// text; one control per alert of the timer report.
        /// </summary>
        ReportVoiceAlertControl _timerStartRVA;
        ReportVoiceAlertControl _timerStopRVA;
        ReportVoiceAlertControl _timerResetRVA;
        ReportVoiceAlertControl _everyMindDownRVA;
        ReportVoiceAlertControl _oneMinuteRVA;
        ReportVoiceAlertControl _thitysecRVA;
        ReportVoiceAlertControl _twentySecondRVA;
        ReportVoiceAlertControl _tenSectooneRVA;
        ReportVoiceAlertControl _expirationRVA;
        ReportVoiceAlertControl _everyMinuteRVA;
        ReportVoiceAlertControl _rvaLessThanTenSecond;

        /// <summary>
        /// Both are set once in OnCreate; saveTimer reaches the report list through
        /// _selectedModel.AudioEvent, so the two must refer to the same model.
        /// </summary>
        private ModelLib.GenericModel.Model _selectedModel;
        private AudioEvents _audioEvents;

        /// <summary>
        /// The order matters: controls must be found before they are filled, and the model must be
        /// cached before its audio events are read.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without the splash start the global model cache is not ready, so the screen stays
            // without a layout and without a model.
            if (Globals.IsSplashStarted == false)
                return;

            SetContentView(Resource.Layout.TimerAlertsActivity);

            // Must run before InitializeFromModelCache, which calls methods on every control.
            FindControls();

            // GetSystemConfiguration reads AudioEvent from this field, so it has to be set first.
            _selectedModel = GetSelectedModel();
            GetSystemConfiguration();
            InitializeFromModelCache();
        }

        /// <summary>
        /// Returns whichever model the global cache currently marks as selected.
        /// </summary>
        private Model GetSelectedModel()
        {
            return Globals.GlobalModelCache.getSelectedModel();
        }

        private void GetSystemConfiguration()
        {
            _audioEvents = _selectedModel.AudioEvent;
        }

        private void InitializeFromModelCache()
        {
            // With no timer reports, or none of the airborne type, the controls keep their layout
            // defaults.
            if (_audioEvents.TimerReportList.Count > 0)
            {
                // Find returns the first report of the airborne type, or null when the list has
                // reports of other types only.
                TimerReport timerReport =
                    _audioEvents.TimerReportList.Find(p => p.TimertAlertType == _timerType);

                if (timerReport != null)
                {
                    // The dictionary is passed by ref so the control works on the model's own
                    // storage rather than a separate one.
                    _timerStartRVA.SetDictionary(ref timerReport.TimerStart._IContent.dictValueStorage);
                    // The stored report type becomes the spinner position; saveTimer turns the
                    // position back into a type through GetWarningReportType.
                    SetWarningReportType(_timerStartRVA, timerReport.TimerStart._IContent.type);
                    // Start, stop, reset and expiration texts are converted to the device language
                    // before they are shown.
                    _timerStartRVA.SetSelectedText(Utils.GetSwitchLangValue(timerReport.TimerStart._IContent.data, Java.Util.Locale.Default.Language));

                    _timerStopRVA.SetDictionary(ref timerReport.TimerStop._IContent.dictValueStorage);
                    SetWarningReportType(_timerStopRVA, timerReport.TimerStop._IContent.type);
                    _timerStopRVA.SetSelectedText(Utils.GetSwitchLangValue(timerReport.TimerStop._IContent.data, Java.Util.Locale.Default.Language));

                    _timerResetRVA.SetDictionary(ref timerReport.TimerReset._IContent.dictValueStorage);
                    SetWarningReportType(_timerResetRVA, timerReport.TimerReset._IContent.type);
                    _timerResetRVA.SetSelectedText(Utils.GetSwitchLangValue(timerReport.TimerReset._IContent.data, Java.Util.Locale.Default.Language));

                    _everyMindDownRVA.SetDictionary(ref timerReport.EveryMinuteDown._IContent.dictValueStorage);
                    SetWarningReportType(_everyMindDownRVA, timerReport.EveryMinuteDown._IContent.type);
                    // Starts as the stored text and is shown unchanged unless it holds the phrase.
                    var val = timerReport.EveryMinuteDown._IContent.data;
                    // Only the "TIME REMAINING" part is translated, because this text can hold
                    // other content next to it.
                    if (val.Contains("TIME REMAINING"))
                    {
                        val = timerReport.EveryMinuteDown._IContent.data.Replace("TIME REMAINING", Utils.GetSwitchLangValue("TIME REMAINING", Java.Util.Locale.Default.Language));
                    }
                    // With stored text "TIME REMAINING", the control shows the device-language
                    // form of the whole phrase; text without the phrase is shown as stored.
                    _everyMindDownRVA.SetSelectedText(val);

                    _oneMinuteRVA.SetDictionary(ref timerReport.oneMinute._IContent.dictValueStorage);
                    SetWarningReportType(_oneMinuteRVA, timerReport.oneMinute._IContent.type);
                    // One minute and the seconds texts are shown as stored, with no language
                    // change.
                    _oneMinuteRVA.SetSelectedText(timerReport.oneMinute._IContent.data);

                    _thitysecRVA.SetDictionary(ref timerReport.ThirtySeconds._IContent.dictValueStorage);
                    SetWarningReportType(_thitysecRVA, timerReport.ThirtySeconds._IContent.type);
                    _thitysecRVA.SetSelectedText(timerReport.ThirtySeconds._IContent.data);

                    _twentySecondRVA.SetDictionary(ref timerReport.TwentySeconds._IContent.dictValueStorage);
                    SetWarningReportType(_twentySecondRVA, timerReport.TwentySeconds._IContent.type);
                    _twentySecondRVA.SetSelectedText(timerReport.TwentySeconds._IContent.data);

                    _tenSectooneRVA.SetDictionary(ref timerReport.TenSectoOneSec._IContent.dictValueStorage);
                    SetWarningReportType(_tenSectooneRVA, timerReport.TenSectoOneSec._IContent.type);
                    _tenSectooneRVA.SetSelectedText(timerReport.TenSectoOneSec._IContent.data);

                    _rvaLessThanTenSecond.SetDictionary(ref timerReport.LessThanTenSeconds._IContent.dictValueStorage);
                    SetWarningReportType(_rvaLessThanTenSecond, timerReport.LessThanTenSeconds._IContent.type);
                    _rvaLessThanTenSecond.SetSelectedText(timerReport.LessThanTenSeconds._IContent.data);

                    // Entry 2 of the expiration dictionary is set to the fixed text "TIMER
                    // EXPIRED" every time the screen loads, replacing any stored value.
                    timerReport.Expiration._IContent.dictValueStorage[2] = "TIMER EXPIRED";
                    // The dictionary is handed over after its fixed entry is written, so the
                    // control sees "TIMER EXPIRED" at entry 2.
                    _expirationRVA.SetDictionary(ref timerReport.Expiration._IContent.dictValueStorage);
                    SetWarningReportType(_expirationRVA, timerReport.Expiration._IContent.type);
                    _expirationRVA.SetSelectedText(Utils.GetSwitchLangValue(timerReport.Expiration._IContent.data, Java.Util.Locale.Default.Language));

                    _everyMinuteRVA.SetDictionary(ref timerReport.EveryMinute._IContent.dictValueStorage);
                    SetWarningReportType(_everyMinuteRVA, timerReport.EveryMinute._IContent.type);
                    _everyMinuteRVA.SetSelectedText(timerReport.EveryMinute._IContent.data);
                }
            }

        }

        /// <summary>
        /// saveTimer runs before the file write, so the file holds what the controls show when the
        /// screen stops.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            // The model file is written when the screen stops, so edits made through the controls
            // are kept.
            saveTimer();
            Utils.HandleUpdateModelFile(this, _selectedModel);

        }
        /// <summary>
        /// Does nothing beyond the base call; no save happens on pause.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, so the model takes whatever the controls hold at that moment;
            // texts shown in the device language and left as shown keep their stored form.
            saveTimer();
        }

        #region "Save and Update UI fields"

        /// <summary>
        /// Each control is looked up by its id in the TimerAlertsActivity layout set in OnCreate,
        /// so this must run after SetContentView.
        /// </summary>
        private void FindControls()
        {
            _timerStartRVA = (ReportVoiceAlertControl)FindViewById(Resource.Id.rvaTimerStart);
            _timerStopRVA = (ReportVoiceAlertControl)FindViewById(Resource.Id.rvaTimerStop);
            _timerResetRVA = (ReportVoiceAlertControl)FindViewById(Resource.Id.rvaTimeReset);
            _everyMindDownRVA = (ReportVoiceAlertControl)FindViewById(Resource.Id.rvaTimerEveryMinuteDown);
            _oneMinuteRVA = (ReportVoiceAlertControl)FindViewById(Resource.Id.rva_oneMinute);
            _thitysecRVA = (ReportVoiceAlertControl)FindViewById(Resource.Id.rva_thirtySeconds);
            _twentySecondRVA = (ReportVoiceAlertControl)FindViewById(Resource.Id.rva_twentySeconds);
            _tenSectooneRVA = (ReportVoiceAlertControl)FindViewById(Resource.Id.rva_ten_to_onesec);
            _expirationRVA = (ReportVoiceAlertControl)FindViewById(Resource.Id.rva_expiration);
            _everyMinuteRVA = (ReportVoiceAlertControl)FindViewById(Resource.Id.rva_everyMinute);
            _rvaLessThanTenSecond = (ReportVoiceAlertControl)FindViewById(Resource.Id.rva_less_than_ten_second);
        }

        /// <summary>
        /// Copies every control into the airborne report, puts the report into the model's list and
        /// settles the shared timer volume. It changes the model in memory only; writing the file
        /// is left to the caller.
        /// </summary>
        private void saveTimer()
        {
            bool addnew = false;
            // Used only when an existing report is edited; a new report is appended instead.
            int indexModified = 0;
            // Looks for the airborne report; a new report is made and added when none exists.
            TimerReport timerForm = _selectedModel.AudioEvent.TimerReportList.Find(p => p.TimertAlertType == _timerType);

            if (timerForm == null)
            {
                addnew = true;
                // Its type is set to AIRBORNE further down, so the next save finds this report
                // instead of adding another.
                timerForm = new TimerReport();
            }
            else
            {
                addnew = false;
                // The index is kept so the edited report goes back into the same place in the
                // list.
                indexModified = _selectedModel.AudioEvent.TimerReportList.FindIndex(p => p.TimertAlertType == _timerType);
            }

            // Every event id is set to -1 each time this method saves.
            timerForm.TimerStart._Ievents.EventId = -1;
            // The spinner position goes through GetWarningReportType, the reverse of the mapping
            // used on load.
            timerForm.TimerStart._IContent.type = GetWarningReportType(_timerStartRVA.GetSpinnerValue.Value);
            // Start, stop, reset, every-minute-down and expiration texts go through
            // StoredAlertText with the previous stored value, matching the texts that were
            // language-converted on load; the other alerts store the edit text directly.
            timerForm.TimerStart._IContent.data = Utils.StoredAlertText(timerForm.TimerStart._IContent.data, _timerStartRVA.GetEditTextValue);
            // Only the timer start text is also written into the dictionary under the spinner
            // value.
            timerForm.TimerStart._IContent.dictValueStorage[_timerStartRVA.GetSpinnerValue.Value] = timerForm.TimerStart._IContent.data;
            // Matches _timerType, so later Find and FindIndex calls locate this report.
            timerForm.TimertAlertType = TimerAlertsType.AIRBORNE;

            timerForm.TimerStop._Ievents.EventId = -1;
            timerForm.TimerStop._IContent.type = GetWarningReportType(_timerStopRVA.GetSpinnerValue.Value);
            timerForm.TimerStop._IContent.data = Utils.StoredAlertText(timerForm.TimerStop._IContent.data, _timerStopRVA.GetEditTextValue);

            timerForm.TimerReset._Ievents.EventId = -1;
            timerForm.TimerReset._IContent.type = GetWarningReportType(_timerResetRVA.GetSpinnerValue.Value);
            timerForm.TimerReset._IContent.data = Utils.StoredAlertText(timerForm.TimerReset._IContent.data, _timerResetRVA.GetEditTextValue);

            timerForm.EveryMinuteDown._Ievents.EventId = -1;
            timerForm.EveryMinuteDown._IContent.type = GetWarningReportType(_everyMindDownRVA.GetSpinnerValue.Value);
            timerForm.EveryMinuteDown._IContent.data = Utils.StoredAlertText(timerForm.EveryMinuteDown._IContent.data, _everyMindDownRVA.GetEditTextValue);

            timerForm.oneMinute._Ievents.EventId = -1;
            timerForm.oneMinute._IContent.type = GetWarningReportType(_oneMinuteRVA.GetSpinnerValue.Value);
            // Stored exactly as typed, like the thirty, twenty, ten-to-one, under-ten and
            // every-minute texts.
            timerForm.oneMinute._IContent.data = _oneMinuteRVA.GetEditTextValue;

            timerForm.ThirtySeconds._Ievents.EventId = -1;
            timerForm.ThirtySeconds._IContent.type = GetWarningReportType(_thitysecRVA.GetSpinnerValue.Value);
            timerForm.ThirtySeconds._IContent.data = _thitysecRVA.GetEditTextValue;

            timerForm.TwentySeconds._Ievents.EventId = -1;
            timerForm.TwentySeconds._IContent.type = GetWarningReportType(_twentySecondRVA.GetSpinnerValue.Value);
            timerForm.TwentySeconds._IContent.data = _twentySecondRVA.GetEditTextValue;

            timerForm.TenSectoOneSec._Ievents.EventId = -1;
            timerForm.TenSectoOneSec._IContent.type = GetWarningReportType(_tenSectooneRVA.GetSpinnerValue.Value);
            timerForm.TenSectoOneSec._IContent.data = _tenSectooneRVA.GetEditTextValue;


            timerForm.LessThanTenSeconds._Ievents.EventId = -1;
            timerForm.LessThanTenSeconds._IContent.type = GetWarningReportType(_rvaLessThanTenSecond.GetSpinnerValue.Value);
            timerForm.LessThanTenSeconds._IContent.data = _rvaLessThanTenSecond.GetEditTextValue;

            timerForm.Expiration._Ievents.EventId = -1;
            timerForm.Expiration._IContent.type = GetWarningReportType(_expirationRVA.GetSpinnerValue.Value);
            timerForm.Expiration._IContent.data = Utils.StoredAlertText(timerForm.Expiration._IContent.data, _expirationRVA.GetEditTextValue);

            timerForm.EveryMinute._Ievents.EventId = -1;
            timerForm.EveryMinute._IContent.type = GetWarningReportType(_everyMinuteRVA.GetSpinnerValue.Value);
            timerForm.EveryMinute._IContent.data = _everyMinuteRVA.GetEditTextValue;


            // A new report is appended at the end; an existing one is written back at the index it
            // was found at.
            if (addnew)
            {
                _selectedModel.AudioEvent.TimerReportList.Add(timerForm);
            }
            else
            {
                _selectedModel.AudioEvent.TimerReportList[indexModified] = timerForm;
            }

            // A volume chosen on the timer reports screen for this model is copied to every timer
            // alert; otherwise the timer start volume becomes the shared value.
            if (!ReferenceEquals(_selectedModel, TimerReportsActivity._volumeModel))
            {
                // Switching to another model resets the shared volume, so one model's volume is
                // never copied into another. Example: after model A is saved with volume 0.5, the
                // first save on model B sets volume to -1 and goes to the else branch below.
                TimerReportsActivity.volume = -1;
                TimerReportsActivity._volumeModel = _selectedModel;
            }
            // -1 means no volume has been chosen for this model yet.
            if (TimerReportsActivity.volume != -1.0)
            {
                timerForm.TimerStart._IContent.Volume = TimerReportsActivity.volume;
                timerForm.TimerStop._IContent.Volume = TimerReportsActivity.volume;
                timerForm.TimerReset._IContent.Volume = TimerReportsActivity.volume;
                timerForm.EveryMinuteDown._IContent.Volume = TimerReportsActivity.volume;
                timerForm.oneMinute._IContent.Volume = TimerReportsActivity.volume;
                timerForm.ThirtySeconds._IContent.Volume = TimerReportsActivity.volume;
                timerForm.TwentySeconds._IContent.Volume = TimerReportsActivity.volume;
                timerForm.TenSectoOneSec._IContent.Volume = TimerReportsActivity.volume;
                timerForm.LessThanTenSeconds._IContent.Volume = TimerReportsActivity.volume;
                timerForm.Expiration._IContent.Volume = TimerReportsActivity.volume;
                timerForm.EveryMinute._IContent.Volume = TimerReportsActivity.volume;
            }
            else
            {
                // With no chosen volume, the timer start volume becomes the shared value; for
                // example, a stored 0.8 makes TimerReportsActivity.volume 0.8, and the next save
                // applies 0.8 to all eleven alerts.
                TimerReportsActivity.volume = timerForm.TimerStart._IContent.Volume;
            }

        }

        /// <summary>
        /// Turns a spinner position into a report type; 0, 12 and any unlisted value give
        /// voiceNone.
        /// </summary>
        private WarningReportTypes GetWarningReportType(int val)
        {
            // Any position not listed below, negative ones included, keeps this default.
            WarningReportTypes retVal = WarningReportTypes.voiceNone;
            switch (val)
            {
                case 1:
                    retVal = WarningReportTypes.voiceAccessway;
                    break;
                case 2:
                    retVal = WarningReportTypes.voiceMode1;
                    break;
                case 3:
                    retVal = WarningReportTypes.voiceMode2;
                    break;
                case 4:
                    retVal = WarningReportTypes.voiceSingleMacro;
                    break;
                case 5:
                    retVal = WarningReportTypes.voiceDoubleMacro;
                    break;
                case 6:
                    retVal = WarningReportTypes.voiceDualSensor;
                    break;
                case 7:
                    retVal = WarningReportTypes.voiceVoltageTrigger;
                    break;
                case 8:
                    retVal = WarningReportTypes.voiceStopWatch;
                    break;
                case 9:
                    retVal = WarningReportTypes.voiceAllSensors;
                    break;
                case 10:
                    retVal = WarningReportTypes.voiceLinkStatus;
                    break;
                case 11:
                    retVal = WarningReportTypes.voiceTimerAlert;
                    break;
                // Position 12 gives the same result as the default, so it and 0 both mean no voice
                // report.
                case 12:
                    retVal = WarningReportTypes.voiceNone;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Called once for each of the eleven controls while the screen loads; saveTimer maps the
        /// position back into a type.
        /// </summary>
        private void SetWarningReportType(ReportVoiceAlertControl rva, WarningReportTypes WarningTypeVal)
        {
            // The spinner position is the numeric value of the enum, so enum values and spinner
            // entries must stay in the same order.
            rva.SetSelectedSpinner(Convert.ToInt32(WarningTypeVal));
        }

        #endregion
    }
}
