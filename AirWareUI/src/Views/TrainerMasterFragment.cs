/*
 * Lets the user decide, channel by channel, which of up to 14 channels the trainer mixes, and
 * opens the bind dialog for wireless setups. The data lives in the host TrainerActivity's trainer
 * model. A checked switch stores a MixRatio of 0 and an unchecked one stores 100. Each user toggle
 * is saved right away through WriteViewModel. ApplyViewModelForTrainer runs the other way, pushing
 * the model into the switches and setting which rows are visible. While it does so,
 * IsInitializingFromViewModel keeps those programmatic changes from being saved back.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Dialogs;

namespace AirWare.UI.Views
{
    class TrainerMasterFragment : AirWareFragment
    {        
        /// <summary>
        /// Channel N's switch maps to trainer.MixRatio[N - 1], so the channel 1 switch uses
        /// MixRatio[0] and the channel 14 switch uses MixRatio[13].
        /// </summary>
        TrainerSwitchControl             _channel1Control;
        TrainerSwitchControl             _channel2Control;
        TrainerSwitchControl             _channel3Control;
        TrainerSwitchControl             _channel4Control;
        TrainerSwitchControl             _channel5Control;
        TrainerSwitchControl             _channel6Control;
        TrainerSwitchControl             _channel7Control;
        TrainerSwitchControl             _channel8Control;
        TrainerSwitchControl             _channel9Control;
        TrainerSwitchControl            _channel10Control;
        TrainerSwitchControl            _channel11Control;
        TrainerSwitchControl            _channel12Control;
        TrainerSwitchControl            _channel13Control;
        TrainerSwitchControl            _channel14Control;
        LinearLayout                         _bindButtonLayout;
        Button                               _bindButton;

        TrainerActivity                            _activity;

        /// <summary>
        /// Stays true only while ApplyViewModelForTrainer sets the switches. If setting Checked
        /// raises StateChanged, the handler still updates MixRatio but skips WriteViewModel, so
        /// loading the model does not save it again.
        /// </summary>
        bool IsInitializingFromViewModel { get; set; }
        
        public override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            // A direct cast, so hosting this fragment in any other activity throws
            // InvalidCastException. Every later method reads the trainer model through this field.
            _activity = (TrainerActivity) Activity;
        }

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // FindControls must run before RegisterEventHandlers, because the handlers are
            // attached to the fields that FindControls fills.
            View view = inflater.Inflate (Resource.Layout.TrainerMasterFragment, null);

            FindControls (view);
            RegisterEventHandlers ();

            return view;
        }

        void FindControls (View view)
        {
            _channel1Control      = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel1Control);
            _channel2Control      = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel2Control);
            _channel3Control      = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel3Control);
            _channel4Control      = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel4Control);
            _channel5Control      = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel5Control);
            _channel6Control      = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel6Control);
            _channel7Control      = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel7Control);
            _channel8Control      = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel8Control);
            _channel9Control      = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel9Control);
            _channel10Control     = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel10Control);
            _channel11Control     = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel11Control);
            _channel12Control     = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel12Control);
            _channel13Control     = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel13Control);
            _channel14Control     = view.FindViewById<TrainerSwitchControl> (Resource.Id.channel14Control);

            // This sets only the first visibility of channels 13 and 14. For example, when
            // MaxChannelsDisplayed is 12 they start Gone. ApplyLayout later applies the same test
            // again, combined with the wireless check.
            var visibility = Utils.MaxChannelsDisplayed > 12 ? ViewStates.Visible : ViewStates.Gone;
            _channel13Control.Visibility = visibility;
            _channel14Control.Visibility = visibility;

            _bindButton = view.FindViewById<Button> (Resource.Id.bindButton);
            _bindButtonLayout = view.FindViewById<LinearLayout> (Resource.Id.bindButtonLayout);
        }

        void RegisterEventHandlers ()
        {
            _channel1Control.StateChanged  += ChannelControlStateChanged;
            _channel2Control.StateChanged  += ChannelControlStateChanged;
            _channel3Control.StateChanged  += ChannelControlStateChanged;
            _channel4Control.StateChanged  += ChannelControlStateChanged;
            _channel5Control.StateChanged  += ChannelControlStateChanged;
            _channel6Control.StateChanged  += ChannelControlStateChanged;
            _channel7Control.StateChanged  += ChannelControlStateChanged;
            _channel8Control.StateChanged  += ChannelControlStateChanged;
            _channel9Control.StateChanged  += ChannelControlStateChanged;
            _channel10Control.StateChanged += ChannelControlStateChanged;
            _channel11Control.StateChanged += ChannelControlStateChanged;
            _channel12Control.StateChanged += ChannelControlStateChanged;
            _channel13Control.StateChanged += ChannelControlStateChanged;
            _channel14Control.StateChanged += ChannelControlStateChanged;

            _bindButton.Click += bindButton_Click;
        }

        /// <summary>
        /// Opens TrainerBindDialogActivity as a separate activity. The button's row is visible only
        /// in wireless mode (see ApplyLayout).
        /// </summary>
        void bindButton_Click(object sender, EventArgs e)
        {
            var dialogIntent = new Intent(Activity, typeof(TrainerBindDialogActivity));
            StartActivity(dialogIntent);
        }

        /// <summary>
        /// Finds the channel from the sender's view ID and sets its ratio. For example, checking
        /// the channel 3 switch stores MixRatio[2] = 0, and unchecking it stores 100. Only the
        /// branch whose ID matches takes effect.
        /// </summary>
        void ChannelControlStateChanged (object sender, TrainerSwitchControl.StateEventArgs args)
        {
            if (args.ViewId == Resource.Id.channel1Control)  _activity.trainer.MixRatio[0]  = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel2Control)  _activity.trainer.MixRatio[1]  = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel3Control)  _activity.trainer.MixRatio[2]  = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel4Control)  _activity.trainer.MixRatio[3]  = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel5Control)  _activity.trainer.MixRatio[4]  = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel6Control)  _activity.trainer.MixRatio[5]  = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel7Control)  _activity.trainer.MixRatio[6]  = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel8Control)  _activity.trainer.MixRatio[7]  = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel9Control)  _activity.trainer.MixRatio[8]  = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel10Control) _activity.trainer.MixRatio[9]  = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel11Control) _activity.trainer.MixRatio[10] = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel12Control) _activity.trainer.MixRatio[11] = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel13Control) _activity.trainer.MixRatio[12] = (short) (args.IsChecked ? 0 : 100);
            if (args.ViewId == Resource.Id.channel14Control) _activity.trainer.MixRatio[13] = (short) (args.IsChecked ? 0 : 100);

            // Saves the whole view model after each user toggle. During ApplyViewModelForTrainer
            // the save is skipped.
            if (!IsInitializingFromViewModel)
            {
                _activity.WriteViewModel ();
            }
        }

        /// <summary>
        /// Works in the opposite direction to ChannelControlStateChanged: a switch is checked only
        /// when its ratio is exactly 0. So a ratio of 50 shows as unchecked, and the switches can
        /// express only the values 0 and 100.
        /// </summary>
        public void ApplyViewModelForTrainer ()
        {
            // Set before the first Checked assignment and cleared only after ApplyLayout, so every
            // switch change made here counts as part of the load.
            IsInitializingFromViewModel = true;

            _channel1Control.Checked  = (_activity.trainer.MixRatio[0]  != 0 ? false : true);
            _channel2Control.Checked  = (_activity.trainer.MixRatio[1]  != 0 ? false : true);
            _channel3Control.Checked  = (_activity.trainer.MixRatio[2]  != 0 ? false : true);
            _channel4Control.Checked  = (_activity.trainer.MixRatio[3]  != 0 ? false : true);
            _channel5Control.Checked  = (_activity.trainer.MixRatio[4]  != 0 ? false : true);
            _channel6Control.Checked  = (_activity.trainer.MixRatio[5]  != 0 ? false : true);
            _channel7Control.Checked  = (_activity.trainer.MixRatio[6]  != 0 ? false : true);
            _channel8Control.Checked  = (_activity.trainer.MixRatio[7]  != 0 ? false : true);
            _channel9Control.Checked  = (_activity.trainer.MixRatio[8]  != 0 ? false : true);
            _channel10Control.Checked = (_activity.trainer.MixRatio[9]  != 0 ? false : true);
            _channel11Control.Checked = (_activity.trainer.MixRatio[10] != 0 ? false : true);
            _channel12Control.Checked = (_activity.trainer.MixRatio[11] != 0 ? false : true);
            _channel13Control.Checked = (_activity.trainer.MixRatio[12] != 0 ? false : true);
            _channel14Control.Checked = (_activity.trainer.MixRatio[13] != 0 ? false : true);

            ApplyLayout ();

            IsInitializingFromViewModel = false;
        }

        /// <summary>
        /// Only a Wireless value of exactly 1 counts as wireless. For example, with Wireless 0, the
        /// bind button row and channels 9–14 are hidden. With Wireless 1 and MaxChannelsDisplayed
        /// 12, channels 9–12 and the bind row show, while 13 and 14 stay hidden. Channels 1–8 are
        /// never changed here.
        /// </summary>
        protected void ApplyLayout ()
        {
            var wireless = _activity.trainer.Wireless == 1;
            _bindButtonLayout.Visibility = wireless ? ViewStates.Visible : ViewStates.Gone;
            _channel9Control.Visibility  = wireless ? ViewStates.Visible : ViewStates.Gone;
            _channel10Control.Visibility = wireless ? ViewStates.Visible : ViewStates.Gone;
            _channel11Control.Visibility = wireless ? ViewStates.Visible : ViewStates.Gone;
            _channel12Control.Visibility = wireless ? ViewStates.Visible : ViewStates.Gone;
            var visibility               = Utils.MaxChannelsDisplayed > 12 ? ViewStates.Visible : ViewStates.Gone;
            // Channels 13 and 14 show only when both conditions hold: the trainer is wireless and
            // more than 12 channels can be displayed.
            _channel13Control.Visibility = wireless ? visibility : ViewStates.Gone;
            _channel14Control.Visibility = wireless ? visibility : ViewStates.Gone;
        }
    }
}
