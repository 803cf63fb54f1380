// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>The value of one control inside a dialog answered by a message pattern.</summary>
    [ReleasedInterface]
    public interface ISubControl
    {
    }
}
