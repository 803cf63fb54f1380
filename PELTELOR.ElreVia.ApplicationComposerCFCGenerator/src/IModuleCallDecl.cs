// Written for this build: 002's own contract (not shipped), the module call a module declares (CreateCFCModuleCall section), with the members 002 calls.
namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    /// <summary>The call of the module's function block in a CFC program.</summary>
    public interface IModuleCallDecl
    {
        /// <summary>The id of the program the call goes into; null for the first program found upwards.</summary>
        string PreferredCFCProgram { get; }
    }
}
