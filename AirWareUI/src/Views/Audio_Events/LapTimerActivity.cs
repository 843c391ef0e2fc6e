/*
 * Lets the user set the spoken report for each lap-timer alert of the selected model and writes
 * the choices back into that model's audio events. OnCreate finds the controls, sets which alert
 * rows are visible from the model's lap-timer mode and telemetry, and fills each control from the
 * model's Timer_Alerts report. Each control's spinner position is derived from the stored report
 * type, and its text comes from the stored data. OnResume and OnPause call saveTimer, which turns
 * spinner positions back into report types and copies every control's text into that report,
 * creating it when missing.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using ModelLib.GenericModel;
using ModelLib.Audio_Events;
using AirWare.UI.Controls;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using Java.Util;
using Android.Content.PM;

namespace AirWare.UI.Views.Audio_Events
{
    /// <summary>
    /// Runs only in landscape, and with Exported false, components of other apps cannot start it.
    /// </summary>
    [Activity(Label = "LapTimerActivity", Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]     
    public class LapTimerActivity : AirWareActivity
    {
        /// <summary>
        /// One control per alert in the Timer_Alerts report, each pairing a report-type spinner
        /// with a text value; all eleven are read and written on every load and save, visible or
        /// not.
        /// </summary>
        private ReportVoiceAlertControl _everyMindDownRVA;
        private ReportVoiceAlertControl _oneMinuteRVA;
        private ReportVoiceAlertControl _thitysecRVA;
        private ReportVoiceAlertControl _twentySecondRVA;
        private ReportVoiceAlertControl _tenSectooneRVA;
        private ReportVoiceAlertControl _expirationRVA;
        private ReportVoiceAlertControl _everyMinuteRVA;
        private ReportVoiceAlertControl _everyLapRVA;
        private ReportVoiceAlertControl _everyLapSwitchRVA;
        private ReportVoiceAlertControl _heatStart;
        private ReportVoiceAlertControl _heatEnd;
        /// <summary>
        /// Rows shown or hidden in FindControls by the lap-timer mode; the two lap controls are
        /// toggled directly rather than through a row.
        /// </summary>
        private LinearLayout _linearLayoutEveryminDown;
        private LinearLayout _linearLayoutExpiration;
        private LinearLayout _linearLayoutTwentySec;
        private LinearLayout _linearLayoutTenSectoOneSec;
        private LinearLayout _linearLayoutThirtySec;
        private LinearLayout _linearLayoutEverymin;

        /// <summary>
        /// Taken from the global model cache once in OnCreate; saveTimer writes the report into
        /// this model's list.
        /// </summary>
        Model _selectedModel;
        AudioEvents _audioEvents;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without the splash flag the layout is never set and the controls stay unassigned.
            if (!Globals.IsSplashStarted)
                return;
            SetContentView(Resource.Layout.LapTimerAlert);

            // Order matters: GetSystemConfiguration reads _selectedModel, and
            // InitializeFromModelCache reads the _audioEvents it sets.
            FindControls();
            _selectedModel = GetSelectedModel();
            GetSystemConfiguration();
            InitializeFromModelCache();
        }
               
        /// <summary>
        /// For every alert the same three steps run: hand the control the stored dictionary by
        /// reference, select the spinner from the stored type, then show the stored text.
        /// </summary>
        private void InitializeFromModelCache()
        {
            // With an empty list, or with no Timer_Alerts entry, nothing is loaded and the
            // controls keep their layout defaults.
            if (_audioEvents.TimerReportList.Count > 0)
            {
                TimerReport tReport = _audioEvents.TimerReportList.Find(p => p.TimertAlertType == TimerAlertsType.Timer_Alerts);
                if (tReport != null)
                {
                    //Every Minutes Down   
                    _everyMindDownRVA.SetDictionary(ref tReport.EveryMinuteDown._IContent.dictValueStorage);
                    SetWarningReportType(_everyMindDownRVA, tReport.EveryMinuteDown._IContent.type);
                    _everyMindDownRVA.SetSelectedText(tReport.EveryMinuteDown._IContent.data);

                    //One Minute
                    _oneMinuteRVA.SetDictionary(ref tReport.oneMinute._IContent.dictValueStorage);
                    SetWarningReportType(_oneMinuteRVA, tReport.oneMinute._IContent.type);
                    _oneMinuteRVA.SetSelectedText(tReport.oneMinute._IContent.data);

                    //thirty Seconds
                    _thitysecRVA.SetDictionary(ref tReport.ThirtySeconds._IContent.dictValueStorage);
                    SetWarningReportType(_thitysecRVA, tReport.ThirtySeconds._IContent.type);
                    _thitysecRVA.SetSelectedText(tReport.ThirtySeconds._IContent.data);

                    //20 Seconds
                    _twentySecondRVA.SetDictionary(ref tReport.TwentySeconds._IContent.dictValueStorage);
                    SetWarningReportType(_twentySecondRVA, tReport.TwentySeconds._IContent.type);
                    _twentySecondRVA.SetSelectedText(tReport.TwentySeconds._IContent.data);

                    //10 Sec to 1 
                    _tenSectooneRVA.SetDictionary(ref tReport.TenSectoOneSec._IContent.dictValueStorage);
                    SetWarningReportType(_tenSectooneRVA, tReport.TenSectoOneSec._IContent.type);
                    _tenSectooneRVA.SetSelectedText(tReport.TenSectoOneSec._IContent.data);

                    //Expiration..                    
                    tReport.Expiration._IContent.dictValueStorage[2] = "TIMER EXPIRED";
                    _expirationRVA.SetDictionary(ref tReport.Expiration._IContent.dictValueStorage);                    
                    SetWarningReportType(_expirationRVA, tReport.Expiration._IContent.type);
                    // Unlike the other rows, the text shown is the stored data put through
                    // Utils.GetSwitchLangValue for the device language and upper-cased; saveTimer
                    // compares against this same form.
                    _expirationRVA.SetSelectedText(Utils.GetSwitchLangValue(tReport.Expiration._IContent.data, Locale.Default.Language).ToUpper());

                    //Every Minute
                    _everyMinuteRVA.SetDictionary(ref tReport.EveryMinute._IContent.dictValueStorage);
                    SetWarningReportType(_everyMinuteRVA, tReport.EveryMinute._IContent.type);
                    _everyMinuteRVA.SetSelectedText(tReport.EveryMinute._IContent.data);

                    //every Lap
                    _everyLapRVA.SetDictionary(ref tReport.EveryLap._IContent.dictValueStorage);
                    SetWarningReportType(_everyLapRVA, tReport.EveryLap._IContent.type);
                    _everyLapRVA.SetSelectedText(tReport.EveryLap._IContent.data);

                    //every Lap Switch
                    _everyLapSwitchRVA.SetDictionary(ref tReport.EverySwitchLap._IContent.dictValueStorage);
                    SetWarningReportType(_everyLapSwitchRVA, tReport.EverySwitchLap._IContent.type);
                    _everyLapSwitchRVA.SetSelectedText(tReport.EverySwitchLap._IContent.data);

                    //Heat Start
                    _heatStart.SetDictionary(ref tReport.HeatStart._IContent.dictValueStorage);
                    SetWarningReportType(_heatStart, tReport.HeatStart._IContent.type);
                    _heatStart.SetSelectedText(tReport.HeatStart._IContent.data);

                    //Heat End 
                    _heatEnd.SetDictionary(ref tReport.HeatEnd._IContent.dictValueStorage);
                    SetWarningReportType(_heatEnd, tReport.HeatEnd._IContent.type);
                    _heatEnd.SetSelectedText(tReport.HeatEnd._IContent.data);
                }
            }
        }
        /// <summary>
        /// Reads the current state of all eleven controls into the Timer_Alerts report of the
        /// selected model. The report is looked up in the model the cache returns now, while the
        /// position and the final write use _selectedModel's list.
        /// </summary>
        private void saveTimer()
        {
            bool isAdd = false;
            int index = 0;
            Model md = Globals.GlobalModelCache.getSelectedModel();
            TimerReport tReport = md.AudioEvent.TimerReportList.Find(p => p.TimertAlertType == TimerAlertsType.Timer_Alerts);
            // With no Timer_Alerts report yet, a new one is built and appended at the end, so the
            // first resume after loading an empty list already adds one.
            if (tReport == null)
            {
                isAdd = true;
                tReport = new TimerReport();
            }
            else
            {
                isAdd = false;
                // Position of the existing report, used at the end to store it back in place.
                index = _selectedModel.AudioEvent.TimerReportList.FindIndex(p => p.TimertAlertType == TimerAlertsType.Timer_Alerts);
            }
            // Every alert's event id is set to -1 on each save, whatever it held before.
            tReport.EveryMinuteDown._Ievents.EventId = -1;
            tReport.EveryMinuteDown._IContent.type = GetWarningReportType(_everyMindDownRVA.GetSpinnerValue.Value);
            tReport.EveryMinuteDown._IContent.data = _everyMindDownRVA.GetEditTextValue;
            // Set on a new report too, so the next lookup by this type finds it.
            tReport.TimertAlertType = TimerAlertsType.Timer_Alerts;
            tReport.oneMinute._Ievents.EventId = -1;
            tReport.oneMinute._IContent.type = GetWarningReportType(_oneMinuteRVA.GetSpinnerValue.Value);
            tReport.oneMinute._IContent.data = _oneMinuteRVA.GetEditTextValue;
            tReport.ThirtySeconds._Ievents.EventId = -1;
            tReport.ThirtySeconds._IContent.type = GetWarningReportType(_thitysecRVA.GetSpinnerValue.Value);
            tReport.ThirtySeconds._IContent.data = _thitysecRVA.GetEditTextValue;
            tReport.TwentySeconds._Ievents.EventId = -1;
            tReport.TwentySeconds._IContent.type = GetWarningReportType(_twentySecondRVA.GetSpinnerValue.Value);
            tReport.TwentySeconds._IContent.data = _twentySecondRVA.GetEditTextValue;
            tReport.TenSectoOneSec._Ievents.EventId = -1;
            tReport.TenSectoOneSec._IContent.type = GetWarningReportType(_tenSectooneRVA.GetSpinnerValue.Value);
            tReport.TenSectoOneSec._IContent.data = _tenSectooneRVA.GetEditTextValue;
            tReport.Expiration._Ievents.EventId = -1;
            // The type is always taken from the spinner, while the text is guarded as the comment
            // below explains.
            tReport.Expiration._IContent.type = GetWarningReportType(_expirationRVA.GetSpinnerValue.Value);
            // Hidden rows are saved too, so an option that does not fit the current mode keeps
            // whatever the control holds. While it still shows the stored text as loaded (in the
            // device language, upper-cased), the stored text is kept.
            if (_expirationRVA.GetEditTextValue != Utils.GetSwitchLangValue(tReport.Expiration._IContent.data, Locale.Default.Language).ToUpper())
                tReport.Expiration._IContent.data = _expirationRVA.GetEditTextValue;
            tReport.EveryMinute._Ievents.EventId = -1;
            tReport.EveryMinute._IContent.type = GetWarningReportType(_everyMinuteRVA.GetSpinnerValue.Value);
            tReport.EveryMinute._IContent.data = _everyMinuteRVA.GetEditTextValue;
            tReport.EveryLap._Ievents.EventId = -1;
            tReport.EveryLap._IContent.type = GetWarningReportType(_everyLapRVA.GetSpinnerValue.Value);
            tReport.EveryLap._IContent.data = _everyLapRVA.GetEditTextValue;
            tReport.EverySwitchLap._Ievents.EventId = -1;
            tReport.EverySwitchLap._IContent.type = GetWarningReportType(_everyLapSwitchRVA.GetSpinnerValue.Value);
            tReport.EverySwitchLap._IContent.data = _everyLapSwitchRVA.GetEditTextValue;
            tReport.HeatStart._Ievents.EventId = -1;
            tReport.HeatStart._IContent.type = GetWarningReportType(_heatStart.GetSpinnerValue.Value);
            tReport.HeatStart._IContent.data = _heatStart.GetEditTextValue;
            tReport.HeatEnd._Ievents.EventId = -1;
            tReport.HeatEnd._IContent.type = GetWarningReportType(_heatEnd.GetSpinnerValue.Value);
            tReport.HeatEnd._IContent.data = _heatEnd.GetEditTextValue;
            // Add when the report was created here, otherwise store it back at the index found
            // earlier.
            if (isAdd)
                _selectedModel.AudioEvent.TimerReportList.Add(tReport);
            else
                _selectedModel.AudioEvent.TimerReportList[index] = tReport;            
        }        

        /// <summary>
        /// Besides looking up the views, this sets which alert rows show, from the selected model's
        /// lap-timer settings.
        /// </summary>
        private void FindControls()
        {            
            _everyMindDownRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaTimerEveryMinuteDown);
            _oneMinuteRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_oneMinute);
            _thitysecRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_thirtySeconds);
            _twentySecondRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_twentySeconds);
            _tenSectooneRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_ten_to_onesec);
            _expirationRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_expiration);
            _everyMinuteRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_everyMinute);
            _everyLapRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_everyLap);
            _everyLapSwitchRVA = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_everySwitchLap);

            _linearLayoutExpiration = FindViewById<LinearLayout>(Resource.Id.LinearLayoutExpiration);
            _linearLayoutEverymin = FindViewById<LinearLayout>(Resource.Id.LinearLayoutEverymin);
            _linearLayoutEveryminDown = FindViewById<LinearLayout>(Resource.Id.LinearLayoutEveryminDown);
            _linearLayoutTenSectoOneSec = FindViewById<LinearLayout>(Resource.Id.LinearLayoutTenSectoOneSec);
            _linearLayoutThirtySec = FindViewById<LinearLayout>(Resource.Id.LinearLayoutThirtySec);
            _linearLayoutTwentySec = FindViewById<LinearLayout>(Resource.Id.LinearLayoutTwentySec);
            // The heat start and end controls are never hidden.
            _heatStart = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_heatStart);
            _heatEnd = FindViewById<ReportVoiceAlertControl>(Resource.Id.rva_heatEnd);

            // With no lap-timer settings, every row and lap control keeps its layout visibility.
            var Mod = Globals.GlobalModelCache.getSelectedModel().LapTimer;
            if (Mod != null)
            {
                // Down mode shows the countdown rows (every minute down, 30 s, 20 s, 10 to 1 s,
                // expiration) and hides every minute; Up mode does the reverse. Any other mode
                // leaves the layout defaults.
                if (Mod.Mode == LapTimer.ModeData.Down)
                {
                    _linearLayoutEveryminDown.Visibility = Android.Views.ViewStates.Visible;
                    _linearLayoutTenSectoOneSec.Visibility = Android.Views.ViewStates.Visible;
                    _linearLayoutThirtySec.Visibility = Android.Views.ViewStates.Visible;
                    _linearLayoutTwentySec.Visibility = Android.Views.ViewStates.Visible;
                    _linearLayoutEverymin.Visibility = Android.Views.ViewStates.Gone;
                    _linearLayoutExpiration.Visibility = Android.Views.ViewStates.Visible;
                }
                else if (Mod.Mode == LapTimer.ModeData.Up)
                {
                    _linearLayoutEveryminDown.Visibility = Android.Views.ViewStates.Gone;
                    _linearLayoutTenSectoOneSec.Visibility = Android.Views.ViewStates.Gone;
                    _linearLayoutThirtySec.Visibility = Android.Views.ViewStates.Gone;
                    _linearLayoutTwentySec.Visibility = Android.Views.ViewStates.Gone;
                    _linearLayoutEverymin.Visibility = Android.Views.ViewStates.Visible;
                    _linearLayoutExpiration.Visibility = Android.Views.ViewStates.Gone;
                }

                // Beacon or GPS telemetry shows the every-lap control and hides the switch-lap
                // one; any other telemetry does the opposite.
                if (Mod.Telemetry == LapTimer.TelemetryData.Beacon || Mod.Telemetry == LapTimer.TelemetryData.GPS)
                {
                    _everyLapRVA.Visibility = Android.Views.ViewStates.Visible;
                    _everyLapSwitchRVA.Visibility = Android.Views.ViewStates.Gone;
                }
                else
                {
                    _everyLapRVA.Visibility = Android.Views.ViewStates.Gone;
                    _everyLapSwitchRVA.Visibility = Android.Views.ViewStates.Visible;
                }
            }
        }
        private Model GetSelectedModel()
        {
            return Globals.GlobalModelCache.getSelectedModel();
        }

        private void GetSystemConfiguration()
        {
            // Holds the model's AudioEvent object, so InitializeFromModelCache reads the report
            // from the model's own list.
            _audioEvents = _selectedModel.AudioEvent;
        }
        /// <summary>
        /// Turns a spinner value back into a report type. Values 1 to 11 map to a type; 12, 0 and
        /// every other value give Muted. SetWarningReportType selects the spinner by the enum's
        /// numeric value, so a load and a save return the same type only where those values match
        /// these case numbers.
        /// </summary>
        private WarningReportTypes GetWarningReportType(int val)
        {            
            WarningReportTypes retVal = WarningReportTypes.Muted;

            switch (val)
            {
                case 1:
                    retVal = WarningReportTypes.ReportClass;
                    break;
                case 2:
                    retVal = WarningReportTypes.ReportOverAll;
                    break;
                case 3:
                    retVal = WarningReportTypes.ReportFastestOverall;
                    break;
                case 4:
                    retVal = WarningReportTypes.ReportLastLap;
                    break;
                case 5:
                    retVal = WarningReportTypes.ReportLapCount;
                    break;
                case 6:
                    retVal = WarningReportTypes.ReportLapTimes;
                    break;
                case 7:
                    retVal = WarningReportTypes.ReportNumber;
                    break;
                case 8:
                    retVal = WarningReportTypes.ReportRank;
                    break;
                case 9:
                    retVal = WarningReportTypes.ReportTotalTime;
                    break;
                case 10:
                    retVal = WarningReportTypes.reportPosition;
                    break;
                case 11:
                    retVal = WarningReportTypes.ReportOverallBest;
                    break;
                case 12:
                    retVal = WarningReportTypes.Muted;
                    break;
            }
            return retVal;
        }

        protected override void OnPause()
        {
            // Saved before base.OnPause so the model holds the current choices when the activity
            // leaves the foreground.
            saveTimer();
            base.OnPause();
        }
        protected override void OnResume()
        {
            base.OnResume();
            // Also runs on the first resume right after OnCreate, writing the values just loaded
            // back into the model; the expiration guard keeps its stored text from being replaced
            // by the upper-cased form.
            saveTimer();
        }

        /// <summary>
        /// The enum's numeric value is used directly as the spinner position; for example, a type
        /// whose value is 3 selects spinner entry 3.
        /// </summary>
        private void SetWarningReportType(ReportVoiceAlertControl rva, WarningReportTypes WarningTypeVal)
        {
            rva.SetSelectedSpinner(Convert.ToInt32(WarningTypeVal));
        }
    }
}
