/*
 * Keeps static slot counts set at startup and rejects slot numbers outside them for the use cases.
 */
using UseCase.Boundary.Exceptions;
using UseCases.Initialization;

namespace UseCases.Collaborators
{
    class AnalogUtils
    {
        private static byte _maxSlots;
        private static byte _actualNumSlots;

        internal static void SetMaxSlots(byte numSlots)
        {
            _maxSlots = numSlots;
        }

        internal static void SetActualSlots(byte numSlots)
        {
            _actualNumSlots = numSlots;
        }

        internal static void ValidateSlotNumber(byte? slotNumber)
        {
            // Valid slots run from 0 to the actual count minus one: with 8 slots, slot 7 passes,
            // while 8 or null throws.
            if (slotNumber == null || (slotNumber < 0 || slotNumber >= _actualNumSlots)) throw new InvalidAnalogSlotNumberException();
        }

        public static byte GetNumSlots()
        {
            return _maxSlots;
        }

        public static byte GetActualNumSlots()
        {
            return _actualNumSlots;
        }
    }
}
