// Missing vendor code (Waa.Forms), written for this build from its callers (194's start): only what the about window of
// the product shows, as the program sets it up.
using System.Drawing;

namespace Waa.Forms
{
    public static class AboutForm
    {
        public static string ProductNameAbout { get; set; }
        public static Icon ProductLogoIcon { get; set; }
        public static Image ProductLogoImage { get; set; }
    }
}
