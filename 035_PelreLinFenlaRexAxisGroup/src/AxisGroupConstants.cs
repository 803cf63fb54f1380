/*
 * Shared string and integer constants for the axis group code: an event name, three name prefixes,
 * the five group state names, two hidden application object names and a set of numeric
 * identifiers.
 */
namespace PelreLin.FenlaRex.AxisGroup
{
	public static class AxisGroupConstants
	{
		
		public const string AXIS_GROUP_CONFIG_CHANGED = "AxisGroupConfigChanged";


		public const string POU_PREFIX_NAME = "_DeltaAxisGroupFB_ag";

		public const string GVL_PREFIX_NAME = "DeltaAxisGroupGVL_ag";

		public const string GVL_ERROR_PREFIX_NAME = "_DeltaAxisGroupGVL_Error_ag";

		public const string GROUPSTATE_GROUPDISABLED = "GROUPDISABLED";

		public const string GROUPSTATE_GROUPSTANDBY = "GROUPSTANDBY";

		public const string GROUPSTATE_GROUPMOVING = "GROUPMOVING";

		public const string GROUPSTATE_GROUPSTOPPING = "GROUPSTOPPING";

		public const string GROUPSTATE_GROUPERRORSTOP = "GROUPERRORSTOP";

		public const string HIDDEN_APP_OBJECT = "HiddenApplicationObject";

		public const string HIDDEN_ONLINE_CONFIG_MODE_APP = "HiddenOnlineConfigModeApp";

		/// <summary>
		/// These identifiers are static readonly rather than const, so an assembly that uses them
		/// reads the value at run time instead of copying it in when it is compiled.
		/// </summary>
		public static readonly int SM_DRIVE_GENERAL = 1024;

		public static readonly int SM_DRIVE_POSCONTROL = 1025;

		public static readonly int SM_DRIVE_CAN = 1026;

		public static readonly int SM_DRIVE_ETHERCAT = 1027;

		public static readonly int SM_DRIVE_SPECIFIC = 1029;

		public static readonly int SM_DRIVE_SERCOSIII = 1030;

		public static readonly int SM_DRIVE_LOGIC = 1248;

		public static readonly int PO_AXIS = 40003;
		
	}
}
