// Written for this build: 002's own contract (not shipped), the module call's data of one module instance, with the members 002 calls.
namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    /// <summary>Where the instance's module call goes.</summary>
    public interface IModuleCallInstanceData
    {
        string PreferredCFCProgram { get; }
    }
}
