/*
 * Converts between DEVID values and uint ids through a map stored by SetMap; with no map set, DtoI
 * gives 0 and ItoD the default DEVID.
 */
using IXInterface;
using IXInterface.Constants;

namespace ModelLib
{
    public static class DevIdMapper
    {
        private static IDevIdMap _map;

        public static void SetMap(IDevIdMap map)
        {
            _map = map;
        }

        public static uint DtoI(DEVID devid)
        {
            return _map?.DtoI(devid) ?? 0;
        }

        public static DEVID ItoD(uint id)
        {
            return _map?.ItoD(id) ?? default(DEVID);
        }
    }
}
