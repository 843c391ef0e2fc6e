/*
 * Byte sub-id, Record at 128, for PMix data.
 */
namespace Shared
{
    public enum PMixSubId : byte
    {
        Record = 128
    }
}
