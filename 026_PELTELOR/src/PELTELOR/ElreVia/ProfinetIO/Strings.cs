using PELTELOR.ElreVia.Utilities.StringDB;
using PELTELOR.ElreVia.Utilities.StringDB.DynStr;
using System.IO;

namespace PELTELOR.ElreVia.ProfinetIO
{
	/// <summary>
	/// class code translations
	/// </summary>
	public static class Strings
	{
		/// <summary>
		/// ctor
		/// </summary>
		static Strings()
		{
			// The static constructor runs once, before the first use of any member. An exception
			// thrown here surfaces as TypeInitializationException on every later access to
			// Strings.
			DynamicTranslator dynTranslator = new DynamicTranslator();
			// The Name key gets its text in code, so that entry does not depend on the xml file.
			dynTranslator.AddString(Name, "Profinet IO");
			// The string file is looked up in the folder of this assembly, not the working
			// directory, so it must be deployed next to the DLL.
			StandardStringDB stringDB = new StandardStringDB(Path.Combine(Path.GetDirectoryName(typeof(Strings).Assembly.Location), "DeviceEditorProfinetIO.stringdb.xml"), ReadOption.WriteMissingLines);
			// The dynamic translator is attached to the string database so the in-code entry is
			// used alongside the file entries.
			stringDB.AddSubTranslator(dynTranslator);
		}

		/// <summary>device name</summary>
		public static string Name { get { return "@DEVEDIT:PROFINETIO"; } }
		/// <summary>General identification page name</summary>
		public static string PNIOIdentificationPage_Name { get { return "@DEVEDIT:PNIOIDENTIFICATIONPAGE_NAME"; } }
		/// <summary>IO - Abbild page name</summary>
		public static string PNIOIOMappingPage_Name { get { return "@DEVEDIT:PNIOIOMAPPINGPAGE_NAME"; } }
		/// <summary>INIT page name</summary>
		public static string PNIOInitPage_Name { get { return "@DEVEDIT:PNIOINITPAGE_NAME"; } }
		/// <summary>General page descr</summary>
		public static string PNIOIdentificationPage_Descr { get { return "@DEVEDIT:PNIOIDENTIFICATIONPAGE_DESCR"; } }
		/// <summary>IO - Abbild page descr</summary>
		public static string PNIOIOMappingPage_Descr { get { return "@DEVEDIT:PNIOIOMAPPINGPAGE_DESCR"; } }
		/// <summary>INIT page descr</summary>
		public static string PNIOInitPage_Descr { get { return "@DEVEDIT:PNIOINITPAGE_DESCR"; } }
		/// <summary>Gsdml configuration page name</summary>
		public static string GsdmlConfigPage_Name { get { return "@DEVEDIT:GSDMLCONFIGPAGE_NAME"; } }
		/// <summary>Gsdml configuration page description</summary>
		public static string GsdmlConfigPage_Descr { get { return "@DEVEDIT:GSDMLCONFIGPAGE_DESCR"; } }
		/// <summary>Master general page name</summary>
		public static string PNIOMasterParametersPage { get { return "@DEVEDIT:PNIOMASTERPARAMETERSPAGE_NAME"; } }
		public static string PNIOSlaveOptionsPage_Name { get { return "@DEVEDIT:PNIOSLAVEOPTIONSPAGE_NAME"; } }
		public static string PNIOParametersPage_Name { get { return "@DEVEDIT:PNIOPARAMETERSPAGE_NAME"; } }
		public static System.Drawing.Icon SubmoduleIcon { get { return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Strings), "PELTELOR.ElreVia.ProfinetIO.Resources.Submodule.ico"); } }
		/// <summary>Master general page description</summary>
		public static string PNIOMasterParametersPage_Descr { get { return "@DEVEDIT:PNIOMASTERPARAMETERSPAGE_DESCR"; } }

		/// <summary>The following device parameters are not allowed to change, because of used parameter interface!</summary>
		public static string PNIO_Warning_ParameterInterface { get { return "@DEVEDIT:PNIO_WARNING_PARAMETERINTERFACE"; } }
		/// <summary>The following modules cannot be added because the limit of %d is exceeded</summary>
		public static string PNIO_Error_TooManyModules { get { return "@DEVEDIT:PNIO_ERROR_TOOMANYMODULES"; } }
		/// <summary>The following submodules cannot be added because the limit of %d is exceeded</summary>
		public static string PNIO_Error_TooManySubmodules { get { return "@DEVEDIT:PNIO_ERROR_TOOMANYSUBMODULES"; } }
		/// <summary>The following slots cannot be added because the limit of %d is exceeded: {0}</summary>
		public static string PNIO_Error_TooManySlots { get { return "@DEVEDIT:PNIO_ERROR_TOOMANYSLOTS"; } }
		/// <summary>The following submodules are not allowed in the I+M range: {0}</summary>
		public static string PNIO_Warning_UsedIMSlot { get { return "@DEVEDIT:PNIO_WARNING_USEDIMSLOT"; } }
		/// <summary>There are unbound software subordinate modules: {0}</summary>
		public static string PNIO_Warning_UnboundSoftwareModules { get { return "@DEVEDIT:PNIO_WARNING_UNBOUNDSOFTWAREMODULES"; } }
		/// <summary>There are unbound hardware subordinate modules: {0}</summary>
		public static string PNIO_Warning_UnboundHardwareModules { get { return "@DEVEDIT:PNIO_WARNING_UNBOUNDHARDWAREMODULES"; } }
		/// <summary>There are unbound device subordinate modules</summary>
		public static string PNIO_Warning_UnboundDeviceModules { get { return "@DEVEDIT:PNIO_WARNING_UNBOUNDDEVICEMODULES"; } }
		/// <summary>
		/// Each property returns a lookup key, not display text. The key string is the identity
		/// used to find the entry, so renaming one breaks its translation while the property name
		/// can change freely.
		/// </summary>
		public static string PNIO_Warning_ModuleNoSlot { get { return "@DEVEDIT:PNIO_WARNING_MODULENOSLOT"; } }
		/// <summary>
		/// Key for the warning about a submodule that has no slot.
		/// </summary>
		public static string PNIO_Warning_SubmoduleNoSlot { get { return "@DEVEDIT:PNIO_WARNING_SUBMODULENOSLOT"; } }
		/// <summary>
		/// Key for the warning about a submodule that has no subslot.
		/// </summary>
		public static string PNIO_Warning_SubmoduleNoSubslot { get { return "@DEVEDIT:PNIO_WARNING_SUBMODULENOSUBSLOT"; } }
		/// <summary>Elements: {0}; </summary>
		public static string PNIO_Caption_AffectedElements { get { return "@DEVEDIT:PNIO_CAPTION_AFFECTEDELEMENTS"; } }
		/// <summary>IP-Adress:</summary>
		public static string PNIO_Field_IPAddress { get { return "@DEVEDIT:PNIO_FIELD_IPADDRESS"; } }
		/// <summary>Station Name:</summary>
		public static string PNIO_Field_StationName { get { return "@DEVEDIT:PNIO_FIELD_STATIONNAME"; } }
		/// <summary>Default Gateway:</summary>
		public static string PNIO_Field_DefaultGateway { get { return "@DEVEDIT:PNIO_FIELD_DEFAULTGATEWAY"; } }
		/// <summary>It is recommended to assign a station name to this device</summary>
		public static string PNIO_Warning_NoStationName { get { return "@DEVEDIT:PNIO_WARNING_NOSTATIONNAME"; } }
		/// <summary>No ethernet interface could be found</summary>
		public static string PNIO_Error_NoEthernetPort { get { return "@DEVEDIT:PNIO_ERROR_NOETHERNETPORT"; } }
		/// <summary>Symbolic constants for the I/O mapping are not allowed in V1.0-conform devices</summary>
		public static string PNIO_Warning_V10WithFlagConstants { get { return "@DEVEDIT:PNIO_WARNING_V10WITHFLAGCONSTANTS"; } }
		/// <summary>This module is no longer present in the device description file. Please delete this module from the project.</summary>
		public static string PNIO_Error_ModuleNotPresentInGsd { get { return "@DEVEDIT:PNIO_ERROR_MODULENOTPRESENTINGSD"; } }
		/// <summary>The entered station name contains invalid characters.</summary>
		public static string PNIO_Error_InvalidStationName { get { return "@DEVEDIT:PNIO_ERROR_INVALIDSTATIONNAME"; } }
		/// <summary>The IP-Address should be set.</summary>
		public static string PNIO_Warning_NoIPAddress { get { return "@DEVEDIT:PNIO_WARNING_NOIPADDRESS"; } }

		/// <summary>Special settings</summary>
		public static string PNIODriverSpecialSettings { get { return "@DEVEDIT:PNIODRIVER_SPECIALSETTINGS"; } }
		/// <summary>No task information available.</summary>
		public static string PNIODriverTasksFailed { get { return "@DEVEDIT:PNIODRIVER_TASKSFAILED"; } }
		/// <summary>The following nodes are found by new scan:
		///{0}
		/// 
		/// Would you like to add and configure these new nodes?</summary>
		public static string PNIOScanConfirmChanges { get { return "@DEVEDIT:PNIOSCAN_CONFIRMCHANGES"; } }
		/// <summary>The Profinet scan could not be completed successfully. The following devices are not scanned: 
		///{0}</summary>
		public static string PNIOScanIncomplete { get { return "@DEVEDIT:PNIOSCAN_INCOMPLETE"; } }

		/// <summary>Register</summary>
		public static string RegisterCaption { get { return "@DEVEDIT:REGISTERCAPTION"; } }
		/// <summary>Register and set IP address</summary>
		public static string RegisterSetCaption { get { return "@DEVEDIT:REGISTERSETCAPTION"; } }
		/// <summary>Confirmation</summary>
		public static string Confirm { get { return "@DEVEDIT:CONFIRM"; } }
		/// <summary>Do you want to override existing default settings for first, last and default IP addresses?</summary>
		public static string IPSetterKeepDefaults { get { return "@DEVEDIT:IPSETTER_KEEPDEFAULTS"; } }
		/// <summary>Do you want to overwrite existing input constants with %s path?	Please note: This action overwrites existing symbolic constant names (input only)</summary>
		public static string ConfConstants_PathForNames { get { return "@DEVEDIT:CONFIGURE_CONSTANTS_PATHFORNAMES"; } }
		/// <summary>Do you want to generate symbolic constant names automatically?</summary>
		public static string ConfConstants_GenerateNames { get { return "@DEVEDIT:CONFIGURE_CONSTANTS_GENERATENAMES"; } }
		/// <summary>Module not present in device</summary>
		public static string ProfinetIO_ERROR_MODNOTPRESENT { get { return "@DEVEDIT:PROFINETIO_ERROR_MODNOTPRESENT"; } }
		/// <summary>Write</summary>
		public static string Write { get { return "@DEVEDIT:WRITE"; } }
		/// <summary>Read</summary>
		public static string Read { get { return "@DEVEDIT:READ"; } }
		/// <summary>The following conflict(s) appeared in the I/O mapping:
		///{0}
		/// 
		/// If you want to restrict the task association, make a right click on the I/O variable and select &quot;Task assignment override...&quot;.</summary>
		public static string CannotResolveTaskAssociationConflictsException { get { return "@DEVEDIT:CANNOTRESOLVETASKASSOCIATIONCONFLICTSEXCEPTION"; } }
		/// <summary>Unresolvable conflicts</summary>
		public static string CannotResolveTaskAssociationConflictsTitle { get { return "@DEVEDIT:CANNOTRESOLVETASKASSOCIATIONCONFLICTSTITLE"; } }
		/// <summary>No device selected.</summary>
		public static string NoDeviceSelected { get { return "@DEVEDIT:NODEVICESELECTED"; } }
		/// <summary>No interfaces found.</summary>
		public static string NoAdapterFound { get { return "@DEVEDIT:NOADAPTERFOUND"; } }
		/// <summary>Device Discovery failed: %s</summary>
		public static string DiscoveryFailed { get { return "@DEVEDIT:DISCOVERYFAILED"; } }
		/// <summary>The following error occurred during register: %s</summary>
		public static string RegisterFailed { get { return "@DEVEDIT:REGISTERFAILED"; } }
		/// <summary>The following error occurred during address setting: %s</summary>
		public static string SetIpFailed { get { return "@DEVEDIT:SETIPFAILED"; } }
		/// <summary>Configure scanned devices</summary>
		public static string PNIOScan_ConfigureScannedDevices { get { return "@DEVEDIT:PNIOSCAN_CONFIGURESCANNEDDEVICES"; } }
		/// <summary>
		/// Keys for the scan dialog's group box and buttons. They follow the same key pattern, so
		/// any new label must get a matching entry in the string file.
		/// </summary>
		public static string PNIOScan_GroupBox_ScannedDevices { get { return "@DEVEDIT:PNIOSCAN_GROUPBOX_SCANNEDDEVICES"; } }
		/// <summary>Add all found devices</summary>
		public static string PNIOScan_CheckBox_AddAllDevices { get { return "@DEVEDIT:PNIOSCAN_CHECKBOX_ADDALLDEVICES"; } }
		/// <summary>Refresh</summary>
		public static string PNIOScan_Button_Refresh { get { return "@DEVEDIT:PNIOSCAN_BUTTON_REFRESH"; } }
		/// <summary>
		/// Key for the scan dialog's LED flash button.
		/// </summary>
		public static string PNIOScan_Button_LedFlash { get { return "@DEVEDIT:PNIOSCAN_BUTTON_LEDFLASH"; } }
		public static string PNIOScan_Button_SetParameter { get { return "@DEVEDIT:PNIOSCAN_BUTTON_SETPARAMETER"; } }
		public static string PNIOScan_Button_Register { get { return "@DEVEDIT:PNIOSCAN_BUTTON_REGISTER"; } }
		/// <summary>Rejected</summary>
		public static string PNIOScan_ADD_Rejected { get { return "@DEVEDIT:PNIOSCAN_ADD_REJECTED"; } }
		/// <summary>Setting Device Name</summary>
		public static string SettingDeviceName { get { return "@DEVEDIT:SETTINGDEVICENAME"; } }
		/// <summary>The local PC with IP address %s was found in the network topology at the following location: 
		///%s
		///Instead of directly connecting the engineering station, set the device name of the first node connected through the network to the engineering station (%s). Subsequently, the device will have the IP address %s.
		///After the device name is set, all participating stations must be used to scan the topology.</summary>
		public static string SettingDeviceNameMsg { get { return "@DEVEDIT:SETTINGDEVICENAMEMSG"; } }
		/// <summary>The slave &quot;%s&quot; needs to be selected.</summary>
		public static string AssignParametersPage_InvalidSlave { get { return "@DEVEDIT:ASSIGNPARAMETERSPAGE_INVALIDSLAVE"; } }
		/// <summary>You have to specify an IP address and a subnet mask for port %n.</summary>
		public static string AssignParametersPage_InvalidPort { get { return "@DEVEDIT:ASSIGNPARAMETERSPAGE_INVALIDPORT"; } }
		/// <summary>Please select a neighbor for port %n.</summary>
		public static string AssignParametersPage_NoNeighbor { get { return "@DEVEDIT:ASSIGNPARAMETERSPAGE_NONEIGHBOR"; } }
		/// <summary>Assign Parameters</summary>
		public static string ScanResultsPage_BtnAssignParameters { get { return "@DEVEDIT:SCANRESULTSPAGE_BTNASSIGNPARAMETERS"; } }
		/// <summary>The IP address '%s' was changed by the user, but this change was not confirmed. Confirm IP address?</summary>
		public static string ScanResultsPage_Title_AskApplyIpAddress { get { return "@DEVEDIT:SCANRESULTSPAGE_TITLE_ASKAPPLYIPADDRESS"; } }
		/// <summary>The specified name was changed by the user, but this change was not confirmed. Confirm name?</summary>
		public static string ScanResultsPage_Title_AskApplyStationName { get { return "@DEVEDIT:SCANRESULTSPAGE_TITLE_ASKAPPLYSTATIONNAME"; } }
		/// <summary>The specified ID was changed by the user, but this change was not confirmed. Confirm ID?</summary>
		public static string ScanResultsPage_Title_AskApplyID { get { return "@DEVEDIT:SCANRESULTSPAGE_TITLE_ASKAPPLYID"; } }
		/// <summary>Selected devices should be cleared before adding configured devices. Do you want to continue?</summary>
		public static string ScanResultsPage_Title_AskReplaceDevices { get { return "@DEVEDIT:SCANRESULTSPAGE_TITLE_ASKREPLACEDEVICES"; } }
		/// <summary>Do you want to clear selected devices (Yes) or append configured devices only (No)?</summary>
		public static string ScanResultsPage_Caption_AskReplaceDevices { get { return "@DEVEDIT:SCANRESULTSPAGE_CAPTION_ASKREPLACEDEVICES"; } }
		/// <summary>Pulse LED %s times</summary>
		public static string ScanResultsPage_Pulse_LED { get { return "@DEVEDIT:SCANRESULTSPAGE_PULSE_LED"; } }
		/// <summary>Port Identifier</summary>
		public static string ScanResultsPage_IDColumn_PortId { get { return "@DEVEDIT:SCANRESULTSPAGE_IDCOLUMN_PORTID"; } }
		/// <summary>Bootstrap server</summary>
		public static string ScanResultsPage_IDColumn_BootstrapServer { get { return "@DEVEDIT:SCANRESULTSPAGE_IDCOLUMN_BOOTSTRAPSERVER"; } }
		/// <summary>Description</summary>
		public static string Description { get { return "@DEVEDIT:DESCRIPTION"; } }
		/// <summary>MAC address</summary>
		public static string MacAddress { get { return "@DEVEDIT:MACADDRESS"; } }
		/// <summary>IP address</summary>
		public static string IpAddress { get { return "@DEVEDIT:IPADDRESS"; } }
		/// <summary>Subnet mask</summary>
		public static string SubnetMask { get { return "@DEVEDIT:SUBNETMASK"; } }
		/// <summary>Station name</summary>
		public static string StationName { get { return "@DEVEDIT:STATIONNAME"; } }
		/// <summary>Vendor</summary>
		public static string Vendor { get { return "@DEVEDIT:VENDOR"; } }
		/// <summary>ID</summary>
		public static string Id { get { return "@DEVEDIT:ID"; } }
		/// <summary>Comment</summary>
		public static string Comment { get { return "@DEVEDIT:COMMENT"; } }
		/// <summary>Configure Devices</summary>
		public static string ConfigureDevicesMessage { get { return "@DEVEDIT:CONFIGUREDEVICESMESSAGE"; } }
		/// <summary>PC-Localization</summary>
		public static string PcLocalizationFailedMsg { get { return "@DEVEDIT:PCLOCALIZATIONFAILEDMSG"; } }
		/// <summary>Invalid MAC address %s.</summary>
		public static string InvalidMacAdr { get { return "@DEVEDIT:INVALIDMACADR"; } }
		/// <summary>Cannot get identity of this IO device.</summary>
		public static string ScanFailed { get { return "@DEVEDIT:SCANFAILED"; } }
	}
}
