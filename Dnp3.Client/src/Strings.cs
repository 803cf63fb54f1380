// Missing code of part 071 (Dnp3.Client: the part's strings), written for this build with only the strings that the
// part's classes in the build use; not the vendor's own file. The texts are in Strings.resx beside it.
using System.Globalization;
using System.Resources;

namespace Dnp3.Client
{
    internal static class Strings
    {
        static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                    _resourceManager = new ResourceManager("Dnp3.Client.Strings", typeof(Strings).Assembly);
                return _resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string TerminalGeneralParameters_PageName
        {
            get { return ResourceManager.GetString("TerminalGeneralParameters_PageName", Culture); }
        }
    }
}
