using System.Security.Cryptography;
using System.Text;

namespace Obderex.Toolbox.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// A nullable with no value counts as null.
        /// </summary>
        public static bool IsNull(this object me)
        {
            return me == null;
        }

        public static bool IsNotNull(this object me)
        {
            return me != null;
        }

        /// <summary>
        /// Null, empty and white space hold no valid data.
        /// </summary>
        public static bool HasValidData(this string me)
        {
            return !string.IsNullOrWhiteSpace(me);
        }

        /// <summary>
        /// One way: the SHA-256 of the UTF-8 text as lower-case hex; nothing decrypts it.
        /// </summary>
        public static string Encrypt(this string me)
        {
            using (var sha = SHA256.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in sha.ComputeHash(Encoding.UTF8.GetBytes(me)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
