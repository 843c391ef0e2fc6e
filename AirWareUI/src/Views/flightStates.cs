namespace AirWare.UI.Views
{
    /// <summary>
    /// Flight modes as the keys of a model's flight mode names: FLT1 is the first position (key 0).
    /// </summary>
    public enum flightStates
    {
        FLT1,
        FLT2,
        FLT3,
        FLT4,
        FLT5,
        FLT6,
        FLT7,
        FLT8,
        FLT9,
        FLT10
    }
}
