using System;

namespace IXInterface.Model
{
    /// <summary>
    /// Three position switch input data settings interface.
    /// </summary>
    public interface IInputData
    {
        #region Public Interface

        IInputData Clone();

        /// <summary>
        /// One value for each of the three switch positions, Pos0 to Pos2.
        /// </summary>
        Int32 Pos0 { get; set; }

        Int32 Pos1 { get; set; }

        Int32 Pos2 { get; set; }

        #endregion
    }
}
