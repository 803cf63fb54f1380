namespace CodeBase
{
    using PELTELOR.ElreVia.Core.Device;

    /// <summary>
    /// Constants extracted from target-settings.xml
    /// </summary>
    public static class TargetSettings
    {
		/// <summary>
        /// Subsection name of Master tool section that describes extension interfaces of the targeted device.
        /// </summary>
        public const string MasterToolConfigurationSectionName = "mastertool_configuration";

		/// <summary>
		/// Section name of task configuration area.
		/// </summary>
		public const string TaskConfigurationSectionName = "taskconfiguration";

		/// <summary>
		/// Section name of device configuration.
		/// </summary>
		public const string DeviceConfigurationSectionName = "deviceconfiguration";

		/// <summary>
		/// Subsection name of master tool configuration that describes extension interfaces of the targeted device.
		/// </summary>
		public const string EthernetExtentionInterfacesSubsectionName = "ethernet_extension_interface_config";

		/// <summary>
		/// Subsection name of master tool configuration that describes Profibus extension interfaces of the targeted device.
		/// </summary>
		public const string ProfibusExtentionInterfaceSubsectionName = "profibus_extension_interface_config";

		/// <summary>
		/// Subsection name of master tool configuration that describes cpu ethernet interfaces of the targeted device.
		/// </summary>
		public const string CpuEthenetConfigSubsectionName = "cpu_ethernet_interface_config";

        /// <summary>
        /// Max individual remote host connections 
        /// </summary>
        public const string MaxInterfacesSettingName = "max_interfaces";

		/// <summary>
		/// Fail mode available
		/// </summary>
		public const string HasFailModeSettingName = "has_fail_mode";

		/// <summary>
		/// Redundancy available
		/// </summary>
		public const string HasRedundancySettingName = "has_redundancy";


		/// <summary>
		/// Max number of instances ethernet per device
		/// </summary>
		public const string MaxInstancesPerEthernetSettingName = "max_instances_per_ethernet";

		/// <summary>
		/// Max number of instances serial per device
		/// </summary>
		public const string MaxInstancesPerSerialSettingName = "max_instances_per_serial";

		/// <summary>
		/// Max number of instances cpu per device
		/// </summary>
		public const string MaxInstancesPerCpuSettingName = "max_instances_cpu";

		/// <summary>
		/// Max number of instances ethernet per device
		/// </summary>
		public const string MaxInstancesEthernetSettingName = "max_instances_ethernet";

		/// <summary>
		/// Max number of instances serial per device
		/// </summary>
		public const string MaxInstancesSerialSettingName = "max_instances_serial";

		/// <summary>
		/// Max control of control centers
		/// </summary>
		public const string MaxControlCentersSettingName = "max_control_centers";

		/// <summary>
		/// Max number of IEC 61850 servers.
		/// </summary>
		public const string MaxIec61850SettingName = "max_iec_61850";

		/// <summary>
		/// Maximum number of tasks
		/// </summary>
		public const string MaximumNumberOfTasksSettingName = "maxnumoftasks";

        /// <summary>
        /// Maximum number of IO Configuration mapped places
        /// </summary>
        public const string MaxNumberOfPointsSettingName = "max_points";        
        
        /// <summary>
        /// Maximum number of IO Configuration direct accessed places
        /// </summary>
        public const string MaxNumberOfDirectPointsSettingName = "max_direct_points";

        /// <summary>
        /// Maximum number of IO Configuration mapped places
        /// </summary>
        public const string MaxMappingsSettingName = "max_mappings";

        /// <summary>
        /// Module Connections
        /// </summary>
        public const string ModuleConnectionsEnableName = "module_connections_enable";

        /// <summary>
        /// Library Repository
        /// </summary>
        public const string LibraryRepositoryEnableName = "library_repository_enable";

        /// <summary>
        /// Racks without hotswap
        /// </summary>
        public const string SupportsRacksWithoutHotswap = "supports_racks_without_hotswap";

        /// <summary>
        /// Motorola-Bitfield
        /// </summary>
        public const string MotorolaBitfield = "Motorola-bitfields";

        /// <summary>
        /// Main task interval
        /// </summary>
        public const string MainTaskDefaultInterval = "main_task_default_interval";
    }
}
