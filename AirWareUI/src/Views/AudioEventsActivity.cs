/*
 * Builds the audio-event entries for the model menu base, each pairing a localized title with the
 * activity it targets.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using AirWare.UI.Controls;
using AirWare.UI.Views.Audio_Events;
using AirWare.UI.Views.Dialogs;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Menu of the audio-event screens: the voice, tone and vibration reports of the selected
    /// model and the system sounds.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class AudioEventsActivity : ModelMenuActivity
    {
        protected override string GetTitle()
        {
            return Resources.GetString(Resource.String.Audio_Events);
        }

        protected override List<MenuItem> GetMenuItems()
        {
            // The order of this list is the order on screen.
            var items = new List<MenuItem>
            {
                Item(Resource.String.Timer_Reports, typeof(TimerReportsActivity)),
                Item(Resource.String.Trim_Reports_Title, typeof(TrimReportsActivity)),
                Item(Resource.String.Switch_Change_Reports, typeof(AudioEventSwitchChangeReportActivity)),
                Item(Resource.String.Stepping_Reports, typeof(AudioEventSteppingReportActivity)),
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

            // Touch reports only where the transmitter has touch switches, as calibration offers them.
            if (Globals.Features.HasTouchEvents)
                items.Insert(4, Item(Resource.String.Touch_Reports, typeof(AudioEventTouchReportActivity)));
            // Inserted at index 4, the touch entry lands after the stepping reports and before the
            // custom reports; without touch events the list keeps its 13 entries.
            return items;
        }

        /// <summary>
        /// Every entry is built the same way: a localized title, a chevron on the right, and the
        /// activity to open.
        /// </summary>
        private MenuItem Item(int titleResId, System.Type targetActivity)
        {
            return new MenuItemWithTitlesAndDrawables
            {
                RightDrawable = Resource.Drawable.icon_chevron,
                Title = Resources.GetString(titleResId),
                TargetActivity = targetActivity
            };
        }
    }
}
