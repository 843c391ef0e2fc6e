/*
 * Holds a switch report: the switch trigger and the list of contents it reports. Copy clones the
 * trigger and each content in order, and copies the enable flag.
 */
using System.Collections.Generic;

namespace ModelLib.Audio_Events
{
    public class SwitchReport : GenericReport
    {

        public IEvent AssociatedSwitch { get; set; }

        public List<IContent> Reports { get; set; }

        public SwitchReport()
        {
            AssociatedSwitch = new IEvent();
            AssociatedSwitch.EventId = 0;
            Reports = new List<IContent>();
        }

        public SwitchReport Copy()
        {
            var CloneList = new List<IContent>();
            foreach (var obj in this.Reports)
            {
                CloneList.Add(obj.Copy());
            }
            return new SwitchReport() { AssociatedSwitch = this.AssociatedSwitch.Copy(), Enable = this.Enable, Reports = CloneList };
        }
    }
}
