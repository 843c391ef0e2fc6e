using IXInterface.CPComms;

namespace ModelLib.Common
{
    /// <summary>
    /// Where the CP reports its operation state (IXInterface.Constants.OpsState; 3 start-up
    /// warnings, 5 preflight checklist). The field address is this project's own.
    /// </summary>
    public static class OpsState
    {
        public const byte FRONT_END = (byte)IXInterface.Constants.OpsState.FRONT_END;

        public static FieldDataX FieldData()
        {
            return new FieldDataX { GroupId = 0xD1, SubGroupId = 0x14 };
        }
    }
}
