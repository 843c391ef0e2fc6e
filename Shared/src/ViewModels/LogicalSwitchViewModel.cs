/*
 * Holds two switch ids, a ten-entry position array and a 10x10 output table, all zero-filled.
 * Position cannot be replaced, but its contents can be changed.
 */
using IXInterface.Constants;

namespace Shared.ViewModels
{
    public class LogicalSwitchViewModel
    {
        public DEVID SwitchA;
        public DEVID SwitchB;
        public int[] Position { get; }
        public byte[,] OutputTable;

        public LogicalSwitchViewModel()
        {
            Position = new int[10];
            OutputTable = new byte[10, 10];
        }
    }
}
