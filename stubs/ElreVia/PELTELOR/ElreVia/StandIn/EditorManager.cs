// Stand-in of the host (IDE core) type EditorManager: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The open editors of the stand-in engine.</summary>
    internal class EditorManager : IEditorManager
    {
        readonly List<IEditor> _editors = new List<IEditor>();

        public void SaveAllEditors(bool bCommit)
        {
            foreach (IEditor editor in GetEditors())
                editor.Save(bCommit);
        }

        public IEditor[] GetEditors()
        {
            lock (_editors)
            {
                return _editors.ToArray();
            }
        }

        public IEditor[] GetEditors(int nProjectHandle, System.Guid objectGuid)
        {
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(GetEditors(), e => e.ProjectHandle == nProjectHandle && e.ObjectGuid == objectGuid));
        }

        public void SaveEditor(IEditor editor, bool bCommit)
        {
            editor.Save(bCommit);
        }

        public void AddEditor(IEditor editor)
        {
            lock (_editors)
            {
                if (!_editors.Contains(editor))
                    _editors.Add(editor);
            }
        }

        public void CloseEditor(IEditor editor)
        {
            lock (_editors)
            {
                _editors.Remove(editor);
            }
        }
    }
}
