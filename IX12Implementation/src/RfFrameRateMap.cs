/*
 * Translates values between two layouts that keep bits 4–7 and reduce any nonzero low nibble to a
 * single flag bit.
 */
namespace IX12Implementation
{
    public class RfFrameRateMap 
    {
        public static uint OldToNew(uint oldValue)
        {
            uint reservePortion = oldValue & 0x0F;
            uint framePortion = oldValue & 0xF0;
            // Example: 0x25 gives 0x28, and NewToOld turns 0x28 into 0x21; bits above 0xFF are
            // dropped.
            return  ((reservePortion == 0) ? 0u : 8u) | framePortion;
        }

        public static uint NewToOld(uint newValue)
        {
            uint reservePortion = newValue & 0x0F;
            uint framePortion = newValue & 0xF0;
          return  ((reservePortion == 0) ? 0u : 1u) | framePortion;
        }
    }
}
