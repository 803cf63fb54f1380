// Stand-in of the host (IDE core) type IX509UIService2: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>The certificate screens' service: their pictures.</summary>
    public interface IX509UIService2
    {
        Bitmap GetStaticBitmap(SecurityBitmapUsage usage);
    }
}
