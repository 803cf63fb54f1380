// Stand-in of the host (IDE core) type IEditorView: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>The view that shows an editor in the main window. Implemented by many parts: a member added here must be in every implementer. (Members are added as parts need them.)</summary>
    public interface IEditorView : IView
    {
        /// <summary>The editor shown by the view, or null.</summary>
        IEditor Editor { get; }
    }
}
