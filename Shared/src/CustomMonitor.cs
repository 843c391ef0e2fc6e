/*
 * Wraps one observable of analog readings. Copy returns a new wrapper that shares the same
 * observable reference.
 */
using System;
using Shared.DataStructures;

namespace Shared
{
    public class CustomMonitor
    {
        public IObservable<AnalogMonitorData> ValueObservable { get; set; }

        public CustomMonitor Copy()
        {
            return new CustomMonitor()
            {
                ValueObservable = ValueObservable
            };
        }
    }
}
