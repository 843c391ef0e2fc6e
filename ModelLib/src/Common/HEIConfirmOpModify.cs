namespace ModelLib.Common
{
    /// <summary>
    /// Asks a field write to be confirmed: ICPComms.SetField waits for the CP's answer, within
    /// this timeout (0 is the link's own).
    /// </summary>
    public class HEIConfirmOpModify
    {
        public uint TimeoutMs { get; set; }

        public static implicit operator uint(HEIConfirmOpModify confirm)
        {
            return confirm.TimeoutMs;
        }
    }
}
