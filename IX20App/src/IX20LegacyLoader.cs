using ModelLib;
using ModelLib.GenericModel;
using Newtonsoft.Json;
using IX20Implementation.Model;

namespace IX20App
{
    /// <summary>
    /// The IX20 form of IX12LegacyLoader: the model's cache is unpacked as an IX20 image, patched
    /// against the model's generator, and packed back.
    /// </summary>
    class IX20LegacyLoader : ILegacyLoader
    {
        public Model LoadISPMv1(string contents)
        {
            Model gm = JsonConvert.DeserializeObject<Model>(contents);

            IX20ChanProc cp = new IX20ChanProc(null);
            cp.FromBytes(gm.RawCache);
            ModelUtils.PatchCpCache(cp, gm.Generator);
            gm.RawCache = cp.ToBytes();

            return gm;
        }
    }
}
