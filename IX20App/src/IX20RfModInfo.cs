using System.Collections.Generic;

using Android.Content;
using AirWare.UI;
using AirWare.UI.Util;

using IXInterface.Constants;
using IXInterface.Model;

namespace IX20App
{
    /// <summary>
    /// The RF module check and image of the IX20, as its IX12 twin (IX12RfModInfo) has them.
    /// </summary>
    public class IX20RfModInfo : IRfUpdater
    {
        const string StxFileName = "Plano.stx";
        readonly int _embeddedRfCodeVersion = 7;
        readonly string _embeddedRfPidStr = "SO";

        int _installedRfCodeVersion = 0;
        RfModType _rfModType;
        Context _context;

        public IX20RfModInfo(Context context)
        {
            _context = context;
        }

        public bool RfModIsUpToDate()
        {
            _installedRfCodeVersion = Globals.CmContainer.GetRfCodeVersion();
            _rfModType = Globals.CmContainer.GetRfModType();

            // Only the RADIOLINK_112D module carries updatable firmware; every other type reports
            // as current.
            if (_rfModType != RfModType.RADIOLINK_112D)
            {
                return true; // no need to update
            }

            // Current when the installed version is at least the embedded one, e.g. installed 7
            // against embedded 7 is up to date.
            return _embeddedRfCodeVersion <= _installedRfCodeVersion;
        }

        public string EmbeddedRfVersionString() => _embeddedRfPidStr;

        public byte[] ExtractStxFile()
        {
            byte[] data;
            var stream = (System.IO.Stream)null;
            try
            {
                stream = _context.Assets.Open(StxFileName);
                var content = new List<byte>();
                // Reading stops when a read returns 0 bytes, which marks the end of the asset
                // stream.
                var bytesRead = ReadChunk(stream, content);
                while (bytesRead > 0)
                {
                    bytesRead = ReadChunk(stream, content);
                }
                data = content.ToArray();
            }
            catch
            {
                data = new byte[0];
            }
            finally
            {
                stream?.Close();
            }
            return data;
        }

        int ReadChunk(System.IO.Stream stream, List<byte> contents)
        {
            var buf = new byte[1024];
            var bytesRead = stream.Read(buf, 0, 1024);
            contents.AddRange(new System.ArraySegment<byte>(buf, 0, bytesRead).ToArray());
            return bytesRead;
        }
    }
}
