/*
 * Holds a trim report: the trim trigger, a list of contents, one separate exclusive content and a
 * switch flag. Copy clones the trigger, each list item and the exclusive content, and copies both
 * flags.
 */
using System.Collections.Generic;

namespace ModelLib.Audio_Events
{
    public class TrimReport : GenericReport
    {

        public IEvent AssociatedTrim { get; set; }

        public List<IContent> TrimReports { get; set; }

        public IContent ExclusiveVoice { get; set; }

        public bool EnableDisableSwitch { get; set; }

        public TrimReport()
        {
            AssociatedTrim = new IEvent();
            AssociatedTrim.EventId = 0;
            TrimReports = new List<IContent>();
            // ExclusiveVoice is created here because Copy clones it directly, and a null value
            // would throw.
            ExclusiveVoice = new IContent();
        }

        public TrimReport Copy()
        {
            var CloneList = new List<IContent>();
            foreach (var obj in this.TrimReports)
            {
                CloneList.Add(obj.Copy());
            }
            return new TrimReport()
            {
                AssociatedTrim = this.AssociatedTrim.Copy(),
                Enable = this.Enable,
                TrimReports = CloneList,
                ExclusiveVoice = this.ExclusiveVoice.Copy(),
                EnableDisableSwitch = this.EnableDisableSwitch
            };
        }
    }
}
