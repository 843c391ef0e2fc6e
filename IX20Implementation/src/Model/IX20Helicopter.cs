/*
 * Keeps the helicopter part of a channel-processing config and can push each change to the device.
 * Every getter returns a clone of the stored record, and every setter stores a clone of the record
 * it is given, so no caller holds a reference into the config. A setter first replaces the stored
 * record. Then, if write-through is on and a comms object exists, it sends that stored record as a
 * field with its own GroupId. The eight get/set pairs differ only in record type and GroupId.
 */
using IXInterface.CPComms;
using IXInterface.Model;
using System;

namespace IX20Implementation.Model
{
    /// <summary>
    /// Holds the helicopter section of a channel-processing config, in the way IX20Acro holds
    /// the acro section. The heli records use GroupId 50 through 57, one per field, with
    /// SubGroupId 131.
    /// </summary>
    internal class IX20Helicopter : IHelicopter
    {
        /// <summary>
        /// When false, setters change only the in-memory config and send nothing.
        /// </summary>
        public bool EnableWriteThrough { get; set; } = true;

        /// <summary>
        /// This may be null. The setters then skip sending, even with write-through on.
        /// </summary>
        private ICPComms _cp;

        private CpStructs.IX20_CHANPROC_HELI _Config;

        /// <summary>
        /// Any other channel-processing config than the helicopter variant throws
        /// InvalidCastException here.
        /// </summary>
        public IX20Helicopter(ICPComms cp, CpStructs.IX20_CHANPROC config)
        {
            _cp = cp;
            _Config = (CpStructs.IX20_CHANPROC_HELI)config;
        }

        public IThrottlePitchCurve GetPitCurve()
        {
            // The clone is separate from the stored record, so changes to it take effect only when
            // it is passed back through SetPitCurve.
            return _Config.Helicopter.PitCurve.Clone();
        }

        public int SetPitCurve(IThrottlePitchCurve value)
        {
            // A null value throws NullReferenceException here, and a clone of any type other than
            // IX20_THR_PIT throws InvalidCastException. Both happen before anything is stored.
            _Config.Helicopter.PitCurve = (CpStructs.IX20_THR_PIT)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // The config is updated before the send. If SetField throws, the stored record
                // already holds the new value while the device may not.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 50,
                    SubGroupId = 131
                }, _Config.Helicopter.PitCurve);
            }
            // Always 0; the outcome of the send does not reach the return value.
            return 0x00;
        }

        public IThrottlePitchCurve GetTailCurve()
        {
            return _Config.Helicopter.TailCurve.Clone();
        }

        public int SetTailCurve(IThrottlePitchCurve value)
        {
            // Same sequence as SetPitCurve, with GroupId 51: clone, store, then send only when
            // write-through is on and comms is set.
            _Config.Helicopter.TailCurve = (CpStructs.IX20_THR_PIT)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 51,
                    SubGroupId = 131
                }, _Config.Helicopter.TailCurve);
            }
            return 0x00;
        }

        public IGovGyro GetGyro()
        {
            return _Config.Helicopter.Gyro.Clone();
        }

        public int SetGyro(IGovGyro value)
        {
            // The gyro and the governor share the IX20_GOV_GYRO type and are told apart only by
            // their stored slot and by GroupId 52 or 53.
            _Config.Helicopter.Gyro = (CpStructs.IX20_GOV_GYRO)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 52,
                    SubGroupId = 131
                }, _Config.Helicopter.Gyro);
            }
            return 0x00;
        }

        public IGovGyro GetGovernor()
        {
            return _Config.Helicopter.Governor.Clone();
        }

        public int SetGovernor(IGovGyro value)
        {
            _Config.Helicopter.Governor = (CpStructs.IX20_GOV_GYRO)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 53,
                    SubGroupId = 131
                }, _Config.Helicopter.Governor);
            }
            return 0x00;
        }

        public IMixCyclic GetCyclic()
        {
            return _Config.Helicopter.Cyclic.Clone();
        }

        public int SetCyclic(IMixCyclic value)
        {
            // The cyclic mix uses GroupId 54. The clone must be an IX20_MIX_CYCLIC, or the cast
            // throws.
            _Config.Helicopter.Cyclic = (CpStructs.IX20_MIX_CYCLIC)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 54,
                    SubGroupId = 131
                }, _Config.Helicopter.Cyclic);
            }
            return 0x00;
        }

        public IMixSwashPlate GetSwashmix()
        {
            return _Config.Helicopter.Swashmix.Clone();
        }

        public int SetSwashmix(IMixSwashPlate value)
        {
            _Config.Helicopter.Swashmix = (CpStructs.IX20_MIX_SWASHPLATE)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 55,
                    SubGroupId = 131
                }, _Config.Helicopter.Swashmix);
            }
            return 0x00;
        }

        public ISwashPlate GetSwashplate()
        {
            return _Config.Helicopter.Swashplate.Clone();
        }

        public int SetSwashplate(ISwashPlate value)
        {
            // The swashplate uses GroupId 56, which is distinct from the swash mix at 55 above.
            _Config.Helicopter.Swashplate = (CpStructs.IX20_SWASHPLATE)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 56,
                    SubGroupId = 131
                }, _Config.Helicopter.Swashplate);
            }
            return 0x00;
        }

        public IFlightModeDelays GetFmDelays()
        {
            return _Config.Helicopter.FmDelays.Clone();
        }

        public int SetFmDelays(IFlightModeDelays value)
        {
            // Flight mode delays close the set at GroupId 57 and are sent with the same SubGroupId
            // 131 as the others.
            _Config.Helicopter.FmDelays = (CpStructs.IX20_FMDELAYS)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 57,
                    SubGroupId = 131
                }, _Config.Helicopter.FmDelays);
            }
            return 0x00;
        }
    }
}
