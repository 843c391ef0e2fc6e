/*
 * Cloneable touch input settings, including trim click and step values and a master switch ID.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface ITouchInput
    {
        ITouchInput Clone();
        uint OperatingMode { get; set; }
        int TrimMaxClicks { get; set; }
        int TrimStepSize { get; set; }
        DEVID MasterSwitch { get; set; }
        /// <summary>
        /// This is the only settable array in these interfaces, so the whole array can be replaced.
        /// </summary>
        int[] Position { get; set; }
    }
}
