// Written for this build: part of 004's own code that was not shipped (a parameter line in a step's cell).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The line of a parameter of the step's instance.</summary>
    public interface IMSEParamCell : IMSETextCell
    {
        IModuleParamDecl Parameter { get; }

        /// <summary>The value of the parameter at the instance (its initial value when none is set).</summary>
        string GetCurrentParamValue();
    }
}
