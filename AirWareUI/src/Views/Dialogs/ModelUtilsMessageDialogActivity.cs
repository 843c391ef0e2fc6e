/*
 * Shows a message dialog whose title and message come from the starting intent's extras, under the
 * keys given by the public constants. Its one button, after a double-click check, can bring
 * ModelSelectActivity to the front and then closes the dialog.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.Util;

namespace AirWare.UI.Views.Dialogs
{        
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]
    public class ModelUtilsMessageDialogActivity : DialogActivity
    {
        private long mLastClickTime;
        private string _titleString;
        private string _msgString;
        private bool _returnToModelSelect;
        public static readonly string TITLE_STRING = "TITLE_STRING";
        public static readonly string MESSAGE_STRING = "MESSAGE_STRING";
        public static readonly string RETURN_TO_MODEL_SELECT = "RETURN_TO_MODEL_SELECT";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The fields are filled before base.OnCreate, so they are set for any
            // GetDialogConfiguration call made during it. A missing or empty title falls back to
            // the Warning_Title resource, a missing message stays null, and RETURN_TO_MODEL_SELECT
            // defaults to false.
            _titleString = Intent.GetStringExtra(TITLE_STRING);
            _msgString = Intent.GetStringExtra(MESSAGE_STRING);
            _returnToModelSelect = Intent.GetBooleanExtra(RETURN_TO_MODEL_SELECT, false);
            if (string.IsNullOrEmpty(_titleString))
            {
                _titleString = Resources.GetText(Resource.String.Warning_Title);
            }
            base.OnCreate(savedInstanceState);
        }

        protected override DialogConfiguration GetDialogConfiguration()
        {
            var config = new DialogConfiguration
            {
                TitleText = _titleString,
                MessageText = _msgString,
                RightButtonConfig = new DialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.AirWare_33151_106814),
                    Action = () =>
                    {
                        // A click within the double-click waiting time of the last accepted click
                        // is ignored; mLastClickTime starts at 0.
                        if ((SystemClock.ElapsedRealtime() - mLastClickTime) < Utils.GetDoubleClickWaitingTime())
                        {
                            return;
                        }
                        mLastClickTime = SystemClock.ElapsedRealtime();

                        if(_returnToModelSelect)
                        {
                            Intent intent = new Intent(ApplicationContext, typeof(ModelSelectActivity));
                            // ClearTop makes Android close any activities above an existing
                            // ModelSelectActivity in the task instead of stacking a new one over
                            // them.
                            intent.AddFlags(ActivityFlags.ClearTop);
                            StartActivity(intent);
                        }
                        // The dialog closes whether or not ModelSelectActivity was started.
                        Finish();
                    }
                },
                LeftButtonConfig = new DialogConfiguration.ButtonConfig()
            };
            return config;
        }
    }
}
