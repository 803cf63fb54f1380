// Stand-in of the host (IDE core) type IPOUEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.POUEditor
{
    /// <summary>The editor of a POU (declaration and implementation). (Members are added as parts need them.)</summary>
    public interface IPOUEditor
    {
        /// <summary>The view of the implementation part (the language editor of the POU's body), or null.</summary>
        PELTELOR.ElreVia.Core.Views.IEditorView ImplementationEditorView { get; }
    }
}
