/*
 * Holds one model-start check on a servo output: its name, a comparison state, the threshold
 * trigger and the content to report. Copy clones the trigger and the content, and copies the name,
 * the state and the enable flag.
 */
namespace ModelLib.Audio_Events
{
    public class ModelStartServoOutput : GenericReport
    {
        public string ModelStartServoName { get; set; }

        public CompareableState ComparableState { get; set; }

        public IValue AssociatedAttributeServo { get; set; }

        public IContent ServoOutputContent { get; set; }

        public ModelStartServoOutput()
        {
            AssociatedAttributeServo = new IValue();
            AssociatedAttributeServo.EventId = 0;
            ServoOutputContent = new IContent();
        }

        /// <summary>
        /// Calls IValue.Copy, because the property's type is IValue.
        /// </summary>
        public ModelStartServoOutput Copy()
        {
            return new ModelStartServoOutput()
            {
                ModelStartServoName = this.ModelStartServoName,
                ComparableState = this.ComparableState,
                AssociatedAttributeServo = this.AssociatedAttributeServo.Copy(),
                ServoOutputContent = this.ServoOutputContent.Copy(),
                Enable = this.Enable
            };
        }
    }
}
