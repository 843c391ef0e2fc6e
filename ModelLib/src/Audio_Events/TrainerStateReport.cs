/*
 * Holds the trainer-state alerts: a content slot and an on-off flag for each of instructor,
 * student and no signal. Copy clones the three slots and copies the flags and the enable setting.
 */
namespace ModelLib.Audio_Events
{
    public class TrainerStateReport : GenericReport
    {

        public TrainerStateReport()
        {
            // The three slots are filled here because Copy calls Copy on each, and a null slot
            // would throw.
            Instructor = new UnifiedContent() { };
            Student = new UnifiedContent() { };
            NoSignal = new UnifiedContent() { };
        }

        public UnifiedContent Instructor { get; set; }
        public bool InstructorSwitch { get; set; }
        public UnifiedContent Student { get; set; }
        public bool StudentSwitch { get; set; }
        public UnifiedContent NoSignal { get; set; }
        public bool NoSignalSwitch { get; set; }

        public TrainerStateReport Copy()
        {
            return new TrainerStateReport()
            {
                Instructor = this.Instructor.Copy(),
                InstructorSwitch = this.InstructorSwitch,
                NoSignal = this.NoSignal.Copy(),
                NoSignalSwitch = this.NoSignalSwitch,
                Student = this.Student.Copy(),
                StudentSwitch = this.StudentSwitch,
                Enable = this.Enable

            };
        }
    }
}
