/*
 * Sends an analytics event through App Center's Analytics.TrackEvent each time an activity opens,
 * tagged with that activity's class name.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Google.Android.Material.Tabs;
using Microsoft.AppCenter.Analytics;
using Obderex.Toolbox.StorageInterfaces;
using Shared;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace AirWare.UI.Util
{
    public class AnalyticUtils
    {
       public enum Event
        {
           ActivityOpened,

        }
        public static void ActivityOpened(Activity act)
        {
            // A null SimpleName is recorded as an empty string.
            var Prop = new Dictionary<string, string>() {{"ActivityName", act.Class.SimpleName ?? ""}};
             TrackEvent(AnalyticUtils.Event.ActivityOpened, Prop);
        }

        protected static void TrackEvent(Event evt, IDictionary<string, string> props = null)
        {
            // The event name sent is the enum member's name, such as "ActivityOpened".
            Analytics.TrackEvent($"{evt}", props);
        }
    }
}
