/*
 * Fixed component identifiers for this assembly. Helpers and Factories pass them to
 * ComponentManager.Singleton.CreateInstance or TryCreateInstance to obtain the implementation
 * registered under each one.
 */
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	static class Guids
	{
		/// <summary>
		/// ArgumentsHelper, ExecutionHelper, TestConfigurationHelper, SaveGuiToConfigHelper,
		/// TestDataAccess, MultiPartDataAccess and TestManagerMessageFactory are the identifiers
		/// read by Helpers. Each value must equal the one its component is registered under.
		/// </summary>
		public static readonly Guid ArgumentsHelper = new Guid("FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF");
		public static readonly Guid CompactXmlArchiveReader = new Guid("6F129F88-6420-403f-B776-7752427BD61F");
		public static readonly Guid CompactXmlArchiveWriter = new Guid("47B44770-18B8-4f47-92CC-AD8DD6B5B1B9");
		public static readonly Guid ExecutionHelper = new Guid("DA4C9DA1-2AEA-4677-9C8F-8697C36744B8");
		public static readonly Guid InputAssistantCategory = new Guid("F769CD81-01CE-4a23-B68F-9DA743F87FD5");
		public static readonly Guid InputAssistantService = new Guid("D2F02EDB-8505-46aa-A9FA-C12B12910F74");
		public static readonly Guid IntelliSenseBuilder = new Guid("DA319510-D724-48b0-8081-EEF7095DF53D");
		/// <summary>
		/// This identifier is looked up with TryCreateInstance, so its component may be absent.
		/// MonitoringUtilities_Intern is used when the component is absent or its version is too
		/// old.
		/// </summary>
		public static readonly Guid MonitoringUtilities = new Guid("95738fa6-6255-41b2-a4e7-86210afeb1e9");
		public static readonly Guid MonitoringUtilities_Intern = new Guid("0303F812-345C-458A-9647-0DDB69D17C05");
		public static readonly Guid MultiPartDataAccess = new Guid("DCB53965-815D-4750-89D9-4A9D47C12B9F");
		public static readonly Guid POUsInputAssistantCategory = new Guid("D21A3FC9-711A-4446-BC4F-AFDB13D4D084");
		public static readonly Guid SaveGuiToConfigHelper = new Guid("2122751C-C0CE-4DE1-ADC6-D70B165E8193");
		public static readonly Guid SelectObjectControl = new Guid("F4DCE7E6-4E9C-4E7F-9FB6-6B193C0C1B5E");
		public static readonly Guid SingleLineIECTextEditor = new Guid("CAA263F7-7301-49c4-8777-36D1300AFBB5");
		public static readonly Guid StandardCommandEditDelete = new Guid("C5AAECF0-F55A-4864-871E-4584D1CCC9AF");
		public static readonly Guid StandardTypesInputAssistantCategory = new Guid("6922267C-ED90-4ab7-B273-8DA493EA6541");
		public static readonly Guid STImplementationKeywordsInputAssistantCategory = new Guid("8CE8AE5C-8702-49e1-B826-77E806A95C31");
		public static readonly Guid StructuredTypesInputAssistantCategory = new Guid("4AB2883E-BB1C-481b-99D3-6358597AE9CF");
		/// <summary>
		/// The Guid constructor also accepts the braced form, so this entry parses like the
		/// unbraced ones.
		/// </summary>
		public static readonly Guid SyncControlWidth = new Guid("{6C04F909-2925-48D4-AF01-E791446E168B}");
		/// <summary>
		/// Read by Factories.ConfigEntry.
		/// </summary>
		public static readonly Guid TestConfigurationFactory = new Guid("C6E6A304-40D8-468C-B0B9-0EE39AA5C9BB");
		public static readonly Guid TestConfigurationHelper = new Guid("511672DD-6AA8-40A5-8A81-E642DB9D1523");
		public static readonly Guid TestDataAccess = new Guid("1FD4471B-ADB6-4d84-8785-9D787115F666");
		public static readonly Guid TestManagerMessageFactory = new Guid("821FF4B7-18A7-467E-B7CC-D8498ACE9A64");
		/// <summary>
		/// Holds the same value as InputAssistantCategory, so the two names give the same lookup
		/// key.
		/// </summary>
		public static readonly Guid VariablesInputAssistantCategory = new Guid("F769CD81-01CE-4a23-B68F-9DA743F87FD5");
		public static readonly Guid WatchVariablesInputAssistantCategory = new Guid("5E0439CE-2CCA-4606-ABDD-05A9527695A2");
	}
}
