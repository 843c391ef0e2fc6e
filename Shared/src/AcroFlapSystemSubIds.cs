/*
 * Byte sub-ids for acro flap system data: Record and Count.
 */
using Shared;

namespace Shared
{
    public enum AcroFlapSystemSubIds : byte
    {
        Record = 128,
        Count = 129
    }
}
