/*
 * Byte sub-id, Record at 128, for trainer data.
 */
using Shared;
namespace Shared
{
    public enum TrainerSubId : byte
    {
        Record = 128
    }
}
