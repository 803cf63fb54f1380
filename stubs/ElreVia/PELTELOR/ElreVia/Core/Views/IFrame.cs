// Stand-in of the host (IDE core) type IFrame: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>The main window of the program.</summary>
    public interface IFrame
    {
        Form Form { get; }
    }
}
