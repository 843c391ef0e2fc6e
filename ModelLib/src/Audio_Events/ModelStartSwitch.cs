/*
 * Holds one model-start check on a switch: its name, the positions to watch, the trigger event and
 * a list of contents. Copy clones each content and the trigger, and gives the clone its own
 * positions array.
 */
using System.Collections.Generic;

namespace ModelLib.Audio_Events
{
    public class ModelStartSwitch : GenericReport
    {
        public string SwitchName { get; set; }

        /// <summary>
        /// Starts as a one-element array holding 0.
        /// </summary>
        public int[] SwitchPositions { get; set; } = new int[1];

        public IEvent ModelStartSwitchEvent { get; set; }

        public List<IContent> ModelStartSwitchContent { get; set; }

        public ModelStartSwitch()
        {
            ModelStartSwitchEvent = new IEvent();
            ModelStartSwitchEvent.EventId = 0;
            ModelStartSwitchContent = new List<IContent>();

        }
        public ModelStartSwitch Copy()
        {
            var CloneList = new List<IContent>();
            foreach (var obj in ModelStartSwitchContent)
            {
                CloneList.Add(obj.Copy());
            }
            // A null source yields a one-element array holding 0, which matches the default.
            // Otherwise each value is copied, so {1, 3} becomes a new {1, 3}.
            var SwitchPositionList = new int[1];
            if (SwitchPositions != null)
            {
                SwitchPositionList = new int[SwitchPositions.Length];
                for (int i = 0; i < SwitchPositions.Length; i++)
                    SwitchPositionList[i] = SwitchPositions[i];
            }

            return new ModelStartSwitch
            {
                ModelStartSwitchEvent = this.ModelStartSwitchEvent.Copy(),
                SwitchName = this.SwitchName,
                Enable = this.Enable,
                ModelStartSwitchContent = CloneList,
                SwitchPositions = SwitchPositionList
            };
        }
    }
}
