/*
 * Base class for a dialog that offers three model-creation choices and a close button; a subclass
 * supplies the labels and actions through GetNewModelDialogConfiguration. OnCreate inflates the
 * layout and applies the configuration. Each button's click handler is kept in a dictionary keyed
 * by view id, so setting up a button again replaces its earlier handler instead of adding a second
 * one. Buttons with no text are hidden.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Models;
using AirWare.UI.Util;

namespace AirWare.UI.Views.Dialogs
{    
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified, Label = "ModelOptionDialogActivity")]    
    public abstract class ModelOptionDialogActivity : AirWareActivity
    {
        /// <summary>
        /// A subclass fills one of these per dialog. Every button config must be non-null, because
        /// the setup reads its Text directly, whereas a null Action fails only when that button is
        /// clicked.
        /// </summary>
        public class NewModelDialogConfiguration
        {
            public class ButtonConfig
            {
                public string Text { get; set; }
                public Action Action { get; set; }
            }
            public class ImageButtonConfig
            {                
                public Action Action { get; set; }
            }
            public string DialogTitle { get; set; }
            public ButtonConfig DefaultButtonConfig { get; set; }
            public ButtonConfig TemplateButtonConfig { get; set; }
            public ButtonConfig BNFButtonConfig { get; set; }
            public ImageButtonConfig closeDialogButtonConfig { get; set; }
        }


        protected abstract NewModelDialogConfiguration GetNewModelDialogConfiguration();

        private Dictionary<int, EventHandler> ButtonClickHandlers;

        protected override int DesiredBkgColor()
        {
            if (Globals.Theme == AppTheme.Light)
            {
                return Resource.Drawable.dialog_border_gray_dark;
            }
            else
            {
                return Resource.Drawable.dialog_border_gray;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without a started splash, this returns before the layout or the handler dictionary
            // exist.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            // Created here, before SetupDialogFromConfiguration, because SetupButton and
            // SetupCloseImageButton read and write it.
            ButtonClickHandlers = new Dictionary<int, EventHandler>();

            this.RequestWindowFeature(WindowFeatures.NoTitle);

            SetContentView(Resource.Layout.NewModelDialogActivity);
            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            SetupDialogFromConfiguration();
        }

        private void SetupDialogFromConfiguration()
        {
            var dialogModelOption = GetNewModelDialogConfiguration();

            var dialogTitle = FindViewById<TextView>(Resource.Id.DialogTitle);

            dialogTitle.Text = dialogModelOption.DialogTitle;

            SetupButton(Resource.Id.ModelProfileSelectDefaultModelButton, dialogModelOption.DefaultButtonConfig);
            SetupButton(Resource.Id.ModelProfileSelectTemplateModelButton, dialogModelOption.TemplateButtonConfig);
            SetupButton(Resource.Id.ModelProfileSelectBNFModelButton, dialogModelOption.BNFButtonConfig);
            SetupCloseImageButton(Resource.Id.closeDialog, dialogModelOption.closeDialogButtonConfig);

        }

        private void SetupButton(int buttonResourceId, NewModelDialogConfiguration.ButtonConfig configuration)
        {
            var button = FindViewById<Button>(buttonResourceId);
            button.Text = configuration.Text;
            //Prep the Handlers for Cleanup
            if (ButtonClickHandlers.ContainsKey(buttonResourceId))
            {
                // Removes the handler from an earlier setup of the same button, so one click does
                // not run two actions.
                button.Click -= ButtonClickHandlers[buttonResourceId];
            }

            // The lambda reads configuration.Action when the button is clicked, so the action is
            // looked up at click time, not at setup.
            ButtonClickHandlers[buttonResourceId] = new EventHandler((object sender, EventArgs args) => { configuration.Action(); });

            //Add the New Clicked event
            button.Click += ButtonClickHandlers[buttonResourceId];
            // A null or empty Text hides the button completely (Gone), so a subclass can drop a
            // choice by leaving its text empty.
            button.Visibility = string.IsNullOrEmpty(button.Text) ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Replaces the handler in the same way as SetupButton, but sets no text or visibility, so
        /// the close button keeps whatever the layout defines.
        /// </summary>
        private void SetupCloseImageButton(int buttonResourceId, NewModelDialogConfiguration.ImageButtonConfig configuration)
        {
            var button = FindViewById<ImageButton>(buttonResourceId);
            //Prep the Handlers for Cleanup
            if (ButtonClickHandlers.ContainsKey(buttonResourceId))
            {
                button.Click -= ButtonClickHandlers[buttonResourceId];
            }

            ButtonClickHandlers[buttonResourceId] = new EventHandler((object sender, EventArgs args) => { configuration.Action(); });

            //Add the New Clicked event
            button.Click += ButtonClickHandlers[buttonResourceId];
        }        
    }
}
