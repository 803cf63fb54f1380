// Missing code of part 247 (the device test driver's string table; not shipped with it), written for this build with
// only the members its callers use. Texts with {0}, {1} are format strings: callers fill them in.
namespace PELTELOR.ElreVia.TestDriverDevices
{
    /// <summary>Texts of the device test driver: configuration descriptions, errors, report labels, page titles.</summary>
    internal static class Strings
    {
        internal static string Column_ConnectorId => "ID";

        internal static string Column_ConnectorName => "Connector";

        internal static string Column_ConnectorRole => "Role";

        internal static string Description_CFG_AUTO_CREATE => "The setting auto create.";

        internal static string Description_CFG_CERTIFICATE_HANDLING => "The setting certificate handling.";

        internal static string Description_CFG_CHECKFOR => "The setting checkfor.";

        internal static string Description_CFG_CHOICE_TYPE => "The setting choice type.";

        internal static string Description_CFG_CHOICE_TYPE_ALL => "The setting choice type all.";

        internal static string Description_CFG_COMPONENTIDS => "The setting componentids.";

        internal static string Description_CFG_COMPONENTMATCHTYPE => "The setting componentmatchtype.";

        internal static string Description_CFG_COMPONENTS => "The setting components.";

        internal static string Description_CFG_CONNECTOR_ID => "The setting connector id.";

        internal static string Description_CFG_CREDENTIALS_SUBPPAGE_USE => "The setting credentials subppage use.";

        internal static string Description_CFG_DEVICE_BUS_ERROR => "The setting device bus error.";

        internal static string Description_CFG_DEVICE_CONNECTOR => "The setting device connector.";

        internal static string Description_CFG_DEVICE_DIAGNOSIS => "The setting device diagnosis.";

        internal static string Description_CFG_DEVICE_ID => "The setting device id.";

        internal static string Description_CFG_DEVICE_MODULE_ERROR => "The setting device module error.";

        internal static string Description_CFG_DEVICE_MODULE_NOT_RUNNING => "The setting device module not running.";

        internal static string Description_CFG_DEVICE_NAME => "The setting device name.";

        internal static string Description_CFG_DEVICE_NO_CONFIG => "The setting device no config.";

        internal static string Description_CFG_DEVICE_NO_DRIVER => "The setting device no driver.";

        internal static string Description_CFG_DEVICE_NO_MODULE => "The setting device no module.";

        internal static string Description_CFG_DEVICE_PATH => "The setting device path.";

        internal static string Description_CFG_DEVICE_RUNNING => "The setting device running.";

        internal static string Description_CFG_DEVICE_TYPE => "The setting device type.";

        internal static string Description_CFG_DEVICE_VERSION => "The setting device version.";

        internal static string Description_CFG_DEVICE_VERSION_NEWEST => "The setting device version newest.";

        internal static string Description_CFG_DRIVER_GUID => "The setting driver guid.";

        internal static string Description_CFG_EXPEXTED_RESULT => "The setting expexted result.";

        internal static string Description_CFG_GATEWAY_NAME => "The setting gateway name.";

        internal static string Description_CFG_IGNORE_RESULT => "The setting ignore result.";

        internal static string Description_CFG_INSERT_POS => "The setting insert pos.";

        internal static string Description_CFG_INSTANCE_NUMBER => "The setting instance number.";

        internal static string Description_CFG_IS_DEVICE_PARAMETER => "The setting is device parameter.";

        internal static string Description_CFG_LOCAL_PLC => "The setting local plc.";

        internal static string Description_CFG_LOGGER => "The setting logger.";

        internal static string Description_CFG_LOGIN_CREDENTIALS_SCOPE => "The setting login credentials scope.";

        internal static string Description_CFG_LOGIN_FALLBACK_OPTIONS => "The setting login fallback options.";

        internal static string Description_CFG_LOGIN_PASSWORD => "The setting login password.";

        internal static string Description_CFG_LOGIN_USERNAME => "The setting login username.";

        internal static string Description_CFG_MODE => "The setting mode.";

        internal static string Description_CFG_MODULE_ID => "The setting module id.";

        internal static string Description_CFG_OUTPUT_VAR => "The setting output var.";

        internal static string Description_CFG_PARAMETER_ID => "The setting parameter id.";

        internal static string Description_CFG_PARAMETER_VALUE => "The setting parameter value.";

        internal static string Description_CFG_PARAMETER_X => "The setting parameter x.";

        internal static string Description_CFG_PARENT => "The setting parent.";

        internal static string Description_CFG_PLUG_POS => "The setting plug pos.";

        internal static string Description_CFG_RANGE_SINCEMSGID => "The setting range sincemsgid.";

        internal static string Description_CFG_RANGE_SINCEMSGTEXT => "The setting range sincemsgtext.";

        internal static string Description_CFG_RANGE_SINCETIME => "The setting range sincetime.";

        internal static string Description_CFG_RANGE_TYPE => "The setting range type.";

        internal static string Description_CFG_REGEX_COMPARE => "The setting regex compare.";

        internal static string Description_CFG_REMOVEALL => "The setting removeall.";

        internal static string Description_CFG_SEARCH_ID => "The setting search id.";

        internal static string Description_CFG_SEARCH_PATTERN => "The setting search pattern.";

        internal static string Description_CFG_SEARCH_RAW_MSG_INCL_PARAMS => "The setting search raw msg incl params.";

        internal static string Description_CFG_SEARCH_TYPE => "The setting search type.";

        internal static string Description_CFG_SEVERITY => "The setting severity.";

        internal static string Description_CFG_SHELL_COMMAND => "The setting shell command.";

        internal static string Description_CFG_SREAD_TIMEOUT => "The setting sread timeout.";

        internal static string Description_CFG_STRING_COMPARE => "The setting string compare.";

        internal static string Description_CFG_SUBELEMENT_ID => "The setting subelement id.";

        internal static string Description_CFG_TARGET_ADDRESS => "The setting target address.";

        internal static string Description_CFG_TARGET_NAME => "The setting target name.";

        internal static string Description_CFG_TIMEOUT => "The setting timeout.";

        internal static string Description_CFG_VARIABLE => "The setting variable.";

        internal static string Description_TestDriver => "Test driver for devices: adds and updates devices, sets their communication path and gateways, checks their state and messages, reads and writes their parameters, runs shell commands and provides login credentials.";

        internal static string Erroer_NoSuchSearchTypeAvailable => "No such search type available.";

        internal static string Error_0IsNoDeviceObject => "'{0}' is no device object.";

        internal static string Error_AcknowledgeParameterFor0CannotBeWatched => "The acknowledge parameter of '{0}' cannot be watched.";

        internal static string Error_BusHasAnError => "the bus has an error";

        internal static string Error_BusHasNoError => "the bus has no error";

        internal static string Error_ChildDeviceNotFound => "Child device '{0}' not found.";

        internal static string Error_CommandCannotBeEmpty => "The command cannot be empty.";

        internal static string Error_ConnectingToDevice01 => "Error connecting to device '{0}': {1}";

        internal static string Error_Connector0DoesNotImplementIConnector3 => "Connector '{0}' does not implement IConnector3.";

        internal static string Error_ConnectorIDWasNotFoundInTheDevice => "The connector ID was not found in the device.";

        internal static string Error_ConversionOfValueNotPossible => "Conversion of the value is not possible.";

        internal static string Error_CouldNotCreateWatchForObjectAt0 => "Could not create a watch for the object at '{0}'.";

        internal static string Error_CouldNotGetHostDeviceObjectForConnectorAt0 => "Could not get the host device object for the connector at '{0}'.";

        internal static string Error_CouldNotGetIOnlineDevice2ForObject0 => "Could not get IOnlineDevice2 for object '{0}'.";

        internal static string Error_CouldNotGetIOnlineDeviceFor0 => "Could not get the online device for '{0}'.";

        internal static string Error_CouldNotGetMetaObjectForDeviceHostOf0 => "Could not get the meta object for the device host of '{0}'.";

        internal static string Error_CouldNotParseParameterValueForParameter => "Could not parse the value of parameter ";

        internal static string Error_Device0CanNotBeResetToOrigin => "Device '{0}' cannot be reset to origin.";

        internal static string Error_Device0DoesNotAllowDirectCommunication => "Device '{0}' does not allow direct communication.";

        internal static string Error_Device0DoesNotSupportPLCShellCommands1 => "Device '{0}' does not support PLC shell commands: {1}";

        internal static string Error_Device0NotFound => "Device '{0}' not found.";

        internal static string Error_DeviceDoesntSupportIpOrDns => "Device '{0}' does not support an IP address or DNS name.";

        internal static string Error_DeviceIsRunning => "the device is running";

        internal static string Error_DeviceNotExists => "Device '{0}' does not exist.";

        internal static string Error_DeviceNotRunning => "the device is not running";

        internal static string Error_DeviceOrConnector0NotFound => "Device or connector '{0}' not found.";

        internal static string Error_DiagnosisAvailable => "diagnosis is available";

        internal static string Error_ExecutingCommand01 => "Error executing command '{0}': {1}";

        internal static string Error_ExecutionOfCommandI0ITookLongerThanSpecifiedTimeout => "Execution of command '{0}' took longer than the timeout ({1} ms).";

        internal static string Error_FactoryDidNotCreateANewDeviceObject => "The factory did not create a new device object.";

        internal static string Error_FailedToAddDevice => "Failed to add the device: ";

        internal static string Error_FailedToConnectToTargetByIpOrDns => "Failed to connect to the target by IP address or DNS name '{0}'.";

        internal static string Error_FailedToDeleteGateway01 => "Failed to delete gateway '{0}': {1}";

        internal static string Error_FailedToReadTheDeviceParameter => "Failed to read the device parameter: ";

        internal static string Error_FailedToResetDevice0ToOrigin1 => "Failed to reset device '{0}' to origin: {1}";

        internal static string Error_FailedToRetrieveIpOrDnsSpecfifiedBy => "Failed to retrieve the address specified by '{0}'.";

        internal static string Error_FailedToSetCommunicationPath => "Failed to set the communication path: ";

        internal static string Error_FailedToUninstallCertificateFor_0_WithThumbprint_1 => "Failed to uninstall the certificate of '{0}' with thumbprint {1}.";

        internal static string Error_FailedToUpdateDevice => "Failed to update the device: ";

        internal static string Error_FailedToUpdateTheDeviceParameter => "Failed to update the device parameter: ";

        internal static string Error_FindMessageInLogFailed => "Finding the message in the log failed: ";

        internal static string Error_GatewayDriverNotFound => "Gateway driver not found.";

        internal static string Error_GatewayNotExists => "Gateway '{0}' does not exist.";

        internal static string Error_InvalidCredentialSource => "Invalid credential source.";

        internal static string Error_InvalidGuid => "Invalid GUID '{0}'.";

        internal static string Error_InvalidMatchTypeForTheComponent => "Invalid match type for the component: ";

        internal static string Error_InvalidParameterType => "Invalid parameter type.";

        internal static string Error_InvalidTargetState0 => "Invalid target state '{0}'.";

        internal static string Error_LoggerNameNotFound => "Logger name not found: ";

        internal static string Error_MessageFoundInTheLogShouldNotBeThere => "A message was found in the log that should not be there.";

        internal static string Error_MessageNotFoundInTheLogShouldBeThere => "No message was found in the log that should be there.";

        internal static string Error_ModuleHasAnError => "the module has an error";

        internal static string Error_ModuleHasNoError => "the module has no error";

        internal static string Error_ModuleNotConfigured => "the module is not configured";

        internal static string Error_ModuleNotFound => "the module was not found";

        internal static string Error_ModuleNotRunning => "the module is not running";

        internal static string Error_NoCompareOptionSelected => "No compare option selected.";

        internal static string Error_NoDevicePathIsOnlyAllowedForAddingADevice => "An empty device path is only allowed for adding a device.";

        internal static string Error_NoDiagnosisAvailable => "no diagnosis is available";

        internal static string Error_NoDriverFound => "no driver was found";

        internal static string Error_NoGatewayWithTheGivenNameExists => "No gateway with the given name exists.";

        internal static string Error_NoLocalPLCTargetAddressOrTargetNameSpecified => "No local PLC, target address or target name specified.";

        internal static string Error_NoMatchingTargetFoundByIdOrTypeOrName => "No matching target found (ID '{0}', type '{1}', name '{2}').";

        internal static string Error_NoPrimaryProject => "No primary project is open.";

        internal static string Error_NoStatusAvailable => "No status available.";

        internal static string Error_NoSuchChoiceForSavingTheMessageAvailable => "No such choice for saving the message available.";

        internal static string Error_NoSuchMatchTypeForCompontentsAvailable => "No such match type for components available.";

        internal static string Error_NoSuchRangeTypeAvailable => "No such range type available.";

        internal static string Error_NotEnoughInstancesFoundWithTheTargetname0Only1Instances => "Not enough instances found with the target name '{0}', only {1}.";

        internal static string Error_NotLoggedIn => "Not logged in.";

        internal static string Error_NotSupported => "Not supported.";

        internal static string Error_ObjectAt0HasNoParameterOfDiagTypeAcknowledge => "The object at '{0}' has no parameter of diagnosis type 'Acknowledge'.";

        internal static string Error_ObjectAt0HasNoParameterSet => "The object at '{0}' has no parameter set.";

        internal static string Error_OnlineDeviceDoesNotSupportForcedDisconnect => "The online device does not support a forced disconnect.";

        internal static string Error_OnlineDeviceDoesNotSupportUserReset => "The online device does not support resetting the logged-on user.";

        internal static string Error_OnlineTimeout => "Timeout while reading the online value.";

        internal static string Error_ParameterNameIsEmpty => "The parameter name is empty.";

        internal static string Error_ParsingErrorInTheRegEx01 => "Parsing error in the regular expression '{0}': {1}";

        internal static string Error_ParameterIdIsNoNumber0 => "The parameter ID '{0}' is no number.";

        internal static string Error_ParameterNotFound0 => "The parameter '{0}' was not found.";

        internal static string Error_PlugPosNotExists => "Plug position '{0}' does not exist.";

        internal static string Error_RegexCompareNoMatch_1 => "<p>Command '{0}' did not return the expected result:<br /><b>Got:</b><br /><i>";

        internal static string Error_RegexCompareNoMatch_2 => "</i><br /><b>No match for the following regular expression:</b><br /><i>";

        internal static string Error_ScanningForDevices => "Error scanning for devices.";

        internal static string Error_StringCompareNotEqual_1 => "<p>Command '{0}' did not return the expected result:<br />";

        internal static string Error_StringCompareNotEqual_2 => "<table border='1'><tr><th>Got:</th><th>Expected:</th></tr><tr><td>";

        internal static string Error_TheDriverWasFound => "the driver was found";

        internal static string Error_TheFollowingStatesAreNotAsDesired => "The following states are not as desired: ";

        internal static string Error_TheModuleIsConfigured => "the module is configured";

        internal static string Error_TheModuleWasFound => "the module was found";

        internal static string Error_TheName0IsNotAllowedForTheDevice => "The name '{0}' is not allowed for the device.";

        internal static string Error_TheNecessaryFactoryForANewDeviceIsNotAvailable => "The factory needed for a new device is not available.";

        internal static string Error_UnableToAutoAcceptPlcServerCert => "Unable to accept the certificate of the PLC server automatically.";

        internal static string Error_UnknownModeForThisAction => "Unknown mode for this action.";

        internal static string Error_UnsupportedDeviceTrackingMode => "Unsupported device tracking mode '{0}'.";

        internal static string Error_ValueIsNotAValidDeviceIdOrDeviceType => "'{0}' is not a valid device ID or device type.";

        internal static string Error_ValueMismatch => "The value '{0}' does not match the expected value '{1}'.";

        internal static string ExecuteShellCommandSaveRegexMatch => "The output variable receives the match of the regular expression.";

        internal static string ExecuteShellCommandSaveStringOutput => "The output variable receives the output of the command.";

        internal static string Information_Description => "Description";

        internal static string Information_Groups => "Groups";

        internal static string Information_ModelNumber => "Model number";

        internal static string Information_Name => "Name";

        internal static string Information_NothingSelected => "Nothing selected.";

        internal static string Information_Vendor => "Vendor";

        internal static string Information_Version => "Version";

        internal static string Label_AvailableLoggerNameS => "Available logger names";

        internal static string Label_ComponentIDs => "Component IDs";

        internal static string Label_ComponentNames => "Component names";

        internal static string Label_FollowingDevice => "Following device";

        internal static string Label_Logger => "Logger";

        internal static string Label_NoMessagesShouldMatch => "No messages should match";

        internal static string Label_OneOrMoreMessagesMustMatch => "One or more messages must match";

        internal static string Label_RangeSinceMessageID => "Since message ID";

        internal static string Label_RangeSinceMessageText => "Since message text";

        internal static string Label_RangeWithinTimeOf => "Within the time of";

        internal static string Label_SearchID => "Search ID";

        internal static string Label_SearchPattern => "Search pattern";

        internal static string Label_Severity => "Severity";

        internal static string Label_SpecifiedDevice => "Specified device";

        internal static string PageTitleAddon_Credentials_Active => " (active)";

        internal static string PageTitleAddon_Credentials_Inactive => " (inactive)";

        internal static string PageTitle_CheckDeviceMessage_First => "Message";

        internal static string PageTitle_CheckDeviceMessage_Second => "Filters";

        internal static string PageTitle_Credentials => "Credentials";

        internal static string Report_CertificateFor_0_WithThumbprint_1_Installed => "The certificate of '{0}' with thumbprint {1} was installed.";

        internal static string Report_CertificateFor_0_WithThumbprint_1_Removed => "The certificate of '{0}' with thumbprint {1} was removed.";

        internal static string SelectParameter_Column_Id => "ID";

        internal static string SelectParameter_Column_Name => "Name";

        internal static string Title_AvailableComponents => "Available components";

        internal static string Title_AvailableLoggers => "Available loggers";

        internal static string Title_AvailableMessages => "Available messages";

        internal static string Title_Filters => "Filters";

        internal static string Title_MatchingMessages => "Matching messages";

        internal static string Title_SelectComponent => "Select component";

        internal static string Title_SelectLogger => "Select logger";

        internal static string Value_Certificate_AcceptWithNextConnection => "Accept with the next connection";

        internal static string Value_Certificate_ConnectAndAcceptAtOnce => "Connect and accept at once";

        internal static string Value_Certificate_DontAcceptAutomatically => "Don't accept automatically";
    }
}
