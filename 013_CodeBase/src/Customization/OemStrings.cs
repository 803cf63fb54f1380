/*
 * Holds string keys grouped by prefix: behavioral hooks, cluster configuration, customized login
 * and stop, Ethernet IP entries with A and B variants, the project constraints version warning,
 * and program comments.
 */
namespace CodeBase.Customization
{
	/// <summary>
	/// Being public constants, the values are copied into each assembly that compiles against them,
	/// so changing one needs those assemblies rebuilt.
	/// </summary>
	public static class OemStrings
	{
		/// <summary>
		/// The value spells Ip where the constant name has IP, so values cannot be rebuilt from
		/// names and must be copied exactly.
		/// </summary>
		public const string BehavioralHooksIPChangeWarning = "BehavioralHooks_IpChangeWarning";

		public const string BehavioralHooksLoginAtActivePlc = "BehavioralHooks_LoginAtActivePlc";

		public const string ClusterConfigurationNotSupported = "ClusterConfiguration_NotSupported";

		public const string ClusterConfigurationConfirmationMessage = "ClusterConfiguration_ConfirmationMessage";

		public const string ClusterConfigurationNotMatch = "ClusterConfiguration_NotMatch";

		/// <summary>
		/// Likewise the value ends in PLC while the name ends in Plc.
		/// </summary>
		public const string CustomizedLoginNoActivePlc = "CustomizedLogin_NoActivePLC";

		public const string CustomizedLoginPleaseWait = "CustomizedLogin_PleaseWait";

		public const string CustomizedLoginProjectDiffInPlc = "CustomizedLogin_ProjectDiffInPLC";

		public const string CustomizedLoginRedundantProjectXCPUNonRedundant = "CustomizedLogin_RedundantProjectXCPUNonRedundant";

		public const string CustomizedLoginSimpleProjectXCPURedundant = "CustomizedLogin_SimpleProjectXCPURedundant";

		public const string CustomizedStopActivePlcWithRedundancyPanel = "CustomizedStop_ActivePlc_WithRedundancyPanel";

		public const string CustomizedStopActivePlcWithoutRedundancyPanel = "CustomizedStop_ActivePlc_WithoutRedundancyPanel";

		public const string EthernetIPActive = "Ethernet_IPActive";

		public const string EthernetIPNonActive = "Ethernet_IPNonActive";

		public const string EthernetIPA = "Ethernet_IPA";

		public const string EthernetIPAActive = "Ethernet_IPAActive";

		public const string EthernetIPANonActive = "Ethernet_IPANonActive";

		public const string EthernetIPB = "Ethernet_IPB";

		public const string EthernetIPBActive = "Ethernet_IPBActive";

		public const string EthernetIPBNonActive = "Ethernet_IPBNonActive";

		public const string ProjectConstraintsVerifierVersionWarning = "ProjectConstraintsVerifier_VersionWarning";

		public const string UserPrgComment = "UserPrgComment";

		public const string EngineeringPrgComment = "EngineeringPrgComment";

		public const string AlarmPrgComment = "AlarmPrgComment";
	}
}
