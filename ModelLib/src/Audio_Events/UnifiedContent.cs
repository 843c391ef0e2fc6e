/*
 * Pairs a trigger with its content, both created by the constructor; Copy clones each, so the copy
 * shares neither object.
 */
namespace ModelLib.Audio_Events
{
    public class UnifiedContent
    {
        public UnifiedContent()
        {
            _Ievents = new IEvent();
            _IContent = new IContent();
        }
        public IEvent _Ievents { get; set; }

        public IContent _IContent { get; set; }


        public UnifiedContent Copy()
        {
            return new UnifiedContent
            {
                _IContent = _IContent.Copy(),
                _Ievents = _Ievents.Copy()
            };
        }
    }
}
