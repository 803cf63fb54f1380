// Stand-in of the host (IDE core) type EditorManager: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The open editors of the stand-in engine.</summary>
    internal class EditorManager : IEditorManager
    {
        readonly List<IEditor> _editors = new List<IEditor>();

        public IEditor[] GetEditors()
        {
            lock (_editors)
            {
                return _editors.ToArray();
            }
        }
    }
}
