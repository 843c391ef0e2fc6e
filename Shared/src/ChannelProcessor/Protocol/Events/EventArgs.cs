using System.Runtime.InteropServices;

// The payloads of the native event callback, read with Marshal.PtrToStructure. The layouts are
// this project's own choice: packed, fields in the order written, little-endian. The flight mode
// and power button events carry a single byte instead (power button: 0 click, else hold).
namespace AirWare.ChannelProcessor.Protocol.Events
{
    /// <summary>2 bytes: switch id, position.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ButtonClickArgs
    {
        public byte SwitchId;
        public byte Position;
    }

    /// <summary>4 bytes: switch id (u16), position (u16), for ids and positions above 255.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ButtonClickArgsEx
    {
        public ushort SwitchId;
        public ushort Position;
    }

    /// <summary>5 bytes: switch id (u16, the touch ids are above 255), touch position (s16), switch position.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TouchEventArgs
    {
        public ushort SwitchId;
        public short TouchPosition;
        public byte SwitchPosition;
    }

    /// <summary>8 bytes: otf id, function, sub function, new value (s16), direction, item, position index.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct OtfEventArgs
    {
        public byte OtfId;
        public byte FuncType;
        public byte SubFuncType;
        public short NewValue;
        public byte Dir;
        public byte ItemIndex;
        public byte PosIndex;
    }

    /// <summary>1 byte: the stick that crossed its centre.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CenterReportArgs
    {
        public byte AnalogStickId;
    }

    /// <summary>2 bytes: condition (switch) id, position.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ThrottleCutArgs
    {
        public byte ConditionId;
        public byte Position;
    }

    /// <summary>7 bytes: trim device id, position (s16), clicks from zero (s16), percent from zero (s16).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TrimEventArgs
    {
        public byte TrimId;
        public short Position;
        public short ClicksAwayFromZero;
        public short PercentAwayFromZero;
    }

    /// <summary>
    /// 154 bytes: 20 channel values (u16, 4096 scale), 32 output values (s16), 32 switch
    /// positions, 16 trim positions, the custom monitor output (s16).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AirRuntimeDataArgs
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public ushort[] ChannelData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public short[] OutputValues;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] SwitchPositions;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] TrimPositions;
        public short CustomOutputValue;
    }

    /// <summary>
    /// The layout of <see cref="AirRuntimeDataArgs"/>, with the channel values as pulse widths
    /// and the outputs and custom output on the 2048 scale.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AirG3RuntimeDataArgs
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public ushort[] ChannelData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public short[] OutputValues;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] SwitchPositions;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] TrimPositions;
        public short CustomOutputValue;
    }
}
