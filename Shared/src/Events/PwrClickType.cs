namespace Shared.Events
{
    /// <summary>
    /// Double is zero, so it is the default value of an unset PwrClickType.
    /// </summary>
    public enum PwrClickType
    {
        Double,             // Transmitter power button was double clicked
        Single,             // Transmitter power button was single clicked
        PwrButtonHold,      // Transmitter power button was held

        /// <summary>
        /// The names the channel processors and the dashboard use. The IX12 sends Tap both for
        /// its double click and for a press, so Tap counts as a double click.
        /// </summary>
        DoubleClick = Double,
        Tap = Double,
        SingleClick = Single,
        PwrButtonClick = Single,
        LongHold = PwrButtonHold
    }
}
