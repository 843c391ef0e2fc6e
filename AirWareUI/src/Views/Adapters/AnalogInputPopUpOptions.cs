/*
 * Pairs a numeric option id with the name a pop-up row shows.
 */
namespace AirWare.UI.Views.Adapters
{
    public class AnalogInputPopUpOptions
    {
        public int OptionId { get; set; }
        public string OptionName { get; set; }
    }
}
