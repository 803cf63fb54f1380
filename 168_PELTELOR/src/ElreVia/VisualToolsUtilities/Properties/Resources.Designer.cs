// Resource class of the VisualTools family (not shipped), written for this build with the two messages that
// EditorProfileBuilder looks up; the strings are in Resources.resx beside it.
namespace PELTELOR.ElreVia.VisualToolsUtilities.Properties
{
    using System;
    using System.Globalization;
    using System.Resources;

    /// <summary>A strongly-typed resource class, for looking up localized strings, etc.</summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>Returns the cached ResourceManager instance used by this class.</summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.VisualToolsUtilities.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>Overrides the current thread's CurrentUICulture property for all resource lookups using this class.</summary>
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>Looks up a localized string similar to The profile holds no compiler plug-in.</summary>
        internal static string CompilerPluginNotFound
        {
            get { return ResourceManager.GetString("CompilerPluginNotFound", resourceCulture); }
        }

        /// <summary>Looks up a localized string similar to The plug-in '{0}' is missing in the profile.</summary>
        internal static string PluginMissingInProfile
        {
            get { return ResourceManager.GetString("PluginMissingInProfile", resourceCulture); }
        }
    }
}
