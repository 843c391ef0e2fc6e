/*
 * Emptiness checks on sequences that treat a null sequence as empty instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;

namespace Obderex.Toolbox.Extensions
{
    public static class CollectionExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> me)
        {
            return me == null || !me.Any();
        }

        public static bool IsNotEmpty<T>(this IEnumerable<T> me)
        {
            // Any reads at most one element, so a lazy sequence is not fully enumerated.
            return me != null && me.Any();
        }
    }
}
