// Written for this build: 002's own contract (not shipped), a CFC program's data of one module instance, with the members 002 calls.
namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    /// <summary>The task that calls a CFC program of the instance (one of the two is set).</summary>
    public interface ICFCProgramInstanceData
    {
        string StandardCallTask { get; }

        string CustomCallTask { get; }
    }
}
