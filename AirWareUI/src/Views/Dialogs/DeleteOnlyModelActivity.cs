/*
 * Builds this dialog's content by overriding GetDialogConfiguration, which fills a
 * DialogConfiguration from string resources for the DialogActivity base class.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using AirWare.UI.Views.Dialogs;
using Newtonsoft.Json;

namespace AirWare.UI.Views.Dialogs
{
    /// <summary>
    /// Informs the user that the only remaining model cannot be deleted; only the right button is
    /// given text and an action.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class DeleteOnlyModelActivity : DialogActivity
    {
        /// <summary>
        /// Every call creates a new configuration and reads the title, message and right-button
        /// text from the activity's string resources.
        /// </summary>
        protected override DialogConfiguration GetDialogConfiguration()
        {
            // LeftButtonConfig gets an empty object rather than being left unset, so its Text and
            // Action keep whatever defaults ButtonConfig gives them.
            var dialogConfiguration = new DialogConfiguration
            {
                TitleText = this.Resources.GetText(Resource.String.AirWare_23852_37568),
                MessageText = this.Resources.GetText(Resource.String.Untranslated_43),
                LeftButtonConfig = new DialogConfiguration.ButtonConfig
                {
                },

                RightButtonConfig = new DialogConfiguration.ButtonConfig
                {
                    Text = this.Resources.GetText(Resource.String.AirWare_33151_106814),
                    Action = CloseAction()
                }
            };

            return dialogConfiguration;
        }
    }
}
