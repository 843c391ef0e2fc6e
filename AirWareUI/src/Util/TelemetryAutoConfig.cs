/*
 * Collects the sensor types present in live telemetry over a fixed listening window, for automatic
 * telemetry setup. The constructor subscribes TelemetryPacketCollection's PropertyChanged to the
 * packet handler and starts a 500 ms timer. Each packet is mapped to a SensorType and merged into
 * TelemetryPackets under smart battery and ESC rules, while each tick advances the busy indicator.
 * After MaxWait ticks the timer unsubscribes and stops, raises AnalysisComplete with the distinct
 * list as sender, then on the UI thread dismisses the indicator and re-enables the button.
 */
using Android.App;
using Android.Content.Res;
using Android.Widget;
using Shared;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using static Shared.StorageModels.Telemetry.TelemetrySensor;
using Timer = System.Timers.Timer;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using System.ComponentModel;

namespace AirWare.UI.Util
{
    public class TelemetryAutoConfig
    {
        public Activity context;
        private int Counts;
        private int Found;
        /// <summary>
        /// Raises Elapsed every 500 ms. With no SynchronizingObject set, Elapsed handlers run on
        /// thread-pool threads, not the UI thread.
        /// </summary>
        private Timer Analyser = new Timer(500);
        private Button autoConfig;
        /// <summary>
        /// Each flag makes its rule in the packet handler apply once. foundESC is set by a G-force
        /// packet, not by an ESC packet.
        /// </summary>
        bool foundSmartBattery;
        bool foundSmartRxBattery;
        bool foundESC;
        public List<SensorType> TelemetryPackets { get; set; }
        public event PropertyChangedEventHandler AnalysisComplete;
        /// <summary>
        /// The window closes on the tick where Counts reaches 20, which is the 21st tick, about
        /// 10.5 s after the start.
        /// </summary>
        private const int MaxWait = 20;

        public TelemetryAutoConfig(Activity _context, Button autoConfig)
        {
            this.autoConfig = autoConfig;
            context = _context;
            foundSmartBattery = false;
            foundSmartRxBattery = false;
            foundESC = false;
            TelemetryPackets = new List<SensorType>();
            TelemetryPacketCollection.GetInstance().PropertyChanged -= TelemetryHandler_PropertyChanged;
            // Subscribes to the shared collection before the timer starts, so packets arriving
            // early are still recorded.
            TelemetryPacketCollection.GetInstance().PropertyChanged += TelemetryHandler_PropertyChanged;
            // The async void method returns to the constructor at its first await, so construction
            // does not wait for the timer.
            PerformBackgroundOp();        
        }

        private async void PerformBackgroundOp()
        {
            BusyIndicator.ShowHorizontalBusyIndicator(context, Application.Context.Resources.GetString(Resource.String.busy_indicator_Msg2), "Please wait...");
            await Task.Run(() =>
            {
                BackgroundOperation();
            });
        }

        private void Analyser_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Unsubscribing first means later packets no longer change TelemetryPackets while the
            // result is handed out.
            if (Counts >= MaxWait)
            {
                TelemetryPacketCollection.GetInstance().PropertyChanged -= TelemetryHandler_PropertyChanged;
                BusyIndicator.UpdateProgressBar(100);
                Analyser.Stop();
                // Subscribers receive the deduplicated list as the sender argument, not inside the
                // event args.
                AnalysisComplete(TelemetryPackets.Distinct().ToList(), new PropertyChangedEventArgs(null));
                
                // Widget changes go through the UI thread because this handler runs on a timer
                // thread.
                context.RunOnUiThread(() =>
                {
                    BusyIndicator.DismissHorizontalBusyIndicator();
                    if (autoConfig != null)
                        autoConfig.Enabled = true;
                });
            }
            else
            {
                BusyIndicator.UpdateMessage(Application.Context.Resources.GetString(Resource.String.busy_indicator_Msg1) + " " + Found.ToString());
                // Progress uses Counts before the increment. Ticks show 0, 5, … 95 while Counts
                // goes from 0 to 19, then the finishing tick sets 100.
                BusyIndicator.UpdateProgressBar(Counts++ * 5);
            }
        }

        private void BackgroundOperation()
        {
            // Elapsed is attached and the timer started inside the background task, so nothing
            // ticks until PerformBackgroundOp has run.
            Analyser.Elapsed += Analyser_Elapsed;
            Analyser.Start();
        }

        private void AfterBackgroundFinished()
        {
            BusyIndicator.DismissHorizontalBusyIndicator();
        }

        /// <summary>
        /// Drops the ESC, volts and mAh entries, which a smart battery or G-force packet
        /// supersedes. Each Remove takes out only the first matching entry.
        /// </summary>
        private void RemoveRPMVoltsTemp()
        {
            if (TelemetryPackets.Contains(SensorType.Sollaza_ESC))
            {
                TelemetryPackets.Remove(SensorType.Sollaza_ESC);
            }
            if (TelemetryPackets.Contains(SensorType.Post_Volt))
            { 
                TelemetryPackets.Remove(SensorType.Post_Volt);
            }
            if (TelemetryPackets.Contains(SensorType.Post_MAH))
            {
                TelemetryPackets.Remove(SensorType.Post_MAH);
            }
        }

        private void TelemetryHandler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RawTelemetryPacket RawPacket = sender as RawTelemetryPacket;
            SensorType addSensor = RawPacket.ToTelemetryPacket().Type;
            // Lap timer, QoS, VTX and text generator packets never add a sensor.
            if (RawPacket is RawLapTimerPacket || RawPacket is RawQosPacket ||
                RawPacket is RawVtxPacket || RawPacket is RawTextGenPacket)
                return;
            else if (RawPacket is RawSmartBatteryPacket) // Remove ESC and add Smart Battery
            {
                // Only the first smart battery packet is handled. Its sensor becomes
                // Post_Smart_Battery and the ESC-derived entries are cleared before it is added.
                if (foundSmartBattery) return;
                SollazaLogger.WriteLine("AutoConfig: Found Smart Batt.");
                foundSmartBattery = true;
                addSensor = SensorType.Post_Smart_Battery;
                RemoveRPMVoltsTemp();
            }
            else if (RawPacket is RawSmartRxBatteryPacket)
            {
                if (foundSmartRxBattery) return;
                SollazaLogger.WriteLine("AutoConfig: Found SmartRx Batt.");
                foundSmartRxBattery = true;
                addSensor = SensorType.Post_SmartRx_Battery;
            }
            // Keeps each sensor type once. A repeated packet ends here without updating Found.
            if (TelemetryPackets.Contains(addSensor))
                return;
            TelemetryPackets.Add(addSensor);
            if (addSensor == SensorType.Sollaza_ESC)
            {
                // Example: an ESC packet first gives [ESC, Volt, MAH], and a later smart battery
                // packet reduces this to [Smart_Battery]. An ESC packet after that is added and
                // then removed again here.
                if (foundESC || foundSmartBattery)
                    RemoveRPMVoltsTemp();
                else
                {
                    TelemetryPackets.Add(SensorType.Post_Volt);
                    TelemetryPackets.Add(SensorType.Post_MAH);
                }
            }
            else if (addSensor == SensorType.Post_Watts_VSpd)
                TelemetryPackets.Add(SensorType.Post_VSpd);

            else if (addSensor == SensorType.Sollaza_GForce)
            {
                // A G-force packet implies a smart battery sensor, so one is added even if no
                // smart battery packet has arrived.
                if (!foundSmartBattery)
                {
                    SollazaLogger.WriteLine("AutoConfig: Found ESC, forcing Smart Batt.");
                    foundSmartBattery = true;
                    TelemetryPackets.Add(SensorType.Post_Smart_Battery);
                }
                foundESC = true;
                RemoveRPMVoltsTemp();
            }
            // The distinct count feeds the progress message shown on the next tick.
            Found = TelemetryPackets.Distinct().Count();
        }
    }
}
