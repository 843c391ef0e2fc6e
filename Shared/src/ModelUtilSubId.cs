/*
 * Byte sub-ids for model utility actions: dump, info, load, save, delete, copy.
 */
namespace Shared
{
    public enum ModelUtilSubId : byte
    {
        Dump = 1,
        Info = 2,
        Load = 3,
        Save = 4,
        Delete = 5,
        Copy = 6
    }
}
