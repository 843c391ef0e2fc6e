/*
 * A landscape menu screen with two entries that open TimerAlertsActivity and TimerAlerts2, plus a
 * sound button that opens VolumeActivity. One static volume, tied to the selected model through
 * _volumeModel, is kept in step with the Timer1 and Timer2 timer reports of that model.
 * RebuildMenuList either writes the volume into every alert of both reports or, while it is unset,
 * reads it back from the Timer1 start alert. When VolumeActivity returns with request code 1 and
 * an OK result, the returned string becomes the new volume and RebuildMenuList runs again to push
 * it into the model.
 */
using Android.App;
using Android.Content.PM;
using AirWare.UI.Controls;
using AirWare.UI.Views.Adapters;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared.StorageModels;
using System;
using System.Collections.Generic;
using Shared;
using Android.Widget;
using AirWare.UI.Util;
using Microsoft.AppCenter.Analytics;

namespace AirWare.UI.Views.Audio_Events
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape, Label="TimerReportsActivity")]
    public class TimerReportsActivity : ListMenuActivity
    {
        /// <summary>
        /// -1 means no volume has been chosen or loaded yet. The field is static, so it survives
        /// new instances of this activity until RebuildMenuList sees a different selected model.
        /// </summary>
        public static double volume = -1;

        /// <summary>
        /// The model that volume was chosen or loaded for.
        /// </summary>
        internal static Model _volumeModel;

        /// <summary>
        /// Stays null until RebuildMenuList runs, and that only happens in OnCreate when the splash
        /// has started.
        /// </summary>
        private List<MenuItem> _menuItems;

        protected override IListAdapter GetListAdapter()
        {
            return new MenuItemAdapter(this, _menuItems);
        }

        protected override string GetTitle()
        {
            return Resources.GetString(Resource.String.Timer_Reports);
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            if (Globals.IsSplashStarted)
            {
                // Columns and menu items are set before base.OnCreate, so the list content already
                // exists when the base activity is set up.
                setColumnNumber(1);
                RebuildMenuList();
            }
            base.OnCreate(savedInstanceState);

            //If started from a launch, the SplashActivity will not finish before
            //starting this child activity will cause us to end up back on this page
            //the splash screen. We need to just return if we are on this
            //page and have been loaded form a launch.
            if (Globals.IsSplashStarted == false)
            {
                return;
            }

            // Shown on every real create; OnResume may hide it again.
            SoundButton.Visibility = Android.Views.ViewStates.Visible;
            HandleClickEvent();
        }

        protected override void OnResume()
        {
            base.OnResume();
            VolumeStorageModel v = Utils.GetVolumeModel();

            if (v != null && SoundButton != null) {

                // The button is visible only when the stored volume model has AnalogId 0. When
                // there is no volume model, the visibility set in OnCreate stays as it was.
                SoundButton.Visibility = v.AnalogId == 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            }
        }

        private void HandleClickEvent()
        {
            SoundButton.Click += (sender, args) =>
            {
                // The unset sentinel -1 is never sent to VolumeActivity; the string "1.0" goes out
                // instead.
                var bundle = new Android.Content.Intent(this, typeof(VolumeActivity));
                bundle.PutExtra("IS_UPDATE_SYSTEM_VOLUME", false);
                if (volume == -1)
                    bundle.PutExtra("VOLUME_VALUE", "1.0");
                else
                    bundle.PutExtra("VOLUME_VALUE", volume.ToString());
                // Request code 1 is the only code that OnActivityResult acts on.
                StartActivityForResult(bundle, 1);
            };
        }

        protected void RebuildMenuList()
        {
            _menuItems = new List<MenuItem>();
            _menuItems.Add(new MenuItemWithTitlesAndDrawables()
            {
                RightDrawable = Resource.Drawable.icon_chevron,
                Title = Resources.GetString(Resource.String.Timer1),
                TargetActivity = typeof(TimerAlertsActivity),
            });

            _menuItems.Add(new MenuItemWithTitlesAndDrawables()
            {
                RightDrawable = Resource.Drawable.icon_chevron,
                Title = Resources.GetString(Resource.String.Timer2),
                TargetActivity = typeof(TimerAlerts2)
            });

            Model model = Globals.GlobalModelCache.getSelectedModel();
            // A reference check, so any other model instance resets volume to -1. The old value is
            // then not written into a different model, and the new model's own volume is loaded
            // below.
            if (!ReferenceEquals(model, _volumeModel))
            {
                volume = -1;
                _volumeModel = model;
            }
            TimerReport timerReport = model.AudioEvent.TimerReportList.Find(p => p.TimertAlertType == TimerAlertsType.Timer1);
            // If volume is still -1, this is a read, not a write. For example, a Timer1 start
            // volume of 0.6 sets volume to 0.6, and the Timer2 block below then writes 0.6 into
            // all of Timer2's alerts.
            if (volume!=-1)
            {
                timerReport.TimerStart._IContent.Volume = volume;
                timerReport.TimerStop._IContent.Volume = volume;
                timerReport.TimerReset._IContent.Volume = volume;
                timerReport.EveryMinuteDown._IContent.Volume = volume;
                timerReport.oneMinute._IContent.Volume = volume;
                timerReport.ThirtySeconds._IContent.Volume = volume;
                timerReport.TwentySeconds._IContent.Volume = volume;
                timerReport.TenSectoOneSec._IContent.Volume = volume;
                timerReport.LessThanTenSeconds._IContent.Volume = volume;
                timerReport.Expiration._IContent.Volume = volume;
                timerReport.EveryMinute._IContent.Volume = volume;
            }
            else
            {
                // Only the TimerStart alert is read. The other Timer1 alerts are not checked
                // against it.
                volume = timerReport.TimerStart._IContent.Volume;
            }

            TimerReport timerReport1 = model.AudioEvent.TimerReportList.Find(p => p.TimertAlertType == TimerAlertsType.Timer2);
            if (volume != -1)
            {
                timerReport1.TimerStart._IContent.Volume = volume;
                timerReport1.TimerStop._IContent.Volume = volume;
                timerReport1.TimerReset._IContent.Volume = volume;
                timerReport1.EveryMinuteDown._IContent.Volume = volume;
                timerReport1.oneMinute._IContent.Volume = volume;
                timerReport1.ThirtySeconds._IContent.Volume = volume;
                timerReport1.TwentySeconds._IContent.Volume = volume;
                timerReport1.TenSectoOneSec._IContent.Volume = volume;
                timerReport1.LessThanTenSeconds._IContent.Volume = volume;
                timerReport1.Expiration._IContent.Volume = volume;
                timerReport1.EveryMinute._IContent.Volume = volume;
            }
            else
            {
                // Reached only when Timer1's start volume was itself -1.
                volume = timerReport1.TimerStart._IContent.Volume;
            }
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Android.App.Result.Canceled)
            {
                return;
            }
            else if ((int)resultCode == -1)
            {
                // (int)resultCode == -1 is Result.Ok.
                if (requestCode == 1)
                {
                    try
                    {
                        volume = Convert.ToDouble(data.GetStringExtra("VOLUME"));
                        RebuildMenuList();
                    }
                    catch (Exception ex)
                    {
                        SollazaLogger.WriteLine(ex);
                    }
                }
            }
        }
    }
}
