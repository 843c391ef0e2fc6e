/*
 * Byte sub-id for flight mode data; Record is 0x80, 128.
 */
using Shared;
namespace Shared
{
    public enum FlightModeSubIds : byte
    {
        Record = 0x80
    }
}
