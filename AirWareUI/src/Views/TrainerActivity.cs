/*
 * Edits the selected model's trainer settings: the trainer type (via spinner), the switch that
 * activates the trainer, and the master-override toggle. It also hosts a fragment that matches the
 * type. OnCreate reads the "wireless" extra, which limits the spinner choices, then loads the
 * trainer from Globals.CPCache and rebuilds the screen from it. When a new type is chosen, it
 * passes the student-direction and RF checks, then ApplyNewTrainerType resets the mix ratios and
 * swaps the fragment. SetTrainerData then copies the working fields into the trainer and writes it
 * back to the cache. Fragment loading and the fragment refresh each run after a 500 ms delay
 * posted to a Handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IXInterface.Model;
using IXInterface;
using ModelLib;
using AirWare.UI.Util;
using AndroidX.Fragment.App;
using AirWare.UI.Controls;
using AirWare.UI.BaseClass;
using ModelLib.GenericModel;
using Android.Graphics.Drawables;
using TrainerType = IXInterface.Constants.TrainerType;
using DEVID = IXInterface.Constants.DEVID;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Not exported and fixed to landscape, like the other views.
    /// </summary>
    [Activity(Exported =false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class TrainerActivity : AirWareActivity, CompoundButton.IOnCheckedChangeListener
    {
        private AirWareSpinner _airWareSpinner;

        private SwitchSelectorControl _switchSelector;
       
        private Android.Widget.LinearLayout _switchSelectorLayout;

        private Switch MasterOverRideSwitch;

        private LinearLayout MasterOverRideSwitchLayout;

        private AndroidX.Fragment.App.Fragment CurrentFragment;

        private AndroidX.Fragment.App.Fragment TempFragment;

        /// <summary>
        /// Trainer object taken from CPCache; it is changed in place and written back whole by
        /// WriteViewModel.
        /// </summary>
        public ITrainer trainer;

        /// <summary>
        /// Value of the "wireless" intent extra. Only 0 adds the two slave types to the spinner and
        /// uses a slave fragment.
        /// </summary>
        private int _wireless;

        /// <summary>
        /// Type currently applied, as the integer value of TrainerType. The dialogs reselect it to
        /// undo a refused spinner change.
        /// </summary>
        private int _TrainerType;

        /// <summary>
        /// Working copy of the selected trainer switch; SetTrainerData copies it into
        /// trainer.ConditionId.
        /// </summary>
        private DEVID ConditionID;

        /// <summary>
        /// Holds only the RF-off dialog; the student warning dialog is kept in a local variable.
        /// </summary>
        private Dialog CurrentDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.TrainerActivity);

            // A missing extra gives 0, the same as an explicit 0.
            _wireless = Intent.GetIntExtra("wireless", 0);

            // Order matters. The spinner must have its options before InitializeFromModelCache
            // selects one. Handlers attach last, so any events raised by the initial selection
            // find no handler.
            FindControls();
            InitializeSpinner();
            InitializeFromModelCache();
            RegisterEventHandlers();
        }

        private void FindControls()
        {
            _airWareSpinner = FindViewById<AirWareSpinner>(Resource.Id.trainerAirWareSpinner1);
            _airWareSpinner.SetWidth(Resources.GetDimension(Resource.Dimension.FullWidthButton));

            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.SwitchSelector);
            // Starts disabled; InitializeFragment later sets whether it is clickable, depending on
            // the type.
            _switchSelector.SetActivePositionVisibility(false);
            _switchSelector.Enabled = false;
            _switchSelectorLayout = FindViewById<LinearLayout>(Resource.Id.SwitchSelectorLayout);

            MasterOverRideSwitch = FindViewById<Switch>(Resource.Id.overRideSwitch);
            MasterOverRideSwitchLayout = FindViewById<LinearLayout>(Resource.Id.overRideSwitchLayout);
        }


        private void InitializeFromModelCache()
        {
            // When the cache returns null, the screen keeps its defaults and no fragment is
            // loaded.
            trainer = Globals.CPCache.GetTrainer();

            if (trainer != null)
            {
                // For every type except FPV, DestSlot is reset to an identity mapping, e.g. slot 3
                // gets 3. FPV keeps its stored mapping.
                if (trainer.Type != (uint)TrainerType.FPV)
                {
                    for (int i = 0; i < trainer.DestSlot.Length; i++)
                    {
                        trainer.DestSlot[i] = Convert.ToUInt32(i);
                    }
                }
                _TrainerType = (int)trainer.Type;
                ConditionID = trainer.ConditionId;
                // If selecting the stored type throws, the type falls back to 0 and that entry is
                // selected instead.
                try
                {
                    _airWareSpinner.SetSelectedItem(_TrainerType, true);
                }
                catch (Exception)
                {
                    trainer.Type = 0;
                    _TrainerType = (int)trainer.Type;
                    _airWareSpinner.SetSelectedItem(_TrainerType, true);
                }
                InitializeFragment(_TrainerType);
                LoadFragment();
                // Selects the stored switch right away, although the fragment is only attached 500
                // ms later.
                _switchSelector.SetSelectedSwitch(ConditionID);

                // Only a stored value of 1 checks the switch.
                MasterOverRideSwitch.Checked = trainer.MasterOverride == 1;
            }
        }

        private void InitializeSpinner()
        {
            // Keys are localized labels and values are TrainerType integers. Add throws on a
            // duplicate key, so two labels that translate to the same text would fail here.
            Dictionary<string, int> pairing1 = new Dictionary<string, int>();
            pairing1.Add(Resources.GetString(Resource.String.Inhibit), (int)IXInterface.Constants.TrainerType.Inhibit);
            pairing1.Add(Resources.GetString(Resource.String.ProgrammableMaster), (int)IXInterface.Constants.TrainerType.ProgrammableMaster);
            pairing1.Add(Resources.GetString(Resource.String.PilotLinkMaster), (int)IXInterface.Constants.TrainerType.PilotLinkMaster);
            pairing1.Add(Resources.GetString(Resource.String.FPV), (int)IXInterface.Constants.TrainerType.FPV);
            // The slave types are offered only when _wireless is 0.
            if (_wireless == 0)
            {
                pairing1.Add(Resources.GetString(Resource.String.PLinkSlave), (int)IXInterface.Constants.TrainerType.PilotLinkSlave);
                pairing1.Add(Resources.GetString(Resource.String.NormalSlave), (int)IXInterface.Constants.TrainerType.ReceiverInput);
            }

            _airWareSpinner.SetOptions(pairing1, true);
        }
        protected override void OnResume()
        {
            base.OnResume();
        }
        protected void ShowSwitchSelector(bool visible)
        {
            _switchSelectorLayout.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }
        protected void ShowMasterOverride(bool visible)
        {
            MasterOverRideSwitchLayout.Visibility = visible? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Only records the type and prepares TempFragment, the selector and the override
        /// visibility; LoadFragment attaches the fragment. A value outside the cases still updates
        /// _TrainerType but leaves TempFragment and visibility as the previous call set them.
        /// </summary>
        private void InitializeFragment(int trainerType)
        {
            _TrainerType = trainerType;
            switch (_TrainerType)
            {
                case 0:  // TrainerTypeOFF
                    TempFragment = null;
                    Utils.MakeViewClickable(_switchSelector, false);
                    ShowSwitchSelector(false);
                    ShowMasterOverride(false);
                    break;

                case 1:  // Transmitter controls trainer slave servos - master mode programmable
                    TempFragment = new TrainerMasterFragment();
                    Utils.MakeViewClickable(_switchSelector, true);
                    ShowSwitchSelector(true);
                    ShowMasterOverride(true);
                    break;

                case 2:  // Trainer master mode only
                    TempFragment = new TrainerMasterFragment();
                    Utils.MakeViewClickable(_switchSelector, true);
                    ShowSwitchSelector(true);
                    ShowMasterOverride(true);
                    break;

                case 3:  // FPV master mode only
                    TempFragment = new TrainerFPVFragment();
                    Utils.MakeViewClickable(_switchSelector, true);
                    ShowSwitchSelector(true);
                    ShowMasterOverride(false);
                    break;

                case 9:  // PilotLink Slave Mode
                case 10: // Transmitter controls the slave
                    // With _wireless non-zero, TempFragment is null, so LoadFragment removes
                    // whatever fragment is shown.
                    TempFragment = _wireless == 0 ? new TrainerSlaveFragment() : null;
                    Utils.MakeViewClickable(_switchSelector, false);
                    ShowSwitchSelector(false);
                    ShowMasterOverride(false);
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Load the corresponding trainer mode fragment.
        /// </summary>
        private void LoadFragment()
        {
            // Adding a 1/2 second delay between these operations seems to improve the chances that
            // the correct fragment will be displayed.  When the activity is destroyed and a new one
            // created with a new fragment, the _previous_ fragment sometimes overrides the new
            // fragment.  Deleting the old fragment _before_ creating the new one prevents this.
            new Handler().PostDelayed(() =>
            {
                // A prepared fragment replaces the container's content. Otherwise any fragment
                // found in the container is removed and CurrentFragment becomes null. UpdateUI
                // later casts CurrentFragment according to the type.
                if (TempFragment != null)
                {
                    CurrentFragment = TempFragment;
                    SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, CurrentFragment).Commit();
                }
                else
                {
                    CurrentFragment = SupportFragmentManager.FindFragmentById(Resource.Id.fragment_container);
                    if (CurrentFragment != null)
                    {
                        SupportFragmentManager.BeginTransaction().Remove(CurrentFragment).Commit();
                    }
                    CurrentFragment = null;
                }

                // Update the View Model and UI
                SetTrainerData();

            }, 500);
        }

        void RegisterEventHandlers()
        {
            // Picking the current type again does nothing. This also stops the dialogs'
            // reselection of _TrainerType from re-entering these checks if it raises this event.
            _airWareSpinner.ItemSelected += (object sender, KeyValuePair<string, int> args) =>
            {
                int selected = args.Value;

                if (_TrainerType == args.Value)
                    return;

                if (_wireless == 0)
                {
                    // When this field reads 1 with _wireless at 0, only ReceiverInput or
                    // PilotLinkSlave may be chosen. Any other choice shows the warning and leaves
                    // the type unchanged.
                    byte aTrainerDir = Globals.ixCp.GetCPField<byte>(IXInterface.Constants.TrainerDir.FieldData());

                    if ((1 == aTrainerDir) && (selected != (int) TrainerType.ReceiverInput) && (selected != (int) TrainerType.PilotLinkSlave))
                    {
                        ShowStudentModeWarningDialog();
                        return;
                    }
                }

                // With RF on, Inhibit and the two slave types apply directly, while the master
                // types and FPV need confirmation in the RF-off dialog. With RF off, every choice
                // applies.
                if (Utils.IsRFEnabled())
                {
                    if (((selected == (int)TrainerType.Inhibit) || (selected == (int)TrainerType.PilotLinkSlave) || (selected == (int)TrainerType.ReceiverInput)))
                    {
                        ApplyNewTrainerType(selected);
                    }
                    else
                    {
                        ShowRFOffDialog(selected);
                    }
                }
                else
                {
                    ApplyNewTrainerType(selected);
                }
            };
            _switchSelector.SelectedSwitchChanged += SwitchSelector_SelectedSwitchChanged;

            MasterOverRideSwitch.SetOnCheckedChangeListener(this);
        }
      
        /// <summary>
        /// Single-button notice. The left button and divider are made Invisible rather than Gone,
        /// so their space stays in the layout.
        /// </summary>
        public void ShowStudentModeWarningDialog()
        {
            View view = LayoutInflater.From(this).Inflate(Resource.Layout.NoticeDialog, null);

            BusyDialog currentDialog = new BusyDialog(this);

            currentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            currentDialog.SetContentView(view);


            currentDialog.SetCanceledOnTouchOutside(false);
            currentDialog.SetCancelable(true);

            Utils.SetWindowLayout(currentDialog.Window, 367, 200);

            TextView lDialogTitleText = currentDialog.FindViewById<TextView>(Resource.Id.NoticeTitle);
            TextView lDialogMessageText = currentDialog.FindViewById<TextView>(Resource.Id.NoticeMessage);

            Button lLeftButton = currentDialog.FindViewById<Button>(Resource.Id.NoticeButtonLeft);
            Button lRightButton = currentDialog.FindViewById<Button>(Resource.Id.NoticeButtonRight);

            View lDividerView = currentDialog.FindViewById<View>(Resource.Id.NoticeButtonDivider);


            lDialogMessageText.Text = Resources.GetString(Resource.String.StopStudentMode);
            lDialogTitleText.Text = Resources.GetString(Resource.String.Warning_Title);
            lRightButton.Text = Resources.GetString(Resource.String.AirWare_33151_106814);

            lLeftButton.Visibility = ViewStates.Invisible;
            lDividerView.Visibility = ViewStates.Invisible;

            // Wire Up Event Handlers
            lRightButton.Click += (s, e) =>
            {
                // Puts the spinner back on the applied type, since the choice was refused.
                _airWareSpinner.SetSelectedItem(_TrainerType, true);
                currentDialog.Dismiss();
            };

            currentDialog.Show();
        }
        /// <summary>
        /// Asks before a master or FPV type is applied while RF is on. The left button cancels and
        /// restores the spinner. The right button acts only on a long click: it turns off the RF
        /// deck, sets the RF flags, returns processing to Normal, and then applies the type.
        /// </summary>
        public void ShowRFOffDialog(int trainerType)
        {
            CurrentDialog = new AirWareDialog(this);

            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            View view = LayoutInflater.From(this).Inflate(Resource.Layout.RFOffOnDialog, null);
            CurrentDialog.SetContentView(view);

            Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);

            Button lLeftButton = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonLeft);
            Button lRightButton = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonRight);

            // Wire Up Event Handlers
            lLeftButton.Click += (a, b) =>
            {
                _airWareSpinner.SetSelectedItem(_TrainerType, true);
                CurrentDialog.Dismiss();
            };

            lRightButton.LongClick += (a, b) =>
            {
                Globals.IsRFStateSelectionDisabled = true;
                Utils.TurnOffRfDeck();
                Globals.IsAutoRFOn = true;
                Globals.ixCp.SetProcessingState(IXInterface.Constants.ProcessingState.Normal);
                ApplyNewTrainerType(trainerType);
                CurrentDialog.Dismiss();
            };

            // Show Dialog
            CurrentDialog.SetCanceledOnTouchOutside(false);
            CurrentDialog.SetCancelable(true);
            CurrentDialog.Show();
        }

        /// <summary>
        /// InitializeFragment runs first so that _TrainerType holds the new type that the switch
        /// below tests. Mix ratios are then reset per type. ProgrammableMaster with _wireless 0 and
        /// 12 entries gives 100 for entries 0–7 and 0 for 8–11. PilotLinkMaster gives 100 for the
        /// first four entries only. Inhibit, the slaves and FPV get all zeros. LoadFragment then
        /// writes the data through SetTrainerData after its delay.
        /// </summary>
        private void ApplyNewTrainerType(int trainerType)
        {
            InitializeFragment(trainerType);
            for (int i = 0; i < trainer.MixRatio.Length; i++)
            {
                switch (_TrainerType)
                {
                    case ((int)TrainerType.Inhibit):
                    case ((int)TrainerType.PilotLinkSlave):
                    case ((int)TrainerType.ReceiverInput):
                        trainer.MixRatio[i] = 0;
                        break;

                    case ((int)TrainerType.ProgrammableMaster):
                        if (_wireless == 0 && i >= 8)
                        {
                            trainer.MixRatio[i] = 0;
                        }
                        else
                        {
                            trainer.MixRatio[i] = 100;
                        }
                        break;

                    case ((int)TrainerType.PilotLinkMaster):
                        if (i < 4)
                        {
                            trainer.MixRatio[i] = 100;
                        }
                        else
                        {
                            trainer.MixRatio[i] = 0;
                        }
                        break;


                    case ((int)TrainerType.FPV):
                        trainer.MixRatio[i] = 0;
                        break;
                }
            }
            LoadFragment();
        }


        /// <summary>
        /// Runs when the user picks a different switch. trainer.ConditionId is updated only at the
        /// end, in SetTrainerData, so the comparison below is against the previous switch.
        /// </summary>
        void SwitchSelector_SelectedSwitchChanged(object sender, EventArgs e)
        {
            ConditionID = _switchSelector.SelectedSwitch;

            Model lCurrentModel = Globals.GlobalModelCache.getSelectedModel();

            // if this has changed, give audio notification
            if (trainer.Type != 0 && ConditionID != trainer.ConditionId)
            {
                ModelLib.Audio_Events.TrainerStateReport lTrainerStateReport = lCurrentModel.AudioEvent.TrainerStateReport;

                if (lTrainerStateReport != null)
                {
                    // Position 0 announces the instructor event and position 1 the student event,
                    // each only when its flag in the model's audio settings is set.
                    if (_switchSelector.Position == 0)
                    {
                        if (lTrainerStateReport.InstructorSwitch)
                        {
                            Util.AudioEventHandler.QueueInAudioEvent(lTrainerStateReport.Instructor._IContent);
                        }
                    }
                    else if (_switchSelector.Position == 1)
                    {
                        if (lTrainerStateReport.StudentSwitch)
                        {
                            Util.AudioEventHandler.QueueInAudioEvent(lTrainerStateReport.Student._IContent);
                        }
                    }
                }
            }

            // converted so the switches default to the proper on and off state
            if (ConditionID == DEVID.TRAINER1_SWA || ConditionID == DEVID.TRAINER1_SWB || ConditionID == DEVID.TRAINER1_POS_DETECT_SWC ||
                ConditionID == DEVID.TRAINER1_POS_DETECT_SWD || ConditionID == DEVID.TRAINER1_RAW)
            {
                // The five TRAINER1 switch ids leave override off; any other switch turns it on.
                // Changing Checked can raise OnCheckedChanged, which also calls SetTrainerData.
                MasterOverRideSwitch.Checked = false;
            }
            else
            {
                MasterOverRideSwitch.Checked = true;
            }

            SetTrainerData();
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (!Globals.IsSplashStarted)
                return;

            // Stops switch callbacks while stopped; OnRestart re-adds them.
            _switchSelector.SelectedSwitchChanged -= SwitchSelector_SelectedSwitchChanged;
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            // Same guard as OnCreate, where the handler is never attached if the splash has not
            // started.
            if (!Globals.IsSplashStarted)
                return;

            _switchSelector.SelectedSwitchChanged += SwitchSelector_SelectedSwitchChanged;
        }


        /// <summary>
        /// Any toggle of the override switch writes the trainer data straight away.
        /// </summary>
        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            SetTrainerData();
        }


        /// <summary>
        /// Set the model to the values captured from the UI
        /// </summary>
        private void SetTrainerData()
        {
            // Values are narrowed through byte, so only the low 8 bits are kept; e.g. 256 would
            // store 0.
            trainer.Wireless = (uint)(byte)_wireless;
            trainer.Type = (uint)(byte)_TrainerType;
            trainer.ConditionId = ConditionID;
            if (ConditionID == DEVID.TRAINER1_SWA || ConditionID == DEVID.TRAINER1_SWB)
            {
                // SWA and SWB get 253 and every other switch gets 254.
                trainer.ActivePositions = 253;
            }
            else
            {
                trainer.ActivePositions = 254;
            }
            trainer.MasterOverride = (uint)(byte)(MasterOverRideSwitch.Checked ? 1 : 0);

            // The cache write below happens immediately, while the fragment refresh follows 500 ms
            // later, after LoadFragment's own delay has attached the fragment.
            new Handler().PostDelayed(() =>
            {
                // Alter the UI based on the new data
                UpdateUI();
            }, 500);

            // Write to the view model
            WriteViewModel();
        }


        private void UpdateUI()
        {
            // Casts CurrentFragment to the fragment class that matches the type and asks it to
            // reapply the trainer data. Inhibit and unlisted types do nothing. The slave case
            // checks for null because with _wireless non-zero no fragment is attached.
            switch (trainer.Type)
            {
                case (uint)TrainerType.ProgrammableMaster:
                    TrainerMasterFragment _progMaster = (TrainerMasterFragment)CurrentFragment;
                    _progMaster.ApplyViewModelForTrainer();
                    break;

                case (uint)TrainerType.PilotLinkMaster:
                    TrainerMasterFragment _piLinkMaster = (TrainerMasterFragment)CurrentFragment;
                    _piLinkMaster.ApplyViewModelForTrainer();
                    break;

                case (uint)TrainerType.FPV:
                    TrainerFPVFragment fpv = (TrainerFPVFragment)CurrentFragment;
                    fpv.ApplyViewModelForTrainer();
                    break;

                case (uint)TrainerType.ReceiverInput:
                case (uint)TrainerType.PilotLinkSlave:
                    if (CurrentFragment != null)
                    {
                        TrainerSlaveFragment slave = (TrainerSlaveFragment)CurrentFragment;
                        slave.ApplyViewModelForTrainer();
                    }
                    break;
            }
        }

        public void WriteViewModel()
        {
            // Stores the whole trainer object back into CPCache.
            Globals.CPCache.SetTrainer(trainer);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Null-conditional because OnCreate can return before FindControls when the splash has
            // not started.
            _switchSelector?.UnsubscribeSwitchEvent();
        }
    }
}
