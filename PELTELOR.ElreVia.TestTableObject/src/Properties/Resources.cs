// Written for this build: the resource class of part 273 (not shipped), with the entries its code reads.
// Strings come from Resources.resx beside it; the pictures are blank placeholders.
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.TestTableObject.Properties
{
    internal static class Resources
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.TestTableObject.Properties.Resources", typeof(Resources).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        private static string Get(string name) { return ResourceManager.GetString(name, Culture); }

        internal static string Factory_BaseName { get { return Get("Factory_BaseName"); } }
        internal static string Factory_Description { get { return Get("Factory_Description"); } }
        internal static string Factory_Name { get { return Get("Factory_Name"); } }
        internal static string InvalidAttribute { get { return Get("InvalidAttribute"); } }
        internal static string UnexpectedAttribute { get { return Get("UnexpectedAttribute"); } }
        internal static string UnexpectedAttributes { get { return Get("UnexpectedAttributes"); } }
        internal static string UnexpectedElement { get { return Get("UnexpectedElement"); } }

        internal static Icon TestTableLogo { get { return SystemIcons.Application; } }
        internal static Image checkbox_checked { get { return new Bitmap(16, 16); } }
        internal static Image checkbox_indeterminate { get { return new Bitmap(16, 16); } }
        internal static Image checkbox_unchecked { get { return new Bitmap(16, 16); } }
    }
}
