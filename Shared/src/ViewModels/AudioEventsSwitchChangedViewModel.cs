/*
 * Plain data holder that pairs report text and a toggle state with an integer id.
 */
using System;

namespace Shared.ViewModels
{
    public class AudioEventsSwitchChangedViewModel
    {
        public String ReportText { get; set; }
        public bool ToggleSwitch { get; set; }
        public int Id { get; set; }
    }
}
