// Missing code of part 070 (PelreLin.FenlaRex.UserManagement.Addon), written for this build and compiled into 070:
// the resource class of its strings (Resource.resx beside it), with only the strings its code uses.
using System.Globalization;
using System.Resources;

namespace PelreLin.FenlaRex.UserManagement.Addon
{
    internal class Resource
    {
        static ResourceManager s_resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceMan == null)
                    s_resourceMan = new ResourceManager("PelreLin.FenlaRex.UserManagement.Addon.Resource", typeof(Resource).Assembly);
                return s_resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string BOP_INTERNET_OFFLINE => ResourceManager.GetString("BOP_INTERNET_OFFLINE", Culture);
    }
}
