// Written for this build: part of 004's own code that was not shipped (a parameter value the editor sets at an instance).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The value of a parameter of a module instance (by the id of its declaration).</summary>
    internal class ParamValue : IParamValue
    {
        public ParamValue(string stDeclId, string stValue)
        {
            DeclId = stDeclId;
            Value = stValue;
        }

        public string DeclId { get; }

        public string Value { get; }
    }
}
