// The part's resource class (not shipped), written for this build with the entries the editor looks up; the
// strings and the placeholder picture are in Resources.resx beside it.
namespace PELTELOR.Html5Editor.Properties
{
    using System;
    using System.Drawing;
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
                    resourceMan = new ResourceManager("PELTELOR.Html5Editor.Properties.Resources", typeof(Resources).Assembly);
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

        /// <summary>Looks up a localized resource of type System.Drawing.Bitmap.</summary>
        internal static Bitmap Html5Controls
        {
            get { return (Bitmap)ResourceManager.GetObject("Html5Controls", resourceCulture); }
        }

        /// <summary>Looks up a localized string similar to HTML5 Control Editor.</summary>
        internal static string Html5Editor
        {
            get { return ResourceManager.GetString("Html5Editor", resourceCulture); }
        }
    }
}
