/*
 * Tracks which telemetry devices are sending packets and how often, in a fixed table of twelve
 * slots. Reset reads the enable flag from the selected model and refills the table with fresh
 * PriorityMonitorData entries; Process depends on it, since the constructor leaves every slot
 * null. Each processed packet is reduced to a device id, then either updates the slot already
 * holding that id or claims the first slot whose Device is still 0. GetLineData hands the table to
 * readers.
 */
using System;
using System.Collections.Generic;
using IXInterface.Constants;

namespace AirWare.UI.Util
{
    public class  PriorityMonitor
    {
        public const int PRI_LIST_SIZE = 12;

        protected bool _priorityMonitorEnable;

        protected PriorityMonitorData[] _lineData;
        public PriorityMonitor()
        {

            _lineData = new PriorityMonitorData[PRI_LIST_SIZE];            
        }

        public bool Enabled
        {
            get { return _priorityMonitorEnable; }
        }

        
        public IEnumerable<PriorityMonitorData> GetLineData()
        {  
            // Array.Clone is shallow: callers get a new array but the same PriorityMonitorData
            // objects, which Process keeps updating; Copy on an element gives a detached snapshot.
            return (PriorityMonitorData[])this._lineData.Clone(); 
        }

        public void Reset()
        {
            try
            {
                   ModelLib.GenericModel.Model model = Globals.GlobalModelCache.getSelectedModel();
                    _priorityMonitorEnable = model.TelemetrySetting.PriorityMonitorEnable;

                    for (int i = 0; i < PRI_LIST_SIZE; ++i)
                    {
                        _lineData[i] = new PriorityMonitorData();
                    }

            }
            catch (Exception)
            {
                // Any exception while reading the selected model turns monitoring off, so Process
                // returns at once until a later Reset succeeds.
                _priorityMonitorEnable = false;
            }
        }


           /// <summary>
           /// If the second byte is 0xFF the id is the first byte, otherwise it is the second; e.g.
           /// {0x16, 0xFF} and {0x00, 0x96} both yield 0x16 after masking to 7 bits. An array
           /// shorter than two bytes throws inside the try and the packet is dropped.
           /// </summary>
           public void Process(byte[] bytes)
        {
            if (!_priorityMonitorEnable)
                return;

            try
            {
                byte packetId= 0;
                byte device = bytes[0];
                byte checkdevice = bytes[1];

                if (checkdevice == 0xFF)
                {
                    packetId = device;
                }
                else
                {
                   packetId = checkdevice;
                }
                //trip unsignedness and out of bounds
                packetId = (byte)(packetId & 0x7F);

                // Vario variants are counted under their base packet id, so each such sensor
                // occupies one slot.
                if (packetId == (int)PacketId.RaceEvoVario)
                    packetId = (int)PacketId.RaceEvo;

                if (packetId == (int)PacketId.UnvVario)
                    packetId = (int)PacketId.Unviersal;

                // Id 0 also marks an unused slot, so it cannot be tracked.
                if (packetId == 0)
                {
                    return;
                }

                bool found = false;
                for (int i = 0; i < PRI_LIST_SIZE; ++i)
                {
                    if (this._lineData[i].Device == packetId)
                    {
                        // The first match after a slot is claimed measures from the slot's
                        // creation at Reset, because claiming sets no timestamp; Count also starts
                        // at 0 on claim, so the claiming packet itself is not counted.
                        TimeSpan dt = DateTime.Now - this._lineData[i].TimeStamp;

                        this._lineData[i].TimeDelta = (int)dt.TotalMilliseconds;
                        this._lineData[i].TimeStamp = DateTime.Now;
                        this._lineData[i].Count++;
                        if (this._lineData[i].Count == 0) //reset all counts
                        {
                            for (int j = 0; j < PRI_LIST_SIZE; ++j)
                            {
                                this._lineData[i].Count = 0;
                            }
                        }
                        found = true;
                    }
                }

                if (!found)
                {
                    // empty slot
                    int empty = 0;
                    while ((this._lineData[empty].Device != 0) && (empty < PRI_LIST_SIZE))
                        empty++;

                    if (empty < PRI_LIST_SIZE)
                    {
                        this._lineData[empty].Device = packetId;
                        // Formatting the enum gives its member name, or the plain number when
                        // PacketId has no member with that value.
                        this._lineData[empty].Sensor = string.Format("{0}", (PacketId)packetId);
                    }
                }
            
            }
            catch (Exception)
            {
                
            }
 
        }
    }

    public class PriorityMonitorData
    {
        public PriorityMonitorData Copy()
        {
            return new PriorityMonitorData()
            {
                Sensor = this.Sensor,
                Device = this.Device,
                Count = this.Count,
                Percent = this.Percent,
                TimeDelta = this.TimeDelta,
                TimeStamp = this.TimeStamp
            };
        }

        public string Sensor { get; set; } = "Empty";
        public int Device { get; set; }
        public int Count { get; set; }
        public int Percent { get; set; }
        public int TimeDelta { get; set; }
        public DateTime TimeStamp { get; set; } = DateTime.Now;
    }

    public class limits
    {
        public float maxLimit { get; set; }
        public float minLimit { get; set; }
    }

}
