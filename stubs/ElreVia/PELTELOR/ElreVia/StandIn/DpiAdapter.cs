// Stand-in of the host (IDE core) type DpiAdapter: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's DPI adapter: scales a control from the design resolution (96 dpi) to that of the screen.</summary>
    [TypeGuid("{5B0D3E71-8C42-4A19-9F6E-2D7A1C4B8E93}")]
    public class DpiAdapter : IDpiAdapter
    {
        const float DESIGN_DPI = 96f;

        public void AdaptControl(Control control)
        {
            if (control == null)
                return;
            float fDpi;
            using (System.Drawing.Graphics graphics = control.CreateGraphics())
                fDpi = graphics.DpiX;
            if (fDpi != DESIGN_DPI)
                control.Scale(new System.Drawing.SizeF(fDpi / DESIGN_DPI, fDpi / DESIGN_DPI));
        }
    }
}
