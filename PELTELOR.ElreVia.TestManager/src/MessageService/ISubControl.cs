// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>The value of one control inside a dialog answered by a message pattern.</summary>
    [ReleasedInterface]
    public interface ISubControl
    {
        /// <summary>The id of the prompt's control this entry answers.</summary>
        string Id { get; }

        /// <summary>The value to set in that control.</summary>
        object Value { get; }
    }
}
