// Written for this build: the network (ladder/FBD) editor's view as the family's extensions see it (not shipped), with only
// the members its callers use.
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>The implementation view of a network editor (its panes, the first the graphic editor control, as every view's).</summary>
    public interface INWLEditorView : IEditorView
    {
    }
}
