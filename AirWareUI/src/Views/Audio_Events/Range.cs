/*
 * Holds a settable Min and Max float pair; Copy builds a new Range from the current two values.
 */
using System;
namespace AirWare.UI.Views.Audio_Events
{
    public class Range 
    {
        public float Min { get; set; }

        public float Max { get; set; }

        public Range(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public Range Copy()
        {
            return new Range(Min, Max );
        }
    }
}
