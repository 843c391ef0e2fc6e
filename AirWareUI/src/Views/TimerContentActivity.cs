/*
 * Provides activities with a TextView showing the selected model's integrated timer seconds minus
 * its total sleep seconds. StartModelTimer hands SetModelTimerTime and the view to TimeUtils under
 * this activity's key, and StopModelTimer stops that same key.
 */
using System;
using System.Reactive.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;

namespace AirWare.UI.Views
{
    public class TimerContentActivity : AirWareActivity
    {
        private bool _updateActive;
        /// <summary>
        /// The key is the runtime type's assembly-qualified name, so each activity subclass gets
        /// its own timer entry, while two live instances of one subclass share one key.
        /// </summary>
        private string Id => GetType().AssemblyQualifiedName;

        protected void StartModelTimer(TextView textView)
        {
            TimeUtils.StartModelTimer(SetModelTimerTime, textView, Id);
        }

        protected void StopModelTimer()
        {
            TimeUtils.StopTimer(Id);
        }

        protected void SetModelTimerTime(TextView textView)
        {
            // Drops this call while an earlier update is still queued on the UI thread, so at most
            // one update is pending.
            if (_updateActive)
                return;

            _updateActive = true;

            RunOnUiThread(() =>
            {
                try
                {
                    ModelLib.GenericModel.Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                    TimeUtils.SetTimerDisplay(textView, selectedModel.IntegratedTimerSeconds - selectedModel.ToatalSleepSeconds);
                }
                catch (Exception)
                { }

                _updateActive = false;
            });
        }
    }
}
