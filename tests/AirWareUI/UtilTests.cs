using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using AirWare.ChannelProcessor;
using AirWare.UI;
using AirWare.UI.Util;
using IX12Implementation;
using IX20Implementation.Model;
using IXInterface.Constants;
using IXInterface.CPComms;
using ModelLib;
using ModelLib.GenericModel;
using Newtonsoft.Json.Linq;
using Shared.Events;
using Shared.StorageModels.Telemetry;
using Tests.UseCases;
using Xunit;

namespace Tests.AirWareUI
{
    /// <summary>The UI's helpers (AirWareUI/src/Util) as the screens and the dashboard use them.</summary>
    public class UtilTests
    {
        /// <summary>The comms service as the app's start hands it to the UI: its CP events.</summary>
        private class Service : IServiceFactory
        {
            public ICPEvents CPEvents { get; set; }
            public ICPComms Comms => null;
            public void StartService(Android.App.Activity activity) { }
            public void StopService(Android.App.Activity activity) { }
            public bool BindToService(Android.App.Activity activity) => true;
        }

        private class OtfEvents : RuntimeEvents, ICPEvents
        {
            public readonly Subject<OtfEvent> Otf = new Subject<OtfEvent>();
            IObservable<OtfEvent> ICPEvents.GetOtfEventObservable() => Otf;
        }

        /// <summary>The IX20 app's default template of a model type (IX20App/Assets).</summary>
        private static byte[] Template(string name, [CallerFilePath] string here = "")
        {
            var path = Path.Combine(Path.GetDirectoryName(here), "..", "..", "IX20App", "Assets", name + ".json");
            return Convert.FromBase64String((string)JObject.Parse(File.ReadAllText(path))["Data"]);
        }

        /// <summary>
        /// An in-flight adjustment knob turned on an IX20 multirotor (its default template, with
        /// the knob assigned to the roll-aileron-elevator mix) changes that mix in the model cache.
        /// </summary>
        [Fact]
        public void InFlightAdjustmentOfAMultirotorMixReachesTheModelCache()
        {
            var cp = new IX20ChanProc(null);
            cp.FromBytes(Template("defMulti"));
            var mix = cp.Multirotor.GetRaeMix();
            mix.OtfAileron.ConditionId = DEVID.ID_TRIM_LEFT;
            cp.Multirotor.SetRaeMix(mix);

            ChanProcFactory.SetBuilder(new IX12ChanProcBuilder());
            var events = new OtfEvents();
            Globals.ServiceFactory = new Service { CPEvents = events };
            Globals.CmContainer = new CurModelContainer(null, null);
            Globals.CmContainer.GetCurModel()._CPConfig = cp;
            new OtfManager();

            events.Otf.OnNext(new OtfEvent { OtfId = DEVID.ID_TRIM_LEFT, FuncType = OtfFunction.PFA_FP_L, NewValue = 42 });

            Assert.Equal(42, cp.Multirotor.GetRaeMix().FpPercentAileron);
        }

        /// <summary>
        /// The min/max page's temperature follows the ESC's temperature when the ESC has sent
        /// one, else the RPM sensor's: an ESC that reports its voltage but no temperature leaves
        /// the RPM sensor's temperature on the page.
        /// </summary>
        [Fact]
        public void MinMaxTemperatureComesFromTheSensorThatMeasuredIt()
        {
            var minMax = new MinMax { ESC_VoltageFound = true, RPM_TemperatureFound = true, RPM_TemperatureMin = 21, RPM_TemperatureMax = 64 };

            Assert.True(minMax.TemperatureFound);
            Assert.Equal(64, minMax.TemperatureMax);

            minMax.ESC_TemperatureFound = true;
            minMax.ESC_TemperatureMax = 80;
            Assert.Equal(80, minMax.TemperatureMax);
        }

        /// <summary>
        /// Two sensors that have no place of their own in the screen order (a G-meter and an ESC)
        /// are both kept, after the placed ones, and a sensor listed after them is not dropped.
        /// </summary>
        [Fact]
        public void SensorsWithoutAPlaceInTheScreenOrderAreAllKept()
        {
            var sorted = SensorPriority.SortList(new List<TelemetrySensor.SensorType>
                { TelemetrySensor.SensorType.Gmeter, TelemetrySensor.SensorType.Esc, TelemetrySensor.SensorType.Voltage });

            Assert.Equal(new[] { TelemetrySensor.SensorType.Voltage, TelemetrySensor.SensorType.Gmeter, TelemetrySensor.SensorType.Esc }, sorted);
        }
    }
}
