/*
 * Describes one page as a record with navigation links held as IDs and a fixed array of line
 * records, each holding a prompt ID, a variable ID, mode flags, a range, a default and a current
 * value. The page constructor gives every slot its own line object, so no slot starts as null.
 */
namespace AirWare.UI.Views.FwdPgm
{
    public class STRU_LINE
    {
        public byte occupied;
        public byte modeSigned;
        public byte modeScroll;
        public byte modeOnExit;
        public byte modeUnits;
        public ushort promptID;
        public ushort variableID;
        public int minValue;
        public int maxValue;
        public int defaultValue;
        public int currentValue;

        /// <summary>
        /// Copies field by field; every field is a value type, so the copy shares no state with
        /// this line.
        /// </summary>
        public STRU_LINE Copy()
        {
            return new STRU_LINE
            {
                occupied = this.occupied,
                modeSigned = this.modeSigned,
                modeScroll = this.modeScroll,
                modeOnExit = this.modeOnExit,
                modeUnits = this.modeUnits,
                promptID = this.promptID,
                variableID = this.variableID,
                minValue = this.minValue,
                maxValue = this.maxValue,
                defaultValue = this.defaultValue,
                currentValue = this.currentValue
            };
        }
    }
    
    public class STRU_FWD_PAGE
    {
        public const int MAX_LINES_PER_PAGE = 7;
        public ushort page;
        public ushort pageTitleID;
        public ushort prevPageID;
        public ushort nextPageID;
        public ushort parentPageID;
        /// <summary>
        /// The line array always has seven slots, whatever this count holds.
        /// </summary>
        public byte pageLines;
        public STRU_LINE[] line;

        public STRU_FWD_PAGE()
        {
            line = new STRU_LINE[MAX_LINES_PER_PAGE];
            for (int i = 0; i < line.Length; i++)
            {
                line[i] = new STRU_LINE();
            }
        }
    }
}
