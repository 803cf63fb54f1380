// Missing vendor code (Waa.Utilities), written for this build from its callers (194's start); not the vendor's own file.
using System.Drawing;

namespace Waa.Utilities
{
    /// <summary>The product's branding as the program set it up at start, read by the other components.</summary>
    public static class ProductOEMCustomization
    {
        public static string Name { get; set; }

        public static string CompanyName { get; set; }

        public static string VendorId { get; set; }

        public static bool IsVeltebex { get; set; }

        public static bool IsWelderaElectronics { get; set; }

        public static Icon Icon { get; set; }

        public static Icon FormIcon { get; set; }

        public static Image CompanyLogo { get; set; }
    }
}
