// Stand-in of the host (IDE core) type CAMTappetControl: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CAMEditor
{
    /// <summary>The graphic of the tappet tracks; it takes the focus whenever it shows the object anew.</summary>
    public class CAMTappetControl : UserControl
    {
        public CAMTappetControl()
        {
            SetStyle(ControlStyles.Selectable, true);
        }

        public void UpdateObject()
        {
            Invalidate();
            Select();
        }
    }
}
