/*
 * Lists an assembly's types and still returns the types that did load when some of them cannot be
 * loaded.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Obderex.Toolbox.Extensions
{
    public static class AssemblyExtensions
    {
        public static Type[] GetLoadableTypes(this Assembly assembly)
        {
            if (assembly == null) throw new ArgumentNullException("assembly");
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // ReflectionTypeLoadException.Types holds a null for each type that failed to
                // load, so those entries are dropped and callers get only usable types.
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types;
        }
    }
}
