/*
 * Presents the new-model choices as a dialog. The Default, From Template and BNF Model buttons
 * each start the matching selection activity, and the close button uses the base CloseAction. This
 * dialog does not finish itself after starting another activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using AirWare.UI.Util;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(Label = "SelectModelOptionActivity", ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class SelectModelOptionActivity : ModelOptionDialogActivity
    {
        public static SelectModelOptionActivity _selectModelOptionActivity;

        protected override NewModelDialogConfiguration GetNewModelDialogConfiguration()
        {
            // Stores this instance in the static field each time the configuration is built; it
            // stays referenced after the activity is destroyed until another instance replaces it.
            _selectModelOptionActivity = this;

            return new NewModelDialogConfiguration()
            {
                DialogTitle = Resources.GetText(Resource.String.AirWare_21459_25473), //"Select Option"

                DefaultButtonConfig = new ModelOptionDialogActivity.NewModelDialogConfiguration.ButtonConfig()
                {
                    Text = Resources.GetText(Resource.String.AirWare_254874_14758), //Default
                    Action = () =>
                    {
                        // Intents are built from the application context and started from this
                        // activity.
                        Intent intent = new Intent(ApplicationContext, typeof(SelectModelTypeActivity));
                        StartActivity(intent);
                    },
                },
                TemplateButtonConfig = new ModelOptionDialogActivity.NewModelDialogConfiguration.ButtonConfig()
                {
                    Text = Resources.GetText(Resource.String.AirWare_32654_12457), // From Template
                    Action = () =>
                    {
                        Intent intent = new Intent(ApplicationContext, typeof(SelectTemplateActivity));
                        StartActivity(intent);
                    },
                },
                BNFButtonConfig = new ModelOptionDialogActivity.NewModelDialogConfiguration.ButtonConfig()
                {
                    Text = Resources.GetText(Resource.String.AirWare_30644_80400), // BNF Model
                    Action = () =>
                    {
                        Intent intent = new Intent(ApplicationContext, typeof(SelectBnfModelActivity));
                        StartActivity(intent);
                    },
                },
                closeDialogButtonConfig = new ModelOptionDialogActivity.NewModelDialogConfiguration.ImageButtonConfig()
                {
                    Action = CloseAction()
                }
            };
        }
        
    }
}
