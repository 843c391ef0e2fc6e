/*
 * Provides the shared full-screen layout for model-reset dialogs. OnCreate asks the subclass for a
 * configuration and fills the title, subtitle, message and two buttons from it. It also prepares a
 * progress panel, hidden at first, whose public views the subclass updates while work runs. A
 * button with empty text is hidden, and the divider between the buttons is hidden whenever either
 * button is.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using Android.Content.Res;
using Xamarin.Essentials;
using ModelLib.Audio_Events;
using Shared.StorageModels;
using AirWare.UI.BaseClass;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Theme = "@android:style/Theme.Dialog", Exported = false)]
    public abstract class ResetModelDialogActivity : AirWareActivity
    {
        /// <summary>
        /// Remembers the click handler attached to each button id, so the handler can be removed
        /// before a new one is attached.
        /// </summary>
        Dictionary<int, EventHandler> ButtonClickHandlers;

        public ProgressBar progressBar;
        public TextView RightProgressBarCalculation;
        public RelativeLayout RelativeProgressBar;
        public TextView LeftProgressBarCalculation;

        /// <summary>
        /// When the splash has not started, none of the views or public fields are set up.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }
            ButtonClickHandlers = new Dictionary<int, EventHandler>();

            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.ResetModelDialogActivity);
            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            SetupDialogFromConfiguration();
        }

        protected void SetupDialogFromConfiguration()
        {
            ResetModelDialogConfiguration configuration = GetDialogConfiguration();

            TextView title = FindViewById<TextView>(Resource.Id.DialogTitle);
            title.Text = configuration.TitleText;

            TextView subTitle = FindViewById<TextView>(Resource.Id.DialogSubtitle);
            subTitle.Text = configuration.SubtitleText;

            TextView message = FindViewById<TextView>(Resource.Id.DialogMessage);
            message.Text = configuration.MessageText;

            SetupButton(Resource.Id.DialogButtonLeft, configuration.LeftButtonConfig);
            SetupButton(Resource.Id.DialogButtonRight, configuration.RightButtonConfig);

            View dividerView = FindViewById<View>(Resource.Id.DialogButtonDivider);
            dividerView.Visibility = ShouldHideDivider() ? ViewStates.Gone : ViewStates.Visible;


            //Progress Bar
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            // Tints the progress drawable with a fixed colour.
            progressBar.ProgressDrawable.SetColorFilter(Android.Graphics.Color.ParseColor("#c24400"), Android.Graphics.PorterDuff.Mode.SrcIn);
            RightProgressBarCalculation = FindViewById<TextView>(Resource.Id.RightProgressBarCalculation);
            RightProgressBarCalculation.Text = "0/100";

            RelativeProgressBar = FindViewById<RelativeLayout>(Resource.Id.RelativeProgressBar);
            // The panel starts hidden. Subclasses treat its visibility as the sign that an
            // operation is in progress.
            RelativeProgressBar.Visibility = ViewStates.Gone;
            LeftProgressBarCalculation = FindViewById<TextView>(Resource.Id.LeftProgressBarCalculation);


        }

        private void SetupButton(int buttonResourceId, ResetModelDialogConfiguration.ButtonConfig configuration)
        {
            Button button = FindViewById<Button>(buttonResourceId);
            button.Text = configuration.Text;

            // Calling setup again replaces the earlier handler instead of stacking a second one,
            // so a tap runs the action once.
            if (ButtonClickHandlers.ContainsKey(buttonResourceId))
            {
                button.Click -= ButtonClickHandlers[buttonResourceId];
            }

            ButtonClickHandlers[buttonResourceId] = (object sender, EventArgs args) =>
            {
                // The action is read from the configuration object when the tap happens.
                configuration.Action();
            };
            button.Click += ButtonClickHandlers[buttonResourceId];
            // Text that is null or empty hides the button; ShouldHideDivider relies on this
            // visibility, so SetupButton must run before it.
            button.Visibility = String.IsNullOrEmpty(button.Text) ? ViewStates.Gone : ViewStates.Visible;
        }

        private bool ShouldHideDivider()
        {
            Button leftButton = FindViewById<Button>(Resource.Id.DialogButtonLeft);
            Button rightButton = FindViewById<Button>(Resource.Id.DialogButtonRight);
            // The divider stays only when both buttons are visible.
            return leftButton.Visibility == ViewStates.Gone || rightButton.Visibility == ViewStates.Gone;
        }

        protected abstract ResetModelDialogConfiguration GetDialogConfiguration();

    }

    public class ResetModelDialogConfiguration
    {
        public string TitleText { get; set; }
        public string SubtitleText { get; set; }
        public string MessageText { get; set; }

        public ButtonConfig LeftButtonConfig { get; set; }

        public ButtonConfig RightButtonConfig { get; set; }

        public class ButtonConfig
        {
            public string Text { get; set; }
            public Action Action { get; set; }
        }
    }
}
