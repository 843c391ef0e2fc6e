using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using IX12Implementation;
using IX12Implementation.Model;
using IXInterface.Constants;
using IXInterface.CPComms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.IX12
{
    public class IX12ChanProcTests
    {
        /// <summary>
        /// The app's default template of a model type (IX12App/Assets), read as the app reads it.
        /// </summary>
        private static byte[] DefaultImage(ModelType type, [CallerFilePath] string here = "")
        {
            var name = type == ModelType.ACRO ? "defAcro" : type == ModelType.HELI ? "defHeli" : type == ModelType.GLIDER ? "defSail" : "defMulti";
            var path = Path.Combine(Path.GetDirectoryName(here), "..", "..", "IX12App", "Assets", name + ".json");
            return Convert.FromBase64String((string)JObject.Parse(File.ReadAllText(path))["Data"]);
        }

        /// <summary>
        /// A new model of the given type made from its default template, with values set through
        /// the model interfaces: a servo reverse and name, a dual rate, a throttle curve point,
        /// the trainer, a tweak, a center report and the trim map, then the type's own block: the
        /// acro engine name, the heli swash type and swashplate, the sailplane camber, the
        /// multirotor channel set.
        /// </summary>
        private static IX12ChanProc Model(ModelType type)
        {
            var cp = new IX12ChanProc(null);
            cp.FromBytes(DefaultImage(type));

            var servo = cp.GetServo(3);
            servo.Reverse = 1;
            servo.Name = ChName.CHNAME_RUD;
            cp.SetServo(servo, 3);

            var rates = DEVID.DEV_ELEV;
            var drExpo = cp.GetDrExpo(rates);
            drExpo.DualRateHigh[2] = 1500;
            cp.SetDrExpo(drExpo, rates);

            var curve = cp.GetThrCurve();
            curve.Curve[1].YValues[5] = -700;
            cp.SetThrCurve(curve);

            var trainer = cp.GetTrainer();
            trainer.MixRatio[13] = -100;
            trainer.ConditionIdF[5] = rates;
            trainer.WltGUId = 0x0123456789ABCDEF;
            cp.SetTrainer(trainer);

            var tweak = cp.GetTweak(3);
            tweak.ControlMask = 0x8001;
            cp.SetTweak(tweak, 3);

            var stick = DEVID.DEV_EXT_CENTER;
            var center = cp.GetCenterReport(stick);
            center.PosAction[2] = 7;
            cp.SetCenterReport(center, stick);

            var trimMap = cp.GetTrimMap();
            trimMap.RudTrim = 11;
            cp.SetTrimMap(trimMap);

            if (type == ModelType.ACRO)
            {
                var engines = cp.Acro.GetMultiEngine();
                engines.Engine[3].NameShort = "E4";
                cp.Acro.SetMultiEngine(engines);
            }
            if (type == ModelType.HELI)
            {
                cp.SubTypeA = 3;
                var swash = cp.Helicopter.GetSwashplate();
                swash.RatePitch = -1200;
                cp.Helicopter.SetSwashplate(swash);
            }
            if (type == ModelType.GLIDER)
            {
                var camber = cp.Sailplane.GetCamberPreset();
                camber.Efmsub[4].FlaperonRight = 321;
                cp.Sailplane.SetCamberPreset(camber);
            }
            if (type == ModelType.MULTI)
            {
                var set = cp.Multirotor.GetChannelSet(4);
                set.TrimActive = 9;
                cp.Multirotor.SetChannelSet(set, 4);
            }
            return cp;
        }

        [Theory]
        [InlineData(ModelType.ACRO)]
        [InlineData(ModelType.HELI)]
        [InlineData(ModelType.GLIDER)]
        [InlineData(ModelType.MULTI)]
        public void ImageSurvivesBytesRoundTrip(ModelType type)
        {
            var bytes = Model(type).ToBytes();
            Assert.Equal(7296, bytes.Length);
            Assert.Equal(0, bytes.Length % 128);

            var copy = new IX12ChanProc(null);
            copy.FromBytes(bytes);

            Assert.Equal(bytes, copy.ToBytes());
            Assert.Equal(type, copy.AircraftType);
            Assert.Equal(1u, copy.GetServo(3).Reverse);
            Assert.Equal(ChName.CHNAME_RUD, copy.GetServo(3).Name);
            var rates = DEVID.DEV_ELEV;
            Assert.Equal(1500, copy.GetDrExpo(rates).DualRateHigh[2]);
            Assert.Equal(-700, copy.GetThrCurve().Curve[1].YValues[5]);
            Assert.Equal(-100, copy.GetTrainer().MixRatio[13]);
            Assert.Equal(rates, copy.GetTrainer().ConditionIdF[5]);
            Assert.Equal(0x0123456789ABCDEFul, copy.GetTrainer().WltGUId);
            Assert.Equal(0x8001u, copy.GetTweak(3).ControlMask);
            Assert.Equal(7u, copy.GetCenterReport(DEVID.DEV_EXT_CENTER).PosAction[2]);
            Assert.Equal(11u, copy.GetTrimMap().RudTrim);
            if (type == ModelType.ACRO)
            {
                Assert.Equal("E4", copy.Acro.GetMultiEngine().Engine[3].NameShort);
            }
            if (type == ModelType.HELI)
            {
                Assert.Equal(3u, copy.SubTypeA);
                Assert.Equal(-1200, copy.Helicopter.GetSwashplate().RatePitch);
            }
            if (type == ModelType.GLIDER)
            {
                Assert.Equal(321, copy.Sailplane.GetCamberPreset().Efmsub[4].FlaperonRight);
            }
            if (type == ModelType.MULTI)
            {
                Assert.Equal(9u, copy.Multirotor.GetChannelSet(4).TrimActive);
            }
        }

        [Theory]
        [InlineData(ModelType.ACRO)]
        [InlineData(ModelType.HELI)]
        [InlineData(ModelType.GLIDER)]
        [InlineData(ModelType.MULTI)]
        public void DeserializeOfSerializedModelGivesSameImage(ModelType type)
        {
            var cp = Model(type);

            var copy = new IX12ChanProc(null);
            copy.Deserialize(cp.Serialize(), false);

            Assert.Equal(cp.ToBytes(), copy.ToBytes());
            Assert.Equal(cp.Serialize(), copy.Serialize());
        }

        /// <summary>
        /// Records the fields a model writes to the channel processor.
        /// </summary>
        public class FieldRecorder : DispatchProxy
        {
            public List<(uint FieldId, byte[] Bytes)> Sets = new List<(uint, byte[])>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == "SetField")
                {
                    Sets.Add((((IFieldData)args[0]).FieldId, ((ICPStruct)args[1]).ToBytes()));
                }
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }
        }

        [Fact]
        public void SettersWriteTheirRecordThroughUntilWriteThroughIsOff()
        {
            var comms = DispatchProxy.Create<ICPComms, FieldRecorder>();
            var cp = new IX12ChanProc(comms);
            cp.FromBytes(DefaultImage(ModelType.HELI));

            var swash = cp.Helicopter.GetSwashplate();
            swash.RatePitch = -1200;
            cp.Helicopter.SetSwashplate(swash);
            cp.SetTrainer(cp.GetTrainer());
            cp.EnableWriteThrough = false;
            cp.Helicopter.SetSwashplate(swash);

            var sets = ((FieldRecorder)comms).Sets;
            Assert.Equal(2, sets.Count);
            Assert.Equal((uint)GroupId.SG3_ID_HELI_SWASH_PLATE | (uint)CP_CmdCode.UPDATE << 16, sets[0].FieldId);
            Assert.Equal(((ICPStruct)cp.Helicopter.GetSwashplate()).ToBytes(), sets[0].Bytes);
            Assert.Equal((uint)GroupId.SG3_ID_TRAINER | (uint)CP_CmdCode.UPDATE << 16, sets[1].FieldId);
            Assert.Equal(62, sets[1].Bytes.Length);
        }

        /// <summary>
        /// The screens address records by their own device names (DEV_AIL + i on the dual rate
        /// screen, DEV_PILOT... on the center tone screen, DEVID_TRIM_THR + i, MIX1 + i): each
        /// reaches its record, which goes out under the transmitter's own number for it.
        /// </summary>
        [Fact]
        public void ScreenDeviceNamesReachTheirRecordUnderTheTransmitterNumber()
        {
            var comms = DispatchProxy.Create<ICPComms, FieldRecorder>();
            var cp = new IX12ChanProc(comms);
            cp.FromBytes(DefaultImage(ModelType.ACRO));

            Assert.Equal(0, cp.SetDrExpo(cp.GetDrExpo(DEVID.DEV_AIL + 2), DEVID.DEV_RUDD));
            Assert.Equal(0, cp.SetCenterReport(cp.GetCenterReport(DEVID.DEV_WINGMAN), DEVID.DEV_WINGMAN));
            Assert.Equal(0, cp.SetTrim(cp.GetTrim(DEVID.DEVID_TRIM_THR + 3), DEVID.DEVID_TRIM_RUD));
            Assert.Equal(0, cp.SetPMix(cp.GetPMix(DEVID.MIX1 + 23), DEVID.PMIX_A + 23));

            // Rudder dual rate 0x82, rudder stick 0x43, rudder trim 0x6F, the 24th mix 0xA9.
            var sets = ((FieldRecorder)comms).Sets;
            Assert.Equal(new uint[] { 0x82, 0x43, 0x6F, 0xA9 }, sets.Select(s => (s.FieldId >> 8) & 0xFF));
        }

        /// <summary>
        /// The switch selectors' choices reach the IX12 record under the IX12 number and read back
        /// as the same value; the screens' other names for the flight mode and for no device are
        /// that same value.
        /// </summary>
        [Fact]
        public void SelectorChoicesSurviveTheImage()
        {
            var picks = new[] { DEVID.DEVID_E, DEVID.DEVID_ON, DEVID.DEVID_FMODE, DEVID.DEVID_SEQ1_B, DEVID.DEVID_TE, DEVID.DEVID_KNOB, DEVID.DEVID_OO };
            var cp = new IX12ChanProc(null);
            cp.FromBytes(DefaultImage(ModelType.ACRO));
            for (uint i = 0; i < picks.Length; i++)
            {
                var servo = cp.GetServo(i);
                servo.ConditionId = picks[i];
                cp.SetServo(servo, i);
            }

            var copy = new IX12ChanProc(null);
            copy.FromBytes(cp.ToBytes());

            Assert.Equal(picks, Enumerable.Range(0, picks.Length).Select(i => copy.GetServo((uint)i).ConditionId));
            Assert.All(new[] { DEVID.TC_FMODE, DEVID.DEV_FMODE, DEVID.FLIGHT_MODE, DEVID.FLIGHT }, name => Assert.Equal(copy.GetServo(2).ConditionId, name));
            Assert.All(new[] { DEVID.DEV_NULL, DEVID.DEVID_NULL, DEVID.Null, DEVID.NULL, DEVID.ID_NULL }, name => Assert.Equal(copy.GetServo(6).ConditionId, name));
        }

        /// <summary>
        /// A mix entry read from 2048-scale JSON that lacks one of its servo keys keeps that
        /// servo's value as it was.
        /// </summary>
        [Fact]
        public void AMixEntryKeepsTheServoItsJsonLacks()
        {
            var entry = new IX12Implementation.CpStructs.IX12SUB_SAIL_ARAF { Left1 = 1000 };

            entry.Deserialize(JObject.Parse("{\"Left\": 500, \"Left2\": 0, \"Right\": 0, \"Right1\": 0, \"Right2\": 0}"), true);

            Assert.Equal(1000, entry.Left);
            Assert.Equal(1000, entry.Left1);
        }

        /// <summary>
        /// A servo read from 2048-scale JSON that lacks its speed key keeps its speed as it was.
        /// </summary>
        [Fact]
        public void AServoKeepsTheSpeedItsJsonLacks()
        {
            var servo = new IX12Implementation.CpStructs.IX12_SERVO { Speed = 100 };

            servo.Deserialize(JObject.Parse("{\"SubTrim\": 0}"), true);

            Assert.Equal(100u, servo.Speed);
        }

        /// <summary>
        /// Each table is read in full: every code a name maps to comes back to a name with that
        /// code, so no two names share a code and the static tables load.
        /// </summary>
        [Fact]
        public void MapsLookUpBothWays()
        {
            Assert.Equal(DEVID.DEV_MCP_HVG_PTYPE, DevIdMap.Int2DevId(0xb0));
            Assert.Equal(0xb0u, DevIdMap.DevId2Int(DEVID.DEV_MCP_HVG_PTYPE));
            foreach (DEVID id in Enum.GetValues(typeof(DEVID)).Cast<DEVID>().Where(d => DevIdMap.DevId2Int(d) != 0))
            {
                Assert.Equal(DevIdMap.DevId2Int(id), DevIdMap.DevId2Int(DevIdMap.Int2DevId(DevIdMap.DevId2Int(id))));
            }

            Assert.Equal(ChName.CHNAME_AIL, ChNameMap.Int2ChName(ChNameMap.ChName2Int(ChName.CHNAME_AIL)));
            foreach (ChName name in Enum.GetValues(typeof(ChName)).Cast<ChName>().Where(n => ChNameMap.ChName2Int(n) != 0))
            {
                Assert.Equal(ChNameMap.ChName2Int(name), ChNameMap.ChName2Int(ChNameMap.Int2ChName(ChNameMap.ChName2Int(name))));
            }

            Assert.Equal(0u, VSourceMap.VtoI(VSourceId.VuD_ANLG_AIL_L));
            Assert.Equal(VSourceId.VuD_ANLG_AIL_L, VSourceMap.ItoV(0));
            foreach (VSourceId source in Enum.GetValues(typeof(VSourceId)).Cast<VSourceId>().Where(v => VSourceMap.VtoI(v) != 205))
            {
                Assert.Equal(VSourceMap.VtoI(source), VSourceMap.VtoI(VSourceMap.ItoV(VSourceMap.VtoI(source))));
            }
        }
    }
}
