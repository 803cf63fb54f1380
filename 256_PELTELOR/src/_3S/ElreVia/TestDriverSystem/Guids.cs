/*
 * Holds fixed component identifiers that Factories and Helpers pass to
 * ComponentManager.Singleton.CreateInstance to get the implementation behind each interface. Each
 * value selects one component, so editing a GUID changes which component is requested. Field names
 * match the interface being created, for example TestConfigurationFactory with
 * ITestConfigurationFactory.
 */
using System;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    internal static class Guids
    {
        public static readonly Guid ArgumentsHelper = new Guid("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}");
        public static readonly Guid EditDeleteCommand = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        public static readonly Guid ExecutionHelper = new Guid("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}");
        public static readonly Guid MessageHandlingControl = new Guid("{4C15AC92-4D7A-4039-B83A-274726944B94}");
        public static readonly Guid MultiPartDataAccess = new Guid("{DCB53965-815D-4750-89D9-4A9D47C12B9F}");
        public static readonly Guid MultipleDownloadCommand = new Guid("{FE09B175-5F71-413a-B5ED-253520184B64}");
        public static readonly Guid SaveGuiToConfigHelper = new Guid("{2122751C-C0CE-4DE1-ADC6-D70B165E8193}");
        public static readonly Guid SelectObjectControl = new Guid("{F4DCE7E6-4E9C-4E7F-9FB6-6B193C0C1B5E}");
        public static readonly Guid SyncControlWidth = new Guid("{6C04F909-2925-48D4-AF01-E791446E168B}");
        /// <summary>
        /// Factories.ConfigEntry reads this value and Factories.MessageFactory reads
        /// TestManagerMessageFactory below; Helpers reads the other entries used in this code.
        /// </summary>
        public static readonly Guid TestConfigurationFactory = new Guid("{C6E6A304-40D8-468C-B0B9-0EE39AA5C9BB}");
        public static readonly Guid TestConfigurationHelper = new Guid("{511672DD-6AA8-40A5-8A81-E642DB9D1523}");
        public static readonly Guid TestDataAccess = new Guid("{1FD4471B-ADB6-4d84-8785-9D787115F666}");
        public static readonly Guid TestManagerMessageFactory = new Guid("{821FF4B7-18A7-467E-B7CC-D8498ACE9A64}");
        public static readonly Guid TestMessageHandlingFactory = new Guid("{AD5026D1-1B61-4541-B3DC-A2BB0F333325}");
    }
}
