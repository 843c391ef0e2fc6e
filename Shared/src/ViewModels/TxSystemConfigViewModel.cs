/*
 * Plain property bag of transmitter system settings with no behaviour of its own. Each property's
 * C# type fixes the width and range of its value: bytes hold 0 to 255, and uints hold up to
 * 2^32−1.
 */
namespace Shared.ViewModels
{
    /// <summary>
    /// View model to match set config cmd and get config response
    /// structure.
    /// </summary>
    public class TxSystemConfigViewModel
    {
        public uint Switches { get; set; }
        public uint Functional { get; set; }
        public uint Configured { get; set; }
        public byte LeftSwitchType { get; set; }
        public byte RightSwitchType { get; set; }
        public byte NagCounter { get; set; }
        public byte StickMode { get; set; }
        public byte Region { get; set; }
        /// <summary>
        /// The only reference-type property, and it stays null until it is set.
        /// </summary>
        public string UserName { get; set; }
        public byte TrimRepeat { get; set; }
        public byte TrimNextRepeat { get; set; }
        public byte TrimNextDelta { get; set; }
        public byte TrimMinRepeat { get; set; }
        public byte Units { get; set; }
        public byte Language { get; set; }
        public byte RollerSensitivity { get; set; }
        /// <summary>
        /// The only signed property: a short holding values from -32768 to 32767.
        /// </summary>
        public short UtcOffset { get; set; }
        public byte SdScreenPrIntSwitch { get; set; }
        public byte Initialized { get; set; }
        public byte ClearSwitch { get; set; }
        public byte BackSwitch { get; set; }
        public byte VibeDuty { get; set; }
        public byte GuiSwRev { get; set; }
        public uint ModelMemoryBase { get; set; }
        public uint ModelMemoryEnd { get; set; }
        public uint ModelDefaults { get; set; }
        public uint Checksum { get; set; }
    }
}
