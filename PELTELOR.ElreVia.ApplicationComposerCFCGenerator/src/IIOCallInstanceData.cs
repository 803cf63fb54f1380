// Written for this build: 002's own contract (not shipped), an IO call's data of one module instance, with the members 002 calls.
namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    /// <summary>The function block, program and instance name base of an IO call of the instance.</summary>
    public interface IIOCallInstanceData
    {
        string FBType { get; }

        string PreferredCFCProgram { get; }

        string FBInstanceBaseName { get; }
    }
}
