using IXInterface.Constants;
using ModelLib.GenericModel;

namespace ModelLib.Bind
{
    /// <summary>
    /// Reads a bind's protocol and frame rate from the raw bind type the CP reports.
    /// </summary>
    public class Binder
    {
        private readonly CurModel _curModel;

        public Binder(CurModel curModel)
        {
            _curModel = curModel;
        }

        /// <summary>
        /// With no last known bind type, the CP's current one is read. DSM2 types give DSM2, DSM3
        /// types DSMX, any other bound type the proprietary protocol; the 11 ms types run at
        /// 91 Hz, the others at 45 Hz.
        /// </summary>
        public BindType GetBindType(RawBindType lastKnownBindType)
        {
            var raw = lastKnownBindType == RawBindType.DSM_NULL
                ? (RawBindType)_curModel.GetBindType()
                : lastKnownBindType;

            var bindType = new BindType { Protocol = BindProtocol.Proprietary, FrameRate = BindFrameRate.Fr45Hz };
            switch (raw)
            {
                case RawBindType.DSM_NULL:
                    bindType.Protocol = BindProtocol.NOT_BOUND;
                    break;
                case RawBindType.DSM2_1024_22:
                    bindType.Protocol = BindProtocol.DSM2;
                    break;
                case RawBindType.DSM2_1024_11_M:
                case RawBindType.DSM2_2048_11:
                    bindType.Protocol = BindProtocol.DSM2;
                    bindType.FrameRate = BindFrameRate.Fr91Hz;
                    break;
                case RawBindType.DSM3_2048_22:
                    bindType.Protocol = BindProtocol.DSMX;
                    break;
                case RawBindType.DSM3_2048_11:
                    bindType.Protocol = BindProtocol.DSMX;
                    bindType.FrameRate = BindFrameRate.Fr91Hz;
                    break;
            }
            return bindType;
        }
    }
}
