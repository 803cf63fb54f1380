// Written for this build from its callers (SecuritySettingsNode): the part's pictures (the generated resource class
// was not shipped). The icons are blank placeholders embedded beside the code.
namespace PELTELOR.ElreVia.SecurityAgent
{
    using System.Drawing;
    using System.IO;

    /// <summary>The icons of the security settings tree.</summary>
    internal static class Resources
    {
        /// <summary>The icon of a runtime component's folder row.</summary>
        internal static Icon IconFolder
        {
            get { return GetIcon("IconFolder"); }
        }

        /// <summary>The icon of a setting row.</summary>
        internal static Icon IconSetting
        {
            get { return GetIcon("IconSetting"); }
        }

        static Icon GetIcon(string stName)
        {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.SecurityAgent.Resources." + stName + ".ico"))
            {
                if (stream == null)
                    throw new FileNotFoundException("The icon resource is missing.", stName);
                return new Icon(stream);
            }
        }
    }
}
