// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>The selection a message pattern applies to a multiple-selection prompt.</summary>
    public enum PromptSelection
    {
        First,
        All,
        None,
        SelectAll,
        DeselectAll
    }
}
