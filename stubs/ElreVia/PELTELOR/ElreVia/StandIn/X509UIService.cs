// Stand-in of the host (IDE core) type X509UIService: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The certificate screens' service under the guid its callers name: a blank 16x16 picture for each use (the
    /// host's pictures are not in the repository).</summary>
    [TypeGuid("{91923381-2975-4DCB-96A8-C03F33467CEF}")]
    public class X509UIService : IX509UIService4
    {
        public Bitmap GetStaticBitmap(SecurityBitmapUsage usage) => new Bitmap(16, 16);
    }
}
