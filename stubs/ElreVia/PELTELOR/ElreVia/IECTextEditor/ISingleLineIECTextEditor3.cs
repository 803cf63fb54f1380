// Stand-in of the host (IDE core) type ISingleLineIECTextEditor3: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor3 : ISingleLineIECTextEditor
    {
        /// <summary>A key is pressed in the editor (the sender is the editor).</summary>
        event KeyEventHandler KeyDown;
    }
}
