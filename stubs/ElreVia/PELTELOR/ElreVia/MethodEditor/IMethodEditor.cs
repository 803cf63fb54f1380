// Stand-in of the host (IDE core) type IMethodEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.MethodEditor
{
    /// <summary>The editor of a POU's method (declaration and implementation). (Members are added as parts need them.)</summary>
    public interface IMethodEditor
    {
        /// <summary>The view of the implementation part, or null.</summary>
        PELTELOR.ElreVia.Core.Views.IEditorView ImplementationEditorView { get; }
    }
}
