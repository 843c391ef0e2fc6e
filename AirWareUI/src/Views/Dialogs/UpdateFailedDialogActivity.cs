/*
 * Shows a firmware update failure message with a single right button that closes the dialog. Taps
 * arriving within the double-click waiting time of the last accepted tap are ignored.
 */
using Android.App;
using Android.Content.PM;
using AirWare.UI.Util;
using Android.OS;
using System;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    class UpdateFailedDialogActivity : DialogActivity
    {
        /// <summary>
        /// Elapsed-realtime timestamp in milliseconds of the last accepted tap on the right button.
        /// </summary>
        private long mLastClickTime = 0;

        protected override DialogConfiguration GetDialogConfiguration()
        {
            var config = new DialogConfiguration
            {
                TitleText = Resources.GetText(Resource.String.Untranslated_32), // FW UPDATE
                MessageText = Resources.GetText(Resource.String.Untranslated_34), // The firmware failed to update
                LeftButtonConfig = new DialogConfiguration.ButtonConfig(), // Button invisible so does not need any config
                RightButtonConfig = new DialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.AirWare_33151_106814), // OK
                    Action = () =>
                      {
                          // A tap sooner than Utils.GetDoubleClickWaitingTime after the last
                          // accepted one is dropped, so Finish is not called twice.
                          if (SystemClock.ElapsedRealtime() - mLastClickTime < Utils.GetDoubleClickWaitingTime())
                          {
                              return;
                          }

                          mLastClickTime = SystemClock.ElapsedRealtime();
                          Finish();
                      }
                }
            };
            return config;
        }

    }
}
