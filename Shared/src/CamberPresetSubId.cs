/*
 * Byte sub-id, Record at 128, for camber preset data.
 */
namespace Shared
{
    public enum CamberPresetSubId : byte
    {
        Record = 128,
    };
}
