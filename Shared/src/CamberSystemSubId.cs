/*
 * Byte sub-id, Record at 128, for camber system data.
 */
using Shared;

namespace Shared
{
    public enum CamberSystemSubId : byte
    {
        Record = 128,
    }
}
