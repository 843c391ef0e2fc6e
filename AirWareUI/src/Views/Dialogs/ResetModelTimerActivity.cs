/*
 * Confirms a reset of a model's timer for the slot passed in the intent. A missing slot extra
 * defaults to -1 and makes configuration throw. The right button, debounced against repeated taps,
 * calls ManageIntegratedTimer with (true, false, slot) and closes the dialog. ResetModelActivity
 * calls the same method with (true, true, slot).
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.Util;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class ResetModelTimerActivity : DialogActivity
    {
        public static readonly string MODEL_SLOT_NUMBER = "MODEL_SLOT_NUMBER";

        private long mLastClickTime;

        protected override DialogConfiguration GetDialogConfiguration()
        {
            // A missing extra yields -1, and the check below rejects it.
            int modelSlotNumber = Intent.GetIntExtra(MODEL_SLOT_NUMBER, -1);
            if (modelSlotNumber == -1)
            {
                throw new ArgumentException("Invalid model slot number for timer reset.");
            }

            return new DialogConfiguration()
            {
                TitleText = Resources.GetText(Resource.String.AirWare_31356_90008),
                MessageText = Resources.GetText(Resource.String.Untranslated_38),
                LeftButtonConfig = new DialogConfiguration.ButtonConfig()
                {
                    Text = Resources.GetText(Resource.String.Untranslated_7),
                    Action = CloseAction()
                },
                RightButtonConfig = new DialogConfiguration.ButtonConfig()
                {
                    Text = Resources.GetText(Resource.String.Untranslated_39),
                    Action = () => 
                    {
                        // Taps within the double-click waiting time of the last accepted one are
                        // ignored, so the timer is reset once per confirmation.
                        if ((SystemClock.ElapsedRealtime() - mLastClickTime) < Utils.GetDoubleClickWaitingTime())
                        {
                            return;
                        }
                        mLastClickTime = SystemClock.ElapsedRealtime();
                        Globals.GlobalModelCache.ManageIntegratedTimer(true, false, modelSlotNumber);
                        Finish();
                    }
                }
            };
        }
    }
}
