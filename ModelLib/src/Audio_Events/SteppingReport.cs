/*
 * Holds a switch-driven report: the trigger, a list of contents, the active positions, an
 * auto-cycle flag and a current step index. Copy clones the trigger, the positions and the
 * contents, and starts the clone at step 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelLib.Audio_Events
{
    public class SteppingReport : GenericReport
    {
        public IEvent AssociatedSteppingSwitch { get; set; }

        public List<IContent> SReports { get; set; }

        public int[] ActiveSteppingPos { get; set; }

        public bool AutoCycleSwitch { get; set; }

        public int CurrentStep { get; set; }

        public SteppingReport()
        {
            AssociatedSteppingSwitch = new IEvent();
            AssociatedSteppingSwitch.EventId = 0;
            SReports = new List<IContent>();
        }

        public SteppingReport Copy()
        {
            // A null position array stays null. Otherwise, for example, {2, 4} becomes a new {2,
            // 4} that shares no storage with the source.
            int[] ActiveStepping = null;
            if (ActiveSteppingPos != null)
            {
                ActiveStepping = new int[ActiveSteppingPos.Count()];

                for (int i = 0; i < ActiveSteppingPos.Count(); i++)
                    ActiveStepping[i] = ActiveSteppingPos[i];
            }

            var CloneList = new List<IContent>();
            foreach (var obj in this.SReports)
            {
                CloneList.Add(obj.Copy());
            }

            // CurrentStep is set to 0, not copied, so a clone begins at step 0 whatever step the
            // source is on.
            return new SteppingReport()
            {
                AssociatedSteppingSwitch = this.AssociatedSteppingSwitch.Copy(),
                ActiveSteppingPos = ActiveStepping,
                AutoCycleSwitch = this.AutoCycleSwitch,
                CurrentStep = 0,
                Enable = this.Enable,
                SReports = CloneList
            };
        }
    }
}
