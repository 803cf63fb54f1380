// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>The otherwise branch of a choice.</summary>
    [ReleasedInterface]
    public interface ITestScriptOtherwise : ITestScriptAcceptor
    {
        /// <summary>The sequence to execute when no condition holds.</summary>
        ITestScriptSequence Sequence { get; }
    }
}
