// 283's own resource class that was not shipped, written for this build; its texts are in Strings.resx beside it.
namespace PELTELOR.ElreVia.VisualStyles.Resources
{
    using System.Globalization;
    using System.Resources;

    internal class Strings
    {
        static ResourceManager s_resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceMan == null)
                {
                    s_resourceMan = new ResourceManager("PELTELOR.ElreVia.VisualStyles.Resources.Strings", typeof(Strings).Assembly);
                }
                return s_resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string AddLanguage => ResourceManager.GetString("AddLanguage", Culture);
        internal static string DuplicateLanguage => ResourceManager.GetString("DuplicateLanguage", Culture);
        internal static string DuplicateTexts => ResourceManager.GetString("DuplicateTexts", Culture);
        internal static string EmptyLanguageKeyNotAllowed => ResourceManager.GetString("EmptyLanguageKeyNotAllowed", Culture);
        internal static string Name => ResourceManager.GetString("Name", Culture);
        internal static string RenameLanguage => ResourceManager.GetString("RenameLanguage", Culture);
    }
}
