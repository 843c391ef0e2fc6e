/*
 * Deserializes a v1 JSON model, passes its raw cache through an IX12ChanProc so PatchCpCache can
 * patch it against the generator, and stores the patched bytes back.
 */
using ModelLib;
using ModelLib.GenericModel;
using Newtonsoft.Json;
using IX12Implementation.Model;

namespace IX12App
{
    class IX12LegacyLoader : ILegacyLoader
    {
        public Model LoadISPMv1(string contents)
        {
            Model gm = JsonConvert.DeserializeObject<Model>(contents);

            IX12ChanProc cp = new IX12ChanProc(null);
            cp.FromBytes(gm.RawCache);
            ModelUtils.PatchCpCache(cp, gm.Generator);
            gm.RawCache = cp.ToBytes();

            return gm;
        }
    }
}
