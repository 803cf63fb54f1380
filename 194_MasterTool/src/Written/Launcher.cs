// Missing start of this part, written for this build: the launcher that calls Program.Main with a product code is not in
// the repository; this is the shortest one: it sets the product's splash and icons (by the OEM file's vendor) and calls
// Program.Main with the product code (default "MasterTool"; --productcode=<code> gives another).
using System;
using System.Linq;

namespace MasterTool
{
    public static class Launcher
    {
        public const string DefaultProductCode = "MasterTool";

        [STAThread]
        public static void Main(string[] args)
        {
            string code = args.FirstOrDefault(a => a.StartsWith("--productcode=", StringComparison.OrdinalIgnoreCase))?.Substring("--productcode=".Length);
            if (MasterToolOEMCustomization.Options.IsWelderaElectronics)
                Program.SetUserInterfaceForBcsTools();
            else
                Program.SetUserInterfaceForMT8500();
            Program.Main(string.IsNullOrEmpty(code) ? DefaultProductCode : code);
        }
    }
}
