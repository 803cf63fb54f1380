// Stand-in of the host (IDE core) type IStatusField: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A field of the main window's status bar. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface IStatusField
    {
        int Width { get; }

        /// <summary>Run when the field is double-clicked; null: nothing.</summary>
        ICommand DoubleClickCommand { get; }

        Color BackColor { get; }

        Color ForeColor { get; }

        bool Visible { get; }
    }
}
