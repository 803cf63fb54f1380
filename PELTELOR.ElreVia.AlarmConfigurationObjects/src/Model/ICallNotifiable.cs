// Written for this build: part of 101's own code that was not shipped.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Calls a function block instance, with additional parameters as the components of a structure.</summary>
    public interface ICallNotifiable : IAlarmNotifiable
    {
        string FunctionblockInstance { get; set; }

        /// <summary>The structure of the additional parameters; null when the function block has none.</summary>
        string AdditionalParameterStructure { get; set; }

        IStructureComponentAssignment[] StructureComponents { get; set; }

        /// <summary>One assignment per component of the structure; <see cref="InvalidPOUException"/> when the signature is no structure.</summary>
        IStructureComponentAssignment[] CreateStructureComponentAssignments(ISignature structure);

        /// <summary>Whether a component of that type can be assigned.</summary>
        bool IsSupportedType(TypeClass type);
    }
}
