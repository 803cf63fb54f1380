// Stand-in of the host (IDE core) type IModalEditorView: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>An editor view shown as a dialog of its own.</summary>
    public interface IModalEditorView
    {
        IEditor Editor { get; }

        /// <summary>The dialog of the view.</summary>
        System.Windows.Forms.Form Form { get; }
    }
}
