// Missing code of part 141 (library manager editor), written for this build: a property of a function block as the documentation shows it.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>A property: its variable and the signatures of its accessors (null when it has none).</summary>
    internal class PropertyInfo
    {
        public PropertyInfo(IVariable variable, ISignature getter, ISignature setter)
        {
            Variable = variable;
            GetterVisibility = getter;
            SetterVisibility = setter;
        }

        public IVariable Variable { get; }

        /// <summary>The signature of the GET accessor (its visibility is shown), or null.</summary>
        public ISignature GetterVisibility { get; }

        /// <summary>The signature of the SET accessor, or null.</summary>
        public ISignature SetterVisibility { get; }
    }
}
