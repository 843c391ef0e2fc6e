/*
 * Holds a touch report: the trigger, whether it acts on touch, and the contents to report. Copy
 * clones the trigger and each content in order, and copies both flags.
 */
using System.Collections.Generic;

namespace ModelLib.Audio_Events
{
    public class TouchReport : GenericReport
    {
        public IEvent AssociatedSwitch { get; set; }

        public bool ActiveOnTouch { get; set; }

        public List<IContent> Reports { get; set; }

        public TouchReport()
        {
            AssociatedSwitch = new IEvent();
            AssociatedSwitch.EventId = 0;
            // Reports default to acting on touch; Copy keeps the source's setting.
            ActiveOnTouch = true;
            Reports = new List<IContent>();
        }
        public TouchReport Copy()
        {
            var CloneList = new List<IContent>();
            foreach (var obj in this.Reports)
            {
                CloneList.Add(obj.Copy());
            }
            return new TouchReport() { AssociatedSwitch = this.AssociatedSwitch.Copy(), ActiveOnTouch = this.ActiveOnTouch, Enable = this.Enable, Reports = CloneList };
        }
    }
}
