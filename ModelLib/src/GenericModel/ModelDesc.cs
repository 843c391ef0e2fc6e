/*
 * Plain field-only summary of a model: version, type, name and identifier.
 */
using System;
using IXInterface;
using IXInterface.Constants;

namespace ModelLib.GenericModel
{
    public class ModelDesc
    {
        public int Version;
        public ModelType Type;

        public string Name;
        public string Id;
    }
}
