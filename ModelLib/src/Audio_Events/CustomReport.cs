/*
 * Defines a custom report: the switch event it follows, a list of contents to report, the switch
 * positions that are active and a warning frequency. Copy makes a clone with its own position
 * array and its own content items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ModelLib.Audio_Events
{
    public class CustomReport : GenericReport
    {
        public IEvent AssociatedCustomSwitch { get; set; }

        public List<IContent> CReports { get; set; }

        public int[] ActiveCustomPos { get; set; }

        public int FrequencyWarning { get; set; }

        /// <summary>
        /// Each instance, each copy included, starts its own timer. It first fires 10 seconds after
        /// construction, then every 10 seconds, and runs an empty callback.
        /// </summary>
        public Timer RepeatEvent = new Timer(x => { }, null, System.TimeSpan.FromSeconds(10), System.TimeSpan.FromSeconds(10));

        public CustomReport()
        {
            AssociatedCustomSwitch = new IEvent();
            AssociatedCustomSwitch.EventId = 0;
            CReports = new List<IContent>();
        }

        public CustomReport Copy()
        {
            int[] ActiveCustom = null;
            // A null position array stays null in the copy rather than becoming empty.
            if (ActiveCustomPos != null)
            {
                ActiveCustom = new int[ActiveCustomPos.Count()];

                for (int i = 0; i < ActiveCustomPos.Count(); i++)
                    ActiveCustom[i] = ActiveCustomPos[i];
            }

            var CloneList = new List<IContent>();
            foreach (var obj in this.CReports)
            {
                CloneList.Add(obj.Copy());
            }
            return new CustomReport()
            {
                AssociatedCustomSwitch = this.AssociatedCustomSwitch.Copy(),
                ActiveCustomPos = ActiveCustom,
                FrequencyWarning = this.FrequencyWarning,
                Enable = this.Enable,
                CReports = CloneList
            };
        }
    }
}
