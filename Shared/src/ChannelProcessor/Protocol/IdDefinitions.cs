namespace AirWare.ChannelProcessor.Protocol
{
    /// <summary>
    /// Field groups and subfields of the CP by what they hold. Where the same field has an SG3 id
    /// (IXInterface.Constants.GroupId/SubGroupId, which the IX12 side uses) it takes that number;
    /// PositionExt and the Defaults group are this project's own.
    /// </summary>
    public static class IdDefinitions
    {
        public enum ObjectTypes : byte
        {
            Device = 0xD1,
            Program = 0xD1,
            Utility = 0xAB,
            Defaults = 0xD7
        }

        public enum DeviceAttributes : byte
        {
            OutputValue = 0x07,
            Position = 0x08,
            /// <summary>Positions of devices whose id is above 255.</summary>
            PositionExt = 0x1A
        }

        public enum ProgramAttributes : byte
        {
            ChanMonitorEnable = 0x0B,
            RangeTest = 0x0C,
            CurSwitches = 0x10
        }

        public enum UtilityAttributes : byte
        {
            /// <summary>Factory reset.</summary>
            Reset = 0x02
        }
    }
}
