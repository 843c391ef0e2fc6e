/*
 * Maps entity names to translator types found in TypeCache and creates a translator around a new
 * blank entity on each Get.
 */
using System;
using System.Collections.Generic;
using Obderex.Toolbox.Boundary;
using Obderex.Toolbox.Extensions;
using Obderex.Toolbox.StorageInterfaces;

namespace Obderex.Toolbox.UseCases
{
    public static class TranslatorFactory
	{
		private static readonly Dictionary<string, Type> Translators;
		static TranslatorFactory()
		{
			Translators = new Dictionary<string, Type>();
			 TypeCache.GetModelTranslatorTypes().ForEach(x=>
			 {
				// The key is the class name with every "Translator" removed, e.g.
				// CustomerTranslator becomes Customer; a later type with the same key overwrites
				// an earlier one.
				Translators[x.Name.Replace("Translator",string.Empty)] = x;
			 });
		}

        public static Translator<T> Get<T>(string name) where T : class, IStorable, new()
        {
            // An unknown name throws KeyNotFoundException, and a type that is not a Translator<T>
            // comes back as null from the as cast.
            var instance = System.Activator.CreateInstance(Translators[name], new object[] { new T() });
		    return instance as Translator<T>;
        }
    }
}
