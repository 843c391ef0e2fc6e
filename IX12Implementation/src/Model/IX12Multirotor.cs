/*
 * Exposes the multirotor settings held in a shared IX12_CHANPROC_MULTI and can send each changed
 * record to the device. Getters hand out clones and setters store clones, so the configuration
 * changes only through a Set call. Single records are sent under their own group id with an UPDATE
 * sub-group. The gyro and channel-set arrays are addressed by index, and that index travels in
 * GroupIndex. Sending happens only when EnableWriteThrough is true and a comms object was given.
 */
using IXInterface.Constants;
using IXInterface.CPComms;
using IXInterface.Model;

namespace IX12Implementation.Model
{
    public class IX12Multirotor : IMultirotor
    {
        private ICPComms _cp;
        private CpStructs.IX12_CHANPROC_MULTI _Config;

        public bool EnableWriteThrough { get; set; } = true;
        /// <summary>
        /// Fixed at 3; the index checks below use the length of the configuration's Gyro array
        /// instead.
        /// </summary>
        public int NumGyros { get; } = 3;

        /// <summary>
        /// config must be an IX12_CHANPROC_MULTI instance, otherwise the cast throws
        /// InvalidCastException. It is kept by reference and shared.
        /// </summary>
        public IX12Multirotor(ICPComms cp, CpStructs.IX12_CHANPROC config)
        {
            _cp = cp;
            _Config = (CpStructs.IX12_CHANPROC_MULTI)config;
        }

        public IFlapSystem GetFlapSys()
        {
            return _Config.Multirotor.FlapSys.Clone();
        }

        public int SetFlapSys(IFlapSystem value)
        {
            // The clone is stored before any send, so the configuration holds the new value even
            // if sending fails. The method returns 0 whether or not a send happened.
            _Config.Multirotor.FlapSys = (CpStructs.IX12_FLAP_SYS)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_MULTI_FLAP_SYS,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Multirotor.FlapSys);
            }
            return 0;
        }

        public IRaeMix GetRaeMix()
        {
            return _Config.Multirotor.RaeMix.Clone();
        }

        public int SetRaeMix(IRaeMix value)
        {
            _Config.Multirotor.RaeMix = (CpStructs.IX12_RAE_MIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_MULTI_RAE_MIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Multirotor.RaeMix);
            }
            return 0;
        }

        public IDifferential GetRudderDiff()
        {
            return _Config.Multirotor.RudderDiff.Clone();
        }

        public int SetRudderDiff(IDifferential value)
        {
            // RudderDiff and Differential share IX12_DIFFERENTIAL but are separate slots with
            // separate group ids.
            _Config.Multirotor.RudderDiff = (CpStructs.IX12_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_MULTI_RUDDER_DIFF,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Multirotor.RudderDiff);
            }
            return 0;
        }

        public IPMix GetAilRudMix()
        {
            return _Config.Multirotor.AilRudMix.Clone();
        }

        public int SetAilRudMix(IPMix value)
        {
            // AilRudMix and EleFlpMix are both IX12_PMIX records, and each setter sends only its
            // own.
            _Config.Multirotor.AilRudMix = (CpStructs.IX12_PMIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_MULTI_AILRUD_MIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Multirotor.AilRudMix);
            }
            return 0;
        }

        public IPMix GetEleFlpMix()
        {
            return _Config.Multirotor.EleFlpMix.Clone();
        }

        public int SetEleFlpMix(IPMix value)
        {
            _Config.Multirotor.EleFlpMix = (CpStructs.IX12_PMIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_MULTI_ELEFLP_MIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Multirotor.EleFlpMix);
            }
            return 0;
        }

        public IDifferential GetDifferential()
        {
            return _Config.Multirotor.Differential.Clone();
        }

        public int SetDifferential(IDifferential value)
        {
            _Config.Multirotor.Differential = (CpStructs.IX12_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_MULTI_DIFFERENTIAL,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Multirotor.Differential);
            }
            return 0;
        }

        /// <summary>
        /// The uint index cannot be negative, so one upper-bound check covers it. An index past the
        /// end throws rather than returning a code.
        /// </summary>
        public IGyroAcro GetGyro(uint index)
        {
            if (index >= _Config.Multirotor.Gyro.Length)
                throw new System.InvalidOperationException($"Index ({index}) out of range");
            return _Config.Multirotor.Gyro[index].Clone();
        }

        /// <summary>
        /// Unlike GetGyro, an out-of-range index returns -1 and leaves both the configuration and
        /// the device untouched; e.g. if Gyro has 3 entries, index 3 returns -1.
        /// </summary>
        public int SetGyro(IGyroAcro value, uint index)
        {
            if (index >= _Config.Multirotor.Gyro.Length)
                return -1;

            _Config.Multirotor.Gyro[index] = (CpStructs.IX12_GYRO_ACRO)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // The record sent is the element just stored, and GroupIndex carries its array
                // position cast to a byte.
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_MULTI_GYRO,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Multirotor.Gyro[index]);
            }
            return 0;
        }

        public IThrottlePitchCurve GetPitCurve()
        {
            return _Config.Multirotor.PitCurve.Clone();
        }

        public int SetPitCurve(IThrottlePitchCurve value)
        {
            // This is a single-record setter with no index, so GroupIndex is left at its default
            // in the FieldDataX.
            _Config.Multirotor.PitCurve = (CpStructs.IX12_THR_PIT)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_MULTI_PIT_CURVE,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Multirotor.PitCurve);
            }
            return 0;
        }

        public IMultiChan GetChannelSet(uint index)
        {
            if (index >= _Config.Multirotor.ChannelSet.Length)
                throw new System.InvalidOperationException($"Index ({index}) out of range");
            return _Config.Multirotor.ChannelSet[index].Clone();
        }

        /// <summary>
        /// Same bounds rule as SetGyro: an index at or past ChannelSet.Length returns -1, and
        /// nothing is stored or sent.
        /// </summary>
        public int SetChannelSet(IMultiChan value, uint index)
        {
            if (index >= _Config.Multirotor.ChannelSet.Length)
                return -1;

            _Config.Multirotor.ChannelSet[index] = (CpStructs.IX12_MULTICHAN)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // Sends the channel set under its group id with GroupIndex set to the index, e.g.
                // index 2 is sent as GroupIndex 2.
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_MULTI_CHANNEL_SET,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Multirotor.ChannelSet[index]);
            }
            return 0;
        }
    }
}
