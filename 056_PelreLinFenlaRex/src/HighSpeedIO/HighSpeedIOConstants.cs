/*
 * Collects the shared literal values of the high-speed IO code in one place: numeric IDs for
 * configuration pages, IO groups, object-ID columns and pin offsets, plus string keys for editors,
 * editor pages, component kinds, an event name and registry settings. Nothing here is computed.
 * Every member is a compile-time constant, so its value is copied into each place in the assembly
 * that uses it.
 */
#region

using System;
using PELTELOR.ElreVia.Core.Object;

#endregion

namespace PelreLin.FenlaRex.HighSpeedIO
{
	/// <summary>
	/// Internal and static, so it cannot be instantiated and only this assembly can read the
	/// values.
	/// </summary>
	internal static class HighSpeedIOConstants
	{
		#region Constants

		//Cfg File IDs
		internal const Int64 HARDWARE_IO_CONFIG_PAGE_ID = 0;
		/// <summary>
		/// Configuration page IDs are consecutive Int64 values from 0 to 4, unlike the Int32 group,
		/// column and offset values below.
		/// </summary>
		internal const Int64 COUNTER_CONFIG_PAGE_ID = 1;
		internal const Int64 PO_AXIS_CONFIG_PAGE_ID = 2;
		internal const Int64 SSI_ENCODER_PAGE_ID = 3;

		internal const Int64 IEC_OBJ_CONFIG_PAGE_ID = 4;

		//IO Group IDs
		internal const Int32 IO_GROUP_0 = 0;
		internal const Int32 IO_GROUP_1 = 1;
		internal const Int32 IO_GROUP_2 = 2;
		internal const Int32 IO_GROUP_3 = 3;

		//Editor Identifier
		internal const String DIO_IDENTIFIER = "HSIO_DigitalIOCfg";
		internal const String AIO_IDENTIFIER = "HSIO_AnalogIO";

		//Editor Page Identifier
		internal const String PARAM_PAGE_IDENTIFIER = "ParameterEditor";
		internal const String IO_MAPPING_PAGE_IDENTIFIER = "IOMappingEditor";
		internal const String IEC_OBJECT_PAGE_IDENTIFIER = "IECObjectsEditor";
		internal const String COUNTER_PAGE_IDENTIFIER = "CounterEditor";
		internal const String POAXIS_PAGE_IDENTIFIER = "PoAxisEditor";
		internal const String BUILTINIO_PAGE_IDENTIFIER = "BuiltInIOGeneralEditor";
		internal const String DIO_PAGE_IDENTIFIER = "DIO_Editor";

		internal const String SSIENCODER_PAGE_IDENTIFIER = "SSIEncoderEditor";

		//HighSpeedIO History Id columns
		internal const String HSIO_EMPTY_ID = "0000 0000";

		//Object ID Column INdex
		internal const Int32 OBJ_ID_CONNECTOR_ID = 0;
		/// <summary>
		/// Column positions inside an object ID: the connector ID is column 0 and the parameter ID
		/// is column 1.
		/// </summary>
		internal const Int32 OBJ_ID_PARAMETER_ID = 1;

		//Enable id 
		internal const Int32 HSIO_IO_FUNCTION_ENABLE_PARAM_ID = -1;

		//Pulse Output Axis Config
		internal const Int32 PO_OPT_PIN_CNT = 4;
		/// <summary>
		/// Pulse output offsets index a block of PO_OPT_PIN_CNT pins, so the four offsets cover
		/// positions 0 to 3.
		/// </summary>
		internal const Int32 PO_LSP_OFFSET = 0;
		internal const Int32 PO_LSN_OFFSET = 1;
		internal const Int32 PO_Z_OFFSET = 2;
		internal const Int32 PO_DOG_OFFSET = 3;

		//Catalog Nodes
		internal const Int32 NO_MAPPING_CHAN_ID_START = 8;

		//Counter KeyWord
		internal const Int32 CNT_A_OFFSET = 2;
		/// <summary>
		/// Counter offsets start at 2 rather than 0, so A, B and Z take positions 2, 3 and 4.
		/// </summary>
		internal const Int32 CNT_B_OFFSET = 3;
		internal const Int32 CNT_Z_OFFSET = 4;

		//Remove event 
		internal const String DEVICE_NODE_REMOVED_EVENT_NAME = "HighSpeedIO Device Node Removed";
		internal const String REGISTRY_PATH = @"HKEY_LOCAL_MACHINE\SOFTWARE\Example Vendor\BribeLor-AX\HSIO";
		internal const String REGISTRY_KEY = "Enable";

		internal const String SUB_KEY = "{5F370A46-A40D-41dd-9B9E-8094E2158F4C}";
		internal const String SHOW_GENERIC_CONFIGURATION = "ShowGenericConfiguration";

		internal const String HSIO_BUILT_IN_IO = "HSIO_BUILT_IN_IO";
		internal const String HSIO_DIO = "HSIO_DIO";

		internal const String HSIO_SSI_ENCODER = "HSIO_SSI_ENCODER";
		internal const String HSIO_ENCODER_AXIS = "HSIO_ENCODER_AXIS";

        internal const String HSIO_PULSE_ENCODER = "HSIO_PULSE_ENCODER";
        internal const String HSIO_COUNTER = "HSIO_COUNTER";
        internal const String HSIO_TIMER = "HSIO_TIMER";

        //Compare and Capture
        internal const String HSIO_CAPTURE_COMPARE = "HSIO_CAPTURE_COMPARE";
        internal const String HSIO_CAPTURE = "HSIO_CAPTURE";
        internal const String HSIO_COMPARE = "HSIO_COMPARE";
        //PO
        internal const String HSIO_PULSE_OUTPUT = "HSIO_PULSE_OUTPUT";
        internal const String HSIO_PO_AXIS = "HSIO_PO_AXIS";

        internal const String HSIO_IEC = "HSIO_IEC";

        /// <summary>
        /// Unlike the other HSIO_ keys, this one is a braced GUID string rather than a readable
        /// name.
        /// </summary>
        internal const String HSIO_UPDATER = "{95322FC7-E2E1-4DEA-9080-9349212ED970}";
		#endregion
	}
}
