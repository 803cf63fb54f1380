// Stand-in of the host (IDE core) type IPropertyAccessorEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PropertyEditor
{
    /// <summary>The editor of a property accessor (get/set) of a POU. (Members are added as parts need them.)</summary>
    public interface IPropertyAccessorEditor
    {
        /// <summary>The view of the implementation part, or null.</summary>
        PELTELOR.ElreVia.Core.Views.IEditorView ImplementationEditorView { get; }
    }
}
