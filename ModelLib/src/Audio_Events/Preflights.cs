/*
 * Pairs a line of text with an IContent and a checked flag.
 */
namespace ModelLib.Audio_Events
{
    public class Preflights
    {
        public string PreflightsText { get; set; }
        public IContent VoiceEvent { get; set; }

        public bool IsChecked { get; set; }
    }
}
