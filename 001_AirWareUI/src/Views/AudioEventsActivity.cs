using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using AirWare.UI.Views.Audio_Events;
using AirWare.UI.Views.Dialogs;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Menu of the audio-event screens: the voice, tone and vibration reports of the selected
    /// model and the system sounds. Leaving it pushes the selected model to the update handler.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class AudioEventsActivity : ListMenuActivity
    {
        List<MenuItem> _menuItems;

        protected override string GetTitle()
        {
            return Resources.GetString(Resource.String.Audio_Events);
        }

        protected override IListAdapter GetListAdapter()
        {
            return new MenuItemAdapter(this, _menuItems);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The items must exist before base.OnCreate, which asks GetListAdapter for them.
            if (Globals.IsSplashStarted)
            {
                _menuItems = new List<MenuItem>
                {
                    Item(Resource.String.Timer_Reports, typeof(TimerReportsActivity)),
                    Item(Resource.String.Trim_Reports_Title, typeof(TrimReportsActivity)),
                    Item(Resource.String.Switch_Change_Reports, typeof(AudioEventSwitchChangeReportActivity)),
                    Item(Resource.String.Stepping_Reports, typeof(AudioEventSteppingReportActivity)),
                    Item(Resource.String.Touch_Reports, typeof(AudioEventTouchReportActivity)),
                    Item(Resource.String.Custom_Reports, typeof(AudioEventsCustomReportActivity)),
                    Item(Resource.String.Telemetry_Warnings, typeof(TelemetryWarnings)),
                    Item(Resource.String.Center_Tones, typeof(AudioEventsCenterToneActivity)),
                    Item(Resource.String.Spoken_Flight_Modes, typeof(AudioEventsSpokenFlightModeActivity)),
                    Item(Resource.String.Binding_Alerts, typeof(AudioEventBindingAlertsActivity)),
                    Item(Resource.String.TrainerAlerts, typeof(AudioEventsTrainerStateReportsActivity)),
                    Item(Resource.String.PreFlight_Checklist, typeof(AudioEventsPreCheckListActivity)),
                    Item(Resource.String.Model_Start_Warnings, typeof(ModelStartAlertsActivity)),
                    Item(Resource.String.System_Sounds, typeof(SystemSoundsActivity)),
                };
            }

            base.OnCreate(savedInstanceState);
        }

        private MenuItem Item(int titleResId, System.Type targetActivity)
        {
            return new MenuItemWithTitlesAndDrawables
            {
                RightDrawable = Resource.Drawable.icon_chevron,
                Title = Resources.GetString(titleResId),
                TargetActivity = targetActivity
            };
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!Globals.IsSplashStarted) return;

            if (Globals.GlobalModelCache != null)
                Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
        }
    }
}
