/*
 * Edits the trim report of the selected model that matches the trim id in
 * CommonProperty.TrimDevId. It covers the alert settings for the up, down and center positions, an
 * exclusive voice alert and an enable switch. OnCreate binds four ReportVoiceAlertControls,
 * narrows their spinner options, hooks their change events and fills them from the stored report.
 * Every UI change writes all control values back into the model and asks the dashboard to reload
 * its trim report cache, and OnPause saves once more. _uiUpdateInProgress keeps the values set
 * during loading from being treated as user edits.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Microsoft.AppCenter.Analytics;
using ModelLib.Audio_Events;
using IXInterface.Constants;
using Shared;
using System;
using System.Collections.Generic;

namespace AirWare.UI.Views.Audio_Events
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class TrimReportDetailActivity : AirWareActivity
    {
        #region Fields

        /// <summary>
        /// The up, down and center controls map to TrimReports[0], [1] and [2].
        /// </summary>
        private ReportVoiceAlertControl rfvUp;
        private ReportVoiceAlertControl rfvDown;
        private ReportVoiceAlertControl rfvCenter;
        private ReportVoiceAlertControl rfvExclusiveVoice;
        private Switch enableDisableSwitch;
        private TextView txtUp;
        private TextView txtDown;
        private TextView txtCenter;
        private HeaderBarControl headerBar;
        /// <summary>
        /// Voice labels passed to RemoveItemsfromSpinner for the three position controls.
        /// </summary>
        private List<string> list;
        /// <summary>
        /// Tone, vibe and none labels passed to RemoveItemsfromSpinner for the exclusive voice
        /// control.
        /// </summary>
        private List<string> list1;
        /// <summary>
        /// Looked up again on every save, so it always refers to the report in the currently
        /// selected model.
        /// </summary>
        private ModelLib.Audio_Events.TrimReport _trimReport;
        /// <summary>
        /// Read once in OnCreate; every lookup and save of this screen uses this id.
        /// </summary>
        private DEVID _trimId;
        /// <summary>
        /// True only while GetSpinnerValues fills the controls. Control and switch events raised
        /// during that time return without saving.
        /// </summary>
        private bool _uiUpdateInProgress = false;

        #endregion Fields

        #region Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            //If started from a launch, the SplashActivity will not finish before
            //starting this child activity will cause us to end up back on this page
            //the splash screen. We need to just return if we are on this
            //page and have been loaded form a launch.
            if (Globals.IsSplashStarted == false)
            {
                return;
            }

            SetContentView(Resource.Layout.TrimReportDetail);

            _trimId = CommonProperty.TrimDevId;

            rfvUp = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaControlUp);
            rfvDown = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaControlDown);
            rfvCenter = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaControlCenter);
            rfvExclusiveVoice = FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaControlExclusiveVoice);
            enableDisableSwitch = FindViewById<Switch>(Resource.Id.DisplayEnabledSwitch);

            txtUp = FindViewById<TextView>(Resource.Id.lblUpValue);
            txtDown = FindViewById<TextView>(Resource.Id.lblDownValue);
            txtCenter = FindViewById<TextView>(Resource.Id.lblCenterValue);
            headerBar = FindViewById<HeaderBarControl>(Resource.Id.trimReportDetailHeaderControl);
            // The header and the up and down labels come from resource ids held in CommonProperty.
            // The center label keeps its layout text.
            headerBar.Title = Resources.GetString(CommonProperty.TrimTitleRes);

            txtUp.Text = Resources.GetString(CommonProperty.TrimLabel1Res);
            txtDown.Text = Resources.GetString(CommonProperty.TrimLabel2Res);

            list = new List<String>
            {
                   Resources.GetString(Resource.String.RVA_Alert_Voice),
                   Resources.GetString(Resource.String.RVA_Alert_VoiceVibe),
                   Resources.GetString(Resource.String.RVA_Alert_VoiceVibe2),
                   Resources.GetString(Resource.String.RVA_Alert_VoiceVibe3),
            };
            list1 = new List<String>
            {
                   Resources.GetString(Resource.String.RVA_Alert_Tone),
                   Resources.GetString(Resource.String.RVA_Alert_Vibe),
                   Resources.GetString(Resource.String.RVA_Alert_ToneVibe),
                   Resources.GetString(Resource.String.RVA_Alert_None),
                   Resources.GetString(Resource.String.RVA_Alert_ToneVibe2),
                   Resources.GetString(Resource.String.RVA_Alert_Vibe2),
                   Resources.GetString(Resource.String.RVA_Alert_ToneVibe3),
                   Resources.GetString(Resource.String.RVA_Alert_Vibe3)
            };

            rfvUp.RemoveItemsfromSpinner(list);
            rfvDown.RemoveItemsfromSpinner(list);
            rfvCenter.RemoveItemsfromSpinner(list);
            rfvExclusiveVoice.RemoveItemsfromSpinner(list1);

            // Both spinner and text changes save, so any edit goes straight into the model.
            rfvUp.SelectedSpinnerChanged += (sender, args) => HandleUIValueChanged();
            rfvUp.SelectedTextChanged += (sender, args) => HandleUIValueChanged();

            rfvDown.SelectedSpinnerChanged += (sender, args) => HandleUIValueChanged();
            rfvDown.SelectedTextChanged += (sender, args) => HandleUIValueChanged();

            rfvCenter.SelectedSpinnerChanged += (sender, args) => HandleUIValueChanged();
            rfvCenter.SelectedTextChanged += (sender, args) => HandleUIValueChanged();

            rfvExclusiveVoice.SelectedSpinnerChanged += (sender, args) => HandleUIValueChanged();
            rfvExclusiveVoice.SelectedTextChanged += (sender, args) => HandleUIValueChanged();
            enableDisableSwitch.CheckedChange += (sender, args) => HandleUIValueChanged();
            // Runs after the handlers are attached. The guard flag keeps the filling from
            // triggering saves.
            GetSpinnerValues();
        }

        private void HandleUIValueChanged()
        {
            if (_uiUpdateInProgress)
                return;

            SaveTrimReport();
            // Uses the dashboard's static instance so the dashboard picks up the edit while this
            // screen is open.
            DashboardActivity._dashboardActivity.ReloadTrimReportCache();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            // Saving again on pause covers leaving the screen; it is skipped when OnCreate returned
            // early, where the controls were never found.
            if (rfvUp != null)
                SaveTrimReport();
            // The base call comes after the save, so the model is updated before the activity
            // pauses.
            base.OnPause();
        }

        private void GetSpinnerValues()
        {
            // If no report matches, the controls keep their defaults. The first save then creates
            // the report.
            _trimReport = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == (int)_trimId);
            if (_trimReport != null)
            {
                _uiUpdateInProgress = true;
                // The dictionary field is passed by ref, so the control gets the field of the
                // stored report itself rather than a local copy.
                rfvUp.SetDictionary(ref _trimReport.TrimReports[0].dictValueStorage);
                // Parsing the enum's own name gives back the same value, so the spinner is
                // selected by the enum's numeric value.
                rfvUp.SetSelectedSpinner((int)Enum.Parse(typeof(WarningReportTypes), _trimReport.TrimReports[0].type.ToString()));
                rfvUp.SetSelectedText(_trimReport.TrimReports[0].data);

                rfvDown.SetDictionary(ref _trimReport.TrimReports[1].dictValueStorage);
                rfvDown.SetSelectedSpinner((int)Enum.Parse(typeof(WarningReportTypes), _trimReport.TrimReports[1].type.ToString()));
                rfvDown.SetSelectedText(_trimReport.TrimReports[1].data);

                rfvCenter.SetDictionary(ref _trimReport.TrimReports[2].dictValueStorage);
                rfvCenter.SetSelectedSpinner((int)Enum.Parse(typeof(WarningReportTypes), _trimReport.TrimReports[2].type.ToString()));
                rfvCenter.SetSelectedText(_trimReport.TrimReports[2].data);

                rfvExclusiveVoice.SetDictionary(ref _trimReport.ExclusiveVoice.dictValueStorage);
                rfvExclusiveVoice.SetSelectedSpinner((int)Enum.Parse(typeof(WarningReportTypes), _trimReport.ExclusiveVoice.type.ToString()));
                rfvExclusiveVoice.SetSelectedText(_trimReport.ExclusiveVoice.data);

                enableDisableSwitch.Checked = _trimReport.EnableDisableSwitch;
                // Cleared only after all five widgets are set, so none of the intermediate states
                // is saved.
                _uiUpdateInProgress = false;
            }
        }

        private void SaveTrimReport()
        {
            var model = Globals.GlobalModelCache.getSelectedModel();

            // Every save reads all four controls and the switch, whichever one changed.
            _trimReport = model.AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == (int)_trimId);
            bool isNewReport = false;
            // A new report is filled in completely and is added to the list only at the end.
            if (_trimReport == null)
            {
                _trimReport = new ModelLib.Audio_Events.TrimReport();
                isNewReport = true;
            }

            // The id and event type are set on existing reports too, so the report always matches
            // the lookup used in GetSpinnerValues.
            _trimReport.AssociatedTrim.EventId = (int)_trimId;
            _trimReport.AssociatedTrim.AssociatedEvent = ValidEventType.Trim;

            _trimReport.ExclusiveVoice.type = GetWarningReportType(rfvExclusiveVoice.GetSpinnerValue.Value);
            _trimReport.ExclusiveVoice.data = rfvExclusiveVoice.GetEditTextValue;

            _trimReport.EnableDisableSwitch = enableDisableSwitch.Checked;

            _trimReport.TrimReports[0].data = rfvUp.GetEditTextValue;
            _trimReport.TrimReports[0].type = GetWarningReportType(rfvUp.GetSpinnerValue.Value);

            _trimReport.TrimReports[1].data = rfvDown.GetEditTextValue;
            _trimReport.TrimReports[1].type = GetWarningReportType(rfvDown.GetSpinnerValue.Value);

            _trimReport.TrimReports[2].data = rfvCenter.GetEditTextValue;
            _trimReport.TrimReports[2].type = GetWarningReportType(rfvCenter.GetSpinnerValue.Value);

            if (isNewReport)
                model.AudioEvent.TrimReportList.Add(_trimReport);
        }

        /// <summary>
        /// Maps spinner values 1 to 12 to report types, for example 8 gives None. Any other value,
        /// such as 0 or 13, falls through to the Vibe3 default, the same result as 12.
        /// </summary>
        private WarningReportTypes GetWarningReportType(int val)
        {
            WarningReportTypes warningReportTypes = WarningReportTypes.Vibe3;

            switch (val)
            {
                case 1:
                    warningReportTypes = WarningReportTypes.Voice;
                    break;
                case 2:
                    warningReportTypes = WarningReportTypes.VoiceVibe;
                    break;
                case 3:
                    warningReportTypes = WarningReportTypes.VoiceVibe2;
                    break;
                case 4:
                    warningReportTypes = WarningReportTypes.VoiceVibe3;
                    break;
                case 5:
                    warningReportTypes = WarningReportTypes.Tone;
                    break;
                case 6:
                    warningReportTypes = WarningReportTypes.Vibe;
                    break;
                case 7:
                    warningReportTypes = WarningReportTypes.ToneVibe;
                    break;
                case 8:
                    warningReportTypes = WarningReportTypes.None;
                    break;
                case 9:
                    warningReportTypes = WarningReportTypes.ToneVibe2;
                    break;
                case 10:
                    warningReportTypes = WarningReportTypes.Vibe2;
                    break;
                case 11:
                    warningReportTypes = WarningReportTypes.ToneVibe3;
                    break;
                case 12:
                    warningReportTypes = WarningReportTypes.Vibe3;
                    break;
                default:
                    break;
            }

            return warningReportTypes;
        }
        #endregion Methods
    }
}
