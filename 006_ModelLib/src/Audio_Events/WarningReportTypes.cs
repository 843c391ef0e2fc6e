namespace ModelLib.Audio_Events
{
    /// <summary>
    /// Starts at 1, so the default 0 of an unset field has no named member.
    /// </summary>
    public enum WarningReportTypes
    {
        TONE = 1,
        VOICE,
        VIBE,
        TONEVIBE,
        VOICEVIBE,
        VIBE2,
        TONEVIBE2,
        VOICEVIBE2,
        VIBE3,
        TONEVIBE3,
        VOICEVIBE3,
        NONE,
    }
}
