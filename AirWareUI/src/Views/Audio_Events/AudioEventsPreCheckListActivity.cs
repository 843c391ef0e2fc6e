/*
 * Lets the user edit the preflight checklist of the selected model's audio event: a modulation
 * switch, a spinner choosing when the checklist runs, and a list of rows, each with an alert type,
 * alert text and an enabled switch. OnCreate finds the controls, rebuilds rows for existing
 * reports in loadReportData, then wires the handlers. Each row's controls carry a Tag holding that
 * row's index into CReports, so handlers write straight into the model list, and a delete
 * renumbers the Tags of every remaining row. The count field gives the index for the next added
 * row, and volume is one value applied to every report loaded or added. The sound button opens
 * VolumeActivity, whose result sets volume and rebuilds the rows, and OnDestroy saves the selected
 * model.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared;
using Shared.StorageModels;
using System;
using System.Collections.Generic;
using System.Linq;
using static Android.Views.View;

namespace AirWare.UI.Views.Audio_Events
{
    /// <summary>
    /// Not exported, so only this app can start it.
    /// </summary>
    [Activity(Label = "AudioEventsPreCheckListActivity", Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Unspecified)]
    public class AudioEventsPreCheckListActivity : AirWareActivity
    {
        private ImageView _btnAdd;
        private Android.Widget.Switch _modulationSwitch;
        private AirWareSpinner _preCheckListSpinner;

        //  Linear layout to hold widget
        private Android.Widget.LinearLayout _container;

        // Count of FlightRules
        int count;
        /// <summary>
        /// -1 means no volume is known yet. The first report loaded or added then supplies the
        /// value, and after that each report's Volume is overwritten with it. OnActivityResult sets
        /// it from VolumeActivity.
        /// </summary>
        private double volume = -1;
        /// <summary>
        /// Display strings of alert types that are removed from every row's alert spinner. It must
        /// be filled before loadReportData runs, because that method passes it to each row it
        /// builds.
        /// </summary>
        private List<string> _itemsToRemove;
        /// <summary>
        /// Shown or hidden in OnResume, depending on the stored volume model.
        /// </summary>
        Android.Widget.ImageButton SoundButton;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // When the splash screen has not been started, OnCreate returns before any layout is
            // set. OnDestroy checks the same flag so that nothing is saved in that case.
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.AudioEventsPreCheckList);

            FindControls();

            // Filled before loadReportData so that rebuilt rows already lack these items.
            _itemsToRemove = new List<string>() {

                Resources.GetString(Resource.String.RVA_Alert_Tone),
                Resources.GetString(Resource.String.RVA_Alert_Vibe),
                Resources.GetString(Resource.String.RVA_Alert_ToneVibe),
                Resources.GetString(Resource.String.RVA_Alert_None),
                Resources.GetString(Resource.String.RVA_Alert_ToneVibe2),
                Resources.GetString(Resource.String.RVA_Alert_Vibe2),
                Resources.GetString(Resource.String.RVA_Alert_ToneVibe3),
                Resources.GetString(Resource.String.RVA_Alert_Vibe3)

            };

            // Runs before the modulation and execute handlers below are attached. Setting the
            // switch and spinner from the model here therefore does not fire those handlers.
            loadReportData();

            // Captured by the spinner handler and the add handler below. It is null when the model
            // has no checklist.
            PreflightCheckList _preflightCheckList = Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists;
            if (_preflightCheckList != null)
            {
                // Writes the switch state back. After loadReportData this equals the stored
                // Modulation value.
                _preflightCheckList.Modulation = _modulationSwitch.Checked;
            }
            // Only a selected value of 1 or more is mapped. GetOptions turns 1 into Inhibit, 2
            // into Every_Flight and any other value into per_Session.
            if (_preflightCheckList != null && _preCheckListSpinner.SelectedItem.Value >= 1)
            {
                _preflightCheckList.Execute = GetOptions(_preCheckListSpinner.SelectedItem.Value);
            }

            // Updates the checklist's execute option when one exists. The raw option value is
            // passed to SetWaitForPreflight even when the checklist is null.
            _preCheckListSpinner.ItemSelected += (sender, args) =>
            {
                if (_preflightCheckList != null)
                {
                    _preflightCheckList.Execute = GetOptions(args.Value);
                }
                Globals.GetGenericModel().SetWaitForPreflight(args.Value);
            };

            // Fetches the selected model on every change, rather than using the captured local,
            // and does nothing when that model has no checklist.
            _modulationSwitch.CheckedChange += (senderSwitch, switchArgs) =>
            {
                Model Test = Globals.GlobalModelCache.getSelectedModel();
                if (Test.AudioEvent.PreflightCheckLists == null)
                {
                    return;
                }
                if (switchArgs.IsChecked)
                {
                    Test.AudioEvent.PreflightCheckLists.Modulation = true;
                }
                else
                {
                    Test.AudioEvent.PreflightCheckLists.Modulation = false;
                }

                // Passes the stored modulation flag on, so the generic model follows the switch.
                Globals.GetGenericModel().SetStartWithRF(Test.AudioEvent.PreflightCheckLists.Modulation);
            };

            // Obtain Count of FlightRules
            count = Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists?.CReports.Count ?? 0;

            // Adds a new row at the end of the list. Its Tag is count, which equals the number of
            // reports. For example, with 3 reports the new row gets Tag 3, which is the index the
            // report appended below will have.
            _btnAdd.Click += (sender, args) =>
            {
                // New child to be added to LinearLayout Dynamically 
                View dynamiclayout = ((LayoutInflater)GetSystemService(LayoutInflaterService)).Inflate(Resource.Layout.PreFlightCheckListItemLayout, null, false);
                // Leaves 10 pixels of space below each row.
                dynamiclayout.SetPadding(0, 0, 0, 10);
                _container.AddView(dynamiclayout);

                var lblReportName = dynamiclayout.FindViewById<TextView>(Resource.Id.lblReport);

                var _reportVoiceAlertControl = (ReportVoiceAlertControl)dynamiclayout.FindViewById(Resource.Id.rvaAlertControl);
                var preFlightSpinner = _reportVoiceAlertControl.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner);
                var preFlightEditText = _reportVoiceAlertControl.FindViewById<Android.Widget.EditText>(Resource.Id.rvaVoiceAlertEditText);
                var preFlightSwitch = (Android.Widget.Switch)dynamiclayout.FindViewById(Resource.Id.SwitchPre);
                var preFlightImgBtn = (ImageView)dynamiclayout.FindViewById(Resource.Id.DeleteRow);

                // Trims the row's alert spinner the same way loadReportData trims rebuilt rows.
                _reportVoiceAlertControl.RemoveItemsfromSpinner(_itemsToRemove);

                // Set tag for all
                preFlightSpinner.Tag = count;
                preFlightEditText.Tag = count;
                preFlightSwitch.Tag = count;

                // Captured by this row's spinner and text handlers. They keep its per-type text
                // map in this object, while type and data are written through the model list at
                // the row's Tag position.
                ReportContent reportContent = new ReportContent();

                // Spinner value is changed, then set the value in model
                preFlightSpinner.ItemSelected += (sender2, args2) =>
                {
                    var spinner = (AirWare.UI.Controls.AirWareSpinner)sender2;
                    int pos = (int)spinner.Tag;
                    // Stores the control's current text under its current spinner value, so each
                    // alert type keeps its own text in dictValueStorage.
                    reportContent._IContent.dictValueStorage[_reportVoiceAlertControl.GetSpinnerValue.Value] = _reportVoiceAlertControl.GetEditTextValue;
                    // The spinner's item value is cast directly to WarningReportTypes here, while
                    // initial creation maps it through GetWarningReportType.
                    Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists.CReports[pos]._IContent.type = (WarningReportTypes)spinner.SelectedItem.Value;
                };

                // Text value is changed, then set the value in model
                preFlightEditText.TextChanged += (sender2, args2) =>
                {
                    var editText = (Android.Widget.EditText)sender2;
                    int pos = (int)editText.Tag;
                    reportContent._IContent.dictValueStorage[_reportVoiceAlertControl.GetSpinnerValue.Value] = _reportVoiceAlertControl.GetEditTextValue;
                    Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists.CReports[pos]._IContent.data = editText.Text;
                };

                // Theme 0 uses the light delete icon, and any other theme uses the dark one.
                int imgbuttondelete = (int)Globals.Theme == 0 ? Resource.Drawable.delete : Resource.Drawable.delete_dark;
                preFlightImgBtn.SetImageResource(imgbuttondelete);

                // First time addition of FlightRules
                lblReportName.Text = Resources.GetString(Resource.String.AirWare_22101_28809) + (count + 1).ToString();
                // New rows start enabled, and _Enabled below copies this.
                preFlightSwitch.Checked = true;
                preFlightImgBtn.Tag = count;
                //Create a new instance
                reportContent._Ievents.EventId = -2; //For PreCheckList
                // The report starts with whatever text and type the control shows when it is
                // inflated.
                reportContent._IContent.data = _reportVoiceAlertControl.GetEditTextValue;
                reportContent._IContent.type = GetWarningReportType(_reportVoiceAlertControl.GetSpinnerValue.Value);

                // Shares one volume across reports. If none is known, this report's default volume
                // becomes the shared value.
                if (volume != -1)
                {
                    reportContent._IContent.Volume = volume;
                }
                else
                {
                    volume = reportContent._IContent.Volume;
                }

                reportContent._Enabled = preFlightSwitch.Checked;
                _preflightCheckList.CReports.Add(reportContent);

                var selectedModel = Globals.GlobalModelCache.getSelectedModel();
                // Stores the same checklist object back on the selected model.
                selectedModel.AudioEvent.PreflightCheckLists = _preflightCheckList;

                // Incremented only after the report is appended, so the next row's Tag matches the
                // next list index.
                count++;
                // Enables or disables the row's alert control and the report at the row's current
                // Tag. The Tag can change after deletes.
                preFlightSwitch.CheckedChange += (senderSwitch, switchArgs) =>
                {

                    var preFlightSwitch = (Android.Widget.Switch)senderSwitch;
                    int id = (int)preFlightSwitch.Tag;

                    if (switchArgs.IsChecked)
                    {
                        _reportVoiceAlertControl.IsEnabled = true;
                        selectedModel.AudioEvent.PreflightCheckLists.CReports[id]._Enabled = true;
                    }
                    else
                    {
                        _reportVoiceAlertControl.IsEnabled = false;
                        selectedModel.AudioEvent.PreflightCheckLists.CReports[id]._Enabled = false;
                    }
                };

                // The deleted row's view and report are removed together. Decrementing count keeps
                // the next added row's Tag equal to the list length.
                preFlightImgBtn.Click += (sender1, args1) =>
                {

                    // Deletion of Widget
                    count--;
                    var preFlightImgBtn = (ImageView)sender1;
                    int id = (int)preFlightImgBtn.Tag;
                    _container.RemoveView(dynamiclayout);
                    // RemoveAt shifts every later report down one index. The loop below therefore
                    // rewrites each remaining row's Tags to its new position. For example, with
                    // rows 0, 1 and 2, deleting row 1 leaves the old row 2 with Tag 1.
                    Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists.CReports.RemoveAt(id);

                    // Update row tags after deletion
                    int j = 0;
                    for (int i = 0; i < _container.ChildCount; i++)
                    {
                        var v = _container.GetChildAt(i);
                        var _delButton = v.FindViewById<ImageView>(Resource.Id.DeleteRow);
                        var txtReport = v.FindViewById<TextView>(Resource.Id.lblReport);
                        _delButton.Tag = i;
                        v.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner).Tag = i;
                        v.FindViewById<Android.Widget.EditText>(Resource.Id.rvaVoiceAlertEditText).Tag = i;
                        v.FindViewById<Android.Widget.Switch>(Resource.Id.SwitchPre).Tag = i;
                        // Relabels rows 1, 2, 3… in container order. Here j always equals i + 1
                        // minus one, that is, i.
                        txtReport.Text = Resources.GetString(Resource.String.AirWare_22101_28809) + " " + (j + 1).ToString();
                        ++j;
                    }
                };
            };
            // Opens VolumeActivity with request code 1. It passes "1.0" when no volume is known
            // yet, otherwise the current shared value.
            SoundButton.Click += delegate
            {
                var intent = new Android.Content.Intent(this, typeof(VolumeActivity));
                intent.PutExtra("IS_UPDATE_SYSTEM_VOLUME", false);
                if (volume == -1)
                {
                    intent.PutExtra("VOLUME_VALUE", "1.0");
                }
                else
                {
                    intent.PutExtra("VOLUME_VALUE", volume.ToString());
                }

                StartActivityForResult(intent, 1);
            };
        }

        protected override void OnDestroy()
        {
            // If splash screen not started no need to save
            if (!Globals.IsSplashStarted)
            {
                base.OnDestroy();
                return;
            }
            // before closing update into the original model.
            if (Globals.GlobalModelCache != null)
            {
                // Writes the selected model, including all checklist edits made in place on this
                // screen, back through Utils before the activity is destroyed.
                Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
            }
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            VolumeStorageModel volumeStorageModel = Utils.GetVolumeModel();
            if (volumeStorageModel != null && SoundButton != null)
            {
                // The button stays visible only when the stored volume model's AnalogId is 0. This
                // overrides the Visible set in FindControls.
                SoundButton.Visibility = volumeStorageModel.AnalogId == 0 ? ViewStates.Visible : ViewStates.Gone;
            }
        }
        private void FindControls()
        {
            // Looks up the fixed controls once, so OnCreate can wire handlers to them.
            _btnAdd = (ImageView)FindViewById(Resource.Id.imageButtonPlus);
            _modulationSwitch = FindViewById<Android.Widget.Switch>(Resource.Id.DisplayEnabledSwitch);
            _container = (Android.Widget.LinearLayout)FindViewById(Resource.Id.container);
            _preCheckListSpinner = (AirWareSpinner)FindViewById(Resource.Id.preCheckListAirWareSpinner);
            SoundButton = FindViewById<Android.Widget.ImageButton>(Resource.Id.SoundButton);
            // Same theme rule as the delete icons: theme 0 uses the light add icon.
            int imgbuttonadd = (int)Globals.Theme == 0 ? Resource.Drawable.add : Resource.Drawable.add_dark;
            _btnAdd.SetImageResource(imgbuttonadd);

            SoundButton.Visibility = ViewStates.Visible;
            //Create Check list options
            Dictionary<String, int> itemsOptions = new Dictionary<String, int>()
                {
                    {Resources.GetString(Resource.String.Inhibit),1},
                    {Resources.GetString(Resource.String.Every_Flight),2},
                    {Resources.GetString(Resource.String.Per_Session),3}
                };
            // Option values 1 to 3 are the values GetOptions maps and that loadReportData selects
            // from the stored Execute value.
            _preCheckListSpinner.SetOptions(itemsOptions, true);
        }

        /// <summary>
        /// Maps a row spinner value to an alert type. Values 1 to 11 each name a type, while 12 and
        /// any value outside 1 to 12 give Off.
        /// </summary>
        private WarningReportTypes GetWarningReportType(int val)
        {
            // Default for values that match no case.
            WarningReportTypes eventTypes = WarningReportTypes.Off;

            switch (val)
            {
                case 1:
                    eventTypes = WarningReportTypes.Audio_Alert_Tone;
                    break;
                case 2:
                    eventTypes = WarningReportTypes.Audio_Alert_Vibe;
                    break;
                case 3:
                    eventTypes = WarningReportTypes.Audio_Alert_ToneVibe;
                    break;
                case 4:
                    eventTypes = WarningReportTypes.Audio_Alert_None;
                    break;
                case 5:
                    eventTypes = WarningReportTypes.Audio_Alert_ToneVibe2;
                    break;
                case 6:
                    eventTypes = WarningReportTypes.Audio_Alert_Vibe2;
                    break;
                case 7:
                    eventTypes = WarningReportTypes.Audio_Alert_ToneVibe3;
                    break;
                case 8:
                    eventTypes = WarningReportTypes.Audio_Alert_Vibe3;
                    break;
                case 9:
                    eventTypes = WarningReportTypes.Audio_Voice_Alert;
                    break;
                case 10:
                    eventTypes = WarningReportTypes.Audio_Voice_Alert2;
                    break;
                case 11:
                    eventTypes = WarningReportTypes.Audio_Voice_Alert3;
                    break;
                case 12:
                    eventTypes = WarningReportTypes.Off;
                    break;
            }
            return eventTypes;
        }

        /// <summary>
        /// To get execute option from int value
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private ExecuteOptions GetOptions(int val)
        {
            // Any value other than 1 or 2, including 0 or a negative value, returns per_Session.
            if (val == 1)
            {
                return ExecuteOptions.Inhibit;
            }
            else if (val == 2)
            {
                return ExecuteOptions.Every_Flight;
            }
            else
            {
                return ExecuteOptions.per_Session;
            }
        }

        // Load report data from model if present
        private void loadReportData()
        {
            // Builds one row per stored report and restores the switch and execute spinner. When
            // the model has no checklist, nothing is added or changed.
            Model _model = Globals.GlobalModelCache.getSelectedModel();
            if (_model.AudioEvent.PreflightCheckLists != null)
            {
                // Set modulation on/off
                bool isModulation = _model.AudioEvent.PreflightCheckLists.Modulation;
                _modulationSwitch.Checked = isModulation;

                // Set spinner starts with
                int index = (int)Enum.Parse(typeof(ExecuteOptions), _model.AudioEvent.PreflightCheckLists.Execute.ToString());
                // Parsing the enum's own name gives back its underlying number. Only a positive
                // number selects a spinner option, namely the one whose value equals it.
                if (index > 0)
                {
                    _preCheckListSpinner.SetSelectedItem(index, true);
                }

                // Set Check list items
                List<ReportContent> _listReportContent = _model.AudioEvent.PreflightCheckLists.CReports;
                // Each row gets Tag i, its index in CReports, which the handlers below use to find
                // the report.
                for (int i = 0; i < _listReportContent.Count; i++)
                {

                    // Same row layout and padding as rows created by the add button.
                    View dynamiclayout = LayoutInflater.Inflate(Resource.Layout.PreFlightCheckListItemLayout, null, false);
                    dynamiclayout.SetPadding(0, 0, 0, 10);
                    _container.AddView(dynamiclayout);

                    var lblReportName = dynamiclayout.FindViewById<TextView>(Resource.Id.lblReport);

                    var _reportVoiceAlertControl = (ReportVoiceAlertControl)dynamiclayout.FindViewById(Resource.Id.rvaAlertControl);
                    var preFlightSpinner = _reportVoiceAlertControl.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner);
                    var preFlightEditText = _reportVoiceAlertControl.FindViewById<Android.Widget.EditText>(Resource.Id.rvaVoiceAlertEditText);
                    var preFlightSwitch = (Android.Widget.Switch)dynamiclayout.FindViewById(Resource.Id.SwitchPre);
                    var preFlightImgBtn = (ImageView)dynamiclayout.FindViewById(Resource.Id.DeleteRow);


                    preFlightSpinner.Tag = i;
                    preFlightEditText.Tag = i;
                    preFlightImgBtn.Tag = i;
                    preFlightSwitch.Tag = i;

                    // The first report sets the shared volume when none is known. For example,
                    // after VolumeActivity returns 0.5, every report rebuilt here gets Volume 0.5.
                    if (volume != -1)
                    {
                        _listReportContent[i]._IContent.Volume = volume;
                    }
                    else
                    {
                        volume = _listReportContent[i]._IContent.Volume;
                    }

                    // Trim the spinner first, then load the per-type text map, then select the
                    // stored type and text. All of this happens before any handler is attached, so
                    // these settings are not written back.
                    _reportVoiceAlertControl.RemoveItemsfromSpinner(_itemsToRemove);
                    _reportVoiceAlertControl.SetDictionary(_listReportContent[i]._IContent.dictValueStorage);
                    // sets the type text to edit box
                    _reportVoiceAlertControl.SetSelectedSpinner(Convert.ToInt32(_listReportContent[i]._IContent.type));
                    _reportVoiceAlertControl.SetSelectedText(_listReportContent[i]._IContent.data);

                    // The alert control is enabled only when the stored report is enabled.
                    preFlightSwitch.Checked = _listReportContent[i]._Enabled;
                    if (preFlightSwitch.Checked)
                    {
                        _reportVoiceAlertControl.IsEnabled = true;
                    }
                    else
                    {
                        _reportVoiceAlertControl.IsEnabled = false;
                    }
                    lblReportName.Text = Resources.GetString(Resource.String.AirWare_22101_28809) + " " + (i + 1).ToString();

                    // Text value is changed, then set the value in model
                    preFlightEditText.TextChanged += (sender, args) =>
                    {
                        var editText = (Android.Widget.EditText)sender;
                        int pos = (int)editText.Tag;
                        // _listReportContent is the list the model held at load time. The per-type
                        // text map is written through it, and data through a fresh model lookup.
                        _listReportContent[pos]._IContent.dictValueStorage[_reportVoiceAlertControl.GetSpinnerValue.Value] = _reportVoiceAlertControl.GetEditTextValue;
                        Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists.CReports[pos]._IContent.data = editText.Text;
                    };

                    // Spinner value is changed, then set the value in model
                    preFlightSpinner.ItemSelected += (sender, args) =>
                    {
                        var spinner = (AirWare.UI.Controls.AirWareSpinner)sender;
                        int pos = (int)spinner.Tag;
                        _listReportContent[pos]._IContent.dictValueStorage[_reportVoiceAlertControl.GetSpinnerValue.Value] = _reportVoiceAlertControl.GetEditTextValue;
                        Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists.CReports[pos]._IContent.type = (WarningReportTypes)spinner.SelectedItem.Value;
                    };

                    // Same delete and renumber steps as for added rows. Count must stay equal to
                    // the number of rows so that later additions get correct Tags.
                    preFlightImgBtn.Click += (sender1, args1) =>
                    {

                        // Deletion of Widget
                        count--;
                        var preFlightImgBtn = (ImageView)sender1;
                        int id = (int)preFlightImgBtn.Tag;
                        _container.RemoveView(dynamiclayout);
                        Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists.CReports.RemoveAt(id);

                        // Update row tags after deletion
                        int j = 0;
                        for (int k = 0; k < _container.ChildCount; k++)
                        {
                            var v = _container.GetChildAt(k);
                            var _delButton = v.FindViewById<ImageView>(Resource.Id.DeleteRow);
                            var txtReport = v.FindViewById<TextView>(Resource.Id.lblReport);
                            _delButton.Tag = k;
                            v.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner).Tag = k;
                            v.FindViewById<Android.Widget.EditText>(Resource.Id.rvaVoiceAlertEditText).Tag = k;
                            v.FindViewById<Android.Widget.Switch>(Resource.Id.SwitchPre).Tag = k;
                            txtReport.Text = Resources.GetString(Resource.String.AirWare_22101_28809) + " " + (j + 1).ToString();
                            ++j;
                        }
                    };

                    int imgbuttondelete = (int)Globals.Theme == 0 ? Resource.Drawable.delete : Resource.Drawable.delete_dark;
                    preFlightImgBtn.SetImageResource(imgbuttondelete);

                    preFlightSwitch.CheckedChange += (senderSwitch, switchArgs) =>
                    {
                        var preFlightSwitch = (Android.Widget.Switch)senderSwitch;
                        int id = (int)preFlightSwitch.Tag;

                        // Changes a report only when the row's Tag is inside the current list
                        // bounds.
                        if (id >= 0 && id < Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists.CReports.Count)
                        {
                            if (switchArgs.IsChecked)
                            {
                                _reportVoiceAlertControl.IsEnabled = true;
                                Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists.CReports[id]._Enabled = true;
                            }
                            else
                            {
                                _reportVoiceAlertControl.IsEnabled = false;
                                Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists.CReports[id]._Enabled = false;
                            }
                        }
                    };
                }
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A cancelled VolumeActivity leaves volume and rows unchanged.
            if (resultCode == Result.Canceled)
            {
                return;
            }

            if (resultCode == Result.Ok)
            {
                // Request code 1 is the sound button's request.
                if (requestCode == 1)
                {
                    try
                    {
                        volume = Convert.ToDouble(data.GetStringExtra("VOLUME"));
                        // Clears all rows and rebuilds them, which pushes the new volume into
                        // every report and attaches fresh handlers with Tags starting from 0.
                        _container.RemoveAllViews();
                        loadReportData();
                    }
                    catch(Exception ex)
                    {
                        // On an exception, the old volume may remain and the rows may already be
                        // cleared. The error is only logged.
                        SollazaLogger.WriteLine(ex);
                    }
                }
            }
        }
    }
}
