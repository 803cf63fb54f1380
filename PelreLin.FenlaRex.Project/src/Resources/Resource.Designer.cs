// Missing code of part 061 (PelreLin.FenlaRex.Project), written for this build and compiled into 061:
// the resource class of its strings and picture (Resource.resx beside it; the picture is a blank placeholder),
// with only the entries its code uses.
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PelreLin.FenlaRex.Project.Resources
{
    internal class Resource
    {
        static ResourceManager s_resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceMan == null)
                    s_resourceMan = new ResourceManager("PelreLin.FenlaRex.Project.Resources.Resource", typeof(Resource).Assembly);
                return s_resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string POP_MSG_PROJECT_ALREADY_EXISTS => ResourceManager.GetString("POP_MSG_PROJECT_ALREADY_EXISTS", Culture);

        internal static string WARNING_MSG_DEVICE_TYPE_NOT_PROGRAMMABLE => ResourceManager.GetString("WARNING_MSG_DEVICE_TYPE_NOT_PROGRAMMABLE", Culture);

        internal static Icon BribeLor_AX => (Icon)ResourceManager.GetObject("BribeLor_AX", Culture);
    }
}
