using System.Threading;

namespace AirWare.UI
{
    /// <summary>
    /// One saved template as the template list shows it. The token is given when the description
    /// is made and keys the template in the model use cases' template cache.
    /// </summary>
    public class TemplateDesc
    {
        private static int _lastToken;

        public int Token { get; } = Interlocked.Increment(ref _lastToken);

        /// <summary>
        /// A default template cannot be deleted from the list.
        /// </summary>
        public bool IsDefault { get; set; }

        public string Filepath { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
    }
}
