using System;

namespace Hadron
{
	/// <summary>
	/// This class contents the fixed information about CPU.
	/// </summary>
	public static class CpuCommon
	{
		/// <summary>
		/// The plain and "R" device ids differ only in their suffix. Code that compares device ids
		/// must check for both strings if both CPU variants are to be covered.
		/// </summary>
		public const string HX3040DeviceId = "074B HX3040";
		public const string HX3040RDeviceId = "074B HX3040R";
		/// <summary>
		/// Interface name used to find the CPU connector. It has its own form and does not follow
		/// the "074B ..." device id pattern.
		/// </summary>
		public const string HX3040ConnectorInterfaceName = "Nexto.HX3040";
		/// <summary>
		/// Holds the same text as EventsGroupingInputSubelement and
		/// EventsGroupingInputAccessNameSubelement in CpuCommon. Changing only one of them makes
		/// the names that currently match diverge.
		/// </summary>
		public const string InputSubelement = "Input";
		public const string InputAccessNameSubelement = "InputAccessName";
		/// <summary>
		/// Help file name, compared and looked up as a literal string.
		/// </summary>
		public const string HelpFile = "Veltebex.Hadron.chm";


		#region Parameters

		/// <summary>
		/// "Time Zone" parameter ID.
		/// </summary>
		public const Int64 TimeZoneParameterId = 2147605042;

		/// <summary>
		/// "Time Zone" parameter offset.
		/// </summary>
		public const Int16 TimeZoneOffset = 0;

		/// <summary>
		/// "IRIG-B Parameters" parameter ID.
		/// </summary>
		public const Int64 IrigBParameterId = 2147484933;

		/// <summary>
		/// "IRIG-B Parameters" Service Enable/Disable subelement.
		/// </summary>
		public const String IrigBServiceEnableDisableSubelement = "IRIGB_SERVICE_ENABLE_DISABLE";

		/// <summary>
		/// "IRIG-B Parameters" Priority subelement.
		/// </summary>
		public const String IrigBPrioritySubelement = "PRIORITY";

		/// <summary>
		/// "IRIG-B Parameters" Sync Timeout subelement.
		/// </summary>
		public const String IrigBSyncTimeOutSubelement = "IRIGB_SYNC_TIMEOUT";

		/// <summary>
		/// "IRIG-B Parameters" Service Enable/Disable offset.
		/// </summary>
		public const Int16 IrigBServiceEnableDisableOffset = 0;

		/// <summary>
		/// "IRIG-B Parameters" Priority offset.
		/// </summary>
		public const Int16 IrigBPriorityOffset = 1;

		/// <summary>
		/// "IRIG-B Parameters" Sync Timeout offset.
		/// </summary>
		public const Int16 IrigBSyncTimeOutOffset = 2;

		/// <summary>
		/// "Control Center Configuration" parameter ID.
		/// </summary>
		public const Int64 ControlCenterConfigurationParameterId = 2147484934;

		/// <summary>
		/// "Control Center Configuration" Service Enable/Disable subelement.
		/// </summary>
		public const String ControlCenterServiceEnableDisableSubelement = "SERVICE_ENABLE_DISABLE";

		/// <summary>
		/// "Control Center Configuration" Priority subelement.
		/// </summary>
		public const String ControlCenterPrioritySubelement = "PRIORITY";

		/// <summary>
		/// "Control Center Configuration" Service Enable/Disable offset.
		/// </summary>
		public const Int16 ControlCenterServiceEnableDisableOffset = 0;

		/// <summary>
		/// "Control Center Configuration" Priority offset.
		/// </summary>
		public const Int16 ControlCenterPriorityOffset = 1;

		/// <summary>
		/// SNTP parameters parameter Id
		/// </summary>
		public const Int64 SntpParameterId = 2147484929;

		/// <summary>
		/// Subelement "TIMEZONE" of SNTP parameters.
		/// </summary>
		public const String SntpTimeZoneSubelement = "TIMEZONE";

		/// <summary>
		/// Subelement "SNTP_SERVICE_ENABLE_DISABLE" of SNTP parameters.
		/// </summary>
		public const String SntpServiceEnableDisableSubelement = "SNTP_SERVICE_ENABLE_DISABLE";

		/// <summary>
		/// Subelement "PRIORITY" of SNTP parameters.
		/// </summary>
		public const String SntpPrioritySubelement = "PRIORITY";

		/// <summary>
		/// Subelement "ETHERNET_INTERFACE" of SNTP parameters.
		/// </summary>
		public const String SntpEthernetInterfaceSubelement = "ETHERNET_INTERFACE";

		/// <summary>
		/// Subelement "PERIOD_FOR_SNTP_SYNCHRONIZATION" of SNTP parameters.
		/// </summary>
		public const String SntpPeriodForSntpSynSubelement = "PERIOD_FOR_SNTP_SYNCHRONIZATION";

		/// <summary>
		/// Subelement "MIN_ERROR_BEFORE_CLOCK_UPDATE" of SNTP parameters.
		/// </summary>
		public const String SntpMinErrorBeforeClockUpdateSubelement = "MIN_ERROR_BEFORE_CLOCK_UPDATE";

		/// <summary>
		/// Subelement "MAX_NUMBER_OF_RETRIES" of SNTP parameters.
		/// </summary>
		public const String SntpMaxNumberRetriesSubelement = "MAX_NUMBER_OF_RETRIES";

		/// <summary>
		/// Subelement "IP_ADD_OF_FIRST_SNTP_SERVER" of SNTP parameters.
		/// </summary>
		public const String SntpIPFirstSntpServerSubelement = "IP_ADD_OF_FIRST_SNTP_SERVER";

		/// <summary>
		/// Subelement "IP_ADD_OF_SECOND_SNTP_SERVER" of SNTP parameters.
		/// </summary>
		public const String SntpIPSecondSntpServerSubelement = "IP_ADD_OF_SECOND_SNTP_SERVER";
		#endregion Parameters

		#region Registers

		/// <summary>
		/// TimeZone Register Offset
		/// </summary>
		public const Int16 SntpTimeZoneOffset = 0;

		/// <summary>
		/// SNTP Enable/Disable Offset
		/// </summary>
		public const Int16 SntpServiceEnableDisableOffset = 1;

		/// <summary>
		/// SNTP Priority Offset
		/// </summary>
		public const Int16 SntpPriorityOffset = 2;

		/// <summary>
		/// Ethernet Interface Offset
		/// </summary>
		public const Int16 SntpEthernetInterfaceOffset = 3;

		/// <summary>
		/// Period for SNTP Synchronization Offset
		/// </summary>
		public const Int16 SntpPeriodForSntpSynOffset = 4;

		/// <summary>
		/// Min Error Before Clock Update Offset
		/// </summary>
		public const Int16 SntpMinErrorBeforeClockUpdateOffset = 5;

		/// <summary>
		/// Max Number of Retries Offset
		/// </summary>
		public const Int16 SntpMaxNumberRetriesOffset = 6;

		/// <summary>
		/// IP of First SNTP Server offset
		/// </summary>
		public const Int16 SntpIPFirstSntpServerOffset = 7;

		/// <summary>
		/// IP of Second SNTP Server offset
		/// </summary>
		public const Int16 SntpIPSecondSntpServerOffset = 8;
		#endregion Registers

		#region PTP

		/// <summary>
		/// PTP parameters parameter Id
		/// </summary>
		public const Int64 PtpParameterId = 2147484935;

		/// <summary>
		/// Subelement "PTP_SERVICE_ENABLE_DISABLE" of PTP parameters.
		/// </summary>
		public const String PtpServiceEnableDisableSubelement = "PTP_SERVICE_ENABLE_DISABLE";

		/// <summary>
		/// Subelement "PRIORITY" of PTP parameters.
		/// </summary>
		public const String PtpPrioritySubelement = "PRIORITY";

		/// <summary>
		/// Subelement "ETHERNET_INTERFACE" of PTP parameters.
		/// </summary>
		public const String PtpEthernetInterfaceSubelement = "ETHERNET_INTERFACE";

		/// <summary>
		/// PTP Enable/Disable Offset
		/// </summary>
		public const Int16 PtpServiceEnableDisableOffset = 0;

		/// <summary>
		/// PTP Priority Offset
		/// </summary>
		public const Int16 PtpPriorityOffset = 1;

		/// <summary>
		/// Ethernet Interface Offset
		/// </summary>
		public const Int16 PtpEthernetInterfaceOffset = 2;
		#endregion PTP

		/// <summary>
		/// "Synchronism parameters" parameter ID.
		/// </summary>
		public const int SynchronismParametersGroupId = 1;

		/// <summary>
		/// "Start PLC after Watchdog" parameter ID.
		/// </summary>
		public const Int64 StartAppAfterWatchdogParameterId = 2147483712;

		/// <summary>
		/// "Hot Swap" parameter ID.
		/// </summary>
		public const Int64 HotSwapParameterId = 2147483744;

		/// <summary>
		/// Default group Id for parameter Hot Swap.
		/// </summary>
		public const int GeneralParametersGroupId = 0;

		/// <summary>
		/// "Internal Points" parameter ID.
		/// </summary>
		public const Int64 InternalPointsParameterListCountId = 2147485040;

		/// <summary>
		/// "Internal Points" parameter ID.
		/// </summary>
		public const Int64 InternalPointsFirstParameterId = 2147485042;

		/// <summary>
		/// "Internal Points" Variable Name subelement.
		/// </summary>
		public const String VariableNameSubelement = "VariableName";

		/// <summary>
		/// "Internal Points" Access Name subelement.
		/// </summary>
		public const String AccessNameSubelement = "AccessName";

		/// <summary>
		/// "Internal Points" Input Name Offset.
		/// </summary>
		public const Int16 InternalPointsVariableNameOffSet = 0;

		/// <summary>
		/// "Internal Points" Quality Offset.
		/// </summary>
		public const Int16 InternalPointsQualityOffSet = 2;

		/// <summary>
		/// "Internal Points" Data Size Offset.
		/// </summary>
		public const Int16 InternalPointsSizeOffSet = 1;

		/// <summary>
		/// "Internal Points" Quality Variable Name subelement.
		/// </summary>
		public const String QualityVariableNameSubelement = "QualityVariableName";

		/// <summary>
		/// Alarms input offset
		/// </summary>
		public const Int16 AlarmsInputOffSet = 0;

		/// <summary>
		/// Alarms type offset
		/// </summary>
		public const Int16 AlarmsTypeOffSet = 1;

		/// <summary>
		/// Alarms setpoint offset
		/// </summary>
		public const Int16 AlarmsSetpointOffSet = 2;

		/// <summary>
		/// Alarms alarm offset
		/// </summary>
		public const Int16 AlarmsAlarmOffSet = 3;

		/// <summary>
		/// Alarms input size offset
		/// </summary>
		public const Int16 AlarmsInputSizeOffSet = 4;

		/// <summary>
		/// "Alarms" parameter ID.
		/// </summary>
		public const Int64 AlarmsParameterListCountId = 2147545040;

		/// <summary>
		/// "Alarms" parameter ID.
		/// </summary>
		public const Int64 AlarmsFirstParameterId = 2147545042;

		/// <summary>
		/// Alarm subelement.
		/// </summary>
		public const String AlarmSubelement = "Alarm";

		/// <summary>
		/// Type subelement.
		/// </summary>
		public const String TypeSubelement = "AlarmType";

		/// <summary>
		/// Setpoint subelement.
		/// </summary>
		public const String SetpointSubelement = "Setpoint";

		/// <summary>
		/// Setpoint Access Name subelement.
		/// </summary>
		public const String SetpointAccessNameSubelement = "SetpointAccessName";


		/// <summary>
		/// "Engineering" parameter ID.
		/// </summary>
		public const Int64 EngineeringParameterListHeaderId = 2147515040;

		/// <summary>
		/// "Engineering" parameter ID.
		/// </summary>
		public const Int64 EngineeringFirstMappingParameterId = 2147515042;

		/// <summary>
		/// Engineering Input Offset.
		/// </summary>
		public const Int16 EngInputOffSet = 1;

		/// <summary>
		/// Engineering subelement
		/// </summary>
		public const String EngineeringSubelement = "Engineering";

		/// <summary>
		/// Engineering Engineering Offset.
		/// </summary>
		public const Int16 EngineeringOffSet = 2;
		/// <summary>
		/// Engineering Access Name subelement
		/// </summary>
		public const String EngineeringAccessNameSubelement = "EngineeringAccessName";

		/// <summary>
		/// Engineering Input Min subelement
		/// </summary>
		public const String InputMinSubelement = "InputMin";

		/// <summary>
		/// Engineering Input Min Offset
		/// </summary>
		public const Int16 InputMinOffSet = 3;

		/// <summary>
		/// Engineering Input Max subelement
		/// </summary>
		public const String InputMaxSubelement = "InputMax";

		/// <summary>
		/// Engineering Input Max Offset
		/// </summary>
		public const Int16 InputMaxOffSet = 4;

		/// <summary>
		/// Engineering eng min subelement
		/// </summary>
		public const String EngMinSubelement = "EngMin";

		/// <summary>
		/// Engineering eng min Offset
		/// </summary>
		public const Int16 EngMinOffSet = 5;

		/// <summary>
		/// Engineering eng max subelement
		/// </summary>
		public const String EngMaxSubelement = "EngMax";

		/// <summary>
		/// Engineering eng max Offset
		/// </summary>
		public const Int16 EngMaxOffSet = 6;

		/// <summary>
		/// Engineering input size offset
		/// </summary>
		public const Int16 EngineeringInputSizeOffSet = 7;

		/// <summary>
		/// "Events Routing" parameter ID.
		/// </summary>
		public const Int64 EventsRoutingParameterListHeaderId = 2147585042;

		/// <summary>
		/// "Events Routing" parameter ID.
		/// </summary>
		public const Int64 EventsRoutingFirstMappingParameterId = 2147585044;
		/// <summary>
		/// "Events Grouping" parameter ID.
		/// </summary>
		public const Int64 EventsGroupingParameterListHeaderId = 2147575040;

		/// <summary>
		/// "Events Grouping" parameter ID.
		/// </summary>
		public const Int64 EventsGroupingFirstMappingParameterId = 2147575042;

		/// <summary>
		/// Event Service Alarm Parameter Id.
		/// </summary>
		public const Int64 EventsGroupingAlarmParameterId = 2147605040;

		/// <summary>
		/// Event Service Alarm Access Name Parameter Id.
		/// </summary>
		public const Int64 EventsGroupingAlarmAccessNameParameterId = 2147605041;

		#region Event

		/// <summary>
		/// "Events Grouping" variable name subelement.
		/// </summary>
		public const String EventsGroupingVariableNameSubelement = "VariableName";

		/// <summary>
		/// "Events Grouping" variable Access name subelement.
		/// </summary>
		public const String EventsGroupingVariableAccessNameSubelement = "VariableAccessName";


		/// <summary>
		/// "Events Grouping" quality subelement.
		/// </summary>
		public const String EventsGroupingQualitySubelement = "Quality";

		/// <summary>
		/// "Events Grouping" quality grouping logic subelement.
		/// </summary>
		public const String EventsGroupingQualityGroupingLogicSubelement = "QualityGroupingLogic";

		/// <summary>
		/// "Events Grouping" quality access name subelement.
		/// </summary>
		public const String EventsGroupingQualityAccessNameSubelement = "QualityAccessName";

		/// <summary>
		/// "Events Grouping" Maximum Delay subelement.
		/// </summary>
		public const String EventsGroupingMaximumDelaySubelement = "MaximumDelay";

		/// <summary>
		/// "Events Grouping" Input subelement.
		/// </summary>
		public const String EventsGroupingInputSubelement = "Input";

		/// <summary>
		/// "Events Grouping" Input Access Name subelement.
		/// </summary>
		public const String EventsGroupingInputAccessNameSubelement = "InputAccessName";

		/// <summary>
		/// "Events Grouping" Input Count subelement.
		/// </summary>
		public const String EventsGroupingInputCountSubelement = "InputCount";

		/// <summary>
		///  Event Grouping varible name offset.
		/// </summary>
		public const Int16 EventGroupingVariableNameOffSet = 1;

		/// <summary>
		/// Event Grouping quality offset.
		/// </summary>
		public const Int16 EventGroupingQualityOffSet = 2;

		/// <summary>
		/// Event Grouping maximum delay offset.
		/// </summary>
		public const Int16 EventGroupingMaximumDelayOffSet = 3;

		/// <summary>
		/// Event Grouping input offset.
		/// </summary>
		public const Int16 EventGroupingInputOffSet = 4;

		/// <summary>
		/// Event Grouping input data size offset.
		/// </summary>
		public const Int16 EventGroupingSizeOffSet = 4;

		/// <summary>
		/// Event Grouping quality grouping logic offset.
		/// </summary>
		public const Int16 EventGroupingsQualityGroupingLogicOffSet = 37;
		#endregion
		#region Event Routing

		/// <summary>
		/// Event Routing agrouping input varible name offset.
		/// </summary>
		public const Int16 EventRoutingInputVariableNameOffSet = 1;

		/// <summary>
		/// Event Routing agrouping output varible name offset.
		/// </summary>
		public const Int16 EventRoutingOutputVariableNameOffSet = 2;

		/// <summary>
		/// "Events Routing" Input variable name subelement.
		/// </summary>
		public const String EventsRoutingInputVariableNameSubelement = "InputVariableName";

		/// <summary>
		/// "Events Routing" output variable name subelement.
		/// </summary>
		public const String EventsRoutingOutputVariableNameSubelement = "OutputVariableName";

		#endregion
	}
}
