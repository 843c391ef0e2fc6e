/*
 * Extends a trigger with a threshold and a comparison state.
 */
using System;

namespace ModelLib.Audio_Events
{
    [Serializable]
    public class IValue : IEvent
    {
        public float Thrashold { get; set; }
        public CompareableState ComparableState { get; set; }

        /// <summary>
        /// Hides IEvent.Copy and copies the listed values; ComboSwitch comes from the IEvent
        /// constructor with default condition ids.
        /// </summary>
        new public IValue Copy()
        {
            return new IValue()
            {
                AssociatedEvent = this.AssociatedEvent,
                ComparableState = this.ComparableState,
                EventId = this.EventId,
                RepeatTime = this.RepeatTime,
                Thrashold = this.Thrashold
            };
        }
    }
}
