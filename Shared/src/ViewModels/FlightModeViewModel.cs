/*
 * Holds four switch ids and flight-mode tables. The constructor sizes PriorityMode to 3 bytes and
 * OutputFlightModes to 3 rows of 6, all left zero.
 */
using System;
using IXInterface.Constants;

namespace Shared.ViewModels
{
    public class FlightModeViewModel
    {
        public DEVID SwitchA;
        public DEVID SwitchB;
        public DEVID SwitchC;
        public DEVID SwitchD;
        public byte[] PriorityMode;
        public byte[,] OutputFlightModes;
        public UInt16 ActivePositions;

        public FlightModeViewModel()
        {
            PriorityMode = new byte[3];
            OutputFlightModes = new byte[3, 6];
        }
    }
}
