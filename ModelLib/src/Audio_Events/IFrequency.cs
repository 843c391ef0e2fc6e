/*
 * Adds a repeat time to a condition; Copy clones only that value.
 */
using System;

namespace ModelLib.Audio_Events
{
    [Serializable]
    public class IFrequency : ICondition
    {
        public int RepeatTime { get; set; }

        public IFrequency Copy()
        {
            return new IFrequency() { RepeatTime = this.RepeatTime };
        }
    }
}
