/*
 * Assigns fixed integer identifiers to input sources, grouped by kind and numbered in a run from 0
 * through 78, with one further value, 81, set apart from that run.
 */
namespace IX12Implementation
{
    /// <summary>
    /// Only const fields are declared, so each value is a compile-time constant usable in switch
    /// labels and copied into callers when they compile.
    /// </summary>
    public class VSourceId_12
	{
        public const int THR = 0;
        public const int ALE = 1;
        public const int ELE = 2;
		public const int RUD = 3;
		
        public const int GER = 4;
        public const int PIT = 5;
        public const int AX1 = 5;
        public const int AX2 = 6;
        public const int AX3 = 7;
        public const int AX4 = 8;
        public const int AX5 = 9;
        public const int AX6 = 10;
        public const int AX7 = 11;
		
        /// <summary>
        /// Eight consecutive values, 12 through 19, so XPn equals 11 plus n.
        /// </summary>
        public const int XP1 = 12;
        public const int XP2 = 13;
        public const int XP3 = 14;
        public const int XP4 = 15;
        public const int XP5 = 16;
        public const int XP6 = 17;
        public const int XP7 = 18;
        public const int XP8 = 19;
		
        public const int FLP = 20;
        public const int LKN = 21;
        public const int RKN = 22;
        public const int POT1 = 23;
        public const int POT2 = 24;
        public const int POT3 = 25;
        public const int POT4 = 26;
        public const int POT5 = 27;
        public const int POT6 = 28;

        /// <summary>
        /// SWA through SWP run from 31 to 46, one value per letter with no gaps.
        /// </summary>
        public const int LAL = 29;		
		public const int SPL = 30;
		public const int SWA = 31;
		public const int SWB = 32;		
		public const int SWC = 33;
		public const int SWD = 34;
		public const int SWE = 35;		
		public const int SWF = 36;
		public const int SWG = 37;
		public const int SWH = 38;		
		public const int SWI = 39;
		public const int SWJ = 40;
		public const int SWK = 41;		
		public const int SWL = 42;
		public const int SWM = 43;
		public const int SWN = 44;		
		public const int SWO = 45;
		public const int SWP = 46;
		
		public const int SWS = 47;
		public const int SWT = 48;
		public const int SWLTP = 49;
		public const int SWRTP = 50;
		public const int SWLST = 51;
		public const int SWRST = 52;		
		public const int SWTRN = 53;
		public const int SWCLR = 54;
		public const int SWBCK = 55;
		public const int SWROL = 56;		
		
		/// <summary>
		/// Paired entries: for pair n, the A value is 55 plus 2n and the B value follows it, so S3A
		/// is 61 and S3B 62.
		/// </summary>
		public const int S1A = 57;
		public const int S1B = 58;
		public const int S2A = 59;
		public const int S2B = 60;
		public const int S3A = 61;
		public const int S3B = 62;
		public const int S4A = 63;
		public const int S4B = 64;
		public const int S5A = 65;
		public const int S5B = 66;
		
        public const int GY1 = 67;
		public const int GY2 = 68;
		public const int GY3 = 69;		
		public const int ACROPIT = 70;
		public const int LTRM = 71;		
		public const int RTRM = 72;		
		
        public const int ALWAYS = 73;		
		
        /// <summary>
        /// FMODE and TH1 to TH4 close the run at 78; THn equals 74 plus n.
        /// </summary>
        public const int FMODE = 74;	
		public const int TH1 = 75;
		public const int TH2 = 76;
		public const int TH3 = 77;
		public const int TH4 = 78;		
		
        /// <summary>
        /// Values 79 and 80 are not assigned to any constant here.
        /// </summary>
        public const int CM_NO_CHANNEL = 81;
	}
}
