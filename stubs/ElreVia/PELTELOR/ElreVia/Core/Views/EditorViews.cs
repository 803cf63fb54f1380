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

            /// <summary>The control of the editor view.</summary>
            public System.Windows.Forms.Control Control
            {
                get { return view as System.Windows.Forms.Control; }
            }

            /// <summary>
            /// Selects the text at the position (line id and offset combined) in the editor: the editor's own
            /// Select(long, int), when it has one.
            /// </summary>
            public void Select(long nPosition, int nLength)
            {
                System.Reflection.MethodInfo select = view.GetType().GetMethod("Select", new[] { typeof(long), typeof(int) });
                if (select != null)
                    select.Invoke(view, new object[] { nPosition, nLength });
            }
        }
    }
}
