namespace TestReport
{
    /// <summary>
    /// The strings of the shared report helper, read from this driver's own string table (257's copy of this shared
    /// source was not shipped; 269's copy reads 269's table).
    /// </summary>
    class SharedStrings
    {
        public static string Caption_UnknownOS => PELTELOR.ElreVia.TestDriverTestreport.Strings.Caption_UnknownOS;

        public static string TextPart_Slash32bit => PELTELOR.ElreVia.TestDriverTestreport.Strings.TextPart_Slash32bit;

        public static string TextPart_Slash64bit => PELTELOR.ElreVia.TestDriverTestreport.Strings.TextPart_Slash64bit;

        public static string ERROR_VERSION_APPADON_NOT_FOUND0 => PELTELOR.ElreVia.TestDriverTestreport.Strings.ERROR_VERSION_APPADON_NOT_FOUND0;

        public static string ERROR_VERSION_APPADDON_AND_SETUP => PELTELOR.ElreVia.TestDriverTestreport.Strings.ERROR_VERSION_APPADDON_AND_SETUP;

        public static string VERSION_INFO_ENGINEERING_INSTALLED_VERSIONS => PELTELOR.ElreVia.TestDriverTestreport.Strings.VERSION_INFO_ENGINEERING_INSTALLED_VERSIONS;

        public static string ERROR_UNKNOWN_VERSION_FILE0_CORRUPT_ERROR1 => PELTELOR.ElreVia.TestDriverTestreport.Strings.ERROR_UNKNOWN_VERSION_FILE0_CORRUPT_ERROR1;

        public static string ERROR_VERSION_SETUP_NOT_FOUND0 => PELTELOR.ElreVia.TestDriverTestreport.Strings.ERROR_VERSION_SETUP_NOT_FOUND0;

        public static string VERSION_INFO_ENGINEERING_PLATFORM => PELTELOR.ElreVia.TestDriverTestreport.Strings.VERSION_INFO_ENGINEERING_PLATFORM;

        public static string VERSION_INFO_ENGINEERING_PLUGINS_FILTERED => PELTELOR.ElreVia.TestDriverTestreport.Strings.VERSION_INFO_ENGINEERING_PLUGINS_FILTERED;

        public static string VERSION_INFO_ENGINEERING_PLUGINS_NOFILTER => PELTELOR.ElreVia.TestDriverTestreport.Strings.VERSION_INFO_ENGINEERING_PLUGINS_NOFILTER;

        public static string PACKAGES_HEADER => PELTELOR.ElreVia.TestDriverTestreport.Strings.PACKAGE_HEADER;
    }
}
