/*
 * Writes a telemetry log as a file of timestamped binary records. GenerateLogFile chooses a file
 * name, trying up to five suffixed variants, and StartFile locates or creates that file in the
 * downloads path. StartSession opens the file for appending and writes a model info record and
 * sensor header records. WritePacket then appends packets stamped relative to the session start,
 * and StopSession flushes and closes the stream. Each record is a 4-byte timestamp from
 * BitConverter followed by the packet bytes, and header records carry UInt32.MaxValue as their
 * timestamp. The open stream and start timestamp are instance state, so nothing is written unless
 * StartSession has succeeded first.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using AirWare.ChannelProcessor.Telemetry;
using Android.OS;
using Java.IO;
using Shared;
using Shared.StorageModels.Telemetry.Configuration;
using UseCase.Boundary.RequestImplementations;
using File = Java.IO.File;
using Path = System.IO.Path;

namespace AirWare.UI.Util
{
    /// <summary> Represents the Telemetry part of an SDLog file. </summary>
    public class TelemetryLogFile : ITelemetryLogFile
    {
        /// <summary>
        /// Set by StartFile through GetLogFile, and opened by StartSession.
        /// </summary>
        private File _logFile;
        /// <summary>
        /// Session start in units of 10 ms of system uptime; WritePacket subtracts it from the
        /// current uptime.
        /// </summary>
        private uint _startTimestamp;
        private bool _isAuto;
        /// <summary>
        /// Null whenever no session is open; WritePacketWithTimestamp then silently writes nothing.
        /// </summary>
        private FileOutputStream _outStream;
        /// <summary>
        /// Kept as the name when StartFile receives null.
        /// </summary>
        private string _fileName = "TelemetryLog.tlm";

        /// <summary>
        /// Tries the base name first, then suffixes _1 to _4 before the extension. For example,
        /// "Flight.tlm" is tried as Flight.tlm, Flight_1.tlm, ..., Flight_4.tlm, and the loop stops
        /// at the first StartFile that reports success.
        /// </summary>
        public static TelemetryLogFile GenerateLogFile(string configuredFileName, bool isAuto)
        {
            var log = new TelemetryLogFile();

            var success = false;
            int index = 0;
            var filename = Path.GetFileNameWithoutExtension(configuredFileName);
            var extension = Path.GetExtension(configuredFileName);
            while (!success && index < 5)
            {
                var tryName = (index == 0) ? filename : $"{filename}_{index}";
                var tryFilename = tryName + extension;
                success = log.StartFile(tryFilename, isAuto);
                index++;
            }
            // Returns null after five failed attempts, so callers must handle a missing log.
            return success ? log : null;
        }

        /// <summary>
        /// Protected, so code outside this class and its subclasses must go through
        /// GenerateLogFile.
        /// </summary>
        protected TelemetryLogFile() {}

        /// <summary>
        /// An existing file counts as success and is reused without being truncated. Only a false
        /// result from CreateNewFile makes this return false, and an I/O exception propagates to
        /// the caller.
        /// </summary>
        protected bool StartFile(string configuredFileName, bool isAuto)
        {
            var success = true;

            if (configuredFileName != null)
            {
                _fileName = configuredFileName;
            }

            _isAuto = isAuto;
            _logFile = GetLogFile();

            // Create if doesn't exist
            if (!_logFile.Exists())
            {
                success = CreateLogFile();
            }

            return success;
        }

        private class TelemetryModelInfo
        {
            /// <summary>
            /// A fixed 32-byte record that starts zeroed, so any field never set is written as 0.
            /// </summary>
            private readonly byte[] _bytes = Enumerable.Repeat((byte) 0, 32).ToArray();
            private static class Indexes {
                public const int Number = 0;
                public const int Type = 1;
                public const int BindType = 2;
                public const int Spare8 = 3;
                public const int UpdateRate = 4;
                /// <summary>
                /// Name starts at offset 6 and runs to the end of the buffer, giving NameLength 32
                /// - 6 = 26 bytes.
                /// </summary>
                public const int Name = 6;
            }

            public byte Number { set { _bytes[0] = value; } }
            public byte Type { set { _bytes[1] = value; } }
            public byte BindType { set { _bytes[2] = value; } }
            public byte Spare8 { set { _bytes[3] = value; } }

            /// <summary>
            /// Stores two bytes at offsets 4 and 5, in the machine byte order used by BitConverter.
            /// </summary>
            public ushort UpdateRate
            {
                set
                {
                    byte[] convertedValue = BitConverter.GetBytes(value);
                    Buffer.BlockCopy(convertedValue, 0, _bytes, 4, convertedValue.Length);
                }
            }

            public string Name
            {
                set
                {
                    string newName;
                    // The name is always padded or cut to 26 characters with at least one trailing
                    // null. For example, "Cub" becomes "Cub" plus 23 nulls, and a 30-character
                    // name keeps its first 25 characters plus a null.
                    if (value.Length < NameLength)
                    {
                        // Leave space for null terminator
                        newName = value + new string('\0', NameLength - value.Length);
                    }
                    else
                    {
                        // Need to leave space at the end for the null terminator
                        newName = new string(value.Take(NameLength - 1).ToArray()) + "\0";
                    }

                    // ASCII encoding yields one byte per character, with non-ASCII characters
                    // replaced by '?', so exactly 26 bytes fill offsets 6 to 31.
                    byte[] adaptedBytes = Encoding.ASCII.GetBytes(newName);
                    Buffer.BlockCopy(adaptedBytes, 0, _bytes, 6, adaptedBytes.Length);
                }
            }

            private int NameLength { get { return _bytes.Length - Indexes.Name; } }

            public byte[] GetBytes()
            {
                // Returns the internal array itself, so setting a field afterwards changes bytes
                // already handed out.
                return _bytes;
            }

        }

		/// <summary>
		/// Returns false without writing anything if the stream cannot be opened. On success it
		/// writes the header records and an RTC packet before returning.
		/// </summary>
		public bool StartSession()
		{
			bool success = true;

		    try
		    {
                // Restart the session by closing the file if it's already opened
                if (_outStream != null)
                {
                    // An already open stream is closed first, so the new session starts on a fresh
                    // stream over the same file.
                    StopSession();
                }

                // Opens in append mode, so a reused file keeps earlier sessions and each session
                // adds its own headers after them.
                _outStream = new FileOutputStream(_logFile, true);
            }
		    catch(Exception ex)
            {
                // The failure is logged and the stream left null, so later WritePacket calls are
                // no-ops.
                SollazaLogger.WriteLine("ERROR(" + ex.GetType().FullName + ") " + ex.Message);
		        _outStream = null;
                success = false;
            }

		    if (success) 
		    {
                WriteModelInfoRecord();
                // The headers use the fixed UInt32.MaxValue timestamp, so they do not need
                // _startTimestamp, which is set only after them. The following RTC packet is
                // stamped 1 rather than a computed offset.
                WriteTelemetryHeaders();

                // Telemetry log starts at timestamp 0
                _startTimestamp = Convert.ToUInt32(SystemClock.UptimeMillis() / 10);

                // Send an RTC packet as the first packet
                WritePacketWithTimestamp(new RealTimeClockPacket().ToBytes(), 1);
		    }

			return success;
		}

	    /// <summary>
	    /// With no open stream this only resets the field, so calling it twice is harmless.
	    /// </summary>
	    public void StopSession()
        {
            if (_outStream != null)
            {
                _outStream.Flush();
                _outStream.Close();
            }
            _outStream = null;
        }

        public void WritePacket(byte[] packet)
        {
            // Uptime is divided by 10, giving 10 ms units. For example, an uptime of 125000 ms
            // gives 12500, and with a start of 12000 the record is stamped 500, which is 5 seconds
            // into the session.
            uint timestampSeconds = Convert.ToUInt32(SystemClock.UptimeMillis() / 10);
            WritePacketWithTimestamp(packet, timestampSeconds - _startTimestamp);
        }

        /// <summary>
        /// Each record is flushed immediately after its timestamp and bytes are written, so the
        /// file holds every completed record.
        /// </summary>
        private void WritePacketWithTimestamp(byte[] packet, uint timestamp)
        {
            if (_outStream != null)
            {
                _outStream.Write(BitConverter.GetBytes(timestamp));
                _outStream.Write(packet);
                _outStream.Flush();
            }
        }

        private bool CreateLogFile()
        {
            return _logFile.CreateNewFile();
        }

        private void WriteModelInfoRecord()
        {
            var currentSystemModel = Globals.GlobalModelCache.getSelectedModel();

            // BindType is fixed at 0 and UpdateRate at 10000. The model type is truncated to a
            // byte, and the name is padded or cut by the Name setter.
            var modelInfo = new TelemetryModelInfo
            {
                Number = currentSystemModel.ModelInfoCache.modelMatch,
                Type = (byte) currentSystemModel.Type,
                BindType = 0,
                UpdateRate = 10000,
                Name = currentSystemModel.Name
            };

            byte[] bytes = modelInfo.GetBytes();
            // The UInt32.MaxValue timestamp marks this as a header record rather than timed data.
            WritePacketWithTimestamp(bytes, UInt32.MaxValue);
        }

        private void WriteTelemetryHeaders()
        {
            const uint modelHeaderTimestamp = UInt32.MaxValue;
            var currentSystemModel = Globals.GlobalModelCache.getSelectedModel();
            foreach (TelemetrySensorConfiguration sensorConfiguration in currentSystemModel.telemetryConfiguration.SensorConfigurations)
            {
                ITelemetrySensorConfiguration configuration = sensorConfiguration.Configuration;
                byte[] header = configuration.MakeLogHeader();
                // Sensors that produce no header, and EmptySensorConfiguration entries, add no
                // record.
                if (header != null && !(configuration is EmptySensorConfiguration))
                {
                    WritePacketWithTimestamp(header, modelHeaderTimestamp);
                }
            }

            // The GPS statistics header is written after all sensor headers, whatever sensors are
            // configured, as long as it is non-null.
            var header2 = GpsSensorConfiguration.MakeStatsHeader();
            if (header2 != null)
            {
                WritePacketWithTimestamp(header2, modelHeaderTimestamp);
            }
        }

        private File GetLogFile()
        {
            if (_isAuto)
            {
                // Automatic logs go into an AutoLog subfolder of the downloads path, which is
                // created if missing.
                string logPath = Path.Combine(Globals.DownloadsPath, "AutoLog");
                try
                {
                    if (!Directory.Exists(logPath))
                    {
                        Directory.CreateDirectory(logPath);
                    }
                }
                catch (System.Exception)
                {
                    // If the subfolder cannot be checked or created, the log is written directly
                    // into the downloads path instead.
                    logPath = Globals.DownloadsPath;
                }

                return new Java.IO.File(logPath, _fileName);
            }

            // Manually started logs always go straight into the downloads path.
            return new Java.IO.File(Globals.DownloadsPath, _fileName);
        }
    }
}
