/*
 * Lets the user reverse one servo channel with a pair of switches, where only the visible switch
 * counts as the current state. A click runs SetDirection on a thread-pool task. For ordinary
 * channels the reverse flag is saved at once. Throttle channels (named Thr or TIme) instead open
 * ThrottleReverseDialogActivity and act on a later local broadcast. That broadcast either
 * confirms, adjusting timers started by AIL4 before saving, or rejects, flipping the switches
 * back. Every save raises the static ChannelReversed event, and Destroy removes the receiver that
 * throttle instances register.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.LocalBroadcastManager.Content;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.Constants;
using ModelLib.GenericModel;
using Shared.DataStructures;
using Shared.ViewModels;
using IServo = IXInterface.Model.IServo;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Control for showing channel reverse control controls
    /// </summary>
    sealed class ChannelReverseControl : ControlWithChannelMonitor
    {      
        /// <summary>
        /// Kept for the LocalBroadcastManager calls and for writing the model file.
        /// </summary>
        private readonly Context _context;
        private Switch _leftSwitch;
        private Switch _rightSwitch;

        /// <summary>
        /// Static, so subscribers hear reversals from every instance; the sender is the saved servo
        /// and the event args are null.
        /// </summary>
        public static event EventHandler ChannelReversed;
        /// <summary>
        /// Set to true by a click on either switch; this class never resets it.
        /// </summary>
        public static bool isChanged;

        private BroadcastReceiver _broadcastReceiver;
        

        public ChannelReverseControl(Context context, int channelNumber) : base(context, channelNumber)
        {
            _context = context;
            InitializeView(context);

            // Only throttle channels listen for the confirmation broadcast.
            if (IsThrottleChannel())
            {
                RegisterBroadcastReceiver();
            }
        }

        protected override void InitializeView(Context context)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.ChannelReverseControl, this);

            _leftSwitch = FindViewById<Switch>(Resource.Id.LeftChannelReverseSwitch);
            _rightSwitch = FindViewById<Switch>(Resource.Id.RightChannelReverseSwitch);

            // Both switches start from the stored flag, where 1 means reversed.
            SetSwitchesTo(GetChannel().Reverse == 1);

            _leftSwitch.Click += (sender, args) =>
            {
                isChanged = true;
                // Checked is read on the UI thread before the work moves to a background task.
                WorkInBackground(_leftSwitch.Checked);
            };

            _rightSwitch.Click += (sender, args) =>
            {
                isChanged = true;
                WorkInBackground(_rightSwitch.Checked);
            };

            var res = (Globals.Theme == AppTheme.Light) ? Resource.Color.White : Resource.Color.themeDark;
            this.SetBackgroundResource(res);
            base.InitializeView(context);
        }

        async void WorkInBackground(bool isReversed)
        {
            // Task.Run moves the save, or the dialog launch, off the UI thread.
            await Task.Run(() => { DoWorkInBackground(isReversed); });
        }

        void DoWorkInBackground(bool isReversed)
        {
            SetDirection(isReversed);
        }

        private void RegisterBroadcastReceiver()
        {
            _broadcastReceiver = new AirWareBroadcastReceiver(OnChannelReverseBroadcastReceived);
            var intentFilter = new IntentFilter(BroadcastIds.ChannelReverseIntentFilterId);
            // Registered with the local broadcast manager, so only in-process broadcasts carrying
            // ChannelReverseIntentFilterId reach it.
            LocalBroadcastManager.GetInstance(_context).RegisterReceiver(_broadcastReceiver, intentFilter);
        }

        private void UnregisterBroadcastReceiver()
        {
            if (_broadcastReceiver != null)
            {
                LocalBroadcastManager.GetInstance(_context).UnregisterReceiver(_broadcastReceiver);
            }
        }

        private void OnChannelReverseBroadcastReceived(Intent intent)
        {

            // A missing extra counts as false and undoes the switch change.
            if (intent.GetBooleanExtra("ChannelReverseProceed", false))
            {
                var model = Globals.GlobalModelCache.getSelectedModel();
                if (model != null)
                {
                    bool timer1Modified = false;
                    bool timer2Modified = false;

                    // For each timer whose switch source is AIL4, the start threshold changes
                    // sign, for example 25 becomes -25, and the start event becomes 6 when the
                    // visible switch is checked or 2 when it is not.
                    if (model.timerFirstViewModel.SwitchSource == DEVID.AIL4)
                    {
                        model.timerFirstViewModel.StartThreshold = (short)(0 - model.timerFirstViewModel.StartThreshold);
                        // Change Timer1 Start Event
                        if (this.IsChecked)
                            model.timerFirstViewModel.StartEvent = 6;
                        else
                            model.timerFirstViewModel.StartEvent = 2;
                        timer1Modified = true;
                    }

                    if (model.timerSecondViewModel.SwitchSource == DEVID.AIL4)
                    {
                        model.timerSecondViewModel.StartThreshold = (short)(0 - model.timerSecondViewModel.StartThreshold);
                        // Change Timer2 Start Event
                        if (this.IsChecked)
                            model.timerSecondViewModel.StartEvent = 6;
                        else
                            model.timerSecondViewModel.StartEvent = 2;
                        timer2Modified = true;
                    }

                    // The model file is written once even when both timers changed, and only then
                    // are the changed timers reset.
                    if ((timer1Modified || timer2Modified))
                        Util.Utils.HandleUpdateModelFile(_context, model);
                    if (timer1Modified)
                        Views.TimerFragment.ResetTimer(0);
                    if (timer2Modified)
                        Views.TimerFragment.ResetTimer(1);
                }

                // Saves from the switch state, because this path has no value passed in; it runs
                // even when no model is selected.
                SaveIsReversed(IsChecked);
            }
            else
            {
                // Rejection sets both switches to the opposite of the visible one, which is the
                // state before the click.
                SetSwitchesTo(!IsChecked);
            }
        }

        /// <summary>
        /// A switch counts only while visible, so if neither is visible the result is false.
        /// </summary>
        private bool IsChecked =>
            (_leftSwitch?.Visibility == ViewStates.Visible && _leftSwitch.Checked) ||
            (_rightSwitch?.Visibility == ViewStates.Visible && _rightSwitch.Checked);

        private IServo GetChannel()
        {
            return ChannelUtils.GetServo((byte)ChannelNumber);
        }

        /// <summary>
        /// Sets both switches so that changing which one is visible later still shows the same
        /// state.
        /// </summary>
        public void SetSwitchesTo(bool state)
        {
            _leftSwitch.Checked = state;
            _rightSwitch.Checked = state;
        }

        public void ShowRightSwitch()
        {
            _leftSwitch.Visibility = ViewStates.Gone;
            _rightSwitch.Visibility = ViewStates.Visible;
        }

        public void ShowLeftSwitch()
        {
            _leftSwitch.Visibility = ViewStates.Visible;
            _rightSwitch.Visibility = ViewStates.Gone;
        }

        private void SetDirection(bool isReversed)
        {
            if (IsThrottleChannel())
            {
                AskUserToConfirmReverse();
            }
            else
            {
                SaveIsReversed(isReversed);
            }
        }

        private void SaveIsReversed(bool isReversed)
        {
            var channel = GetChannel();
            // Stored as 1 for reversed and 0 otherwise, the same encoding InitializeView reads
            // back.
            channel.Reverse = isReversed ? 1u : 0;
            ChannelUtils.SaveServo(channel, ChannelNumber);

            ChannelReversed?.Invoke(channel, null);
        }

        private bool IsThrottleChannel()
        {
            var channel = GetChannel();
            // Checked against the servo's current name each time it is called.
            return channel.Name == ChName.Thr || channel.Name == ChName.TIme;
        }

        /// <summary>
        /// Show a warning dialog when someone tries to reverse the throttle channel
        /// </summary>
        private void AskUserToConfirmReverse()
        {
            var context = Context as Android.App.Activity;
            // Nothing happens when the control's context is not an Activity.
            context?.StartActivity(typeof(Views.Dialogs.ThrottleReverseDialogActivity));
        }

        public override void Destroy()
        {
            // The name is checked again here, so the receiver is removed only if the channel is
            // still a throttle channel.
            if (IsThrottleChannel())
            {
                UnregisterBroadcastReceiver();
            }

            base.Destroy();
        }
    }
}
