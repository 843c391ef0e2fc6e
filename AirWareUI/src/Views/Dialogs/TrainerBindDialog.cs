/*
 * Abstract base activity for the trainer bind dialog, which builds its title, subtitle, message
 * and right button text from the configuration returned by GetDialogConfiguration. A long press on
 * the right button sets the subclass to its binding state and starts binding, then hides the
 * button. A later tap either stops binding and closes on success or returns the dialog to its
 * initial state. The back image always stops trainer binding and finishes. The button handlers
 * cast this activity to TrainerBindDialogActivity to drive its DialogState.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using ModelLib.GenericModel;
using Shared;
using System;
using System.Linq;
using System.Timers;
using AirWare.UI.Util;
using IXInterface.Constants;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(Theme = "@android:style/Theme.Dialog", ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public abstract class TrainerBindDialog : BaseClass.AirWareActivity
    {
        /// <summary>
        /// Lazily set to this same activity, cast to its concrete type, on first use by a button
        /// handler.
        /// </summary>
        private TrainerBindDialogActivity _BindDialogActivity;

        private Button DialogButtonRight;
        private TextView message;
        private LinearLayout DialogImageBack;

        protected abstract TrainerBindDialogConfiguration GetDialogConfiguration();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Until the splash has started, no layout is set and no handlers are attached.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.TrainerBindDialogActivity);

            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            DialogButtonRight = FindViewById<Button>(Resource.Id.DialogButtonRight);
            SetupDialogFromConfiguration();
            // Haptic feedback is turned off for the long press that starts binding.
            DialogButtonRight.HapticFeedbackEnabled = false;
            DialogButtonRight.LongClick += DialogButtonRight_LongClick;
            DialogButtonRight.Click += DialogButtonRight_Click;

            DialogImageBack = FindViewById<LinearLayout>(Resource.Id.DialogImageBack);
            DialogImageBack.Click += DialogImageBack_Click;
        }

        /// <summary>
        /// Called again on every state change of the subclass, re-reading the configuration and
        /// refreshing every text.
        /// </summary>
        protected void SetupDialogFromConfiguration()
        {
            TrainerBindDialogConfiguration config = GetDialogConfiguration();

            TextView title = FindViewById<TextView>(Resource.Id.DialogTitle);
            title.Text = config.TitleText;

            TextView subTitle = FindViewById<TextView>(Resource.Id.DialogSubtitle);
            subTitle.Text = config.SubtitleText;

            message = FindViewById<TextView>(Resource.Id.DialogMessage);
            message.Text = config.MessageText;

            // The button is made visible again on each rebuild, because the long-press handler
            // hides it.
            if(DialogButtonRight != null)
            {
                DialogButtonRight.Visibility = ViewStates.Visible;
                DialogButtonRight.Text = config.RightButtonText;
            }
        }

        private void DialogButtonRight_Click(object sender, EventArgs e)
        {
            // Acts only when the button shows the text used by both the success and failure
            // configurations.
            if (DialogButtonRight.Text == Resources.GetString(Resource.String.AirWare_14705_9900))
            {
                // Success is told apart from failure by whether the message contains the string
                // that begins the success message.
                if (message.Text.Contains(Resources.GetString(Resource.String.AirWare_33756_108792)))
                {
                    Globals.CmContainer.StopTrainerBinding();
                    Finish();
                }
                else
                {
                    if (_BindDialogActivity == null)
                        _BindDialogActivity = (TrainerBindDialogActivity)this;

                    // After a failure, returning to Initial rebuilds the dialog with the bind
                    // button so binding can be tried again.
                    _BindDialogActivity.DialogState = TrainerBindDialogActivity.EDialogState.Initial;
                }
            }
        }

        private void DialogButtonRight_LongClick(object sender, View.LongClickEventArgs e)
        {
            // Long press only starts binding while the button shows the Bind text.
            if (DialogButtonRight.Text == Resources.GetString(Resource.String.Bind))
            {
                if (_BindDialogActivity == null)
                    _BindDialogActivity = (TrainerBindDialogActivity)this;

                // The state is set first, because that rebuild makes the button visible again;
                // hiding it afterwards keeps it hidden while binding runs.
                _BindDialogActivity.DialogState = TrainerBindDialogActivity.EDialogState.Binding;
                _BindDialogActivity.StartBinding();
                                
                DialogButtonRight.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
                DialogButtonRight.Visibility = ViewStates.Gone;
            }
        }

        private void DialogImageBack_Click(object sender, EventArgs e)
        {
            Globals.CmContainer.StopTrainerBinding();
            Finish();
        }
    }

    /// <summary>
    /// Plain text holder for one dialog state.
    /// </summary>
    public class TrainerBindDialogConfiguration
    {
        public string TitleText { get; set; }
        public string SubtitleText { get; set; }
        public string MessageText { get; set; }
        public string RightButtonText { get; set; }
    }
}
