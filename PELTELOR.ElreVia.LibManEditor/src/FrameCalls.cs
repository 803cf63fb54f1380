// Missing code of part 141 (library manager editor), written for this build: the editor in front of the main window, as the
// plug-in's commands ask the frame for it.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// The frame's editor view in front (the host's FrameEditorViews, which the plug-in's files reach without importing the
    /// host's core namespace).
    /// </summary>
    internal static class FrameCalls
    {
        extension(IFrame frame)
        {
            public IEditorView EditorViewInFront
            {
                get { return FrameEditorViews.get_EditorViewInFront(frame); }
                set { FrameEditorViews.set_EditorViewInFront(frame, value); }
            }
        }
    }
}
