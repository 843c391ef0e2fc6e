/*
 * Converts between the CP's current-model record and a class with public fields, copying the same
 * five values each way. FromRecord followed by ToRecord therefore gives back a record with equal
 * values in those fields.
 */
using ModelLib.Common;

namespace Shared.DataStructures
{
    /// <summary>
    /// A model's information as the CP keeps it (<see cref="REC_Curmodel_2CPU"/>), stored with
    /// the model.
    /// </summary>
    public class ModelInfo
    {
        public ulong uniqueID;
        public byte modelMatch;
        public byte bindInfo;
        public byte waitForPreflight;
        public byte startWithRF;

        /// <summary>
        /// Copies field by field, so a member of REC_Curmodel_2CPU not listed here is left out of
        /// both conversions.
        /// </summary>
        public static ModelInfo FromRecord(REC_Curmodel_2CPU rec)
        {
            return new ModelInfo
            {
                uniqueID = rec.uniqueID,
                modelMatch = rec.modelMatch,
                bindInfo = rec.bindInfo,
                waitForPreflight = rec.waitForPreflight,
                startWithRF = rec.startWithRF
            };
        }

        public REC_Curmodel_2CPU ToRecord()
        {
            return new REC_Curmodel_2CPU
            {
                uniqueID = uniqueID,
                modelMatch = modelMatch,
                bindInfo = bindInfo,
                waitForPreflight = waitForPreflight,
                startWithRF = startWithRF
            };
        }
    }
}
