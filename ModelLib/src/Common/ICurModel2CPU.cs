namespace ModelLib.Common
{
    /// <summary>
    /// Contract for duplicating a REC_Curmodel_2CPU.
    /// </summary>
    public interface ICurModel2CPU
    {
        /// <summary>
        /// Makes a deep copy of the object.
        /// </summary>
        /// <returns>a new copy of the object as a new REC_Curmodel_2CPU struct.</returns>
        REC_Curmodel_2CPU Copy();
    }
}
