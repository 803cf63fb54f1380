/*
 * Re-exposes string resources from PELTELOR.ElreVia.TestDrvTestReport.Strings under the names that
 * Helper uses. Each property reads the resource again on every access.
 */
namespace TestReport
{
    class SharedStrings
    {
        public static string Caption_UnknownOS => PELTELOR.ElreVia.TestDrvTestReport.Strings.Caption_UnknownOS;

        public static string TextPart_Slash32bit => PELTELOR.ElreVia.TestDrvTestReport.Strings.TextPart_Slash32bit;

        public static string TextPart_Slash64bit => PELTELOR.ElreVia.TestDrvTestReport.Strings.TextPart_Slash64bit;

        /// <summary>
        /// Helper formats this with the missing file path as {0}.
        /// </summary>
        public static string ERROR_VERSION_APPADON_NOT_FOUND0 => PELTELOR.ElreVia.TestDrvTestReport.Strings.ERROR_VERSION_APPADON_NOT_FOUND0;

        public static string ERROR_VERSION_APPADDON_AND_SETUP => PELTELOR.ElreVia.TestDrvTestReport.Strings.ERROR_VERSION_APPADDON_AND_SETUP;

        public static string VERSION_INFO_ENGINEERING_INSTALLED_VERSIONS => PELTELOR.ElreVia.TestDrvTestReport.Strings.VERSION_INFO_ENGINEERING_INSTALLED_VERSIONS;

        /// <summary>
        /// Helper formats this with the file path as {0} and the exception message as {1}.
        /// </summary>
        public static string ERROR_UNKNOWN_VERSION_FILE0_CORRUPT_ERROR1 => PELTELOR.ElreVia.TestDrvTestReport.Strings.ERROR_UNKNOWN_VERSION_FILE0_CORRUPT_ERROR1;

        public static string ERROR_VERSION_SETUP_NOT_FOUND0 => PELTELOR.ElreVia.TestDrvTestReport.Strings.ERROR_VERSION_SETUP_NOT_FOUND0;

        /// <summary>
        /// Helper passes the OS text as {0} and the CLR text as {1}.
        /// </summary>
        public static string VERSION_INFO_ENGINEERING_PLATFORM => PELTELOR.ElreVia.TestDrvTestReport.Strings.VERSION_INFO_ENGINEERING_PLATFORM;

        /// <summary>
        /// This name differs from its source: it reads Strings.PACKAGE_HEADER.
        /// </summary>
        public static string PACKAGES_HEADER => PELTELOR.ElreVia.TestDrvTestReport.Strings.PACKAGE_HEADER;

        public static string VERSION_INFO_ENGINEERING_PLUGINS_NOFILTER => PELTELOR.ElreVia.TestDrvTestReport.Strings.VERSION_INFO_ENGINEERING_PLUGINS_NOFILTER;

        /// <summary>
        /// Helper inserts the filter pattern as {0}.
        /// </summary>
        public static string VERSION_INFO_ENGINEERING_PLUGINS_FILTERED => PELTELOR.ElreVia.TestDrvTestReport.Strings.VERSION_INFO_ENGINEERING_PLUGINS_FILTERED;
    }
}
