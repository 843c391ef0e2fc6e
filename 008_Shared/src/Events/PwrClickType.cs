namespace Shared.Events
{
    /// <summary>
    /// Double is zero, so it is the default value of an unset PwrClickType.
    /// </summary>
    public enum PwrClickType
    {
        Double,             // Transmitter power button was double clicked
        Single              // Transmitter power button was single clicked
    }
}
