/*
 * Exposes the helicopter settings held in a shared IX12_CHANPROC_HELI and can push each changed
 * record to the connected device. Every getter returns a clone and every setter stores a clone, so
 * callers never hold a reference into the configuration and edits take effect only through a Set
 * call. A setter first replaces the record in the configuration. Then, when EnableWriteThrough is
 * on and a comms object exists, it sends that stored record with an UPDATE sub-group under the
 * group id for that record.
 */
using IXInterface.Constants;
using IXInterface.CPComms;
using IXInterface.Model;

namespace IX12Implementation.Model
{
    public class IX12Helicopter : IHelicopter
    {
        /// <summary>
        /// May be null, in which case setters only update the local configuration.
        /// </summary>
        private ICPComms _cp;
        private CpStructs.IX12_CHANPROC_HELI _Config;

        /// <summary>
        /// True by default; when false, setters change only the in-memory configuration.
        /// </summary>
        public bool EnableWriteThrough { get; set; } = true;

        /// <summary>
        /// config must actually be an IX12_CHANPROC_HELI, otherwise the cast throws
        /// InvalidCastException. The object is kept by reference, so other holders of it see the
        /// same changes.
        /// </summary>
        public IX12Helicopter(ICPComms cp, CpStructs.IX12_CHANPROC config)
        {
            _cp = cp;
            _Config = (CpStructs.IX12_CHANPROC_HELI)config;
        }

        public IThrottlePitchCurve GetPitCurve()
        {
            return _Config.Helicopter.PitCurve.Clone();
        }

        public int SetPitCurve(IThrottlePitchCurve value)
        {
            // The clone is cast to IX12_THR_PIT, so a value whose Clone returns another
            // implementation throws InvalidCastException before anything is stored.
            _Config.Helicopter.PitCurve = (CpStructs.IX12_THR_PIT)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // The record sent is the stored clone, so what the device receives matches what
                // later getters return. The call's result is not checked, and the method returns 0
                // either way.
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_HELI_PIT_CURVE,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Helicopter.PitCurve);
            }
            return 0;
        }

        public IThrottlePitchCurve GetTailCurve()
        {
            return _Config.Helicopter.TailCurve.Clone();
        }

        public int SetTailCurve(IThrottlePitchCurve value)
        {
            // Follows the same pattern as SetPitCurve, with the tail-curve group id; the pitch and
            // tail curves share the IX12_THR_PIT type.
            _Config.Helicopter.TailCurve = (CpStructs.IX12_THR_PIT)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_HELI_TAIL_CURVE,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Helicopter.TailCurve);
            }
            return 0;
        }

        public IGovGyro GetGyro()
        {
            return _Config.Helicopter.Gyro.Clone();
        }

        public int SetGyro(IGovGyro value)
        {
            // Gyro and governor share IX12_GOV_GYRO and differ only in the slot and group id they
            // use.
            _Config.Helicopter.Gyro = (CpStructs.IX12_GOV_GYRO)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_HELI_GYRO,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Helicopter.Gyro);
            }
            return 0;
        }

        public IGovGyro GetGovernor()
        {
            return _Config.Helicopter.Governor.Clone();
        }

        public int SetGovernor(IGovGyro value)
        {
            _Config.Helicopter.Governor = (CpStructs.IX12_GOV_GYRO)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_HELI_GOVERNOR,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Helicopter.Governor);
            }
            return 0;
        }

        public IMixCyclic GetCyclic()
        {
            return _Config.Helicopter.Cyclic.Clone();
        }

        public int SetCyclic(IMixCyclic value)
        {
            _Config.Helicopter.Cyclic = (CpStructs.IX12_MIX_CYCLIC)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_HELI_CYCLIC,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Helicopter.Cyclic);
            }
            return 0;
        }

        public IMixSwashPlate GetSwashmix()
        {
            return _Config.Helicopter.Swashmix.Clone();
        }

        public int SetSwashmix(IMixSwashPlate value)
        {
            _Config.Helicopter.Swashmix = (CpStructs.IX12_MIX_SWASHPLATE)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_HELI_SWASH_MIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Helicopter.Swashmix);
            }
            return 0;
        }

        public ISwashPlate GetSwashplate()
        {
            return _Config.Helicopter.Swashplate.Clone();
        }

        public int SetSwashplate(ISwashPlate value)
        {
            // Swashmix and Swashplate are separate records with separate group ids, so updating
            // one never sends the other.
            _Config.Helicopter.Swashplate = (CpStructs.IX12_SWASHPLATE)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_HELI_SWASH_PLATE,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Helicopter.Swashplate);
            }
            return 0;
        }

        public IFlightModeDelays GetFmDelays()
        {
            return _Config.Helicopter.FmDelays.Clone();
        }

        public int SetFmDelays(IFlightModeDelays value)
        {
            // Flight mode delays follow the same store-then-send order, so if the send throws, the
            // local configuration already holds the new value.
            _Config.Helicopter.FmDelays = (CpStructs.IX12_FMDELAYS)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_HELI_FM_DELAYS,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Helicopter.FmDelays);
            }
            return 0;
        }
    }
}
