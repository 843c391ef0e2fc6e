/*
 * Byte sub-ids for current model number, status, name, match, alerts.
 */
namespace Shared
{
    public enum CurrentModelGeneralSubId : byte
    {
        ModelNum = 1,
        Status = 2,
        Name = 4,
        ModelMatch = 13,
        BindAlerts = 15,
        Record = 128
    }
}
