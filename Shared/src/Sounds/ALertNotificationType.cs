namespace Shared.Sounds
{
    /// <summary>
    /// Vibrate and ToneVibrate also rely on the transmitter's vibration.
    /// </summary>
    public enum AlertNotificationType
    {
        Tone            = 0,    // Only play audible tone
        Vibrate         = 1,    // Only vibrate the transmitter
        ToneVibrate     = 2,    // Play audible tone and vibrate the transmitter
        Voice           = 3    // Play audible voice
    }
}
