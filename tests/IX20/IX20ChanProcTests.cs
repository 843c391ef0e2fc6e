using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using IX20Implementation;
using IX20Implementation.Model;
using IXInterface.Constants;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.IX20
{
    public class IX20ChanProcTests
    {
        /// <summary>
        /// The app's default template of a model type (IX20App/Assets), read as the app reads it.
        /// </summary>
        private static byte[] DefaultImage(ModelType type, [CallerFilePath] string here = "")
        {
            var name = type == ModelType.Airplane ? "defAcro" : type == ModelType.Helicopter ? "defHeli" : type == ModelType.Sailplane ? "defSail" : "defMulti";
            var path = Path.Combine(Path.GetDirectoryName(here), "..", "..", "IX20App", "Assets", name + ".json");
            return Convert.FromBase64String((string)JObject.Parse(File.ReadAllText(path))["Data"]);
        }

        /// <summary>
        /// A new model of the given type made from its default template, with values set through
        /// the model interfaces: a servo reverse and name, a dual rate, a throttle curve point,
        /// then the heli swashplate and swash type or the sailplane camber.
        /// </summary>
        private static IX20ChanProc Model(ModelType type)
        {
            var cp = new IX20ChanProc(null);
            cp.FromBytes(DefaultImage(type));

            var servo = cp.GetServo(3);
            servo.Reverse = 1;
            servo.Name = ChName.DB_ChName_RUD;
            servo.SourceId = DEVID.SYNCGEN4;
            cp.SetServo(servo, 3);

            var drExpo = cp.GetDrExpo(DEVID.DREXPO_0 + 1);
            drExpo.DualRateHigh[2] = 1500;
            cp.SetDrExpo(drExpo, DEVID.DREXPO_0 + 1);

            var curve = cp.GetThrCurve();
            curve.Curve[1].YValues[16] = -700;
            cp.SetThrCurve(curve);

            if (type == ModelType.Helicopter)
            {
                var swash = cp.Helicopter.GetSwashplate();
                swash.RatePitch = -1200;
                cp.Helicopter.SetSwashplate(swash);
                // The swash type is SubTypeA (SwashPlateTypeActivity).
                cp.SubTypeA = 3;
            }
            if (type == ModelType.Sailplane)
            {
                var camber = cp.Sailplane.GetCamberPreset();
                camber.Efmsub[4].FlaperonRight = 321;
                cp.Sailplane.SetCamberPreset(camber);
            }
            return cp;
        }

        [Theory]
        [InlineData(ModelType.Airplane)]
        [InlineData(ModelType.Helicopter)]
        [InlineData(ModelType.Sailplane)]
        [InlineData(ModelType.Multirotor)]
        public void ImageSurvivesBytesRoundTrip(ModelType type)
        {
            var bytes = Model(type).ToBytes();
            Assert.Equal(48640, bytes.Length);
            Assert.Equal(0, bytes.Length % 512);

            var copy = new IX20ChanProc(null);
            copy.FromBytes(bytes);

            Assert.Equal(bytes, copy.ToBytes());
            Assert.Equal(type, copy.AircraftType);
            Assert.Equal(1u, copy.GetServo(3).Reverse);
            Assert.Equal(ChName.DB_ChName_RUD, copy.GetServo(3).Name);
            Assert.Equal(DEVID.SYNCGEN4, copy.GetServo(3).SourceId);
            Assert.Equal(1500, copy.GetDrExpo(DEVID.DREXPO_0 + 1).DualRateHigh[2]);
            Assert.Equal(-700, copy.GetThrCurve().Curve[1].YValues[16]);
            Assert.Equal(-700, copy.GetThrCurve().Curve[1].ToSupportCurve().Y[16]);
            if (type == ModelType.Helicopter)
            {
                Assert.Equal(-1200, copy.Helicopter.GetSwashplate().RatePitch);
                Assert.Equal(3u, copy.SubTypeA);
            }
            if (type == ModelType.Sailplane)
            {
                Assert.Equal(321, copy.Sailplane.GetCamberPreset().Efmsub[4].FlaperonRight);
            }
        }

        [Fact]
        public void DeserializeOfSerializedModelGivesSameImage()
        {
            var cp = Model(ModelType.Helicopter);

            var copy = new IX20ChanProc(null);
            copy.Deserialize(cp.Serialize(), false);

            Assert.Equal(cp.ToBytes(), copy.ToBytes());
            Assert.Equal(cp.Serialize(), copy.Serialize());
        }

        /// <summary>
        /// The setup screens name the first logical and combo switch differently and count 16 on
        /// from it; every name reaches the same record, and the two blocks do not overlap.
        /// </summary>
        [Fact]
        public void SwitchesAddressedByDeviceIdAreConfiguredOnceAssigned()
        {
            var cp = new IX20ChanProc(null);
            var logical = cp.GetLogicalSwitch(DEVID.LOGICAL_SWITCH_1 + 2);
            Assert.False(cp.LogicalSwitchConfigured(DEVID.LOGICAL_SWITCH_1 + 2));

            logical.SwitchB = DEVID.CPS2;
            Assert.Equal(0, cp.SetLogicalSwitch(logical, DEVID.LOGICAL_SWITCH_1 + 2));

            Assert.True(cp.LogicalSwitchConfigured(DEVID.LOGICAL_SWITCH_1 + 2));
            Assert.Equal(DEVID.CPS2, cp.GetLogicalSwitch(2).SwitchB);
            foreach (var first in new[] { DEVID.DEVID_LOGIC_SW0, DEVID.DEV_LOGIC_SW1, DEVID.LOGICAL0, DEVID.DEVID_LOGICAL_SWITCH1 })
            {
                Assert.True(cp.LogicalSwitchConfigured(first + 2));
            }
            Assert.False(cp.ComboSwitchConfigured(DEVID.COMBO_SWITCH_1));

            var combo = cp.GetComboSwitch(DEVID.DEVID_CS_SW0);
            combo.ConditionId1 = DEVID.CPS2;
            Assert.Equal(0, cp.SetComboSwitch(combo, DEVID.DEV_COMBO_SW1));
            foreach (var first in new[] { DEVID.COMBO_SWITCH_1, DEVID.COMBO0, DEVID.DEVID_COMBO_SWITCH1 })
            {
                Assert.True(cp.ComboSwitchConfigured(first));
            }
            Assert.False(cp.LogicalSwitchConfigured(DEVID.DEVID_LOGIC_SW15));
            Assert.NotNull(cp.GetComboSwitch(DEVID.DEVID_CS_SW15));
            Assert.Null(cp.GetComboSwitch(DEVID.COMBO_SWITCH_1 - 1));
        }

        /// <summary>
        /// The switch selectors' choices (a switch, a touch switch, always on, the flight mode, a
        /// sequencer, a side trim, inhibit) and the default channel names (ChName)n reach the image
        /// and read back as the same value, so the screens' comparisons and ServoExists hold.
        /// </summary>
        [Fact]
        public void SelectorChoicesAndDefaultChannelNamesSurviveTheImage()
        {
            var picks = new[] { DEVID.DEVID_E, DEVID.DEVID_TCH_A1, DEVID.DEVID_ON, DEVID.DEVID_FMODE, DEVID.DEVID_SEQ1_B, DEVID.DEVID_TE, DEVID.DEVID_OO };
            var cp = new IX20ChanProc(null);
            cp.FromBytes(DefaultImage(ModelType.Airplane));
            for (uint i = 0; i < cp.NumServos; i++)
            {
                var servo = cp.GetServo(i);
                servo.Name = (ChName)(i + 1);
                servo.ConditionId = picks[i % picks.Length];
                cp.SetServo(servo, i);
            }

            var copy = new IX20ChanProc(null);
            copy.FromBytes(cp.ToBytes());

            Assert.True(copy.ServoExists(ChName.CH10));
            Assert.Equal(ChName.CH12, copy.GetServo(11).Name);
            Assert.Equal(picks, Enumerable.Range(0, picks.Length).Select(i => copy.GetServo((uint)i).ConditionId));
            Assert.Equal(DEVID.TC_FMODE, copy.GetServo(3).ConditionId);
            Assert.Equal(DEVID.DEVID_NULL, copy.GetServo(6).ConditionId);
        }

        /// <summary>
        /// A mix entry read from 2048-scale JSON that lacks one of its servo keys keeps that
        /// servo's value as it was.
        /// </summary>
        [Fact]
        public void AMixEntryKeepsTheServoItsJsonLacks()
        {
            var entry = new IX20Implementation.CpStructs.IX20SUB_SAIL_ARAF { Left1 = 1000 };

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
            var servo = new IX20Implementation.CpStructs.IX20_SERVO { Speed = 100 };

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
            Assert.Equal(96u, DevIdMap.DevId2Int(DEVID.SYNCGEN1));
            Assert.Equal(DEVID.SYNCGEN1, DevIdMap.Int2DevId(96));
            foreach (DEVID id in Enum.GetValues(typeof(DEVID)).Cast<DEVID>().Where(d => DevIdMap.DevId2Int(d) != 0))
            {
                Assert.Equal(DevIdMap.DevId2Int(id), DevIdMap.DevId2Int(DevIdMap.Int2DevId(DevIdMap.DevId2Int(id))));
            }

            Assert.Equal(ChName.DB_ChName_AIL, ChNameMap.Int2ChName(ChNameMap.ChName2Int(ChName.DB_ChName_AIL)));
            foreach (ChName name in Enum.GetValues(typeof(ChName)).Cast<ChName>().Where(n => ChNameMap.ChName2Int(n) != 0))
            {
                Assert.Equal(ChNameMap.ChName2Int(name), ChNameMap.ChName2Int(ChNameMap.Int2ChName(ChNameMap.ChName2Int(name))));
            }

            Assert.Equal(0x0au, VSourceMap.VtoI(VSourceId.DevId10));
            Assert.Equal(VSourceId.DevId10, VSourceMap.ItoV(0x0a));
            for (uint code = 0; code <= 0xcd; code++)
            {
                Assert.Equal(code, VSourceMap.VtoI(VSourceMap.ItoV(code)));
            }
        }
    }
}
