// Missing vendor code (Waa.Resources, a resource class not shipped), written for this build from its callers (194): the
// company logos, blank placeholders.
using System.Drawing;

namespace Waa.Resources
{
    public static class Logo
    {
        public static Bitmap VeltebexLogo => new Bitmap(120, 40);
        public static Bitmap WelderaLogo => new Bitmap(120, 40);
    }
}
