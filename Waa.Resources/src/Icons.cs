// Missing vendor code (Waa.Resources, a resource class not shipped), written for this build from its callers (194): the
// product icons, blank placeholders.
using System.Drawing;

namespace Waa.Resources
{
    public static class Icons
    {
        public static Icon MasterToolIECXE => SystemIcons.Application;
        public static Icon BCSTools => SystemIcons.Application;
    }
}
