/*
 * Byte sub-id, Record at 128, for acro rudder differential data.
 */
using Shared;

namespace Shared
{
    public enum AcroRudderDiffSubIds : byte
    {
        Record = 128
    }
}
