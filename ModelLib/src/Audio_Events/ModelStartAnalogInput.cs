/*
 * Holds one model-start check on an analog input: its name, a comparison state, the threshold
 * trigger and the content to report. Copy clones the trigger and the content, and copies the name,
 * the state and the enable flag.
 */
namespace ModelLib.Audio_Events
{
    public class ModelStartAnalogInput : GenericReport
    {
        public string AnalogInputName { get; set; }

        public CompareableState ComparableState { get; set; }

        public IValue AssociatedAttributeAnalog { get; set; }

        public IContent AnalogInputContent { get; set; }

        public ModelStartAnalogInput()
        {
            AssociatedAttributeAnalog = new IValue();
            AssociatedAttributeAnalog.EventId = 0;
            AnalogInputContent = new IContent();
        }
        /// <summary>
        /// Calls IValue.Copy, because the property's type is IValue.
        /// </summary>
        public ModelStartAnalogInput Copy()
        {
            return new ModelStartAnalogInput()
            {
                AnalogInputName = this.AnalogInputName,
                ComparableState = this.ComparableState,
                AssociatedAttributeAnalog = this.AssociatedAttributeAnalog.Copy(),
                AnalogInputContent = this.AnalogInputContent.Copy(),
                Enable = this.Enable
            };
        }
    }
}
