/*
 * Turns a stream of frames-lost readings into a Green, Yellow or Red warning level. Each
 * PushFrameLostValue call puts the reading at the head of a ten-entry history, which Reset seeds
 * with zero-frame Green entries. It compares the reading with the entries one and two places back
 * and stores a color on the head entry. A rise climbs one level per push and opens a five-second
 * hold window. WarningLevel exposes the result and can also be set directly.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using static Shared.SollazaLogger;

namespace AirWare.UI.Util
{
    public class FlightLogProcessor
    {
        /// <summary>
        /// Reset fills the history to this many entries, and each push brings it back to that
        /// count.
        /// </summary>
        const int _MAX_ARRAY_SIZE = 10;                      // max size of frame array

        /// <summary>
        /// Indexes into the history, newest first. The deltas are taken between the head and the
        /// entries at these indexes.
        /// </summary>
        const int TELE_QOS_NOW = 0;
        const int TELE_QOS_ONE_SECOND_AGO = 1;
        const int TELE_QOS_TWO_SECONDS_AGO = 2;
        const int TELE_QOS_HOLDTIME = 5;
        /// <summary>
        /// A growth of 2 over one entry back or 4 over two entries back gives Yellow. A growth of 3
        /// or 6 gives Red.
        /// </summary>
        const int TELE_QOS_DELTA_FRAME_1_SEC_Y = 2;
        const int TELE_QOS_DELTA_FRAME_2_SECS_Y = 4;
        const int TELE_QOS_DELTA_FRAME_1_SEC_R = 3;
        const int TELE_QOS_DELTA_FRAME_2_SECS_R = 6;

        protected class FrameInfo
        {
            public int frames;
            public FlightLogWarnLevel colorOut;
        }

        public FlightLogProcessor()
        {
            Reset();  
        }
       public void Reset()
        {
            _warningLevel = FlightLogWarnLevel.Green;
            // Seeding ten zero entries lets the first push compare against indexes 1 and 2.
            _frames = new List<FrameInfo>();
            for (int i = 0; i < _MAX_ARRAY_SIZE; i++)
            {
                _frames.Add(new FrameInfo
                {
                    frames = 0,
                    colorOut = FlightLogWarnLevel.Green                  
                });
            }
            _QoSdelay = DateTime.Now;
        }

        FlightLogWarnLevel _warningLevel = FlightLogWarnLevel.Green;
        public FlightLogWarnLevel WarningLevel
        {
            set
            {
                _warningLevel = value;
            }
            get
            {
                return _warningLevel;
            }
        }

        DateTime _QoSdelay;
        List<FrameInfo> _frames = new List<FrameInfo>();
        public void PushFrameLostValue(int framesLost)
        {
            try
            {
                // copy the new value to the head of the array, and compute its warning color
                // from the currently hold values
                FrameInfo frameLost = new FrameInfo();
                frameLost.frames = framesLost;
                _frames.Insert(0, frameLost);
                // After Reset, the insert makes eleven entries and the removal brings the list
                // back to ten.
                if (_frames.Count >= _MAX_ARRAY_SIZE)
                {
                    _frames.RemoveAt(_MAX_ARRAY_SIZE - 1);
                }
                // Example: head 13, one back 11 and two back 9 give deltas 2 and 4, so Yellow. A
                // head of 14 gives 3 and 5, so Red. Later checks override earlier ones.
                FlightLogWarnLevel latestFrameWarnLevel = FlightLogWarnLevel.Green;
                // A reading of -1 goes straight to Red without looking at deltas.
                if (framesLost == -1)
                {
                    latestFrameWarnLevel = FlightLogWarnLevel.Red;
                }
                else
                {
                    // set the level from the latest values
                    latestFrameWarnLevel = FlightLogWarnLevel.Green;
                    // Delta frames last second - Yeller
                    if (_frames[TELE_QOS_NOW].frames - _frames[TELE_QOS_ONE_SECOND_AGO].frames >= TELE_QOS_DELTA_FRAME_1_SEC_Y)
                    {
                        latestFrameWarnLevel = FlightLogWarnLevel.Yellow;
                    }
                    // Delta frames last 2 seconds - Yeller
                    if (_frames[TELE_QOS_NOW].frames - _frames[TELE_QOS_TWO_SECONDS_AGO].frames >= TELE_QOS_DELTA_FRAME_2_SECS_Y)
                    {
                        latestFrameWarnLevel = FlightLogWarnLevel.Yellow;
                    }
                    // Delta frames last second - Red
                    if (_frames[TELE_QOS_NOW].frames - _frames[TELE_QOS_ONE_SECOND_AGO].frames >= TELE_QOS_DELTA_FRAME_1_SEC_R)
                    {
                        latestFrameWarnLevel = FlightLogWarnLevel.Red;
                    }
                    // Delta frames last 2 seconds - Red
                    if (_frames[TELE_QOS_NOW].frames - _frames[TELE_QOS_TWO_SECONDS_AGO].frames >= TELE_QOS_DELTA_FRAME_2_SECS_R)
                    {
                        latestFrameWarnLevel = FlightLogWarnLevel.Red;
                    }
                }

                // The next push compares against this stored color. So a jump from Green to Red
                // stores Yellow now, and it reaches Red only if the next push is still Red.
                _frames[TELE_QOS_NOW].colorOut = latestFrameWarnLevel;

                // rising  level color is processed immediately
                if (_frames[TELE_QOS_NOW].colorOut > _frames[TELE_QOS_ONE_SECOND_AGO].colorOut)
                {
                    // hold the new level for the holdtime
                    _QoSdelay = DateTime.Now.AddSeconds(TELE_QOS_HOLDTIME);
                    // recreate the rising level value
                    _frames[TELE_QOS_NOW].colorOut = _frames[TELE_QOS_ONE_SECOND_AGO].colorOut + 1;
                }
                // now set the level if in time window, or falling level value
                if (_QoSdelay >= DateTime.Now || latestFrameWarnLevel < _warningLevel)
                {
                    // This is applied while the hold window is open, and a rise always reopens it.
                    // It is also applied when the raw latest level is below the current one, so
                    // drops take effect at once.
                    _warningLevel = _frames[TELE_QOS_NOW].colorOut;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message and is not rethrown.
                Shared.SollazaLogger.WriteLine("ERROR: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes each entry's color as a number, newest first, on one line.
        /// </summary>
        void DumpWarningList()
        {
            Shared.SollazaLogger.Write("WarningList: ");
            for (int i = 0; i < _frames.Count; i++)
            {
                Shared.SollazaLogger.Write(string.Format("{0} ", (int)_frames[i].colorOut));
            }
            Shared.SollazaLogger.WriteLine("");
        }
    }
}
