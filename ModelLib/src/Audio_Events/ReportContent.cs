/*
 * Pairs a trigger with the content it reports and an enabled flag. The constructor creates both
 * parts, so Copy can clone them.
 */
using IXInterface.Constants;

namespace ModelLib.Audio_Events
{
    public class ReportContent
    {
        public IEvent _Ievents { get; set; }

        public IContent _IContent { get; set; }

        /// <summary>
        /// This class does not derive from GenericReport; this flag is its own.
        /// </summary>
        public bool _Enabled { get; set; }

        public ReportContent()
        {
            _Ievents = new IEvent();
            _IContent = new IContent();
        }

        public ReportContent Copy()
        {
            return new ReportContent()
            {
                _Ievents = this._Ievents.Copy(),
                _IContent = this._IContent.Copy(),
                _Enabled = this._Enabled
            };
        }
    }
}
