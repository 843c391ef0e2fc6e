/*
 * Landscape screen for editing the timer voice alerts of the selected model, with one alert
 * control per timer stage. OnCreate finds the controls, takes the selected model from the global
 * cache and fills each control from the model's timer report of type NULL. saveTimer copies the
 * controls back into that report on every resume and stop, and on stop the model is then passed to
 * the model file update. The alert volume lives in static fields of TimerReportsActivity that are
 * shared with other screens and tied to one model.
 */
using ModelLib.Audio_Events;
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Java.Util;
using ModelLib.GenericModel;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Exported = false means only components of this app can start the activity.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class TimerAlertsActivity : AirWareActivity
    {
        private const TimerAlertsType _timerType = TimerAlertsType.NULL;
        /// <summary>
        /// One control per timer stage, each found by id in FindControls; saveTimer reads back its
        /// spinner value as a colour and its edit text as the alert text.
        /// </summary>
        private ReportVoiceAlertControl _timerStartRVA;
        private ReportVoiceAlertControl _timerStopRVA;
        private ReportVoiceAlertControl _timerResetRVA;
        private ReportVoiceAlertControl _everyMindDownRVA;
        private ReportVoiceAlertControl _oneMinuteRVA;
        private ReportVoiceAlertControl _thitysecRVA;
        private ReportVoiceAlertControl _twentySecondRVA;
        private ReportVoiceAlertControl _tenSectooneRVA;
        private ReportVoiceAlertControl _expirationRVA;
        private ReportVoiceAlertControl _everyMinuteRVA;
        private ReportVoiceAlertControl _rvaLessThanTenSecond;

        /// <summary>
        /// Taken from the global cache in OnCreate; saveTimer writes into its AudioEvent, and
        /// OnStop passes it to the model file update.
        /// </summary>
        private Model _selectedModel;
        private AudioEvents _audioEvents;
        private SaveThrottling _saveThrottling = new SaveThrottling(1000);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without a started splash, the activity returns right after the base call, with no
            // layout set and no model loaded.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            // The layout has to be set before FindControls can find anything. The model has to be
            // fetched before GetSystemConfiguration reads its AudioEvent, and
            // InitializeFromModelCache needs both the controls and the audio events.
            SetContentView(Resource.Layout.TimerAlertsActivity);
            FindControls();
            _selectedModel = GetSelectedModel();
            GetSystemConfiguration();
            InitializeFromModelCache();
        }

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
            // An empty list, or a list with no report of type NULL, leaves every control in its
            // layout state.
            if (_audioEvents.TimerReportList.Count > 0)
            {
                // Find returns the first report of type NULL; saveTimer searches with the same
                // predicate, so both work on the same report.
                TimerReport report = _audioEvents.TimerReportList.Find(p => p.TimertAlertType == TimerAlertsType.NULL);
                if (report != null)
                {
                    // Each stage follows the same steps: its text storage is passed by ref, so the
                    // control may replace that field on the report; the stored colour selects the
                    // spinner position; and the stored text is shown. Start, stop, reset and
                    // expiration texts are shown in the device language.
                    this._timerStartRVA.SetDictionary(ref report.TimerStart._IContent.dictValueStorage);
                    SetWarningReportType(_timerStartRVA, report.TimerStart._IContent.type);
                    this._timerStartRVA.SetSelectedText(Util.Utils.GetSwitchLangValue((report.TimerStart._IContent.data),Locale.Default.Language));



                    this._timerStopRVA.SetDictionary(ref report.TimerStop._IContent.dictValueStorage);
                    SetWarningReportType(_timerStopRVA, report.TimerStop._IContent.type);
                    this._timerStopRVA.SetSelectedText(Util.Utils.GetSwitchLangValue((report.TimerStop._IContent.data), Locale.Default.Language));


                    this._timerResetRVA.SetDictionary(ref report.TimerReset._IContent.dictValueStorage);
                    SetWarningReportType(_timerResetRVA, report.TimerReset._IContent.type);
                    this._timerResetRVA.SetSelectedText(Util.Utils.GetSwitchLangValue((report.TimerReset._IContent.data), Locale.Default.Language));


                    this._everyMindDownRVA.SetDictionary(ref report.EveryMinuteDown._IContent.dictValueStorage);
                    SetWarningReportType(_everyMindDownRVA, report.EveryMinuteDown._IContent.type);
                    // Only the phrase TIME REMAINING is swapped for its device-language form, and
                    // any other part of the text stays as stored.
                    String everyMindDownData = report.EveryMinuteDown._IContent.data;
                    if (everyMindDownData.Contains("TIME REMAINING"))
                    {
                        everyMindDownData = report.EveryMinuteDown._IContent.data.Replace("TIME REMAINING", Util.Utils.GetSwitchLangValue("TIME REMAINING", Locale.Default.Language));
                    }
                    this._everyMindDownRVA.SetSelectedText(everyMindDownData);

                    // The one minute, thirty, twenty, ten to one, under ten seconds and every
                    // minute stages show their stored text unchanged.
                    this._oneMinuteRVA.SetDictionary(ref report.oneMinute._IContent.dictValueStorage);
                    SetWarningReportType(_oneMinuteRVA, report.oneMinute._IContent.type);
                    this._oneMinuteRVA.SetSelectedText(report.oneMinute._IContent.data);

                    this._thitysecRVA.SetDictionary(ref report.ThirtySeconds._IContent.dictValueStorage);
                    SetWarningReportType(_thitysecRVA, report.ThirtySeconds._IContent.type);
                    this._thitysecRVA.SetSelectedText(report.ThirtySeconds._IContent.data);

                    this._twentySecondRVA.SetDictionary(ref report.TwentySeconds._IContent.dictValueStorage);
                    SetWarningReportType(_twentySecondRVA, report.TwentySeconds._IContent.type);
                    this._twentySecondRVA.SetSelectedText(report.TwentySeconds._IContent.data);

                    this._tenSectooneRVA.SetDictionary(ref report.TenSectoOneSec._IContent.dictValueStorage);
                    SetWarningReportType(_tenSectooneRVA, report.TenSectoOneSec._IContent.type);
                    this._tenSectooneRVA.SetSelectedText(report.TenSectoOneSec._IContent.data);

                    this._rvaLessThanTenSecond.SetDictionary(ref report.LessThanTenSeconds._IContent.dictValueStorage);
                    SetWarningReportType(_rvaLessThanTenSecond, report.LessThanTenSeconds._IContent.type);
                    this._rvaLessThanTenSecond.SetSelectedText(report.LessThanTenSeconds._IContent.data);

                    // Key 2 is the spinner value that GetWarningReportType maps to green; this
                    // entry is rewritten on every load, before the storage is handed to the
                    // control.
                    report.Expiration._IContent.dictValueStorage[2] = "TIMER EXPIRED";// override string for expired
                    this._expirationRVA.SetDictionary(ref report.Expiration._IContent.dictValueStorage);
                    SetWarningReportType(_expirationRVA, report.Expiration._IContent.type);
                    this._expirationRVA.SetSelectedText(Util.Utils.GetSwitchLangValue(report.Expiration._IContent.data, Locale.Default.Language));

                    this._everyMinuteRVA.SetDictionary(ref report.EveryMinute._IContent.dictValueStorage);
                    SetWarningReportType(_everyMinuteRVA, report.EveryMinute._IContent.type);
                    this._everyMinuteRVA.SetSelectedText(report.EveryMinute._IContent.data);
                }
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            // saveTimer runs before HandleUpdateModelFile, so the model passed on already holds
            // the control values.
            saveTimer();
            Util.Utils.HandleUpdateModelFile(this, this._selectedModel);
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Copies the current control values back into the model on every resume. On the first
            // resume after OnCreate, this writes back the values that were just loaded, with the
            // texts shown in the device language kept as stored.
            saveTimer();
        }

        /// <summary>
        /// Every field has to be found here before InitializeFromModelCache or saveTimer uses it;
        /// an id missing from the layout leaves its field null.
        /// </summary>
        private void FindControls()
        {
            this._timerStartRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaTimerStart);
            this._timerStopRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaTimerStop);
            this._timerResetRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaTimeReset);
            this._everyMindDownRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaTimerEveryMinuteDown);
            this._oneMinuteRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_oneMinute);
            this._thitysecRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_thirtySeconds);
            this._twentySecondRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_twentySeconds);
            this._tenSectooneRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_ten_to_onesec);
            this._expirationRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_expiration);
            this._everyMinuteRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_everyMinute);
            this._rvaLessThanTenSecond = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_less_than_ten_second);
        }

        /// <summary>
        /// Builds or updates the NULL-type timer report from the controls. Every stage gets EventId
        /// -1, a colour from its spinner and the text from its edit box; a text shown in the device
        /// language and left as shown keeps its stored form.
        /// </summary>
        private void saveTimer()
        {

            bool isNew = false;
            int selectedIndex = 0;
            // Uses the same predicate as InitializeFromModelCache; FindIndex below repeats the
            // search to get the list slot for putting the report back.
            TimerReport timerReport = _selectedModel.AudioEvent.TimerReportList.Find(p => p.TimertAlertType == TimerAlertsType.NULL);
            if (timerReport == null)
            {
                // When there is no report of type NULL yet, a new one is built and later appended
                // at the end of the list.
                isNew = true;
                timerReport = new TimerReport();
            }
            else
            {
                isNew = false;
                selectedIndex = _selectedModel.AudioEvent.TimerReportList.FindIndex(p => p.TimertAlertType == TimerAlertsType.NULL);
            }

            timerReport.TimerStart._Ievents.EventId = -1;
            timerReport.TimerStart._IContent.type = GetWarningReportType(_timerStartRVA.GetSpinnerValue.Value);
            // StoredAlertText is used for exactly the stages whose text InitializeFromModelCache
            // shows translated: start, stop, reset, every minute down and expiration.
            timerReport.TimerStart._IContent.data = Util.Utils.StoredAlertText(timerReport.TimerStart._IContent.data, _timerStartRVA.GetEditTextValue);
            // Only the start stage writes its text back into its storage, under the key of the
            // chosen spinner value; for example, spinner value 1 (red) puts the text under key 1.
            // The other stages leave their storage as loaded.
            timerReport.TimerStart._IContent.dictValueStorage[_timerStartRVA.GetSpinnerValue.Value] = timerReport.TimerStart._IContent.data;

            // Setting the type lets a newly built report be found by the NULL-type search on later
            // saves and loads.
            timerReport.TimertAlertType = TimerAlertsType.NULL;
            timerReport.TimerStop._Ievents.EventId = -1;
            timerReport.TimerStop._IContent.type = GetWarningReportType(_timerStopRVA.GetSpinnerValue.Value);
            timerReport.TimerStop._IContent.data = Util.Utils.StoredAlertText(timerReport.TimerStop._IContent.data, _timerStopRVA.GetEditTextValue);
            timerReport.TimerReset._Ievents.EventId = -1;
            timerReport.TimerReset._IContent.type = GetWarningReportType(_timerResetRVA.GetSpinnerValue.Value);
            timerReport.TimerReset._IContent.data = Util.Utils.StoredAlertText(timerReport.TimerReset._IContent.data, _timerResetRVA.GetEditTextValue);
            timerReport.EveryMinuteDown._Ievents.EventId = -1;
            timerReport.EveryMinuteDown._IContent.type = GetWarningReportType(_everyMindDownRVA.GetSpinnerValue.Value);
            timerReport.EveryMinuteDown._IContent.data = Util.Utils.StoredAlertText(timerReport.EveryMinuteDown._IContent.data, _everyMindDownRVA.GetEditTextValue);
            timerReport.oneMinute._Ievents.EventId = -1;
            timerReport.oneMinute._IContent.type = GetWarningReportType(_oneMinuteRVA.GetSpinnerValue.Value);
            // These stages were shown untranslated, so their edit text is stored directly.
            timerReport.oneMinute._IContent.data = _oneMinuteRVA.GetEditTextValue;

            timerReport.ThirtySeconds._Ievents.EventId = -1;
            timerReport.ThirtySeconds._IContent.type = GetWarningReportType(_thitysecRVA.GetSpinnerValue.Value);
            timerReport.ThirtySeconds._IContent.data = _thitysecRVA.GetEditTextValue;
            timerReport.TwentySeconds._Ievents.EventId = -1;
            timerReport.TwentySeconds._IContent.type = GetWarningReportType(_twentySecondRVA.GetSpinnerValue.Value);
            timerReport.TwentySeconds._IContent.data = _twentySecondRVA.GetEditTextValue;
            timerReport.TenSectoOneSec._Ievents.EventId = -1;
            timerReport.TenSectoOneSec._IContent.type = GetWarningReportType(_tenSectooneRVA.GetSpinnerValue.Value);
            timerReport.TenSectoOneSec._IContent.data = _tenSectooneRVA.GetEditTextValue;
            timerReport.LessThanTenSeconds._Ievents.EventId = -1;
            timerReport.LessThanTenSeconds._IContent.type = GetWarningReportType(_rvaLessThanTenSecond.GetSpinnerValue.Value);
            timerReport.LessThanTenSeconds._IContent.data = _rvaLessThanTenSecond.GetEditTextValue;

            timerReport.Expiration._Ievents.EventId = -1;
            timerReport.Expiration._IContent.type = GetWarningReportType(_expirationRVA.GetSpinnerValue.Value);
            timerReport.Expiration._IContent.data = Util.Utils.StoredAlertText(timerReport.Expiration._IContent.data, _expirationRVA.GetEditTextValue);

            timerReport.EveryMinute._Ievents.EventId = -1;
            timerReport.EveryMinute._IContent.type = GetWarningReportType(_everyMinuteRVA.GetSpinnerValue.Value);
            timerReport.EveryMinute._IContent.data = _everyMinuteRVA.GetEditTextValue;

            if (isNew)
            {
                _selectedModel.AudioEvent.TimerReportList.Add(timerReport);
            }
            else
            {
                // selectedIndex came from FindIndex with the same predicate, so the report goes
                // back into the slot where it was found.
                _selectedModel.AudioEvent.TimerReportList[selectedIndex] = timerReport;
            }
            // The volume is shared across screens and kept for one model; -1 means it has not been
            // set yet. When it is set, every stage takes that volume. When it is not, it is seeded
            // from the start stage so later saves apply it to all stages.
            if (!ReferenceEquals(_selectedModel, Audio_Events.TimerReportsActivity._volumeModel))
            {
                Audio_Events.TimerReportsActivity.volume = -1;
                Audio_Events.TimerReportsActivity._volumeModel = _selectedModel;
            }
            // Example: opening this screen for a different model resets the shared volume to -1,
            // so the first save copies the start stage volume out, and the next save writes that
            // value into all eleven stages.
            if (AirWare.UI.Views.Audio_Events.TimerReportsActivity.volume != -1)
            {
                timerReport.TimerStart._IContent.Volume = Audio_Events.TimerReportsActivity.volume;
                timerReport.TimerStop._IContent.Volume = Audio_Events.TimerReportsActivity.volume;
                timerReport.TimerReset._IContent.Volume = Audio_Events.TimerReportsActivity.volume;
                timerReport.EveryMinuteDown._IContent.Volume = Audio_Events.TimerReportsActivity.volume;
                timerReport.oneMinute._IContent.Volume = Audio_Events.TimerReportsActivity.volume;
                timerReport.ThirtySeconds._IContent.Volume = Audio_Events.TimerReportsActivity.volume;
                timerReport.TwentySeconds._IContent.Volume = Audio_Events.TimerReportsActivity.volume;
                timerReport.TenSectoOneSec._IContent.Volume = Audio_Events.TimerReportsActivity.volume;
                timerReport.LessThanTenSeconds._IContent.Volume = Audio_Events.TimerReportsActivity.volume;
                timerReport.Expiration._IContent.Volume = Audio_Events.TimerReportsActivity.volume;
                timerReport.EveryMinute._IContent.Volume = Audio_Events.TimerReportsActivity.volume;
            }
            else
            {
                Audio_Events.TimerReportsActivity.volume = timerReport.TimerStart._IContent.Volume;
            }
        }

        /// <summary>
        /// Maps a spinner position to a colour, from 1 for red through 11 for Magenta in the order
        /// of the cases; 12, and any value without a case such as 0 or 13, gives Null.
        /// </summary>
        private WarningReportTypes GetWarningReportType(int val)
        {
            WarningReportTypes warningReportTypeVal = WarningReportTypes.Null;
            switch (val)
            {
                case 1:
                    warningReportTypeVal = WarningReportTypes.red;
                    break;
                case 2:
                    warningReportTypeVal = WarningReportTypes.green;
                    break;
                case 3:
                    warningReportTypeVal = WarningReportTypes.yellow;
                    break;
                case 4:
                    warningReportTypeVal = WarningReportTypes.blue;
                    break;
                case 5:
                    warningReportTypeVal = WarningReportTypes.white;
                    break;
                case 6:
                    warningReportTypeVal = WarningReportTypes.black;
                    break;
                case 7:
                    warningReportTypeVal = WarningReportTypes.orange;
                    break;
                case 8:
                    warningReportTypeVal = WarningReportTypes.grey;
                    break;
                case 9:
                    warningReportTypeVal = WarningReportTypes.purple;
                   break;
                case 10:
                    warningReportTypeVal = WarningReportTypes.Cyan;
                    break;
                case 11:
                    warningReportTypeVal = WarningReportTypes.Magenta;
                    break;
                case 12:
                    warningReportTypeVal = WarningReportTypes.Null;
                    break;

            }

            return warningReportTypeVal;
        }

        private void SetWarningReportType(ReportVoiceAlertControl rva, WarningReportTypes WarningTypeVal)
        {
            // Converts the colour enum to its underlying integer and selects that spinner
            // position.
            rva.SetSelectedSpinner(Convert.ToInt32(WarningTypeVal));
        }
    }
}
