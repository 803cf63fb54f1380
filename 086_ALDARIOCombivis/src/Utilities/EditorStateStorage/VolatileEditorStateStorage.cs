using ALDARIO.Combivis.Options;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Utilities.EditorStateStorage
{
    /// <summary>
    /// Volatile, e.g. only in-memory storage of the editor state.
    /// All editor states will be dropped when the primary project is closed.
    /// </summary>
    [TypeGuid("{6D091D13-CB8A-48fb-BF5E-735604671973}")]
    class VolatileEditorStateStorage : EditorStateStorageBase, IVolatileEditorStateStorage
    {
        public VolatileEditorStateStorage() { }

        /// <summary>
        /// All states are dropped on close, so nothing survives into the next project.
        /// </summary>
        protected override void OnPrimaryProjectClosing()
        {
            _editorStateStorage.Clear();
        }
    }
}
