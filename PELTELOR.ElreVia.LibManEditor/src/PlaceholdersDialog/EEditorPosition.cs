// Missing code of part 141 (library manager editor), written for this build: the controls of the placeholder dialog the controller switches.
namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    /// <summary>A control of the placeholder dialog.</summary>
    public enum EEditorPosition
    {
        /// <summary>The button that resolves the unresolved unbound placeholders with the newest candidates.</summary>
        Update
    }
}
