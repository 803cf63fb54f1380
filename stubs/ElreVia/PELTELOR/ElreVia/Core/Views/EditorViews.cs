// Stand-in of the host (IDE core) type EditorViews: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>
    /// The editor of an editor view. It is a member of IEditorView as the parts call it; IEditorView
    /// has an implementer in the repository without it (the CFC editor half in stubs/CFCEditor), so
    /// it is an extension member: a view that is itself the editor gives itself, another view none.
    /// A view that has the member of its own is asked for it instead.
    /// </summary>
    public static class EditorViews
    {
        extension(IEditorView view)
        {
            public IEditor Editor
            {
                get { return view as IEditor; }
            }
        }
    }
}
