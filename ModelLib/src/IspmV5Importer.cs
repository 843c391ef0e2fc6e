/*
 * Leaves the model untouched; this step changes nothing, even for null.
 */
using IXInterface.Model;
using ModelLib.GenericModel;

namespace ModelLib
{
    public class IspmV5Importer
    {
        public static void UpdateModel(Model newModel)
        {
        }
    }
}
