/*
 * Holds a preflight checklist: a modulation flag, when to run it, and the list of items, each with
 * its own trigger and content. Copy clones each item in order.
 */
using System.Collections.Generic;

namespace ModelLib.Audio_Events
{
    public class PreflightCheckList : GenericReport
    {
        public bool Modulation { get; set; }
        public List<ReportContent> CReports { get; set; }
        public ExecuteOptions Execute { get; set; }

        public PreflightCheckList()
        {
            CReports = new List<ReportContent>();
        }

        /// <summary>
        /// ExecuteOptions is an enum, so Execute is copied by value.
        /// </summary>
        public PreflightCheckList Copy()
        {
            var CloneList = new List<ReportContent>();
            foreach (var obj in this.CReports)
            {
                CloneList.Add(obj.Copy());
            }
            return new PreflightCheckList()
            {
                Modulation = this.Modulation,
                Execute = this.Execute,
                Enable = this.Enable,
                CReports = CloneList
            };

        }
    }
}
