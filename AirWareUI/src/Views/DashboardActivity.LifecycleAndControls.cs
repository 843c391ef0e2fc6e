/*
 * Runs the dashboard screen's lifecycle and wires its controls. OnResume brings the screen in line
 * with the selected model: it may hand off to a backup screen, fills in missing model sections,
 * resets timers and telemetry when the model has changed, applies RF and warning rules, and
 * rebuilds the fragment pager. OnPause saves the runtime trim cache into the model, and OnDestroy
 * detaches handlers and releases the media players. FindControls must run before
 * SetupEventHandlers and OnResume, because both use the view fields it fills without null checks.
 * The visible pager tab is tracked through CurTabSelected, which hides the old fragment and shows
 * the new one, and pager rebuilds keep the user on the same tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using IXInterface;
using ModelLib.Audio_Events;
using ModelLib.Common;
using ModelLib.GenericModel;
using Shared;
using Shared.ViewModels;
using Timer = System.Timers.Timer;
using System.Text;
using AirWare.UI.Controls;
using AirWare.UI.BaseClass;
using AirWare.UI.Views.Dialogs;
using AirWare.UI.Util;
using IXInterface.Constants;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using Shared.Models;
using System.Collections.Concurrent;
using AirWare.ChannelProcessor.Protocol.RawTelemetry.Warnings;
using Environment = System.Environment;
using Xamarin.Essentials;
using Debug = System.Diagnostics.Debug;
using Shared.DataStructures;
using Shared.StorageModels.Telemetry.Configuration;
using System.Linq.Expressions;

namespace AirWare.UI.Views
{
    public partial class DashboardActivity : TimerContentActivity, Android.App.Application.IActivityLifecycleCallbacks, Android.Media.MediaPlayer.IOnPreparedListener
    {
        /// <summary>
        /// Runs on every return to the dashboard. When more than three backup IDs are waiting to be
        /// saved, it switches to BackupStatusActivity and returns early, so nothing after the
        /// backup block runs and _dashboardResumed is not set on that pass.
        /// </summary>
        protected override void OnResume()
        {
            Shared.SollazaLogger.WriteLine($"DashboardActivity.OnResume({_ID})");

            base.OnResume();

            // Backup work happens only when the feature is on and write permission is recorded as
            // granted. For example, with 2 IDs waiting the current model is saved and
            // LaunchIdSaveProcess runs here, but with 4 IDs the status screen takes over.
            if (Globals.Features.AdvancedModelRecoverySupported && _writePermissionsOk)
            {
                BackupManager backupManager = BackupManager.GetInstance();
                if (backupManager.IdsAvailableToSave > 0)
                {
                    // Any exception while copying the cache into the model file is swallowed, so a
                    // failed save does not stop the resume.
                    try
                    {
                        Model currentModel = Globals.GlobalModelCache.getSelectedModel();
                        // Only when the selected model's ID is among those waiting is the generic
                        // model's cache written back to it and the file updated, before the save
                        // process starts.
                        if (BackupManager.GetInstance().ContainsId(currentModel.Id))
                        {
                            ModelUtils.CopyCacheToModel(currentModel, Globals.GetGenericModel(), true);
                            Utils.HandleUpdateModelFile(this, currentModel);
                        }
                    }
                    catch (Exception) { }

                    if ((backupManager.IdsAvailableToSave > 3))
                    {
                        StartActivity(typeof(BackupStatusActivity));
                        return;
                    }

                    backupManager.LaunchIdSaveProcess();
                }

                _systemConfigurationRequest = GetSystemConfiguration();
                // The one-time full-backup flag is cleared and stored at once, so later resumes
                // see it as done.
                if (_systemConfigurationRequest.InitialFullBackupNeeded)
                {
                    _systemConfigurationRequest.InitialFullBackupNeeded = false;
                    Globals.Storage.AddOrUpdate(_systemConfigurationRequest);
                }
            }

            // The Otf mapping and trim mode are read again on each resume, so the dashboard uses
            // the current cached values.
            _otfMapping = Utils.GetOtfMappingTable();
            TrimUtils.CrossedTrims = (byte)Globals.CPCache.TrimMode;

            //databind
            TelemetryPacketCollection.GetInstance().PropertyBind -= DashboardActivity_PropertyBind;
            // Removing the handler before adding it keeps exactly one subscription however many
            // times OnResume runs; removing a handler that was never added does nothing.
            TelemetryPacketCollection.GetInstance().PropertyBind += DashboardActivity_PropertyBind;

            SubscribeToFlightMode();
            SetupLoggableTelemetry();
            SubscribeToCpEvents();
            Globals.PriorityMon.Reset();

            // Button labels are set again on each resume; the settings button here uses a
            // different string resource than the one set in FindControls.
            _settingsButton.Text = Resources.GetString(Resource.String.AirWare_1344_10064);
            _modelSetupButton.Text = Resources.GetString(Resource.String.Untranslated_52);
            _radioSetupButton.Text = Resources.GetString(Resource.String.Untranslated_53);

            Model model = Globals.GlobalModelCache.getSelectedModel();

            // A model without these sections gets empty ones, so later reads of MenuModelSetup and
            // OtfMapping never meet null.
            if (model.MenuModelSetup == null)
            {
                model.MenuModelSetup = new MenuModelSetup();
            }

            if (model.OtfMapping == null)
            {
                model.OtfMapping = new OtfMappingTable();
            }

            // The My List button shows only when the feature is supported and the model's switch
            // is on; in every other case it is gone.
            if (Globals.Features.MyListSupported)
            {
                if (model.MenuModelSetup.MyListSwitch)
                {
                    _menuSetupButton.Visibility = ViewStates.Visible;
                }
                else
                {
                    _menuSetupButton.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                _menuSetupButton.Visibility = ViewStates.Gone;
            }

            // This check runs once per model, guarded by the flag set at the end of the block.
            // Servo mode means the low four bits of the frame-rate byte equal 0x08; for example,
            // 0x18 counts as servo mode and leaves the channel count alone.
            if (model.DBG_ServoModeCheckPerformed == false)
            {
                var frameRate = (byte)Globals.CPCache.FrameRate;
                var servoMode = ((frameRate & 0x0F) == 0x08);
                // The stored count is a string parsed with Convert.ToInt16, so a non-numeric value
                // throws here and a null becomes 0.
                Int16 minCheck = Convert.ToInt16(model.MonitorChannelCount);
                short minCheckPriorToChange = minCheck;

                // Outside servo mode the count is capped at 10 and then at the feature's display
                // maximum. For example, "12" with a maximum of 8 becomes 10, then 8, and "8" is
                // written back because it differs from 12.
                if (servoMode ==false)
                {
                if (minCheck > 10)
                {
                    minCheck = 10;
                }
                    minCheck = (short)((minCheck < Globals.Features.MaxChannelsDisplayed) ? minCheck : Globals.Features.MaxChannelsDisplayed);
                }

                if (minCheck != minCheckPriorToChange)
                {
                    model.MonitorChannelCount = minCheck.ToString();
                }

                model.DBG_ServoModeCheckPerformed = true;
            }

            // Records whether either branch below treated this resume as a model switch; only then
            // does the trainer-mode check run.
            bool modelChanged = false;

            // First resume after CurrentModelId was emptied: the screen adopts the model, asks for
            // a once-per-session preflight, resets both timers and reads the analog switch
            // positions.
            if (string.IsNullOrEmpty(CurrentModelId))
            {
                CurrentModelId = model.Id;

                Globals.shouldCheckPerSession = true;
                modelChanged = true;

                if (Globals.FwdPgmMgr != null)
                {
                    Globals.FwdPgmMgr.SetRxCapabilities(model.RxCapabilities);
                }

                TimerFragment.ResetTimer(0); // Reset The timer
                TimerFragment.ResetTimer(1); // Reset The timer
                // Posting defers the switch reads to the synchronization context, so OnResume
                // finishes before they run.
                Android.App.Application.SynchronizationContext.Post(_ => LoadAnalogSwitchPos(), null);
            }
            else if (CurrentModelId != model.Id || ModelIsReset)
            {
                // A different model, or a reset of the same one. Besides what the first-load
                // branch does, this resets the menus, on-screen telemetry warnings, channel names,
                // flight mode and telemetry. ModelIsReset is cleared so the next resume does not
                // repeat this.
                SetMenuItems();
                TelemetryWarningProcessor.ResetOnScreenTelemetryWarnings();

                if (Globals.FwdPgmMgr != null)
                {
                    Globals.FwdPgmMgr.SetRxCapabilities(model.RxCapabilities);
                }

                TimerFragment.ResetTimer(0); // Reset The timer
                TimerFragment.ResetTimer(1); // Reset The timer

                Utils.ResetChannelsNames();
                UpdateFlightModeFromCp();
                ResetTelemetry();

                CurrentModelId = model.Id;
                Globals.shouldCheckPerSession = true;
                ModelIsReset = false;
                modelChanged = true;
                Android.App.Application.SynchronizationContext.Post(_ => LoadAnalogSwitchPos(), null);
            }

            if (modelChanged)
            {
                Utils.CheckTrainerMode();
            }

            bool isAutoRFOn = Globals.IsAutoRFOn;
            bool rfEnabled = Utils.IsRFEnabled();

            // When the screen is on and no warning screen is active, an auto-RF flag that is set
            // while RF is off is cleared, and TurnOnRfDeck is called with false.
            if ((Globals.IsScreenOn && (Globals.IsWarningInProgress == false)))
            {
                if ((isAutoRFOn == true) && (rfEnabled == false))
                {
                    Globals.IsAutoRFOn = false;
                    Utils.TurnOnRfDeck(false);
                }
            }
            // The model, including any sections created above, is written out before telemetry
            // setup reads from it.
            Utils.HandleUpdateModelFile(this, model);

            // The handler stores the unit key one higher; for example, UnitKey 0 becomes
            // Unit_System 1.
            oHandler.Unit_System = (byte)(model.TelemetrySetting.UnitKey + 1);
            TelemetrySensorConfiguration[] sensorConfigurations = model.telemetryConfiguration.SensorConfigurations;
            // The handler receives the model's own sensor array reference, not a new array.
            TelemetryHandler.GetInstance().sensors = sensorConfigurations;

            // Telemetry settings and configuration are loaded before UpdateFragmentPager, which
            // reads the configuration again while choosing which fragments to add.
            SetupTelemetryConfigSettings();
            ReadTelemetryConfiguration();

            UpdateFragmentPager();
            UpdateSelectedModelText();
            ReloadTrimReportCache();
            // Reloaded before the sound button's visibility is set below, because that check reads
            // _volumeModel.
            ReloadVolumeModel(false);
            SollazaLogger.WriteLine($"Current time is: {DateTime.Now}");

            InitializeManualTelemetryLogging();

            // On return from model selection the flag is consumed here; if RF is still off, the
            // auto-RF flag is cleared as well.
            if (IsFromModelUtilityScreen)
            {
                IsFromModelUtilityScreen = false;
                if (Utils.IsRFEnabled() == false)
                {
                    Globals.IsAutoRFOn = false;
                    Utils.TurnOnRfDeck(false);
                }
            }

            // Auto logging is decided from the RF state read after the possible RF changes above.
            CheckAutoLogging(Utils.IsRFEnabled());

            // The warning check runs only until a pass has been handled; CheckWarnings sets
            // IsWarningHandled itself on its checklist and no-checklist paths.
            if (Globals.IsWarningHandled == false)
            {
                CheckWarnings(model);
            }

            ShowBar();

            // The sound button shows only when the volume model has no analog control assigned,
            // that is, when AnalogId equals DEVID.NONE.
            if (_soundButton != null)
            {
                _soundButton.Visibility = (_volumeModel.AnalogId == (int)DEVID.NONE) ? ViewStates.Visible : ViewStates.Gone;
            }

            // The logging timer stopped in OnPause restarts only while a log file is open.
            if (_logFile != null)
            {
                StartSDLoggingTimer();
            }

            _dashboardResumed = true;
        }

        /// <summary>
        /// Asks Globals.ixCp for the position of each device from DEVID_SA to DEVID_SO inclusive,
        /// stepping through the enum values in order. A failure on one device is logged and the
        /// loop moves on to the next.
        /// </summary>
        public void LoadAnalogSwitchPos()
        {
            for (var dev = DEVID.DEVID_SA; dev <= DEVID.DEVID_SO; ++dev)
            {
                try
                {
                    Globals.ixCp.GetDevicePosition(dev);
                }
                catch (Exception)
                {
                    SollazaLogger.WriteLine($"Exception occured reading {dev}");
                }
            }
        }

        /// <summary>
        /// Stores the result of Copy() instead of the shared volume model, refreshes the label
        /// text, and sets _volumeDirty to the caller's forceUpdate value.
        /// </summary>
        public void ReloadVolumeModel(bool forceUpdate)
        {
            _volumeModel = Utils.GetVolumeModel().Copy();
            _volumeStr = GetString(Resource.String.AirWare_30388_76560);
            _volumeDirty = forceUpdate;
        }

        /// <summary>
        /// Rebuilds the dashboard's own list of trim reports from the selected model, taking each
        /// entry through Copy(). _customTrimReportActive is true only when at least one report
        /// exists. With no selected model the flag is cleared, and the list and mapping are left as
        /// they were.
        /// </summary>
        public void ReloadTrimReportCache()
        {
            Model currentModel = Globals.GlobalModelCache.getSelectedModel();
            if (currentModel == null)
            {
                _customTrimReportActive = false;
                return;
            }

            // The list is created once and then cleared and refilled, so the same instance is kept
            // across reloads.
            if (_localTrimReportCache == null)
            {
                _localTrimReportCache = new List<TrimReport>();
            }

            _localTrimReportCache.Clear();

            foreach (TrimReport report in currentModel.AudioEvent.TrimReportList)
            {
                _localTrimReportCache.Add(report.Copy());
            }

            _customTrimReportActive = (_localTrimReportCache.Count > 0);
            _otfMapping = Utils.GetOtfMappingTable();
        }

        /// <summary>
        /// Posted, so it runs after OnResume returns, and only when a preflight check is required.
        /// A warning state opens WarningAlertActivity and leaves IsWarningHandled false. A
        /// checklist state marks warnings handled and then either opens the checklist screen or
        /// marks preflight done. Any other state marks everything handled.
        /// </summary>
        private void CheckWarnings(Model selectedModel)
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                if (Globals.Warning_Preflight_CheckRequired == true)
                {
                    if (Warnings_Exist())
                    {
                        Globals.IsWarningInProgress = true;
                        Globals.IsWarningHandled = false;
                        StartActivity(typeof(WarningAlertActivity));
                    }
                    else
                    {
                        // check if there are preflight checklists
                        if (PreflightChecklist_Exist())
                        {
                            Globals.IsWarningHandled = true;

                            // Checklists open only when Execute isn't Off and at least one
                            // checklist is enabled. Always opens them every time; First opens them
                            // only while shouldCheckPerSession is still true from a model change.
                            // For example, a second resume with the same model under First goes
                            // straight to SetPreflightDone.
                            if ((selectedModel.AudioEvent.PreflightCheckLists.Execute != ExecuteOptions.Off)
                                && (CheckEnabledPreflightsCount() > 0))
                            {
                                if ((selectedModel.AudioEvent.PreflightCheckLists.Execute == ExecuteOptions.Always) ||
                                    ((selectedModel.AudioEvent.PreflightCheckLists.Execute == ExecuteOptions.First) &&
                                       (Globals.shouldCheckPerSession)))
                                {
                                    Globals.IsWarningInProgress = true;
                                    StartActivity(typeof(CreateModelPreflightsActivity));
                                }
                                else
                                {
                                    Globals.IsWarningInProgress = false;
                                    Globals.GetGenericModel().SetPreflightDone();
                                }
                            }
                            else
                            {
                                Globals.IsWarningInProgress = false;
                                Globals.GetGenericModel().SetPreflightDone();
                            }

                            // Clearing this after a checklist pass is what limits First to once
                            // per model session.
                            Globals.shouldCheckPerSession = false;
                        }
                        else
                        {
                            Globals.IsWarningHandled = true;
                            Globals.shouldCheckPerSession = false;
                            Globals.IsWarningInProgress = false;
                        }
                    }
                }
            }, null);
        }

        /// <summary>
        /// Counts the selected model's checklist reports whose _Enabled flag is set.
        /// </summary>
        private int CheckEnabledPreflightsCount()
        {
            List<ReportContent> enabledPreflights = Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists.CReports.Where(pf => pf._Enabled).ToList();

            return enabledPreflights.Count;
        }

        /// <summary>
        /// Posted so the views change on the synchronization context. The telemetry icon, with its
        /// signal strength, shows only while telemetry is being received; any exception leaves the
        /// icon as it was.
        /// </summary>
        private void ShowBar()
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                try
                {
                    if (Globals.ixCp.IsRecievingTelemetryData())
                    {
                        _telemetryPlaceholder.Visibility = ViewStates.Visible;
                        setTelemetrySignalStrength();
                    }
                    else
                        _telemetryPlaceholder.Visibility = ViewStates.Gone;
                }
                catch (Exception) { }
            }, null);
        }

        /// <summary>
        /// After warnings are cleared, opens the checklist screen when the state is a checklist,
        /// Execute isn't Off and at least one report exists. Unlike CheckWarnings, this counts all
        /// reports, enabled or not, and does not look at the First or Always choice. Any other
        /// state does nothing.
        /// </summary>
        private void HandleWarningClear(object sender, EventArgs e)
        {
            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
            if (PreflightChecklist_Exist())
            {
                if ((selectedModel.AudioEvent.PreflightCheckLists.Execute != ExecuteOptions.Off) &&
                    (selectedModel.AudioEvent.PreflightCheckLists.CReports.Count > 0))
                {
                    StartActivity(typeof(CreateModelPreflightsActivity));
                }
                else
                {
                    Globals.GetGenericModel().SetPreflightDone();
                }
            }
        }

        /// <summary>
        /// Reports a warning only when the OpsState field reads as warn2point4. The 250 ms wait
        /// blocks the thread that CheckWarnings posts to. A failed read counts as unknown, so the
        /// method returns false.
        /// </summary>
        private bool Warnings_Exist()
        {
            byte opState;

            try
            {
                // Wait to read the state, in case of some kind of debounce or delay
                Task.Delay(250).Wait();

                opState = Globals.ixCp.GetCPField<byte>(ModelLib.Common.OpsState.FieldData());
                SollazaLogger.WriteLine($"Current State: state={opState}");
            }
            catch (Exception)
            {
                opState = ((byte)PacketTypes.unknown);
            }

            return (opState == (byte)PacketTypes.warn2point4);
        }

        /// <summary>
        /// Performs the same read without the delay; it is true only for the chklst state and false
        /// when the read throws.
        /// </summary>
        private bool PreflightChecklist_Exist()
        {
            byte opState;

            try
            {
                opState = Globals.ixCp.GetCPField<byte>(ModelLib.Common.OpsState.FieldData());
            }
            catch (Exception)
            {
                opState = ((byte)PacketTypes.unknown);
            }

            return (opState == (byte)PacketTypes.chklst);
        }

        /// <summary>
        /// Saves a byte snapshot of the runtime trim cache into the selected model; Clone gives the
        /// model its own array, separate from the one ToBytes returned. It then stops the logging
        /// timer that OnResume restarts.
        /// </summary>
        protected override void OnPause()
        {
            Shared.SollazaLogger.WriteLine($"DashboardActivity.OnPause({_ID})");

            base.OnPause();

            Model model = Globals.GlobalModelCache.getSelectedModel();
            model.alternativeTrimCache = (byte[])Globals.GetGenericModel()._runtimeTrimCache.ToBytes().Clone();

            StopSDLoggingTimer();
        }

        /// <summary>
        /// Binds every view field from the layout and hooks the long presses on the telemetry icon
        /// and the protocol label. _selectedModelNameTextView and _modelSelectButton are found from
        /// the same view ID, so both refer to one view.
        /// </summary>
        private void FindControls()
        {
            // Model name on top of the UI
            _selectedModelNameTextView = FindViewById<TextView>(Resource.Id.DashboardModelSelect);
            _viewPager = FindViewById<NonSwipeableDashboardViewPager>(Resource.Id.DashboardPager);
            _tabLayout = FindViewById<TabLayout>(Resource.Id.DashboardTabLayout);

            _modelTimerIntegrated = FindViewById<TextView>(Resource.Id.DashboardModelTimerTextView);
            _modelSetupButton = FindViewById<Button>(Resource.Id.DashboardModelSetupButton);
            _radioSetupButton = FindViewById<Button>(Resource.Id.DashboardRadioSetupButton);
            _settingsButton = FindViewById<Button>(Resource.Id.DashboardSettingsButton);
            _menuSetupButton = FindViewById<Button>(Resource.Id.DashboardMyListButton);
            _soundButton = FindViewById<ImageButton>(Resource.Id.DashboardSoundButton);
            _modelSelectButton = FindViewById<TextView>(Resource.Id.DashboardModelSelect);
            _flightMode = FindViewById<TextView>(Resource.Id.FlightMode);
            _telemetryPlaceholder = FindViewById<ImageView>(Resource.Id.TelemetryPlaceholder);
            _telemetryPlaceholder.LongClick += _telem_LongClick;
            _protocol = FindViewById<TextView>(Resource.Id.Protocol);
            _protocol.LongClick += _protocol_LongClick;

            // Text for buttons
            _settingsButton.Text = Resources.GetString(Resource.String.Untranslated_54);
            _modelSetupButton.Text = Resources.GetString(Resource.String.Untranslated_52);
            _radioSetupButton.Text = Resources.GetString(Resource.String.Untranslated_53);


            _topRowLayout = FindViewById<LinearLayout>(Resource.Id.TopRowLayout);
            _bottomRowLayout = FindViewById<LinearLayout>(Resource.Id.BottomRowLayout);
            _fullScreenButton = FindViewById<ImageButton>(Resource.Id.FullScreenButton);

            _sdIndicator = FindViewById<ImageView>(Resource.Id.SDLogIndicator);
            UpdateSDLoggingIndicator();

            if (_flightMode != null)
            {
                // The flight-mode label gets a grey background with dark text in the light theme,
                // and the dark theme colour with white text otherwise.
                int bkgrndColor = (Globals.Theme == AppTheme.Light) ? Resource.Color.BackgroundGrey : Resource.Color.themeDark;
                int textColor = (Globals.Theme == AppTheme.Light) ? Resource.Color.TextDarkGrey : Resource.Color.White;
                _flightMode.SetBackgroundResource(bkgrndColor);
                _flightMode.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, textColor)));
            }

            _battVoltageControl = FindViewById<BatteryVoltage>(Resource.Id.BatteryVoltage);
        }
        private void _telem_LongClick(object sender, View.LongClickEventArgs e)
        {
            ShowTelemResetDialog();
        }

        /// <summary>
        /// Reuses the RF dialog layout with a new title, body and button texts. The right button
        /// resets the telemetry handler, reapplies the telemetry settings, shows a toast and
        /// refreshes the pager; the left button only dismisses. Back cancels the dialog, but a
        /// touch outside does not.
        /// </summary>
        public void ShowTelemResetDialog()
        {
            CurrentDialog = new AirWareDialog(this);
            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

            // get layout/view
            View dialog = LayoutInflater.From(this).Inflate(Resource.Layout.RFOffOnDialog, null);

            CurrentDialog.SetContentView(dialog);
            Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);

            TextView title = CurrentDialog.FindViewById<TextView>(Resource.Id.DialogTitle);
            TextView body = CurrentDialog.FindViewById<TextView>(Resource.Id.DialogMessage);

            Button btnLeft = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonLeft);
            Button btnRight = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonRight);

            body.Text = Resources.GetString(Resource.String.ResetTelemetryData);

            btnRight.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0);
            btnRight.Text = Resources.GetString(Resource.String.AirWare_30416_76980);

            btnLeft.Text = Resources.GetString(Resource.String.AirWare_54762_34785);

            title.Text = Resources.GetString(Resource.String.FlightDataReset);

            btnLeft.Click += (sender, e) =>
            {
                CurrentDialog.Dismiss();
            };

            btnRight.Click += (sender, e) =>
            {
                TelemetryHandler.GetInstance().Reset();
                SetupTelemetryConfigSettings();
                Toast.MakeText(Android.App.Application.Context, GetString(Resource.String.Toast_TelemetryReset), ToastLength.Short).Show();
                if (adapter != null)
                {
                    adapter.NotifyDataSetChanged();
                }
                CurrentDialog.Dismiss();
            };

            CurrentDialog.SetCanceledOnTouchOutside(false);
            CurrentDialog.SetCancelable(true);
            CurrentDialog.Show();
        }
        /// <summary>
        /// A long press on the protocol label jumps to the first tab and refreshes the adapter.
        /// </summary>
        private void _protocol_LongClick(object sender, View.LongClickEventArgs e)
        {
            _viewPager.CurrentItem = 0;
            CurTabSelected = 0;
            if (adapter != null)
            {
                adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Cleanup runs only when the splash was started; otherwise the method returns right after
        /// base.OnDestroy and the steps below are skipped. The observables, receiver and event
        /// handlers listed below are detached or disposed here, and both media players are
        /// released.
        /// </summary>
        protected override void OnDestroy()
        {
            Shared.SollazaLogger.WriteLine($"DashboardActivity.OnDestroy({_ID}): splashStarted = {Globals.IsSplashStarted}");

            base.OnDestroy();

            if (!Globals.IsSplashStarted) return;

            StopFlightLogTimer();
            StopModelTimer();

            CancelBatteryAlarm();

            _switchPositionTrigger?.Dispose();
            _stickPercentageTrigger?.Dispose();
            btnObservable?.Dispose();
            monitorObservable?.Dispose();
            trimEventObservable?.Dispose();
            otfEventObservable?.Dispose();
            throttleCutObservable?.Dispose();
            powerBtnObservable?.Dispose();
            loggableTelemSubscription?.Dispose();

            if (_MyHeadphonePlugInBroadcastReceiver != null)
            {
                UnregisterReceiver(_MyHeadphonePlugInBroadcastReceiver);
            }

            if (Globals.InactivityTimer != null)
            {
                Globals.InactivityTimer.Elapsed -= new ElapsedEventHandler(InactivityTimerElapsed);
            }

            if (Globals.FwdPgmMgr != null)
            {
                Globals.FwdPgmMgr.RxCapabilitiesChanged -= FwdPgmMgr_RxCapabilitiesChanged;
                Globals.FwdPgmMgr.ConnectionEstablished -= FwdPgmMgr_ConnectionEstablished;
            }

            if (mediaPlayer1 != null)
            {
                mediaPlayer1.Release();
            }

            if (mediaPlayer2 != null)
            {
                mediaPlayer2.Release();
            }

            Application.UnregisterActivityLifecycleCallbacks(this);
            StopHeartbeatTimer();

            if (_viewPager != null)
            {
                _viewPager.PageSelected -= _viewPager_PageSelected;
            }

            if (Globals.cpEvents != null)
            {
                Globals.cpEvents.CheckWarningsHandler -= Utils__checkWarnings;
                Globals.cpEvents.EnterHibernateHandler -= CpEvents_EnterHibernateHandler;
                Globals.cpEvents.LeaveHibernateHandler -= CpEvents_LeaveHibernateHandler;
                Globals.cpEvents.RfStateChangedHandler -= CpEvents_RfStateChangedHandler;
            }

            Stop_Receiving_Telemetry();
            StopBluetoothTelemetry();
        }

        /// <summary>
        /// Instead of finishing, the back key sends the user to the home screen in a new task, so
        /// the dashboard activity is left in place rather than closed.
        /// </summary>
        public override void OnBackPressed()
        {
            SollazaLogger.WriteLine(Class.SimpleName + ".OnBackPressed()");

            Intent home = new Intent(Intent.ActionMain);
            home.AddCategory(Intent.CategoryHome);
            home.SetFlags(Android.Content.ActivityFlags.NewTask);
            StartActivity(home);
        }

        /// <summary>
        /// Wires the buttons and must run after FindControls. Model adjust is started for a result
        /// with MODEL_ADJUST_REQUEST; the other menus use plain StartActivity.
        /// </summary>
        void SetupEventHandlers()
        {
            _modelSetupButton.Click += (object sender, EventArgs args) =>
            {
                StartActivityForResult(typeof(ModelAdjustMenuActivity), MODEL_ADJUST_REQUEST);
            };

            _radioSetupButton.Click += (object sender, EventArgs args) =>
            {
                StartActivity(typeof(ModelSetupMenuActivity));
            };

            _settingsButton.Click += (object sender, EventArgs args) =>
            {
                StartActivity(typeof(SettingsMenuActivity));
            };

            _menuSetupButton.Click += (object sender, EventArgs args) =>
            {
                StartActivity(typeof(MyListActivity));
            };

            _soundButton.Click += (object sender, EventArgs args) =>
            {
                StartActivity(typeof(VolumeActivity));
            };

            // The button is disabled while RF is checked. With RF on, the RF-off dialog takes over
            // and re-enables the button from its buttons or when it is cancelled.
            _modelSelectButton.Click += (object sender, EventArgs args) =>
            {
                // Disabled first, so repeated taps cannot start a second screen or dialog before
                // this one is handled.
                _modelSelectButton.Enabled = false;

                if (Utils.IsRFEnabled())
                {
                    ShowRFOffDialog();
                    return;
                }

                // Entering model select with RF off: these flags mark the return path, so
                // OnResume's IsFromModelUtilityScreen block runs, and auto-RF is cleared.
                IsFromModelUtilityScreen = true;
                Globals.IsRFStateSelectionDisabled = true;
                Globals.IsAutoRFOn = false;
                Globals.IsRFStateSelectionDisabled = true;
                Globals.IsFromModelUtilityScreen = true;

                StartActivity(typeof(ModelSelectActivity));
                _modelSelectButton.Enabled = true;
            };

            // A long press opens the model switch screen without the RF check.
            _modelSelectButton.LongClick += (object sender, View.LongClickEventArgs args) =>
            {
                StartActivity(typeof(ModelSwitchActivity));
            };

            // The full-screen button is hidden where the feature isn't supported, but its click
            // handler is attached either way.
            _fullScreenButton.Visibility = Globals.Features.ToggleFullScreenSupported ? ViewStates.Visible : ViewStates.Gone;
            _fullScreenButton.Click += (object sender, EventArgs args) =>
            {
                ToggleFullScreen();
            };
        }

        /// <summary>
        /// Full screen is read from the top row's visibility, so no separate flag can fall out of
        /// step with what is shown.
        /// </summary>
        private bool IsFullScreen
        {
            get { return _topRowLayout.Visibility == ViewStates.Gone; }
        }
        /// <summary>
        /// Shows or hides both rows together and swaps the icon to match.
        /// </summary>
        private void ToggleFullScreen()
        {
            if (IsFullScreen)
            {
                _topRowLayout.Visibility = ViewStates.Visible;
                _bottomRowLayout.Visibility = ViewStates.Visible;
                _fullScreenButton.SetImageResource(Resource.Drawable.icon_fullscreen);
            }
            else
            {
                _topRowLayout.Visibility = ViewStates.Gone;
                _bottomRowLayout.Visibility = ViewStates.Gone;
                _fullScreenButton.SetImageResource(Resource.Drawable.icon_fullscreen_exit);
            }
        }

        /// <summary>
        /// Asks before turning RF off to choose a model. The left button and cancelling only
        /// re-enable the model select button. The right button needs a long press; it turns the RF
        /// deck off, stops processing, sets the return flags and opens model selection.
        /// </summary>
        public void ShowRFOffDialog()
        {
            CurrentDialog = new AirWareDialog(this);
            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

            // get layout/view
            View dialog = LayoutInflater.From(this).Inflate(Resource.Layout.RFOffOnDialog, null);

            CurrentDialog.SetContentView(dialog);
            Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);

            Button btnLeft = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonLeft);
            Button btnRight = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonRight);

            btnLeft.Click += (object a, EventArgs b) =>
            {
                _modelSelectButton.Enabled = true;
                CurrentDialog.Dismiss();
            };

            btnRight.LongClick += (object a, View.LongClickEventArgs b) =>
            {
                _modelSelectButton.Enabled = true;
                Globals.IsRFStateSelectionDisabled = true;
                Utils.TurnOffRfDeck();
                Globals.IsAutoRFOn = false;
                Globals.IsRFStateSelectionDisabled = true;
                IsFromModelUtilityScreen = true;
                Globals.ixCp.SetProcessingState(ProcessingState.PS_STOPPED);
                Globals.IsFromModelUtilityScreen = true;
                CurrentDialog.Dismiss();
                StartActivity(typeof(ModelSelectActivity));
            };

            CurrentDialog.SetCanceledOnTouchOutside(false);
            // The back key cancels the dialog without either button, so the cancel listener
            // enables the button again.
            CurrentDialog.CancelEvent += (a, b) => _modelSelectButton.Enabled = true;
            CurrentDialog.SetCancelable(true);
            CurrentDialog.Show();
        }

        /// <summary>
        /// Builds the pager only once; later calls do nothing while adapter is set. The offscreen
        /// limit equals the page count, so every page stays created. Setting CurTabSelected to 0
        /// does nothing when the field already holds 0, because its setter returns on an equal
        /// value.
        /// </summary>
        private void InitializeFragmentPager()
        {
            if (adapter == null)
            {
                // Create Activity-Fragment Pager with the Support Fragment Manager
                adapter = new DashboardFragmentPagerAdapter(this.SupportFragmentManager);
                _viewPager.Adapter = adapter;
                _viewPager.OffscreenPageLimit = adapter._pagerItemList.Count;
                _viewPager.SystemUiVisibility = StatusBarVisibility.Hidden;

                // Create new tab stuff
                _tabLayout.SetupWithViewPager(_viewPager);

                // set for first fragment
                _viewPager.CurrentItem = 0;
                CurTabSelected = 0;

                _viewPager.PageSelected -= _viewPager_PageSelected;
                _viewPager.PageSelected += _viewPager_PageSelected;
            }
        }

        /// <summary>
        /// Returns the fragment at index when the index is within the adapter's count and the
        /// fragment is an AirWareFragment; otherwise it returns null. For example, -1 or Count both
        /// give null.
        /// </summary>
        private AirWareFragment GetFrag(int index)
        {
            AirWareFragment frag = null;
            if ((index >= 0) && (index < adapter.Count))
            {
                GenericPagerItem genericItem = adapter.GetGenericPagerItem(index);
                if (genericItem.Fragment is AirWareFragment)
                {
                    frag = (AirWareFragment)genericItem.Fragment;
                }
            }

            return frag;
        }

        /// <summary>
        /// Setting a new index hides the old fragment and shows the new one. The stored index
        /// changes only when a fragment exists at the new index; for example, with 3 pages, setting
        /// 5 hides the current fragment but keeps the old index.
        /// </summary>
        private int CurTabSelected
        {
            get => _curTabSelected;
            set
            {
                if (value == _curTabSelected) return;

                AirWareFragment frag = GetFrag(_curTabSelected);
                if (frag != null)
                {
                    frag.IsVisible = false;
                }

                AirWareFragment newFrag = GetFrag(value);
                if (newFrag != null)
                {
                    newFrag.IsVisible = true;
                    _curTabSelected = value;
                }
            }
        }

        /// <summary>
        /// Keeps fragment visibility in step with swipes and tab taps by routing the new position
        /// through CurTabSelected.
        /// </summary>
        private void _viewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            AirWareFragment frag = null;

            GenericPagerItem genericItem = adapter.GetGenericPagerItem(e.Position);
            if (genericItem.Fragment is AirWareFragment)
            {
                frag = (AirWareFragment)genericItem.Fragment;
            }

            CurTabSelected = e.Position;
        }

        /// <summary>
        /// Chooses the pages from the model's display key. Key 1 adds all four groups at once. Any
        /// other key is reset to 0 and saved, and the configured and text pages wait until
        /// telemetry has first been received. Afterwards, the offscreen limit is matched to the new
        /// page count and the current item is passed back through CurTabSelected.
        /// </summary>
        private void UpdateFragmentPager()
        {
            ReadTelemetryConfiguration();

            Model curModel = Globals.GlobalModelCache.getSelectedModel();

            if (curModel.TelemetrySetting.DisplayKey == 1)
            {
                SetBaseFragments(curModel);
                SetXplusFragment(curModel);
                SetConfiguredFragments(curModel);
                SetTextGenFragment(curModel);
            }
            else
            {
                if (curModel.TelemetrySetting.DisplayKey != 0)
                {
                    curModel.TelemetrySetting.DisplayKey = 0;
                    Utils.HandleUpdateModelFile(this, curModel);
                }

                SetBaseFragments(curModel);
                SetXplusFragment(curModel);

                if (_isRecievedTelemetryDataFirstTime)
                {
                    SetConfiguredFragments(curModel);
                    SetTextGenFragment(curModel);
                }
            }

            adapter.NotifyDataSetChanged();
            _viewPager.OffscreenPageLimit = adapter._pagerItemList.Count;
            CurTabSelected = _viewPager.CurrentItem;
        }

        /// <summary>
        /// The current index is saved before the rebuild and set back after the redraw, so the user
        /// stays on the same tab.
        /// </summary>
        void DisplayFragmentsSinceTabIsChanging()
        {
            int tempCurrentTabSelected = _viewPager.CurrentItem;
            UpdateFragmentPager();
            _viewPager.Invalidate();
            _viewPager.CurrentItem = tempCurrentTabSelected;
            CurTabSelected = _viewPager.CurrentItem;
        }
    }
}
