// Stand-in of the host (IDE core) type FrameObjectEditorViews: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>The editor views of a frame that show one object, an extension member like the other views of a frame (see FrameEditorViews).</summary>
    public static class FrameObjectEditorViews
    {
        extension(IFrame frame)
        {
            /// <summary>
            /// The open editor views whose editor shows the object of the project, in the order they were opened; none when
            /// the program runs without a main window (no frame).
            /// </summary>
            public IEditorView[] GetEditorViews(int nProjectHandle, Guid objectGuid)
            {
                if (frame == null)
                    return new IEditorView[0];
                return frame.GetEditorViews().Where(view => view.Editor != null && view.Editor.ProjectHandle == nProjectHandle
                    && view.Editor.ObjectGuid == objectGuid).ToArray();
            }

            /// <summary>The open editor views whose editor shows the object of the stub.</summary>
            public IEditorView[] GetEditorViews(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObjectStub)
            {
                return metaObjectStub == null ? new IEditorView[0] : frame.GetEditorViews(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
            }

            /// <summary>The open editor views whose editor shows the object.</summary>
            public IEditorView[] GetEditorViews(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject)
            {
                return metaObject == null ? new IEditorView[0] : frame.GetEditorViews(metaObject.ProjectHandle, metaObject.ObjectGuid);
            }
        }
    }
}
