/*
 * Shows a wrong-hardware message, whose text resource id is taken from Globals.WrongHardwareResId.
 * Its single right button closes the dialog and then ends the whole app process.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.Util;
using System;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    class WrongHardwareDialogActivity : DialogActivity
    {
        /// <summary>
        /// Elapsed-realtime timestamp in milliseconds of the last accepted tap on the right button.
        /// </summary>
        private long mLastClickTime = 0;

        protected override DialogConfiguration GetDialogConfiguration()
        {
            var config = new DialogConfiguration
            {
                TitleText = Resources.GetText(Resource.String.AirWare_32218_98359), // Wrong Hardware
                MessageText = Resources.GetText(Globals.WrongHardwareResId),
                LeftButtonConfig = new DialogConfiguration.ButtonConfig(), // Button invisible so does not need any config
                RightButtonConfig = new DialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.Untranslated_37), // Close
                    Action = () =>
                    {
                        // Taps within the double-click waiting time of the last accepted tap are
                        // ignored.
                        if (SystemClock.ElapsedRealtime() - mLastClickTime < Utils.GetDoubleClickWaitingTime())
                        {
                            return;
                        }

                        mLastClickTime = SystemClock.ElapsedRealtime();
                        Finish();
                        // Kills this app's own process after finishing, so the app does not
                        // continue running on the wrong hardware.
                        Process.KillProcess(Process.MyPid());
                    }
                }
            };
            return config;
        }
    }
}
