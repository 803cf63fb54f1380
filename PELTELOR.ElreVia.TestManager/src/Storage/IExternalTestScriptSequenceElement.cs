// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A sequence element that a plug-in adds to the test script language.</summary>
    [ReleasedInterface]
    public interface IExternalTestScriptSequenceElement : ITestScriptSequenceElement
    {
    }
}
