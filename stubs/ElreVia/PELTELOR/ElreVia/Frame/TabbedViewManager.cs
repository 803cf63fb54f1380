// Stand-in of the host (IDE core) type TabbedViewManager of the main window: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Frame
{
    /// <summary>Opens the editors of objects as tabs of the main window.</summary>
    public class TabbedViewManager
    {
        /// <summary>Opens the object in the editor of that view factory; null when none opens.</summary>
        public IEditorView OpenEditorView(IMetaObjectStub mos, Guid editorFactoryGuid)
        {
            IFrame frame = SystemInstances.EngineOrNull?.Frame;
            if (frame == null)
                throw new InvalidOperationException("The main window is not open.");
            return frame.OpenEditorView(mos, editorFactoryGuid, null);
        }
    }
}
