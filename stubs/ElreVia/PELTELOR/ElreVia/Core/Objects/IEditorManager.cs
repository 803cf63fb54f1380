// Stand-in of the host (IDE core) type IEditorManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Knows the open editors (the engine's editor manager).</summary>
    public interface IEditorManager
    {
        IEditor[] GetEditors();

        /// <summary>Saves the pending edits of every open editor.</summary>
        void SaveAllEditors(bool bCommit);

        /// <summary>The editors open for an object.</summary>
        IEditor[] GetEditors(int nProjectHandle, System.Guid objectGuid);

        void SaveEditor(IEditor editor, bool bCommit);

        /// <summary>Registers an editor that is open on an object.</summary>
        void AddEditor(IEditor editor);

        /// <summary>Forgets an editor (without saving it).</summary>
        void CloseEditor(IEditor editor);
    }
}
