/*
 * Edits the trainer settings of the host TrainerActivity, mainly its per-channel MixRatio and
 * DestSlot arrays, and pushes each change back through activity.WriteViewModel. The output-channel
 * spinner picks the channel index that the mode, input, scale and direction controls edit. The
 * four switches only ever touch MixRatio[0..3]. One MixRatio value holds several settings at once:
 * 0 means mode 1 with the slave parameters hidden, the magnitude is the scale, and the sign is the
 * direction. Each handler writes the trainer, repaints every control through
 * ApplyViewModelForTrainer and then calls ApplyModel. IsInitializingFromViewModel makes all
 * handlers ignore the events that the repaint itself raises.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Dialogs;
using System.Linq;
using Fragment = AndroidX.Fragment.App.Fragment;
using Math = System.Math;

namespace AirWare.UI.Views
{
    class TrainerFPVFragment : AirWareFragment
    {
        /// <summary>
        /// Switches for output channels 1 to 4; checked means MixRatio of that channel is 0.
        /// </summary>
        public TrainerSwitchControl channel1Control;
        public TrainerSwitchControl channel2Control;
        public TrainerSwitchControl channel3Control;
        public TrainerSwitchControl channel4Control;

        AirWareSpinner _spinnerOutputChannel;
        AirWareSpinner _spinnerMode;
        AirWareSpinner _spinnerInputChannel;
        AirWareSpinner _spinnerDirection;
        SingleSettingRowSeekBar _scaleSeekBar;
        LinearLayout _slaveParametersLayout;

        /// <summary>
        /// Zero-based index into MixRatio and DestSlot for the channel the lower controls edit, and
        /// also the output spinner value; it starts at 4, the fifth option.
        /// </summary>
        private int _selectedOutputChannel = 4;
        private TrainerActivity activity;

        /// <summary>
        /// Reentrancy guard: true while controls are being set from the trainer, so every change
        /// handler returns early and nothing is written back.
        /// </summary>
        private bool IsInitializingFromViewModel;

        private LinearLayout _bindButtonLayout;
        private Button _bindButton;


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The hard cast throws if the host is not a TrainerActivity; it runs before
            // OnCreateView, where InitializeSpinner already reads activity.trainer.
            activity = (TrainerActivity)Activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.TrainerFPVFragment, null);

            // FindControls must run first, because both following calls dereference the fields it
            // fills.
            FindControls(view);

            InitializeSpinner();

            RegisterEventHandlers();

            return view;
        }

        void FindControls(View view)
        {
            channel1Control = view.FindViewById<TrainerSwitchControl>(Resource.Id.channel1Control);
            channel2Control = view.FindViewById<TrainerSwitchControl>(Resource.Id.channel2Control);
            channel3Control = view.FindViewById<TrainerSwitchControl>(Resource.Id.channel3Control);
            channel4Control = view.FindViewById<TrainerSwitchControl>(Resource.Id.channel4Control);
            _spinnerOutputChannel = view.FindViewById<AirWareSpinner>(Resource.Id.OutputChannelAirWareSpinner);
            _spinnerMode = view.FindViewById<AirWareSpinner>(Resource.Id.ModeSpinner);
            _spinnerInputChannel = view.FindViewById<AirWareSpinner>(Resource.Id.InputChannelSpinner);
            _spinnerDirection = view.FindViewById<AirWareSpinner>(Resource.Id.DirectionSpinner);
            _scaleSeekBar = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.ScaleSeekBar);
            _slaveParametersLayout = view.FindViewById<LinearLayout>(Resource.Id.slaveParametersLayout);
            _bindButton = view.FindViewById<Button>(Resource.Id.bindButton);
            _bindButtonLayout = view.FindViewById<LinearLayout>(Resource.Id.bindButtonLayout);
        }

        private void InitializeSpinner()
        {
            // Keys are display text and values are channel indexes 0 to 11, which later index
            // MixRatio and DestSlot directly.
            var outputChannelSpinnerItems = new Dictionary<string, int>
                {
                    {Resources.GetString(Resource.String.AirWare_22457_29534), 0},
                    {Resources.GetString(Resource.String.AirWare_22458_29539), 1},
                    {Resources.GetString(Resource.String.AirWare_22459_29544), 2},
                    {Resources.GetString(Resource.String.AirWare_22460_29549), 3},
                    {Resources.GetString(Resource.String.AirWare_22461_29554), 4},
                    {Resources.GetString(Resource.String.AirWare_22462_29559), 5},
                    {Resources.GetString(Resource.String.AirWare_22463_29564), 6},
                    {Resources.GetString(Resource.String.AirWare_22464_29569), 7},
                    {Resources.GetString(Resource.String.AirWare_22465_29574), 8},
                    {Resources.GetString(Resource.String.AirWare_22466_29579), 9},
                    {Resources.GetString(Resource.String.AirWare_22467_29584), 10},
                    {Resources.GetString(Resource.String.AirWare_22468_29589), 11}
                };
            _spinnerOutputChannel.SetOptions(outputChannelSpinnerItems, true);

            // Mode value 1 corresponds to a MixRatio of 0 and value 0 to any nonzero ratio; see
            // ApplyViewModelForTrainer.
            var modeSpinnerItems = new Dictionary<string, int>
                {
                    {Resources.GetString(Resource.String.AirWare_23635_36345), 0},
                    {Resources.GetString(Resource.String.AirWare_23636_36105), 1},
                };
            _spinnerMode.SetOptions(modeSpinnerItems, true);

            // Labels are one-based and values zero-based: picking "3" stores 2 in DestSlot.
            var inputChannelSpinnerItems = new Dictionary<string, int>
                {
                    { "1", 0}, { "2", 1}, { "3", 2}, { "4", 3}, { "5", 4}, { "6", 5}, { "7", 6}, { "8", 7},

                };

            // A wireless trainer offers inputs 9 to 20 as well, so values run 0 to 19 instead of 0
            // to 7.
            if (activity.trainer.Wireless == 1)
            {
                inputChannelSpinnerItems.Add("9", 8);
                inputChannelSpinnerItems.Add("10", 9);
                inputChannelSpinnerItems.Add("11", 10);
                inputChannelSpinnerItems.Add("12", 11);
                inputChannelSpinnerItems.Add("13", 12);
                inputChannelSpinnerItems.Add("14", 13);
                inputChannelSpinnerItems.Add("15", 14);
                inputChannelSpinnerItems.Add("16", 15);
                inputChannelSpinnerItems.Add("17", 16);
                inputChannelSpinnerItems.Add("18", 17);
                inputChannelSpinnerItems.Add("19", 18);
                inputChannelSpinnerItems.Add("20", 19);
            }

            _spinnerInputChannel.SetOptions(inputChannelSpinnerItems, true);


            var directionSpinnerItems = new Dictionary<string, int>
                {
                    {Resources.GetString(Resource.String.Normal), 0},
                    {Resources.GetString(Resource.String.Reversed), 1},
                };
            _spinnerDirection.SetOptions(directionSpinnerItems, true);
        }

        void ChannelControlStateChanged(object sender, TrainerSwitchControl.StateEventArgs args)
        {
            if (IsInitializingFromViewModel)
            {
                return;
            }

            if (args.ViewId == Resource.Id.channel1Control)
            {
                // Checked sets 0 and unchecked sets a plain 100, so an earlier scale or reversed
                // sign is lost, e.g. -50 switched off and on becomes 100.
                activity.trainer.MixRatio[0] = args.IsChecked? (short)0 : (short)100;
            }
            else if (args.ViewId == Resource.Id.channel2Control)
            {
                activity.trainer.MixRatio[1] = args.IsChecked ? (short)0 : (short)100;
            }
            else if (args.ViewId == Resource.Id.channel3Control)
            {
                activity.trainer.MixRatio[2] = args.IsChecked ? (short)0 : (short)100;
            }
            else if (args.ViewId == Resource.Id.channel4Control)
            {
                activity.trainer.MixRatio[3] = args.IsChecked ? (short)0 : (short)100;
            }

            // Only channels 0 to 3 have switches, so the lower controls need repainting only when
            // one of those is the selected channel.
            if (_selectedOutputChannel <= 3)
            {
                ApplyViewModelForTrainer();
            }
            
            ApplyModel();
        }

        /// <summary>
        /// Sends the trainer back through the activity unless a repaint is in progress.
        /// </summary>
        void ApplyModel()
        {
            if (!IsInitializingFromViewModel)
            {
                activity.WriteViewModel();
            }
        }

        void RegisterEventHandlers()
        {
            channel1Control.StateChanged += ChannelControlStateChanged;
            channel2Control.StateChanged += ChannelControlStateChanged;
            channel3Control.StateChanged += ChannelControlStateChanged;
            channel4Control.StateChanged += ChannelControlStateChanged;

            // Changing the output channel writes nothing, so it only repaints and skips
            // ApplyModel.
            _spinnerOutputChannel.ItemSelected += (sender, args) =>
            {
                if (IsInitializingFromViewModel)
                {
                    return;
                }

                _selectedOutputChannel = _spinnerOutputChannel.SelectedItem.Value;
                ApplyViewModelForTrainer();
            };

            _spinnerMode.ItemSelected += (sender, args) =>
            {
                if (IsInitializingFromViewModel)
                {
                    return;
                }

                var mode = args.Value;
                // Mode 1 stores 0 and mode 0 stores 100, so leaving mode 1 always starts at a
                // normal, full scale.
                activity.trainer.MixRatio[_selectedOutputChannel] = (short) (mode == 1 ? 0 : 100);

                ApplyViewModelForTrainer();
                ApplyModel();
            };

            _spinnerInputChannel.ItemSelected += (sender, args) =>
            {
                if (IsInitializingFromViewModel)
                {
                    return;
                }

                var inputChannel = (uint) args.Value;
                activity.trainer.DestSlot[_selectedOutputChannel] = inputChannel;

                ApplyViewModelForTrainer();
                ApplyModel();
            };

            _scaleSeekBar.OkClicked += (sender, args) =>
            {
                if (IsInitializingFromViewModel)
                {
                    return;
                }
                // The seek bar gives a magnitude, and the current sign is kept: ratio -100 with 60
                // chosen gives -60; a ratio of 0 counts as positive.
                var scale = (short)_scaleSeekBar.FirstValue;
                if (activity.trainer.MixRatio[_selectedOutputChannel] < 0)
                {
                    scale *= -1;
                }

                activity.trainer.MixRatio[_selectedOutputChannel] = scale;

                ApplyViewModelForTrainer();
                ApplyModel();
            };

            _scaleSeekBar.ResetClicked += (sender, args) =>
            {
                if (IsInitializingFromViewModel)
                {
                    return;
                }

                // Reset restores magnitude 100 but keeps the direction, e.g. -40 becomes -100.
                short scale = 100;
                
                if (activity.trainer.MixRatio[_selectedOutputChannel] < 0)
                {
                    scale *= -1;
                }

                activity.trainer.MixRatio[_selectedOutputChannel] = scale;

                ApplyViewModelForTrainer();
                ApplyModel();
            };

            _spinnerDirection.ItemSelected += (sender, args) =>
            {
                if (IsInitializingFromViewModel)
                {
                    return;
                }

                var isNormal = (args.Value == 0);
                // Direction is held only in the sign: Normal keeps the ratio positive, Reversed
                // negative; a ratio of 0 stays 0.
                var ratio = Math.Abs(activity.trainer.MixRatio[_selectedOutputChannel]);
                activity.trainer.MixRatio[_selectedOutputChannel] = isNormal ? ratio : -ratio;

                ApplyViewModelForTrainer();
                ApplyModel();
            };

            _bindButton.Click += bindButton_Click;
        }

        //Redirect user to BindDialog
        private void bindButton_Click(object sender, EventArgs e)
        {
            // Opens the bind screen with no extras; the button is only visible for a wireless
            // trainer.
            Intent intent = new Intent(Activity, typeof(TrainerBindDialogActivity));
            StartActivity(intent);
        }


        //Updates the controls from the Trainer Settings.
        public void ApplyViewModelForTrainer()
        {
            // Setting Checked or a spinner selection can raise the handlers, which call back here;
            // the guard stops that recursion.
            if (IsInitializingFromViewModel)
            {
                return;
            }

            IsInitializingFromViewModel = true;

            // A switch shows checked exactly when its channel's ratio is 0.
            channel1Control.Checked = activity.trainer.MixRatio[0] == 0;
            channel2Control.Checked = activity.trainer.MixRatio[1] == 0;
            channel3Control.Checked = activity.trainer.MixRatio[2] == 0;
            channel4Control.Checked = activity.trainer.MixRatio[3] == 0;

            _spinnerOutputChannel.SetSelectedItem(_selectedOutputChannel, true);

            // Ratio 0 gives mode 1 and hides the slave parameters; any other value, positive or
            // negative, gives mode 0 and shows them.
            var mode = (short) (activity.trainer.MixRatio[_selectedOutputChannel] == 0 ? 1 : 0);
            _spinnerMode.SetSelectedItem(mode, true);

           
            if (mode == 1)
            {
                _slaveParametersLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                _slaveParametersLayout.Visibility = ViewStates.Visible;
                
            }


            // If reading or selecting the stored slot throws, the slot becomes the channel's own
            // index, e.g. channel 5 gets DestSlot 5, and that entry is selected.
            try
            {
                var destSlotValue = (int) activity.trainer.DestSlot[_selectedOutputChannel];
                _spinnerInputChannel.SetSelectedItem(destSlotValue, true);
            }
            catch(Exception e)
            {
                activity.trainer.DestSlot[_selectedOutputChannel] = (uint) _selectedOutputChannel;
                _spinnerInputChannel.SetSelectedItem(_selectedOutputChannel, true);
            }
            
            
            // Splits the ratio for display: -75 shows 75 on the seek bar and selects Reversed (1);
            // 75 selects Normal (0).
            var direction = activity.trainer.MixRatio[_selectedOutputChannel];
            _scaleSeekBar.FirstValue = Math.Abs(direction);
            
            _spinnerDirection.SetSelectedItem(direction < 0 ? 1 : 0, true);

            ApplyLayout();

            // Cleared only here, so the handlers react to the user again once the repaint is done.
            IsInitializingFromViewModel = false;
        }

        protected void ApplyLayout()
        {
            //Show the bind button only for a wireless trainer
            bool wirelessEnabled = activity.trainer.Wireless == 1;
            _bindButtonLayout.Visibility = wirelessEnabled ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
