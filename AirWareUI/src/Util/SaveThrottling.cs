/*
 * Debounces saves. Each Start restarts a one-shot timer, so SaveAction runs once, the delay (3000
 * ms by default) after the last Start. ExecuteSaveActionIfRunning runs a pending save immediately.
 */
using System;

namespace AirWare.UI.Util
{
    public class SaveThrottling
    {
        public Action    SaveAction { get; set; }
        private System.Timers.Timer _timer = new System.Timers.Timer();

        public SaveThrottling(int delayInMilliseconds)
        {
            _timer.Interval = delayInMilliseconds;
            // Elapsed fires on a thread-pool thread, so SaveAction may run off the UI thread.
            _timer.Elapsed += (sender , args) =>
            {
                ExecuteSaveAction();
            };

            _timer.AutoReset = false;
        }

        public SaveThrottling() : this(3000)
        { }

        public void Start()
        {
            if (_timer.Enabled)
            {
                _timer.Stop();
            }

            _timer.Start();
        }

        public void ExecuteSaveActionIfRunning()
        {
            if (_timer.Enabled)
            {
                ExecuteSaveAction();
            }
        }

        private void ExecuteSaveAction()
        {
            _timer.Stop();
            // SaveAction must be set before any save runs; if it is null, Invoke throws
            // NullReferenceException here.
            SaveAction.Invoke();
        } 
    }
}
