/*
 * Updates the communication processor's firmware from a .sax image, taken either from the app's
 * bundled asset or from a file path. Both sources are read fully into memory in 1024-byte chunks,
 * and PerformUpdate then pauses the channel monitor, locks transmit, enters the bootloader if
 * needed, waits, flashes the image and restores the earlier state. An empty or unreadable image
 * makes the update return false without touching the device. The version compiled in here, 3.2.26,
 * is compared against the version reported by the running module.
 */
using System;
using System.Collections.Generic;
using AirWare.UI;
using AirWare.UI.Util;
using Android.Content;
using Shared.DataStructures;

namespace IX20App
{
    class IX20CpUpdater : ICpUpdater
    {
        private const string SaxFileName = "SPMTX.sax";
        private Context _context;
        private readonly FirmwareVersionInfo _embeddedVersion = new FirmwareVersionInfo( 3, 2, 26 );

        public IX20CpUpdater(Context context)
        {
            _context = context;
        }
        /// <summary>
        /// The result is _embeddedVersion.IsNewer applied to the version the container reports, and
        /// nothing more.
        /// </summary>
        public bool CpIsUpToDate()
        {
            var cpVersion = Globals.CmContainer.GetFirmwareVersion();
            return _embeddedVersion.IsNewer(cpVersion);
        }

        public FirmwareVersionInfo EmbeddedVersion()
        {
            return _embeddedVersion;
        }

        public bool UpdateCP()
        {
            bool success = false;
            var fileContents = ExtractSaxFile();
            // A read failure also yields an empty array, so missing assets and empty files both
            // end here with false.
            if (fileContents.Length > 0)
            {
                success = PerformUpdate(fileContents, (uint)fileContents.Length);
            }
            return success;
        }

        public bool UpdateCPFromFile(string filepath)
        {
            bool success = false;
            byte[] fileContents = LoadSaxFile(filepath);
            if (fileContents.Length > 0)
            {
                success = PerformUpdate(fileContents, (uint)fileContents.Length);
            }

            return success;
        }

        /// <summary>
        /// fileSize is passed separately from the array; both callers pass the array's own length.
        /// </summary>
        protected bool PerformUpdate(byte[] fileContents, uint fileSize)
        {
            const int DefaultTimeout = 2000;
            int ret = 0;

            Globals.ixCp.StopChannelMonitorTimer();
            // The value returned here is passed back to setTransmitLock after flashing, so the
            // transmit state that call reported is restored whether or not the update succeeded.
            var txLocked = Globals.ixCp.setTransmitLock(true);

            // A negative result from ExecuteBootloader is only logged; the delay and the flash
            // still run.
            if (!Globals.ixCp.IsBootloaderMode())
            {
                ret = Globals.ixCp.ExecuteBootloader();
                if (ret < 0)
                {
                    Console.WriteLine(string.Format("ExecuteBootloader Failed. ret = {0}", ret));
                }
            }

            // add some delay after ExecuteBootLoader so the module can do some reinitialization
            System.Threading.Thread.Sleep(DefaultTimeout);


            // ret is overwritten here, so success depends only on this call returning 0.
            ret = Globals.ixCp.UpdateUsingSaxFile(fileContents, fileSize);
            Globals.ixCp.setTransmitLock(txLocked);
            Globals.ixCp.StartChannelMonitorTimer();
            bool success = ret == (int)IXCP_Result_.IXCP_RESULT_OK;
            Console.WriteLine(string.Format("UpdateCpFirmware Finished. ret = {0}", ret));

            return success;
        }

        private byte[] ExtractSaxFile()
        {
            System.IO.Stream stream = null;

            try
            {
                stream = _context.Assets.Open(SaxFileName);
                List<byte> bytes = new List<byte>();
                var cnt = ReadChunk(stream, bytes);
                while (cnt > 0)
                {
                    cnt = ReadChunk(stream, bytes);
                }
                return bytes.ToArray();
            }
            catch (Exception ex)
            {
                // Any exception while opening or reading the asset is logged, and the empty array
                // makes UpdateCP return false.
                Console.WriteLine("ERROR: " + ex.Message);
                return new byte[0];
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        private byte[] LoadSaxFile(string filepath)
        {
           System.IO.Stream stream = null;

            try
            {
                using (stream = System.IO.File.OpenRead(filepath))
                {
                    List<byte> bytes = new List<byte>();
                    var cnt = ReadChunk(stream, bytes);
                    while (cnt > 0)
                    {
                        cnt = ReadChunk(stream, bytes);
                    }
                    return bytes.ToArray();
                }

            }
            catch
            {
                // Unlike the asset path, errors here are swallowed without logging; the caller
                // sees only the empty array.
                return new byte[0];
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }


        /// <summary>
        /// Only the count bytes actually read are appended, so a short final read adds no padding.
        /// For example, a 2500-byte file reads 1024, 1024, 452, then 0, and the callers' loops stop
        /// on that 0.
        /// </summary>
        private int ReadChunk(System.IO.Stream stream, List<byte> contents)
        {
            var buffer = new byte[1024];
            var count = stream.Read(buffer, 0, 1024);
            contents.AddRange(new ArraySegment<byte>(buffer, 0, count).ToArray());
            return count;
        }

        /// <summary>
        /// Result of the native update: 0 is success, as the protocol library's errors are.
        /// </summary>
        private enum IXCP_Result_
        {
            IXCP_RESULT_OK = 0
        }
    }
}
