/*
 * Returns every declared value of enum type T as a typed sequence; if T is not an enum,
 * Enum.GetValues throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obderex.Toolbox.Extensions
{
    public static class EnumUtils
    {
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
