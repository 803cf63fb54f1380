/*
 * Holds the identifiers that the other classes pass to ComponentManager.Singleton.CreateInstance
 * to get component instances. The core components are kept as string constants, which are
 * compile-time values. The integrated components are System.Guid fields that are parsed from their
 * braced text when the class is first used, so a malformed entry would make that first use fail
 * with a TypeInitializationException. Helpers and Factories each map one lazily cached property or
 * creation method to one of these Guid fields.
 */
using System;

namespace PELTELOR.ElreVia.TestDriverProjects
{
    static class Guids
    {
        // Liste von Komponenten der Core, diese haben einen eigenen Namensraum
        public const string COMPACT_XML_ARCHIVE_WRITER = "{47B44770-18B8-4f47-92CC-AD8DD6B5B1B9}";
        public const string COMPACT_XML_ARCHIVE_READER = "{6F129F88-6420-403f-B776-7752427BD61F}";

        /// <summary>
        /// String constant like the two above; only the Guid fields below are passed to
        /// CreateInstance in the code here.
        /// </summary>
        public const string PROJECT_ARCHIVE_SERVICE = "{F23B52AD-F5EC-4785-BC13-F1FB7F998DB5}";

        public const string PROJECT_INFO_OBJECT = "{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}";
        public const string PROJECT_INFO_SERVICES = "{DB43064F-B11D-4294-B32A-900B2C21A333}";

        // Liste von integrierter Komponenten, diese haben einen eigenen Namensraum
        public static readonly System.Guid ArgumentsHelper = new System.Guid("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}");
        public static readonly System.Guid CompilerMessageCategory = new System.Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
        /// <summary>
        /// Read by Helpers.Execution.
        /// </summary>
        public static readonly System.Guid ExecutionHelper = new System.Guid("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}");
        public static readonly System.Guid ManagedLibraryManager = new System.Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
        /// <summary>
        /// Read by Helpers.CreateMultiPartDataAccess on every call, since that method does not
        /// cache its result.
        /// </summary>
        public static readonly System.Guid MultiPartDataAccess = new System.Guid("{DCB53965-815D-4750-89D9-4A9D47C12B9F}");
        /// <summary>
        /// Read by Helpers.SaveGuiHelper.
        /// </summary>
        public static readonly System.Guid SaveGuiToConfigHelper = new System.Guid("{2122751C-C0CE-4DE1-ADC6-D70B165E8193}");
        public static readonly System.Guid SelectObjectControl = new System.Guid("{F4DCE7E6-4E9C-4E7F-9FB6-6B193C0C1B5E}");
        public static readonly System.Guid StandardCommandEditDelete = new System.Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        public static readonly System.Guid SyncControlWidth = new System.Guid("{6C04F909-2925-48D4-AF01-E791446E168B}");
        /// <summary>
        /// Read by Factories.ConfigEntry, whose factory in turn builds the
        /// ConfigurationEntryDescriptions arrays of the test actions.
        /// </summary>
        public static readonly System.Guid TestConfigurationFactory = new System.Guid("{C6E6A304-40D8-468C-B0B9-0EE39AA5C9BB}");
        /// <summary>
        /// Read by Helpers.CreateTestDataAccess, which makes a new accessor per call for a given
        /// test action.
        /// </summary>
        public static readonly System.Guid TestDataAccess = new System.Guid("{1FD4471B-ADB6-4d84-8785-9D787115F666}");
        /// <summary>
        /// Read by Helpers.Configuration; TestActionSetProjectInformation expects that instance to
        /// also implement ITestConfigurationHelper2.
        /// </summary>
        public static readonly System.Guid TestConfigurationHelper = new System.Guid("{511672DD-6AA8-40A5-8A81-E642DB9D1523}");
        public static readonly System.Guid TestManagerMessageFactory = new System.Guid("{821FF4B7-18A7-467E-B7CC-D8498ACE9A64}");
        /// <summary>
        /// Read by Helpers.MessageHandlingFactory.
        /// </summary>
        public static readonly System.Guid TestMessageHandlingFactory = new System.Guid("{AD5026D1-1B61-4541-B3DC-A2BB0F333325}");
    }
}
