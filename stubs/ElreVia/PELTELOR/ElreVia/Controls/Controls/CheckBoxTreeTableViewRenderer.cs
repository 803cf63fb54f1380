// Stand-in of the host (IDE core) type CheckBoxTreeTableViewRenderer: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Shows a cell's boolean value as a check box.</summary>
    public class CheckBoxTreeTableViewRenderer : ITreeTableViewRenderer
    {
        public static readonly CheckBoxTreeTableViewRenderer CheckBox = new CheckBoxTreeTableViewRenderer();

        public CheckBoxTreeTableViewRenderer()
        {
        }

        /// <summary>The flag tells the host's renderer to show read-only cells greyed; the stand-in draws nothing.</summary>
        public CheckBoxTreeTableViewRenderer(bool bConsiderReadOnly)
        {
        }
    }
}
