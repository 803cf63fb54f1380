/*
 * Wraps a script object so that equality and hashing follow the wrapped object, with wrappers of
 * different concrete subclasses never counted as equal.
 */
using System;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverSymbolConfigObject
{
    internal abstract class ScriptSymbolConfigObjectBaseObject : IEquatable<ScriptSymbolConfigObjectBaseObject>
    {
        internal readonly IScriptObject BaseObject;

        public override int GetHashCode()
        {
            return BaseObject.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Any argument that is not a wrapper turns into null through the cast and compares
            // false.
            return Equals(obj as ScriptSymbolConfigObjectBaseObject);
        }

        public bool Equals(ScriptSymbolConfigObjectBaseObject other)
        {
            if (other == null)
            {
                return false;
            }

            // Comparing runtime types keeps two different subclasses that wrap the same script
            // object from being treated as equal, even though their hash codes match.
            return GetType().Equals(other.GetType()) && BaseObject.Equals(other.BaseObject);
        }

        protected ScriptSymbolConfigObjectBaseObject(IScriptObject baseObject)
        {
            BaseObject = baseObject;
        }
    }
}
