/*
 * Keeps one channel-processor configuration in _Config and serves it through IChanProc; _Config is
 * an IX12_CHANPROC subtype picked by aircraft type. Getters hand out clones and setters store
 * clones. When write-through is on and a connection exists, a setter also sends the changed field
 * to the CP under a group/subgroup field id. The whole configuration moves as bytes
 * (ToBytes/FromBytes), as JSON (Serialize/Deserialize), or over the CP in 128-byte chunks by push,
 * pull and default pull, each checked by CRC and tried at most twice. Whenever _Config is
 * replaced, UpdateAircraftSubStructure rebuilds the matching subtype wrapper over _cp and _Config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Model;
using IX12Implementation.CpStructs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IXInterface.Constants;
using Shared;

namespace IX12Implementation.Model
{
    /// <summary>
    /// Subtype data is reached through the Acro, Helicopter, Sailplane and Multirotor accessors.
    /// After UpdateAircraftSubStructure only the one matching AircraftType is non-null. A freshly
    /// constructed instance has none built yet, so all four throw until FromBytes, Deserialize or a
    /// successful pull has run.
    /// </summary>
    public class IX12ChanProc : IChanProc
    {
        #region Private Nested Classes
        #endregion

        #region Private Properties
        private ICPComms _cp;// CP Comms instantiated at IX level and passed in.
        /// <summary>
        /// The live configuration. Deserialize (on a type change), FromBytes and the pull methods
        /// replace it wholesale; the setters below edit it in place.
        /// </summary>
        private IX12_CHANPROC _Config = null;
        /// <summary>
        /// Subtype wrappers. At most one is non-null at a time, chosen by
        /// UpdateAircraftSubStructure from AircraftType, and each is built from the current _cp and
        /// _Config.
        /// </summary>
        private IAcro _acro = null;
        private ISailplane _sailplane = null;
        private IHelicopter _helicopter = null;
        private IMultirotor _multirotor = null;
        // CP Communication timeout for dump, push, pull, etc., in milliseconds
        private const int PUSH_PULL_TIMEOUT = 250;
        /// <summary>
        /// Size of every push and pull transfer. Chunk counts are the CP size divided by this with
        /// integer division, so a size of 7296 bytes gives 57 chunks, and chunk n covers bytes
        /// n*128 through n*128+127.
        /// </summary>
        private const byte CHAN_PROC_DUMP_CHUNKSIZE = 128;
        /// <summary>
        /// Transfer state shared by the Start, chunk, Verify and Finish helpers. StartCpPush,
        /// StartCpPull and StartDefaultPull set the size and count, and the chunk methods reject
        /// any index at or above the count.
        /// </summary>
        private int _cpTotalSize;
        private int _cpNumChuncks;
        /// <summary>
        /// Collects pulled bytes until a Finish call converts them or a Cancel call drops them. It
        /// is null outside a pull, and PullCpChunk and PullDefaultChunk then return -1, so a chunk
        /// read before a Start call or after a cancel fails instead of appending.
        /// </summary>
        private List<byte> _cpBuffer;
        /// <summary>
        /// Starts true, so a new instance sends each setter change to the CP at once as long as a
        /// connection was given.
        /// </summary>
        private bool _enableWriteThrough = true;
        #endregion

        #region Public Properties

        /// <summary>
        /// Fixed value reported to callers. The transfer code does not read it and takes its size
        /// from CpUtilities.GetCpSize instead.
        /// </summary>
        public uint StructureSize { get; } = 7296;

        /// <summary>
        /// Maximum number of curve points supported.
        /// </summary>
        public uint MaximumCurvePointsSupported { get; } = 7;
        /// <summary>
        /// Number of flight modes supported by Acro.
        /// </summary>
        public uint AcroFlightModes { get; } = 5;
        /// <summary>
        /// Number of flight modes supported by Sailplane.
        /// </summary>
        public uint SailFlightModes { get; } = 10;

        /// <summary>
        /// Fixed counts reported to callers. The index checks in the get and set methods use the
        /// lengths of the arrays in _Config, not these values.
        /// </summary>
        public int NumAnalogs { get; } = 12;
        public int NumSpecials { get; } = 2;
        public int NumSoftSwitches { get; } = 13;
        public int NumDigitals { get; } = 25;
        public int NumTrims { get; } = 10;
        public int NumTrimIds { get; } = 12;
        public int NumDrExpos { get; } = 3;
        public int NumPMixes { get; } = 24;
        public int NumTweaks { get; } = 4;
        public int NumSequencers { get; } = 5;
        public int SequencerNameLength { get; } = 11;
        public int NumServos { get; } = 20;
        public int NumCenterReports { get; } = 13;
        public int NumLogicalSwitches { get; } = 4;
        public int NumComboSwitches { get; } = 2;
        public int NumVirtualSwitches { get; } = 4;

        #endregion

        #region CP Field Ids
        /// <summary>
        /// Field id for the chunked dump, used by both PullCpChunk and PushCpChunk. Both overwrite
        /// its SubGroupIndex with the chunk number before each transfer, so a push and a pull on
        /// the same instance must not run at the same time.
        /// </summary>
        protected IFieldData _CProcDumpfieldId = new FieldDataX
        {
            GroupId = 0xD5,
            GroupIndex = 0x00,
            SubGroupId = 0x02,
            SubGroupIndex = 0x00
        };
        /// <summary>
        /// StartDefaultPull writes the model type to this field to ask the CP to prepare the
        /// default configuration for that type.
        /// </summary>
        private IFieldData _defPullStartFieldData = new FieldDataX
        {
            GroupId = 0xD5,
            GroupIndex = 0x00,
            SubGroupId = 0x05,
            SubGroupIndex = 0x00
        };
        /// <summary>
        /// Field id for default-configuration chunks; PullDefaultChunk overwrites its SubGroupIndex
        /// with the chunk number before each read.
        /// </summary>
        private IFieldData _defCpPullFieldId = new FieldDataX
        {
            GroupId = 0xD5,
            GroupIndex = 0x00,
            SubGroupId = 0x06,
            SubGroupIndex = 0x00
        };
        /// <summary>
        /// CRC of the default configuration the CP prepared. PullDefaultModelCrc reads it after
        /// StartDefaultPull has asked for that default.
        /// </summary>
        private IFieldData _defCrcFieldData = new FieldDataX
        {
            GroupId = 0xD5,
            GroupIndex = 0x00,
            SubGroupId = 0x07,
            SubGroupIndex = 0x00
        };
        /// <summary>
        /// CRC of the CP's current model. PullModelCrc reads it before a pull, and VerifyCpPull
        /// reads it again on a mismatch.
        /// </summary>
        private IFieldData _crcFieldData = new FieldDataX
        {
            GroupId = 0x99,
            GroupIndex = 0x00,
            SubGroupId = 0x05,
            SubGroupIndex = 0x00
        };
        #endregion

        #region Construction and Cloning
        /// <summary>
        /// Starts with an acro configuration but builds no subtype wrapper, so AircraftType reads
        /// ACRO while the Acro accessor still throws. cp may be null; write-through in this class
        /// is then skipped, and pushes and pulls return LOCAL_E_FAIL.
        /// </summary>
        public IX12ChanProc(ICPComms cp)
        {
            _cp = cp;
            _Config = new IX12_CHANPROC_ACRO();
        }
        /// <summary>
        /// The copy goes through ToBytes and FromBytes, so the clone gets a configuration rebuilt
        /// from this one's bytes and its own subtype wrapper. Its EnableWriteThrough is the
        /// constructor's default of true, not this instance's flag.
        /// </summary>
        public IChanProc Clone(ICPComms cp = null)
        {
            // A connection passed in goes to the clone only; this instance keeps its own.
            var newCP = new IX12ChanProc(cp ?? _cp);
            // Copy the data from this chan proc to the new one.
            newCP.FromBytes(ToBytes());
            return newCP;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Setting the flag passes it on to whichever subtype wrapper exists.
        /// UpdateAircraftSubStructure copies it into each newly built wrapper, so wrappers built
        /// later follow it too.
        /// </summary>
        public bool EnableWriteThrough
        {
            get { return _enableWriteThrough; }
            set
            {
                _enableWriteThrough = value;
                if (null != _acro)
                {
                    _acro.EnableWriteThrough = value;
                }
                if (null != _sailplane)
                {
                    _sailplane.EnableWriteThrough = value;
                }
                if (null != _helicopter)
                {
                    _helicopter.EnableWriteThrough = value;
                }
                if (null != _multirotor)
                {
                    _multirotor.EnableWriteThrough = value;
                }
            }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Writes the whole active configuration object as indented JSON, including its
        /// AircraftType, which Deserialize reads back to pick the subtype.
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(_Config, Newtonsoft.Json.Formatting.Indented);
        }
        /// <summary>
        /// Picks the config subtype from the JSON's AircraftType, passing ACRO as the fallback. A
        /// new object is created only when there is none or the type differs; with the same type,
        /// the existing object is deserialized into. An unrecognised type throws before _Config
        /// changes. convert4096 is handed unchanged to the config's own Deserialize, and the
        /// subtype wrapper is rebuilt afterwards in every case.
        /// </summary>
        public void Deserialize(string value, bool convert4096)
        {
            bool createnew = false;
            // Malformed JSON throws here, before _Config is touched.
            var o = JObject.Parse(value);
            var mType = JUtils.GetModelType(o["AircraftType"], ModelType.ACRO);

            if (null == _Config)
            {
                createnew = true;
            }
            else
            {
                if (_Config.AircraftType != mType)
                {
                    createnew = true;
                }
            }
            if (createnew)
            {
                // Create a new subtype
                switch (mType)
                {
                    case ModelType.ACRO:
                        _Config = new IX12_CHANPROC_ACRO();
                        break;
                    case ModelType.HELI:
                        _Config = new IX12_CHANPROC_HELI();
                        break;
                    case ModelType.GLIDER:
                        _Config = new IX12_CHANPROC_SAIL();
                        break;
                    case ModelType.MULTI:
                        _Config = new IX12_CHANPROC_MULTI();
                        break;
                    default:
                        throw new Exception();
                }
            }
            _Config.Deserialize(o, convert4096);
            UpdateAircraftSubStructure();
        }
        #endregion

        #region Conversion bytes to and from
        /// <summary>
        /// Returns the CP byte image of the active configuration; PushToCP sends this same image
        /// chunk by chunk.
        /// </summary>
        public byte[] ToBytes()
        {
            return _Config.ToBytes();
        }
        /// <summary>
        /// CpUtilities.CpFromBytes decides the subtype from the bytes, so this can change
        /// AircraftType; the wrapper is rebuilt to match.
        /// </summary>
        public void FromBytes(byte[] bytes)
        {
            _Config = CpUtilities.CpFromBytes(bytes);
            UpdateAircraftSubStructure();
        }
        #endregion

        #region CP Push, Pull and Dump Methods
        /// <summary>
        /// Sends the configuration to the CP in chunks, then has the CP report a CRC of what it
        /// received and compares it with the CRC of the local bytes. A mismatch repeats the whole
        /// chunk transfer once. On success it marks the push complete and returns the chunk count;
        /// otherwise it returns LOCAL_E_FAIL. extraSteps only widens the progress scale, so the
        /// caller can report its own steps after this one.
        /// </summary>
        public int PushToCP(EventHandler<int> progressHandler, int extraSteps)
        {
            int retval = 0;
            bool success = false;
            int progress = 0;
            // Start the cp push...
            var nChunks = StartCpPush();
            // Account for the extra steps shown to the user.
            var totalSteps = nChunks + extraSteps;
            int nProgress = 0;

            // The image and its CRC are computed once, before any chunk is sent, so both passes
            // send and check the same bytes.
            var cpBytes = _Config.ToBytes();
            var calcCrc = CrcUtils.CalculateCRC(cpBytes);
            // Spin twice...
            bool needRetry = false;
            // needRetry becomes true only once the CRC check passes, which ends the loop. i runs 1
            // then 0, so there are at most two passes.
            for (var i = 1; (false == needRetry && i >= 0); --i)
            {
                success = true;
                nProgress = 0;
                // Now iterate as long as there are chuncks
                for (var n = 0; n < nChunks; ++n)
                {
                    // A fresh buffer for each chunk, filled with the 128 bytes at offset n*128 of
                    // the image; chunk 3, for example, carries bytes 384 to 511.
                    var buffer = new byte[CHAN_PROC_DUMP_CHUNKSIZE];
                    var offset = n * CHAN_PROC_DUMP_CHUNKSIZE;
                    Array.Copy(cpBytes, offset, buffer, 0, CHAN_PROC_DUMP_CHUNKSIZE);
                    var cRet = PushCpChunk((byte)n, buffer);
                    if (cRet < 0)
                    {
                        success = false;
                        break;
                    }
                    // Progress is computed before the step counter moves, so the first chunk
                    // reports 0 percent. With 57 chunks and 3 extra steps, totalSteps is 60 and
                    // the last chunk reports 56*100/60 = 93, leaving the rest of the bar for the
                    // caller.
                    progress = (nProgress * 100) / totalSteps;
                    if (null != progressHandler)
                    {
                        progressHandler(this, progress);
                    }
                    ++nProgress;
                    // Give the cp a chance to catch up
                    System.Threading.Tasks.Task.Delay(80).Wait();
                }
                // Verification runs after every pass. Only the CRC reported by the CP decides
                // whether a second pass is made.
                if (VerifyCpPush(calcCrc))
                {
                    needRetry = true;
                }
                else
                {
                    success = false;
                    SollazaLogger.WriteLine("!!!! CP Push failed, retrying.");
                }
            }
            // Now clean up.
            if (success)
            {
                // Do what's necessary to finish the push...
                FinishCpPush();
                // Success returns the number of chunks sent, a positive count, rather than 0.
                retval = nChunks;
            }
            else
            {
                CancleCpPush();
                retval = (int)Errors.LOCAL_E_FAIL;
            }
            return retval;
        }
        /// <summary>
        /// Reads the CP's model CRC once, then pulls every chunk into _cpBuffer and checks the CRC
        /// of the collected bytes against it. A chunk error or CRC mismatch starts one more full
        /// pass with a fresh buffer. On success the pulled bytes replace _Config, the subtype
        /// wrapper is rebuilt and the chunk count is returned; otherwise the buffer is dropped and
        /// LOCAL_E_FAIL returned. extraSteps only widens the progress scale.
        /// </summary>
        public int PullFromCP(EventHandler<int> progressHandler, int extraSteps)
        {
            int retval = 0;
            bool success = false; ;
            int progress = 0;
            bool needRetry = false;
            int totalSteps = 0, nProgress = 0;
            // Taken once, before the first pass, and not re-read per pass; VerifyCpPull reads it
            // again itself when the comparison fails. Without a connection, or before it is
            // initialized, this is 0.
            var calcCrc = PullModelCrc();
            // Iterate until success, or only try twice.
            for (int i = 1; (false == needRetry && i >= 0); --i)
            {
                // StartCpPull runs on each pass and replaces _cpBuffer with an empty list, so the
                // second pass never appends to the first pass's bytes.
                int nChunks = StartCpPull();
                totalSteps = nChunks + extraSteps;
                nProgress = 0;
                success = true;
                // Do a pull
                for (int n = 0; n < nChunks; ++n)
                {
                    // Chunk n is read from the dump field with SubGroupIndex n. A negative result
                    // abandons the pass without verifying, and the loop moves on to the next pass
                    // if one is left.
                    if (PullCpChunk((byte)n) < 0)
                    {
                        success = false;
                        break;
                    }
                    progress = (nProgress * 100) / totalSteps;
                    if (null != progressHandler)
                    {
                        progressHandler(this, progress);
                    }
                    ++nProgress;
                }
                if (success)
                {
                    if (VerifyCpPull(calcCrc))
                    {
                        // _Config is replaced rather than updated in place, and the wrappers are
                        // rebuilt. A subtype wrapper obtained from an accessor before this point
                        // is no longer the one this instance uses.
                        _Config = FinishCpPull();
                        UpdateAircraftSubStructure();
                        retval = nChunks;
                        // needRetry true ends the loop here.
                        needRetry = true;
                    }
                    else
                    {
                        SollazaLogger.WriteLine("!!!! CP Pull failed, retrying.");
                        CancleCpPull();
                        success = false;
                    }
                }
            }
            // Reached after a chunk failure or a CRC mismatch on the last pass. Cancelling again
            // only sets the buffer to null once more.
            if (false == success)
            {
                // On failure, cancel the pull...
                CancleCpPull();
                retval = (int)Errors.LOCAL_E_FAIL;
            }
            return retval;
        }

        /// <summary>
        /// Asks the CP to prepare its default configuration for aircraftType, then pulls and
        /// CRC-checks it as PullFromCP does, at most twice. On success the default replaces _Config
        /// and the chunk count is returned. On failure LOCAL_E_FAIL is returned and _Config is left
        /// as it was. There are no extra progress steps.
        /// </summary>
        public int PullDefaultFromCP(EventHandler<int> progressHandler, IXInterface.Constants.ModelType aircraftType)
        {
            int retVal = 0;
            bool success = false;
            int progress = 0;
            bool needRetry = false;
            int totalSteps = 0, nProgress = 0;
            // Iterate until success, or only try twice.
            for (int i = 1; (false == needRetry && i >= 0); --i)
            {
                // The start request is re-sent on each pass, so the second pass has the CP prepare
                // the default again before the CRC and chunks are read.
                int nChunks = StartDefaultPull(aircraftType);
                // With no extra steps, the last of 57 chunks reports 56*100/57 = 98 percent; 100
                // is never reported here.
                totalSteps = nChunks;
                nProgress = 0;
                // Capture the crc after we tell it to start
                var pulledCrc = PullDefaultModelCrc();
                success = true;
                // Do a pull
                for (int n = 0; n < nChunks; ++n)
                {
                    if (PullDefaultChunk((byte)n) < 0)
                    {
                        success = false;
                        break;
                    }
                    progress = (nProgress * 100) / totalSteps;
                    if (null != progressHandler)
                    {
                        progressHandler(this, progress);
                    }
                    ++nProgress;
                }
                if (success)
                {
                    // Unlike VerifyCpPull, this check does not re-read the CRC on a mismatch. The
                    // next pass reads a new CRC after its own start request.
                    if (VerifyDefaultPull(pulledCrc))
                    {
                        _Config = FinishDefaultPull();
                        UpdateAircraftSubStructure();
                        retVal = nChunks;
                        needRetry = true;
                    }
                    else
                    {
                        SollazaLogger.WriteLine("!!!! Default CP Pull failed, retrying.");
                        CancleDefaultPull();
                        success = false;
                    }
                }
            }
            if (false == success)
            {
                // On failure, cancel the pull...
                CancleDefaultPull();
                retVal = (int)Errors.LOCAL_E_FAIL;
            }
            return retVal;
        }
        #endregion

        #region Primary Model Type and Subtypes, and Params
        /// <summary>
        /// The setter changes the stored type and sends it as one byte. It neither rebuilds the
        /// subtype wrappers nor changes the config's subtype; only Deserialize, FromBytes and the
        /// pulls do that.
        /// </summary>
        public ModelType AircraftType
        {
            get { return _Config.AircraftType; }
            set
            {
                _Config.AircraftType = value;
                // Write-through here and in the setters below needs both the flag and a
                // connection. Otherwise only the local copy changes, and the CP gets the value at
                // the next push.
                if (EnableWriteThrough && null != _cp)
                {
                    var fId = new FieldDataX
                    {
                        GroupId = 0x01,
                        SubGroupId = 0x01
                    };
                    _cp.SetField(fId, (byte)_Config.AircraftType);
                }
            }
        }
        /// <summary>
        /// The value is cut to a byte before it is stored, so 300 is stored and sent as 44, and the
        /// getter then returns 44.
        /// </summary>
        public uint SubTypeA
        {
            get { return _Config.SubTypeA; }
            set
            {
                _Config.SubTypeA = (byte)value;
                if (EnableWriteThrough && null != _cp)
                {
                    var fId = new FieldDataX
                    {
                        GroupId = 0x01,
                        SubGroupId = 0x02
                    };
                    _cp.SetField(fId, _Config.SubTypeA);
                }
            }
        }
        public uint SubTypeB
        {
            get { return _Config.SubTypeB; }
            set
            {
                _Config.SubTypeB = (byte)value;
                if (EnableWriteThrough && null != _cp)
                {
                    var fId = new FieldDataX
                    {
                        GroupId = 0x01,
                        SubGroupId = 0x03
                    };
                    _cp.SetField(fId, _Config.SubTypeB);
                }
            }
        }
        /// <summary>
        /// The stored value keeps 16 bits, e.g. 0x0123. The CP receives one byte: 0x23 for
        /// non-glider types, or the device number from DevId2Int for gliders.
        /// </summary>
        public uint SubTypeC
        {
            get { return _Config.SubTypeC; }
            set
            {
                _Config.SubTypeC = (ushort)value;
                if (EnableWriteThrough && null != _cp)
                {
                    var fId = new FieldDataX
                    {
                        GroupId = 0x01,
                        SubGroupId = 0x04
                    };
                    // This is tricky because this is one byte in cp, but represented in model as a ushort, since
                    // it's a devid
                    byte val = (byte)_Config.SubTypeC;
                    // If it's a sailplane, we need to map from devid to a byte.
                    if (ModelType.GLIDER == _Config.AircraftType)
                    {
                        val = (byte)DevIdMap.DevId2Int((DEVID)_Config.SubTypeC);
                    }
                    _cp.SetField(fId, val);
                }
            }
        }

        public uint SubTypeD
        {
            get { return _Config.SubTypeD; }
            set
            {
                _Config.SubTypeD = (byte)value;
                if (EnableWriteThrough && null != _cp)
                {
                    var fId = new FieldDataX
                    {
                        GroupId = 0x01,
                        SubGroupId = 0x08
                    };
                    _cp.SetField(fId, _Config.SubTypeD);
                }
            }
        }

        /// <summary>
        /// Like the other byte-backed settings, only the low 8 bits of the value are kept and sent.
        /// </summary>
        public uint TrimMode
        {
            get { return _Config.TrimMode; }
            set
            {
                _Config.TrimMode = (byte)value;
                if (EnableWriteThrough && null != _cp)
                {
                    var fId = new FieldDataX
                    {
                        GroupId = 0x01,
                        SubGroupId = 0x06
                    };
                    _cp.SetField(fId, _Config.TrimMode);
                }
            }
        }

        /// <summary>
        /// The CP receives the stored byte, not the original uint.
        /// </summary>
        public uint ThrTrimRev
        {
            get { return _Config.ThrTrimRev; }
            set
            {
                _Config.ThrTrimRev = (byte)value;
                if (EnableWriteThrough && null != _cp)
                {
                    var fId = new FieldDataX
                    {
                        GroupId = 0x01,
                        SubGroupId = 0x07
                    };
                    _cp.SetField(fId, _Config.ThrTrimRev);
                }
            }
        }
        /// <summary>
        /// Stored and sent without the byte cast that the settings above use.
        /// </summary>
        public uint TrimTypeMask
        {
            get { return _Config.TrimTypeMask; }
            set
            {
                _Config.TrimTypeMask = value;
                if (EnableWriteThrough && null != _cp)
                {
                    var fId = new FieldDataX
                    {
                        GroupId = 0x01,
                        SubGroupId = 0x09
                    };
                    _cp.SetField(fId, _Config.TrimTypeMask);
                }
            }
        }
        #endregion

        #region Data for IChanProc InputGroup
        public IInputData GetAnalog(DEVID devId)
        {
            // DevId2Int maps the device id to the transmitter's number. Analog inputs are numbered
            // from the number of DEVID_ANALOG1, so the first analog maps to slot 0, and ids outside
            // the array give null instead of an exception.
            var idx = (int)DevIdMap.DevId2Int(devId) - (int)DevIdMap.DevId2Int(DEVID.DEVID_ANALOG1);
            if (idx < 0 || idx >= _Config.Analog.Length)
            {
                return null;
            }

            // Callers get a clone, so editing it changes nothing until it is passed back through
            // SetAnalog; the other getters behave the same way.
            return _Config.Analog[idx].Clone();
        }
        /// <summary>
        /// Stores a clone of value in the analog slot and, with write-through, sends the whole
        /// slot. The CP field uses the device number uid as GroupIndex, not the array index idx:
        /// ANALOG1 sits in slot 0 locally but goes to the CP under its own device number. An id
        /// outside the array returns LOCAL_E_INVALIDARG and changes nothing. The cast to
        /// IX12_INPUT_DATA throws for any other implementation.
        /// </summary>
        public int SetAnalog(IInputData value, DEVID devId)
        {
            var uid = DevIdMap.DevId2Int(devId);
            var idx = (int)uid - (int)DevIdMap.DevId2Int(DEVID.DEVID_ANALOG1);
            if (idx < 0 || idx >= _Config.Analog.Length)
            {
                return (int)Errors.LOCAL_E_INVALIDARG;
            }
            _Config.Analog[idx] = (IX12_INPUT_DATA)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.ANALOG,
                    GroupIndex = (byte)uid,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.Analog[idx]);
            }
            return 0;
        }
        /// <summary>
        /// Special inputs are numbered from DEVID_SPECIAL1, as analogs are from DEVID_ANALOG1; ids
        /// outside the array give null.
        /// </summary>
        public ISpecialData GetSpecial(DEVID devId)
        {
            var idx = (int)DevIdMap.DevId2Int(devId) - (int)DevIdMap.DevId2Int(DEVID.DEVID_SPECIAL1);
            if (idx < 0 || idx >= _Config.Special.Length)
            {
                return null;
            }
            return _Config.Special[idx].Clone();
        }
        /// <summary>
        /// Only the source is written through: the CP gets the device number of SourceId as one
        /// byte in the SOURCE_CH subgroup. The rest of the cloned data stays local until a push.
        /// </summary>
        public int SetSpecial(ISpecialData value, DEVID devId)
        {
            var uid = DevIdMap.DevId2Int(devId);
            var idx = (int)uid - (int)DevIdMap.DevId2Int(DEVID.DEVID_SPECIAL1);
            if (idx < 0 || idx >= _Config.Special.Length)
            {
                return (int)Errors.LOCAL_E_INVALIDARG;
            }
            _Config.Special[idx] = (IX12_SPECIAL_DATA)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.SPECIAL,
                    GroupIndex = (byte)uid,
                    SubGroupId = (byte)CpPullSubGroupId.SOURCE_CH
                };

                _cp.SetField(fId, (byte)DevIdMap.DevId2Int(_Config.Special[idx].SourceId));
            }
            return 0;
        }
        public int NumTouchInputs { get; }
        public ITouchInput GetTouchInput(DEVID devId)
        {
            throw new NotImplementedException();
        }
        public int SetTouchInput(ITouchInput value, DEVID devId)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Soft switches are indexed by the raw enum difference from DEVID_SOFT_SW1, not through
        /// DevId2Int as the other inputs are. The DEVID values from SOFT_SW1 onward therefore have
        /// to be consecutive for an id to reach its slot. Out of range returns DEVID_INVALID.
        /// </summary>
        public DEVID GetSoftSwitch(DEVID devId)
        {
            var idx = (int)devId - (int)DEVID.DEVID_SOFT_SW1;
            if (idx < 0 || idx >= _Config.SoftSwitch.Length)
            {
                return DEVID.DEVID_INVALID;
            }
            return _Config.SoftSwitch[idx];
        }
        /// <summary>
        /// The CP field is addressed by idx in SubGroupIndex under group 0x01, and the stored DEVID
        /// is sent as its one-byte device number.
        /// </summary>
        public int SetSoftSwitch(DEVID value, DEVID devId)
        {
            var idx = (int)devId - (int)DEVID.DEVID_SOFT_SW1;
            if (idx < 0 || idx >= _Config.SoftSwitch.Length)
            {
                return (int)Errors.LOCAL_E_INVALIDARG;
            }
            _Config.SoftSwitch[idx] = value;
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = 0x01,
                    SubGroupId = 0x0B,
                    SubGroupIndex = (byte)idx
                };

                _cp.SetField(fId, (byte)DevIdMap.DevId2Int(_Config.SoftSwitch[idx]));
            }
            return 0;
        }
        /// <summary>
        /// Digital inputs are numbered from DEVID_DIGITAL1; ids outside the array give null.
        /// </summary>
        public IInputData GetDigital(DEVID devId)
        {
            var idx = (int)DevIdMap.DevId2Int(devId) - (int)DevIdMap.DevId2Int(DEVID.DEVID_DIGITAL1);
            if (idx < 0 || idx >= _Config.Digital.Length)
            {
                return null;
            }
            return _Config.Digital[idx].Clone();
        }
        /// <summary>
        /// Same pattern as SetAnalog: the local slot is found by offset from DEVID_DIGITAL1, and
        /// the CP field by the device number uid.
        /// </summary>
        public int SetDigital(IInputData value, DEVID devId)
        {

            var uid = DevIdMap.DevId2Int(devId);
            var idx = (int)uid - (int)DevIdMap.DevId2Int(DEVID.DEVID_DIGITAL1);
            if (idx < 0 || idx >= _Config.Digital.Length)
            {
                return (int)Errors.LOCAL_E_INVALIDARG;
            }
            _Config.Digital[idx] = (IX12_INPUT_DATA)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.DIGITAL,
                    GroupIndex = (byte)uid,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.Digital[idx]);
            }
            return 0;
        }
        /// <summary>
        /// Trims are numbered from DEVID_TRIM1; ids outside the array give null.
        /// </summary>
        public IInputTrim GetTrim(DEVID devId)
        {
            var idx = (int)DevIdMap.DevId2Int(devId) - (int)DevIdMap.DevId2Int(DEVID.DEVID_TRIM1);
            if (idx < 0 || idx >= _Config.Trim.Length)
            {
                return null;
            }
            return _Config.Trim[idx].Clone();
        }
        /// <summary>
        /// Same pattern as SetAnalog, with the offset taken from DEVID_TRIM1 and the CP GroupIndex
        /// set to uid.
        /// </summary>
        public int SetTrim(IInputTrim value, DEVID devId)
        {
            var uid = DevIdMap.DevId2Int(devId);
            var idx = (int)uid - (int)DevIdMap.DevId2Int(DEVID.DEVID_TRIM1);
            if (idx < 0 || idx >= _Config.Trim.Length)
            {
                return (int)Errors.LOCAL_E_INVALIDARG;
            }
            _Config.Trim[idx] = (IX12_INPUT_TRIM)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.TRIM,
                    GroupIndex = (byte)uid,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.Trim[idx]);
            }
            return 0;
        }

        #endregion

        #region Data for IChanProc ProgramGroup

        /// <summary>
        /// There is one flight-mode record, returned as a clone.
        /// </summary>
        public IFlightMode GetFlightMode()
        {
            return _Config.FlightMode.Clone();
        }
        /// <summary>
        /// Stores a clone and writes the flight-mode record, then makes a second write of the
        /// analog values from value.Analog converted by ServoRangeMap.To2048. The conversion
        /// applies only to the array sent to the CP; the stored flight mode keeps the values as
        /// given. The conversion runs even when write-through is off, but neither write is made
        /// then.
        /// </summary>
        public int SetFlightMode(IFlightMode value)
        {
            _Config.FlightMode = (IX12_FMODE)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.FMODE,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.FlightMode);
            }

            // Now just write the analog settings all at once. :)
            var analogArr = new AnalogArray();
            analogArr.Array = value.Analog.Select(an => (short)an).ToArray();

            // Convert them to 2048 space
            for (var i = 0; i < analogArr.Array.Length; i++)
            {
                analogArr.Array[i] = ServoRangeMap.To2048(analogArr.Array[i]);
            }

            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = 0x01,
                    SubGroupId = (byte)CpPullSubGroupId.ANALOGS
                };

                _cp.SetField(fId, analogArr);
            }
            return 0;
        }
        /// <summary>
        /// The index is unsigned, so only the upper bound is checked; an index past the end returns
        /// DEVID_INVALID.
        /// </summary>
        public DEVID GetTrimId(uint index)
        {
            if (index >= _Config.TrimId.Length)
            {
                return DEVID.DEVID_INVALID;
            }
            return _Config.TrimId[index];
        }
        /// <summary>
        /// The CP field is addressed by index in SubGroupIndex, and it receives the DEVID's device
        /// number as one byte.
        /// </summary>
        public int SetTrimId(DEVID value, uint index)
        {

            if (index >= _Config.TrimId.Length)
            {
                return (int)Errors.LOCAL_E_INVALIDARG;
            }
            _Config.TrimId[index] = value;
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = 0x01,
                    SubGroupId = (byte)CpPullSubGroupId.TRIM_ID,
                    SubGroupIndex = (byte)index
                };

                _cp.SetField(fId, (byte)DevIdMap.DevId2Int(_Config.TrimId[index]));
            }
            return 0;
        }
        /// <summary>
        /// Dual-rate/expo sets are numbered from DEVID_DREXPO1; ids outside the array give null.
        /// </summary>
        public IDualRateExpo GetDrExpo(DEVID devId)
        {
            var idx = (int)DevIdMap.DevId2Int(devId) - (int)DevIdMap.DevId2Int(DEVID.DEVID_DREXPO1);
            if (idx < 0 || idx >= _Config.DrExpo.Length)
            {
                return null;
            }
            return _Config.DrExpo[idx].Clone();
        }
        /// <summary>
        /// Same pattern as SetAnalog: local slot by offset from DEVID_DREXPO1, CP GroupIndex by the
        /// device number uid.
        /// </summary>
        public int SetDrExpo(IDualRateExpo value, DEVID devId)
        {

            var uid = DevIdMap.DevId2Int(devId);
            var idx = (int)uid - (int)DevIdMap.DevId2Int(DEVID.DEVID_DREXPO1);
            if (idx < 0 || idx >= _Config.DrExpo.Length)
            {
                return (int)Errors.LOCAL_E_INVALIDARG;
            }
            _Config.DrExpo[idx] = (IX12_DREXPO)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.DREXPO,
                    GroupIndex = (byte)uid,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.DrExpo[idx]);
            }
            return 0;
        }
        /// <summary>
        /// Mixes are numbered from DEVID_PMIX1; ids outside the array give null.
        /// </summary>
        public IPMix GetPMix(DEVID devId)
        {
            var idx = (int)DevIdMap.DevId2Int(devId) - (int)DevIdMap.DevId2Int(DEVID.DEVID_PMIX1);
            if (idx < 0 || idx >= _Config.PMix.Length)
            {
                return null;
            }
            return _Config.PMix[idx].Clone();
        }
        /// <summary>
        /// Same pattern as SetAnalog, with the offset taken from DEVID_PMIX1.
        /// </summary>
        public int SetPMix(IPMix value, DEVID devId)
        {
            var uid = DevIdMap.DevId2Int(devId);
            var idx = (int)uid - (int)DevIdMap.DevId2Int(DEVID.DEVID_PMIX1);
            if (idx < 0 || idx >= _Config.PMix.Length)
            {
                return (int)Errors.LOCAL_E_INVALIDARG;
            }
            _Config.PMix[idx] = (IX12_PMIX)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.P_MIX,
                    GroupIndex = (byte)uid,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.PMix[idx]);
            }
            return 0;
        }
        public IThrottleCut GetThrCut()
        {
            return _Config.ThrCut.Clone();
        }
        /// <summary>
        /// The single-record setters share one shape. They store a clone cast to the IX12 type,
        /// which throws for another implementation, then write the whole record with no GroupIndex
        /// set.
        /// </summary>
        public int SetThrCut(IThrottleCut value)
        {
            _Config.ThrCut = (IX12_THRCUT)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.THR_CUT,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.ThrCut);
            }
            return 0;
        }
        public IThrottlePitchCurve GetThrCurve()
        {
            return _Config.ThrCurve.Clone();
        }
        public int SetThrCurve(IThrottlePitchCurve value)
        {
            _Config.ThrCurve = (IX12_THR_PIT)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.THR_PIT,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.ThrCurve);
            }
            return 0;
        }
        public ICrackroll GetCrackroll()
        {
            return _Config.Crackroll.Clone();
        }
        public int SetCrackroll(ICrackroll value)
        {
            _Config.Crackroll = (IX12_CRACKROLL)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.CRACKROLL,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.Crackroll);
            }
            return 0;
        }
        /// <summary>
        /// Tweakers are addressed by position rather than by DEVID, and the same position becomes
        /// the CP GroupIndex.
        /// </summary>
        public ITweaker GetTweak(uint index)
        {
            if (index >= _Config.Tweak.Length)
            {
                return null;
            }
            return _Config.Tweak[index].Clone();
        }
        public int SetTweak(ITweaker value, uint index)
        {
            if (index >= _Config.Tweak.Length)
            {
                return (int)Errors.LOCAL_E_INVALIDARG;
            }
            _Config.Tweak[index] = (IX12_TWEAKER)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.TWEAKER,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.Tweak[index]);
            }
            return 0;
        }
        /// <summary>
        /// Sequencers are positional like tweakers; an index past the end gives null on read and
        /// LOCAL_E_INVALIDARG on write.
        /// </summary>
        public ISequencer GetSequencer(uint index)
        {
            if (index >= _Config.Sequencer.Length)
            {
                return null;
            }
            return _Config.Sequencer[index].Clone();
        }
        public int SetSequencer(ISequencer value, uint index)
        {
            if (index >= _Config.Sequencer.Length)
            {
                return (int)Errors.LOCAL_E_INVALIDARG;
            }
            _Config.Sequencer[index] = (IX12_SEQUENCER)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.SEQUENCER,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.Sequencer[index]);
            }
            return 0;
        }

        public ITrimMap GetTrimMap()
        {
            return _Config.TrimMap.Clone();
        }
        /// <summary>
        /// The trim map is written under group 0x01, like the other single settings, rather than
        /// under a group of its own.
        /// </summary>
        public int SetTrimMap(ITrimMap value)
        {
            _Config.TrimMap = (IX12_TRIMMAP)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = 0x01,
                    SubGroupId = (byte)CpPullSubGroupId.TRIMMAP
                };

                _cp.SetField(fId, _Config.TrimMap);
            }
            return 0;
        }

        public ITrainer GetTrainer()
        {
            return _Config.Trainer.Clone();
        }
        public int SetTrainer(ITrainer value)
        {
            _Config.Trainer = (IX12_TRAINER)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.TRAINER,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.Trainer);
            }
            return 0;
        }
        #endregion

        #region Data for IChanProc HardwareSetup Group
        /// <summary>
        /// Servos are positional; the index is both the array slot and the CP GroupIndex.
        /// </summary>
        public IServo GetServo(uint index)
        {
            if (index >= _Config.Servo.Length)
            {
                return null;
            }
            return _Config.Servo[index].Clone();
        }

        public int SetServo(IServo value, uint index)
        {
            if (index >= _Config.Servo.Length)
            {
                return (int)Errors.LOCAL_E_INVALIDARG;
            }
            _Config.Servo[index] = (IX12_SERVO)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.SERVO,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.Servo[index]);
            }
            return 0;
        }

        /// <summary>
        /// The stored byte is converted by RfFrameRateMap.NewToOld before it is sent, so the value
        /// written to the CP can differ from what the getter returns.
        /// </summary>
        public uint FrameRate
        {
            get { return _Config.FrameRate; }
            set
            {
                _Config.FrameRate = (byte)value;
                if (EnableWriteThrough && null != _cp)
                {
                    var fId = new FieldDataX
                    {
                        GroupId = 0x01,
                        SubGroupId = (byte)CpPullSubGroupId.FRAMERATE
                    };
                    uint val = RfFrameRateMap.NewToOld(_Config.FrameRate);
                    _cp.SetField(fId, val);
                }
            }
        }
        /// <summary>
        /// Cut to a byte, then stored and sent as that byte.
        /// </summary>
        public uint SerialProtocol
        {
            get { return _Config.SerialProtocol; }
            set
            {
                _Config.SerialProtocol = (byte)value;
                if (EnableWriteThrough && null != _cp)
                {
                    var fId = new FieldDataX
                    {
                        GroupId = 0x01,
                        SubGroupId = (byte)CpPullSubGroupId.SERPROTOCOL
                    };
                    _cp.SetField(fId, _Config.SerialProtocol);
                }
            }
        }
        /// <summary>
        /// Cut to a byte, so only the low eight mask bits are kept and sent.
        /// </summary>
        public uint RfAllowMask
        {
            get { return _Config.RfAllowMask; }
            set
            {
                _Config.RfAllowMask = (byte)value;
                if (EnableWriteThrough && null != _cp)
                {
                    var fId = new FieldDataX
                    {
                        GroupId = 0x01,
                        SubGroupId = (byte)CpPullSubGroupId.RFALLOW
                    };
                    _cp.SetField(fId, _Config.RfAllowMask);
                }
            }
        }

        /// <summary>
        /// Center reports use the analog numbering from DEVID_ANALOG1, so slot 0 holds ANALOG1's
        /// report.
        /// </summary>
        public ICenterReport GetCenterReport(DEVID devId)
        {
            var idx = (int)DevIdMap.DevId2Int(devId) - (int)DevIdMap.DevId2Int(DEVID.DEVID_ANALOG1);
            if (idx < 0 || idx >= _Config.CenterReport.Length)
            {
                return null;
            }
            return _Config.CenterReport[idx].Clone();
        }
        /// <summary>
        /// Same pattern as SetAnalog: the local slot comes from the offset, and the CP GroupIndex
        /// is the device number uid.
        /// </summary>
        public int SetCenterReport(ICenterReport value, DEVID devId)
        {
            var uid = DevIdMap.DevId2Int(devId);
            var idx = (int)uid - (int)DevIdMap.DevId2Int(DEVID.DEVID_ANALOG1);
            if (idx < 0 || idx >= _Config.CenterReport.Length)
            {
                return (int)Errors.LOCAL_E_INVALIDARG;
            }
            _Config.CenterReport[idx] = (IX12_CENTER_REPORT)value.Clone();
            if (EnableWriteThrough && null != _cp)
            {
                var fId = new FieldDataX
                {
                    GroupId = (byte)CpPullGroupId.CENTER_REP,
                    GroupIndex = (byte)uid,
                    SubGroupId = (byte)CpPullSubGroupId.DATA
                };

                _cp.SetField(fId, _Config.CenterReport[idx]);
            }
            return 0;
        }

        public uint StickMode
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Fixed at 12; the setter accepts and discards any value.
        /// </summary>
        public uint OutputChannelCount
        {
            get { return 12; }
            set { /* Do nothing. IX12 is always 12 */ }
        }
        #endregion

        #region Data for IChanProc Customer Channels Group
        public ILogicalSwitch GetLogicalSwitch(DEVID devId)
        {
            // Not in this version
            return null;
        }
        public int SetLogicalSwitch(ILogicalSwitch value, DEVID devId)
        {
            // Not in this version
            return -1;
        }

        public IComboSwitch GetComboSwitch(DEVID devId)
        {
            // Not in this version
            return null;
        }
        public int SetComboSwitch(IComboSwitch value, DEVID devId)
        {
            // Not in this version
            return -1;
        }

        public IVirtualInput GetVirtualSwitch(uint index)
        {
            // Not in this version
            return null;
        }

        public int SetVirtualSwitch(IVirtualInput value, uint index)
        {
            // Not in this version
            return -1;
        }

        #endregion

        #region Data for IChanProc Legacy Group
        /// <summary>
        /// Number of Analog Trims supported
        /// </summary>
        public int NumAnalogTrims { get; }

        public IAnalogTrim GetAnalogTrim(uint index)
        {
            throw new NotImplementedException();
        }

        public int SetAnalogTrim(IAnalogTrim value, uint index)
        {
            throw new NotImplementedException();
        }

        public IThrottleCut GetThrottleLimiter()
        {
            throw new NotImplementedException();
        }

        public int SetThrottleLimiter(IThrottleCut value)
        {
            throw new NotImplementedException();
        }

        public IThrottleKill GetThrottleKill()
        {
            throw new NotImplementedException();
        }

        public int SetThrottleKill(IThrottleKill value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Number of Generic Curves supported
        /// </summary>
        public int NumGenCurves { get; }

        public IGenCurve GetGenCurve(uint index)
        {
            throw new NotImplementedException();
        }

        public int SetGenCurve(IGenCurve value, uint index)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Sub Type Accessors
        /// <summary>
        /// Throws InvalidOperationException naming the current AircraftType when the acro wrapper
        /// is not built, e.g. for a heli configuration or a fresh instance.
        /// </summary>
        public IAcro Acro
        {
            get
            {
                if (null == _acro)
                {
                    throw new InvalidOperationException(
                        $"Accessing invalid model subtype: Requested(Acro), Actual({AircraftType})");
                }
                return _acro;
            }
        }

        /// <summary>
        /// Same rule as Acro: non-null only after UpdateAircraftSubStructure ran with a HELI
        /// configuration.
        /// </summary>
        public IHelicopter Helicopter
        {
            get
            {
                if (null == _helicopter)
                {
                    throw new InvalidOperationException(
                        $"Accessing invalid model subtype: Requested(Helicopter), Actual({AircraftType})");
                }
                return _helicopter;
            }
        }
        /// <summary>
        /// Non-null only after UpdateAircraftSubStructure ran with a GLIDER configuration.
        /// </summary>
        public ISailplane Sailplane
        {
            get
            {
                if (null == _sailplane)
                {
                    throw new InvalidOperationException(
                        $"Accessing invalid model subtype: Requested(Sailplane), Actual({AircraftType})");
                }
                return _sailplane;
            }
        }

        /// <summary>
        /// Non-null only after UpdateAircraftSubStructure ran with a MULTI configuration.
        /// </summary>
        public IMultirotor Multirotor
        {
            get
            {
                if (null == _multirotor)
                {
                    throw new InvalidOperationException(
                        $"Accessing invalid model subtype: Requested(Multirotor), Actual({AircraftType})");
                }
                return _multirotor;
            }
        }
        #endregion

        #region Private CP Callbacks to Setup Pull, Push, Capture, Etc
        /// <summary>
        /// Takes the size from CpUtilities.GetCpSize, divides it by 128 for the chunk count and
        /// starts an empty buffer. Unlike StartDefaultPull, it sends nothing to the CP.
        /// </summary>
        protected int StartCpPull()
        {
            // Start the pull...
            _cpTotalSize = CpUtilities.GetCpSize();
            _cpNumChuncks = _cpTotalSize / CHAN_PROC_DUMP_CHUNKSIZE;
            _cpBuffer = new List<byte>();

            return _cpNumChuncks;
        }
        /// <summary>
        /// Returns 0 and appends 128 bytes on success. Returns -1 with no connection, no active
        /// buffer, an out-of-range index, a failed read or any exception. Chunks are appended
        /// rather than placed by index, so they must be read in order 0, 1, 2 and so on.
        /// </summary>
        protected int PullCpChunk(byte nChunkNumber)
        {
            int retVal = -1;
            try
            {
                if (null == _cp || null == _cpBuffer || nChunkNumber >= _cpNumChuncks)
                {
                    retVal = -1;
                }
                else
                {
                    // Build the fieldpath
                    _CProcDumpfieldId.SubGroupIndex = nChunkNumber;
                    // Make fresh buffer to put these bytes into...
                    var buffer = new byte[CHAN_PROC_DUMP_CHUNKSIZE];
                    // Read the bytes from the cp and put them here.
                    if (_cp.ReadBytesWithRetry(_CProcDumpfieldId, buffer, PUSH_PULL_TIMEOUT) < 0)
                    {
                        retVal = -1;
                    }
                    else
                    {
                        // Add this buffer to the real buffer
                        _cpBuffer.AddRange(buffer);
                        retVal = 0;
                    }
                }
            }
            catch (Exception)
            {
                retVal = -1;
            }

            return retVal;
        }
        /// <summary>
        /// After the buffer is dropped, chunk reads fail until the next StartCpPull.
        /// </summary>
        protected void CancleCpPull()
        {
            _cpBuffer = null;
        }
        /// <summary>
        /// Compares the pulled bytes' CRC with the CRC read before the pull. On a mismatch the CP's
        /// CRC is read once more and compared again, so the pull passes if either read matches.
        /// _cpBuffer must be non-null; PullFromCP calls this only after every chunk succeeded.
        /// </summary>
        protected bool VerifyCpPull(uint cpCrc)
        {
            var calcCrc = CrcUtils.CalculateCRC(_cpBuffer.ToArray());
            var ret = cpCrc == calcCrc;
            if (false == ret)
            {
                SollazaLogger.WriteLine("???? CP Pull crc mismatch, re-asking.");
                ret = PullModelCrc() == calcCrc;
            }
            return ret;
        }
        /// <summary>
        /// Returns null when no pull is active. Otherwise it converts the collected bytes with
        /// CpFromBytes and clears the buffer, so a pull can be finished only once.
        /// </summary>
        protected IX12_CHANPROC FinishCpPull()
        {
            if (null == _cpBuffer)
            {
                return null;
            }
            var bytes = _cpBuffer.ToArray();
            _cpBuffer = null;
            // Now convert to a config
            return CpUtilities.CpFromBytes(bytes);
        }
        /// <summary>
        /// Sends the model type as one byte to request the CP's default, but only when
        /// write-through is on and a connection exists; with write-through off the chunks are read
        /// without that request. Size, count and buffer are then set up as in StartCpPull.
        /// </summary>
        protected int StartDefaultPull(IXInterface.Constants.ModelType type)
        {
            var message = (byte)type;

            if (EnableWriteThrough && null != _cp)
            {
                // Tell the chan proc to prepare and send default config
                _cp.SetField(_defPullStartFieldData, message);
            }
            // Start the pull...
            _cpTotalSize = CpUtilities.GetCpSize();
            _cpNumChuncks = _cpTotalSize / CHAN_PROC_DUMP_CHUNKSIZE;
            _cpBuffer = new List<byte>();
            return _cpNumChuncks;
        }

        /// <summary>
        /// Same result codes as PullCpChunk, except that an exception from the read is not caught
        /// here and reaches the caller. Chunks must also be read in order, since each is appended.
        /// </summary>
        protected int PullDefaultChunk(byte nChunkNumber)
        {
            if (null == _cp || nChunkNumber >= _cpNumChuncks || null == _cpBuffer)
            {
                return -1;
            }

            // Build the fieldpath
            _defCpPullFieldId.SubGroupIndex = nChunkNumber;
            // Make fresh buffer to put these bytes into...
            var buffer = new byte[CHAN_PROC_DUMP_CHUNKSIZE];
            // Read the bytes from the cp and put them here.
            if (_cp.ReadBytesWithRetry(_defCpPullFieldId, buffer, PUSH_PULL_TIMEOUT) < 0)
            {
                return -1;
            }
            // Add this buffer to the real buffer
            _cpBuffer.AddRange(buffer);
            return 0;
        }
        protected void CancleDefaultPull()
        {
            _cpBuffer = null;
        }
        /// <summary>
        /// A single comparison with no re-read of the CRC.
        /// </summary>
        protected bool VerifyDefaultPull(uint cpCrc)
        {
            var calcCrc = CrcUtils.CalculateCRC(_cpBuffer.ToArray());
            return (cpCrc == calcCrc);
        }
        /// <summary>
        /// Same as FinishCpPull: null when no pull is active, otherwise the converted bytes, with
        /// the buffer cleared.
        /// </summary>
        protected IX12_CHANPROC FinishDefaultPull()
        {
            if (null == _cpBuffer)
            {
                return null;
            }
            var bytes = _cpBuffer.ToArray();
            _cpBuffer = null;
            // Now convert to a config
            return CpUtilities.CpFromBytes(bytes);
        }
        /// <summary>
        /// Returns 0 without a connection or before it is initialized, and VerifyDefaultPull then
        /// compares the pulled bytes' CRC against 0.
        /// </summary>
        private uint PullDefaultModelCrc()
        {
            uint calcCrc = 0;
            if (null != _cp && _cp.IsInitialized())
            {
                calcCrc = _cp.GetCPField<uint>(_defCrcFieldData);
            }
            return calcCrc;
        }
        /// <summary>
        /// Sets size and count as StartCpPull does but leaves _cpBuffer untouched, since a push
        /// sends straight from ToBytes.
        /// </summary>
        protected int StartCpPush()
        {
            // Push...
            _cpTotalSize = CpUtilities.GetCpSize();
            _cpNumChuncks = _cpTotalSize / CHAN_PROC_DUMP_CHUNKSIZE;

            return _cpNumChuncks;
        }
        /// <summary>
        /// Rejects an index at or above the count with -1 and otherwise returns 0. With no
        /// connection nothing is sent and 0 is still returned, so such a push fails at
        /// VerifyCpPush, which returns false without a connection.
        /// </summary>
        protected int PushCpChunk(byte nChunkNumber, byte[] bytes)
        {
            if (nChunkNumber >= _cpNumChuncks)
            {
                return -1;
            }

            _CProcDumpfieldId.SubGroupIndex = nChunkNumber;
            _cp?.SetFieldBytes(_CProcDumpfieldId, bytes, PUSH_PULL_TIMEOUT);

            return 0;
        }
        protected void CancleCpPush()
        {
        }
        /// <summary>
        /// The CRC the CP reports is compared with the CRC of the local image. A mismatch gets one
        /// more read before returning false, and no connection returns false at once.
        /// </summary>
        protected bool VerifyCpPush(uint cpCrc)
        {
            if (null == _cp)
            {
                return false;
            }
            // Have the CP calculate the crc
            var fieldId = new FieldDataX
            {
                GroupId = 0xD5,
                SubGroupId = (byte)CpPullSubGroupId.CALCULATE_CRC
            };

            // Get whatever was calculate on the cp, Then we don't have to pull it back down.
            uint calcCrc = _cp.GetCPField<uint>(fieldId);
            if (cpCrc != calcCrc)
            {
                SollazaLogger.WriteLine("???? CP Push crc mismatch, re-asking.");
                calcCrc = _cp.GetCPField<uint>(fieldId);
            }
            return (cpCrc == calcCrc);
        }
        /// <summary>
        /// Writes 0 to the PUSH_COMPLETE field; PushToCP calls this only after the CRC check
        /// passed.
        /// </summary>
        protected void FinishCpPush()
        {
            var fieldId = new FieldDataX
            {
                GroupId = 0xD5,
                SubGroupId = (byte)CpPullSubGroupId.PUSH_COMPLETE
            };
            _cp?.SetField(fieldId, (byte)0);
        }
        /// <summary>
        /// Reads the CRC of the CP's current model from _crcFieldData. Returns 0 without a
        /// connection or before it is initialized.
        /// </summary>
        private uint PullModelCrc()
        {
            uint calcCrc = 0;
            if (null != _cp && _cp.IsInitialized())
            {
                calcCrc = _cp.GetCPField<uint>(_crcFieldData);
            }
            return calcCrc;
        }
        #endregion

        /// <summary>
        /// Clears all four wrappers, then builds only the one matching AircraftType, passing _cp,
        /// _Config and the current write-through flag. Any other type leaves all four null, and
        /// every subtype accessor then throws.
        /// </summary>
        private void UpdateAircraftSubStructure()
        {
            _acro = null ;
            _sailplane = null;
            _helicopter = null;
            _multirotor = null;
            switch (AircraftType)
            {
                default:
                    break;
                case ModelType.ACRO:
                    _acro = new IX12Acro(_cp, _Config);
                    _acro.EnableWriteThrough = EnableWriteThrough;
                    break;
                case ModelType.HELI:
                    _helicopter = new IX12Helicopter(_cp, _Config);
                    _helicopter.EnableWriteThrough = EnableWriteThrough;
                    break;
                case ModelType.GLIDER:
                    _sailplane = new IX12Sailplane(_cp, _Config);
                    _sailplane.EnableWriteThrough = EnableWriteThrough;
                    break;
                case ModelType.MULTI:
                    _multirotor = new IX12Multirotor(_cp, _Config);
                    _multirotor.EnableWriteThrough = EnableWriteThrough;
                    break;
            }
        }

        /// <summary>
        /// Linear search for the first servo whose Name equals channelName; returns a clone and its
        /// index. With no match it returns null with servoIdx 0, which is also the first servo's
        /// index, so callers must test the result for null.
        /// </summary>
        public IServo FindServo(ChName channelName, out int servoIdx)
        {
            IServo servo = null;
            servoIdx = 0;
            // Look for the channel name in the _Config
            for (uint i = 0; i < _Config.Servo.Length; ++i)
            {
                if (_Config.Servo[i].Name == channelName)
                {
                    // Found the servo...
                    servo = GetServo(i);
                    servoIdx = (int)i;
                    break;
                }
            }
            return servo;
        }

        /// <summary>
        /// Same search as FindServo without cloning; returns true at the first servo with that
        /// name.
        /// </summary>
        public bool ServoExists(ChName channelName)
        {
            bool exists = false;
            // Look for the channel name in the _Config
            for (uint i = 0; i < _Config.Servo.Length; ++i)
            {
                if (_Config.Servo[i].Name == channelName)
                {
                    // Found the servo...
                    exists = true;
                    break;
                }
            }
            return exists;
        }

        public bool ComboSwitchConfigured(DEVID comboId)
        {
            // Not in IX12
            return false;
        }

        public bool LogicalSwitchConfigured(DEVID devId)
        {
            // Not in IX12
            return false;
        }
    }
}
