/*
 * Plain settable container for step text, a toggle state and spinner and edit-text strings.
 */
namespace Shared.ViewModels
{
    public class AudioEventsViewModel
    {
        public string Steps { get; set; }
        public bool ToggleSwitch { get; set; }
        public string SpinnerValue { get; set; }
        public string EditTextValue { get; set; }
    }
}
