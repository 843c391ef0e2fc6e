/*
 * Keeps the multirotor part of a channel-processing config as a local record and mirrors each
 * change to the channel processor. Every getter hands back Clone() of the stored record. Every
 * setter stores Clone() of the caller's value, cast to the matching CpStructs record type. While
 * EnableWriteThrough is on and a link is present, it then sends that stored record with SetField
 * under its GroupId. Setters return 0 after storing, and the indexed gyro and channel-set
 * accessors check the index against their array first. Beyond construction, no call order is
 * needed.
 */
using IXInterface.CPComms;
using IXInterface.Model;
using System;

namespace IX20Implementation.Model
{
    /// <summary>
    /// Holds the multirotor section of a channel-processing config, in the way IX20Acro holds
    /// the acro section. The multirotor records use GroupId 70 through 78, one per field, with
    /// SubGroupId 131; gyros and channel sets are selected by GroupIndex.
    /// </summary>
    internal class IX20Multirotor : IMultirotor
    {
        /// <summary>
        /// When false, setters only replace the record in _Config and nothing is sent to the
        /// channel processor.
        /// </summary>
        public bool EnableWriteThrough { get; set; } = true;

        /// <summary>
        /// Fixed at 3, as in IX20Acro.
        /// </summary>
        public int NumGyros { get; } = 3;

        /// <summary>
        /// May be null; every setter then behaves as if write-through were off.
        /// </summary>
        private ICPComms _cp;

        /// <summary>
        /// The single copy that all getters read and all setters write; write-through sends this
        /// stored record, not the caller's value.
        /// </summary>
        private CpStructs.IX20_CHANPROC_MULTI _Config;

        /// <summary>
        /// Any other channel-processing config than the multirotor variant throws
        /// InvalidCastException here.
        /// </summary>
        public IX20Multirotor(ICPComms cp, CpStructs.IX20_CHANPROC config)
        {
            _cp = cp;
            _Config = (CpStructs.IX20_CHANPROC_MULTI)config;
        }

        public IFlapSystem GetFlapSys()
        {
            return _Config.Multirotor.FlapSys.Clone();
        }

        public int SetFlapSys(IFlapSystem value)
        {
            // The cast throws InvalidCastException when value's Clone() is not an IX20_FLAP_SYS,
            // and then nothing is stored or sent; every setter below follows the same rule for its
            // own record type.
            _Config.Multirotor.FlapSys = (CpStructs.IX20_FLAP_SYS)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // The local record is replaced before the send, so it keeps the new value even if
                // SetField throws.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 70,
                    SubGroupId = 131
                }, _Config.Multirotor.FlapSys);
            }
            // Always 0 here; only the indexed setters can return -1.
            return 0x00;
        }

        public IRaeMix GetRaeMix()
        {
            return _Config.Multirotor.RaeMix.Clone();
        }

        public int SetRaeMix(IRaeMix value)
        {
            _Config.Multirotor.RaeMix = (CpStructs.IX20_RAE_MIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 71,
                    SubGroupId = 131
                }, _Config.Multirotor.RaeMix);
            }
            return 0x00;
        }

        public IDifferential GetRudderDiff()
        {
            return _Config.Multirotor.RudderDiff.Clone();
        }

        public int SetRudderDiff(IDifferential value)
        {
            _Config.Multirotor.RudderDiff = (CpStructs.IX20_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 72,
                    SubGroupId = 131
                }, _Config.Multirotor.RudderDiff);
            }
            return 0x00;
        }

        public IPMix GetAilRudMix()
        {
            return _Config.Multirotor.AilRudMix.Clone();
        }

        public int SetAilRudMix(IPMix value)
        {
            _Config.Multirotor.AilRudMix = (CpStructs.IX20_PMIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 73,
                    SubGroupId = 131
                }, _Config.Multirotor.AilRudMix);
            }
            return 0x00;
        }

        public IPMix GetEleFlpMix()
        {
            return _Config.Multirotor.EleFlpMix.Clone();
        }

        public int SetEleFlpMix(IPMix value)
        {
            _Config.Multirotor.EleFlpMix = (CpStructs.IX20_PMIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 74,
                    SubGroupId = 131
                }, _Config.Multirotor.EleFlpMix);
            }
            return 0x00;
        }

        public IDifferential GetDifferential()
        {
            return _Config.Multirotor.Differential.Clone();
        }

        public int SetDifferential(IDifferential value)
        {
            _Config.Multirotor.Differential = (CpStructs.IX20_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 75,
                    SubGroupId = 131
                }, _Config.Multirotor.Differential);
            }
            return 0x00;
        }

        public IGyroAcro GetGyro(uint index)
        {
            // Reads reject a bad index with InvalidOperationException, while SetGyro returns -1
            // instead; with a three-entry Gyro array, index 3 fails either way.
            if (index >= _Config.Multirotor.Gyro.Length)
            {
                throw new InvalidOperationException();
            }
            return _Config.Multirotor.Gyro[index].Clone();
        }

        public int SetGyro(IGyroAcro value, uint index)
        {
            if (index >= _Config.Multirotor.Gyro.Length)
            {
                return -1;
            }
            _Config.Multirotor.Gyro[index] = (CpStructs.IX20_GYRO_ACRO)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // GroupIndex selects the gyro slot, so SetGyro(g, 2) sends GroupId 76 with
                // GroupIndex 2; the check above keeps index below the array length.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 76,
                    GroupIndex = (byte)index,
                    SubGroupId = 131
                }, _Config.Multirotor.Gyro[index]);
            }
            return 0x00;
        }

        public IThrottlePitchCurve GetPitCurve()
        {
            return _Config.Multirotor.PitCurve.Clone();
        }

        public int SetPitCurve(IThrottlePitchCurve value)
        {
            _Config.Multirotor.PitCurve = (CpStructs.IX20_THR_PIT)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 77,
                    SubGroupId = 131
                }, _Config.Multirotor.PitCurve);
            }
            return 0x00;
        }

        public IMultiChan GetChannelSet(uint index)
        {
            if (index >= _Config.Multirotor.ChannelSet.Length)
            {
                throw new InvalidOperationException();
            }
            return _Config.Multirotor.ChannelSet[index].Clone();
        }

        public int SetChannelSet(IMultiChan value, uint index)
        {
            // Same bounds rule as SetGyro: an index past the ChannelSet array returns -1 and
            // changes nothing.
            if (index >= _Config.Multirotor.ChannelSet.Length)
            {
                return -1;
            }
            _Config.Multirotor.ChannelSet[index] = (CpStructs.IX20_MULTICHAN)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // Each channel set goes out as GroupId 78 with its own GroupIndex.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 78,
                    GroupIndex = (byte)index,
                    SubGroupId = 131
                }, _Config.Multirotor.ChannelSet[index]);
            }
            return 0x00;
        }
    }
}
