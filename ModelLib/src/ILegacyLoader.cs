using ModelLib.GenericModel;

namespace ModelLib
{
    /// <summary>
    /// Conversion of an old-format model file into the current model.
    /// </summary>
    public interface ILegacyLoader
    {
        /// <summary>
        /// Loads an ISPM 1 Model from the contents of its file.
        /// </summary>
        /// <param name="contents"></param>
        /// <returns></returns>
        Model LoadISPMv1(string contents);
    }
}
