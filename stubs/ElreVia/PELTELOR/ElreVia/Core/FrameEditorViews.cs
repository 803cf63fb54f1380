// Stand-in of the host (IDE core) type FrameEditorViews: a plain replacement so the parts compile and run; not the real host.
using System.Linq;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The editor view in front of a frame, an extension member like the other views of a frame (see FrameViews).</summary>
    public static class FrameEditorViews
    {
        extension(IFrame frame)
        {
            /// <summary>The active view when it is an editor, else the editor opened last; null when no editor is open.</summary>
            public IEditorView EditorViewInFront
            {
                get { return frame.ActiveView as IEditorView ?? frame.GetViews().OfType<IEditorView>().LastOrDefault(); }
                /// <summary>Brings the editor view to the front: it becomes the active view.</summary>
                set { frame.ActiveView = value as IView; }
            }

            /// <summary>The open editor views, in the order they were opened.</summary>
            public IEditorView[] GetEditorViews()
            {
                return frame.GetViews().OfType<IEditorView>().ToArray();
            }
        }
    }
}
