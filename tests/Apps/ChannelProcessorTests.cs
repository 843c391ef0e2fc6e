using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using AirWare.ChannelProcessor;
using AirWare.ChannelProcessor.Protocol;
using AirWare.ChannelProcessor.Protocol.Events;
using IXInterface.Constants;
using IXInterface.CPComms;
using IX12App;
using IX20App;
using Xunit;

namespace Tests.Apps
{
    public class ChannelProcessorTests
    {
        /// <summary>
        /// A CP event that comes 4 s or more after the last telemetry packet marks telemetry lost,
        /// however many minutes the gap holds (a gap of 62 s is not 2 s).
        /// </summary>
        [Theory]
        [InlineData(typeof(IX12ChannelProcessor))]
        [InlineData(typeof(IX20ChannelProcessor))]
        public void TelemetryIsLostAfterAGapOfOverAMinute(Type processor)
        {
            const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
            var receiving = processor.GetField("_hasRecievedTelemetryData", statics);
            receiving.SetValue(null, true);
            processor.GetField("_Last_Telemetry_Packet_TimeStamp", statics).SetValue(null, DateTime.Now.AddSeconds(-62));

            processor.GetMethod("OnCpEvent", statics).Invoke(null, new object[] { (byte)0, IntPtr.Zero });

            Assert.False((bool)receiving.GetValue(null));
        }

        /// <summary>
        /// The IX20 reads the position of a device whose id is 256 or more from the extended
        /// position attribute (device 256 at its index 0), not from the position of device 0.
        /// </summary>
        [Fact]
        public void IX20DeviceTwoHundredFiftySixReadsTheExtendedPosition()
        {
            var cp = new IX20ChannelProcessor();
            try
            {
                var device = (byte)IdDefinitions.ObjectTypes.Device;
                cp.SetField(new FieldDataX { GroupId = device, SubGroupId = (byte)IdDefinitions.DeviceAttributes.Position }, (byte)3);
                cp.SetField(new FieldDataX { GroupId = device, SubGroupId = (byte)IdDefinitions.DeviceAttributes.PositionExt }, (byte)7);

                Assert.Equal(7, cp.GetDevicePosition((DEVID)256));
            }
            finally
            {
                cp.TerminateProtocol();
            }
        }

        /// <summary>
        /// The IX12's plain runtime data refreshes the switch positions GetDevicePosition answers
        /// from, as its G3 runtime data and both of the IX20's do.
        /// </summary>
        [Fact]
        public void IX12PlainRuntimeDataRefreshesTheSwitchPositions()
        {
            const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
            typeof(IX12ChannelProcessor).GetField("_curRuntimeData", statics).SetValue(null, null);
            var args = new AirRuntimeDataArgs { ChannelData = new ushort[20], OutputValues = new short[32], SwitchPositions = new byte[32], TrimPositions = new byte[16] };
            args.SwitchPositions[0] = 2;
            var payload = Marshal.AllocHGlobal(Marshal.SizeOf<AirRuntimeDataArgs>());
            Marshal.StructureToPtr(args, payload, false);

            typeof(IX12ChannelProcessor).GetMethod("OnCpAirRuntimeData", statics).Invoke(null, new object[] { payload });
            Marshal.FreeHGlobal(payload);

            Assert.Equal(2, new IX12ChannelProcessor(false).GetDevicePosition(DEVID.SWITCH1));
        }

        /// <summary>
        /// Sets the position the CP holds for a device that no cache answers for, and returns it.
        /// </summary>
        private static DEVID DeviceAtSeven(ICPComms cp)
        {
            if (cp is IX20ChannelProcessor)
            {
                cp.SetField(new FieldDataX { GroupId = (byte)IdDefinitions.ObjectTypes.Device, SubGroupId = (byte)IdDefinitions.DeviceAttributes.PositionExt }, (byte)7);
                return (DEVID)256;
            }
            cp.SetField(new FieldDataX { GroupId = 0xD1, SubGroupId = 0x08, SubGroupIndex = (byte)IX12Implementation.DevIdMap.DevId2Int(DEVID.DEV_ELEV) }, (byte)7);
            return DEVID.DEV_ELEV;
        }

        /// <summary>
        /// A subscriber that throws on a CP event (a power double-click) does not carry the
        /// exception back into the native callback, and device positions are read from the
        /// device again afterwards; another thread reads the device while the event is dispatched.
        /// </summary>
        [Theory]
        [InlineData(typeof(IX12ChannelProcessor))]
        [InlineData(typeof(IX20ChannelProcessor))]
        public void ASubscriberThatThrowsOnACpEventStaysOnTheManagedSide(Type processor)
        {
            var cp = (ICPComms)Activator.CreateInstance(processor);
            try
            {
                var device = DeviceAtSeven(cp);
                var readElsewhere = -1;
                using var subscription = ((ICPEvents)cp).GetPowerButtonObservable().Subscribe(_ =>
                {
                    var elsewhere = new Thread(() => readElsewhere = cp.GetDevicePosition(device));
                    elsewhere.Start();
                    elsewhere.Join();
                    throw new InvalidCastException();
                });

                processor.GetMethod("OnCpEvent", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { (byte)EventId.PowerDoubleClick, IntPtr.Zero });

                Assert.Equal(7, readElsewhere);
                Assert.Equal(7, cp.GetDevicePosition(device));
            }
            finally
            {
                cp.TerminateProtocol();
            }
        }

        /// <summary>
        /// Disposing a processor ends its protocol, so the next one starts.
        /// </summary>
        [Theory]
        [InlineData(typeof(IX12ChannelProcessor))]
        [InlineData(typeof(IX20ChannelProcessor))]
        public void ADisposedProcessorLetsTheNextOneStart(Type processor)
        {
            ((IDisposable)Activator.CreateInstance(processor)).Dispose();

            var cp = (ICPComms)Activator.CreateInstance(processor);

            Assert.True(cp.IsInitialized());
            cp.TerminateProtocol();
        }

        /// <summary>
        /// The IX20's default model read fails when a block read fails (here the CP is not
        /// started), instead of returning the buffer's old bytes as the model.
        /// </summary>
        [Fact]
        public void IX20DefaultModelReadFailsWhenABlockReadFails()
        {
            Assert.Throws<InvalidOperationException>(() => new IX20ChannelProcessor(false).ReadDefaultAcroModel());
        }
    }
}
