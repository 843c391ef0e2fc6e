/*
 * Holds a slot number and a stream of analog readings. Copy makes a new monitor with the same
 * number that shares the same observable instance.
 */
using System;
using Shared.DataStructures;

namespace Shared
{
    public class AnalogMonitor
    {
        public AnalogMonitor(byte slotNumber)
        {
            Number = slotNumber;
        }

        public IObservable<AnalogMonitorData> AnalogValueObservable { get; set; }
        public byte Number { get; set; }

        public AnalogMonitor Copy()
        {
            return new AnalogMonitor(Number)
            {
                AnalogValueObservable = AnalogValueObservable
            };
        }
    }
}
