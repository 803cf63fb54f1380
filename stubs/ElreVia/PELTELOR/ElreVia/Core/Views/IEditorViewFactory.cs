// Stand-in of the host (IDE core) type IEditorViewFactory: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Makes the editor views of the objects whose types it accepts.</summary>
    public interface IEditorViewFactory
    {
        IEditorView Create();

        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);
    }
}
