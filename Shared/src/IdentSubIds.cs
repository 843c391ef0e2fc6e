/*
 * Byte sub-ids for identity data: serial number, CRC, product code, version parts and Record.
 */
using Shared;
namespace Shared
{
    public enum IdentSubIds : byte
    {
        SerialNumber = 1,
        Crc = 2,
        ProductCode = 3,
        VersionMajor = 4,
        VersionMinor = 5,
        VersionBuild = 6,
        RfPid = 7,
        Record = 0x80
    }
}
