/*
 * Holds shared identifiers, type numbers, parameter names and limits for AX device configuration
 * as public static readonly fields, so callers read the values at run time instead of having them
 * compiled in as constants. Hex-style IDs are strings kept exactly as written, with mixed letter
 * case, so a case-sensitive comparison treats the "16f7" and "16F7" entries as different text.
 */
using System.Runtime.CompilerServices;
using PelreLin.FenlaRex.Core.Interface;

#nullable disable
namespace PelreLin.FenlaRex.AXDeviceConfig
{
  public static class AXDeviceConstants
  {
    public static readonly int BUILT_IN_IO_TYPE = 40003;
    public static readonly string BUILT_IN_IO_ID = "16f7 8750";
    public static readonly string BUILT_IN_PO_AXIS = "16f7 8766";
    public static readonly string BUILT_IN_SSI_ENCODER = "16F7 8753";
    public static readonly string ECAT_MASTER_ID = "16F7 0190";
    public static readonly string ECAT_MASTER_SOFTMOTION_ID = "16F7 0290";
    public static readonly string CANOPEN_MANAGER_ID = "0000 1018";
    public static readonly string CANBUS_ID = "181015";
    public static readonly string DELTA_EIP_LOCAL_ADAPTER_ID = "16f7 2700";
    public static readonly string EIP_ADAPTER_ID = "0000 0002";
    /// <summary>
    /// EIP_LOCAL_ADAPTER_ID and EIP_MODULE_ID hold the same string, so a comparison against either
    /// one matches the same devices.
    /// </summary>
    public static readonly string EIP_LOCAL_ADAPTER_ID = "0000 1016";
    public static readonly string EIP_SCANNER_ID = "0000 100B";
    public static readonly int EIP_MODULE_TYPE = 102;
    public static readonly string EIP_MODULE_ID = "0000 1016";
    public static readonly string DELTA_EIP_MODULE_ID = "16f7 2701";
    public static readonly int EIP_MODULE_KEY_PARAM_ID = 1;
    public static readonly int EIP_MODULE_KEY_CONNECTOR_ID = 1;
    /// <summary>
    /// The single quotes are part of these two strings, not delimiters of the C# literal.
    /// </summary>
    public static readonly string EIP_MODULE_INPUT_MAX = "'Common.File.EDS.Module.Input.Max'";
    public static readonly string EIP_MODULE_OUTPUT_MAX = "'Common.File.EDS.Module.Output.Max'";
    public static readonly string DELTA_EIP_ADAPTER_NAME = "Delta EtherNet/IP Adapter";
    public static readonly string EIP_ADAPTER_NAME = "EtherNet/IP Adapter";
    /// <summary>
    /// The scanner and adapter default connector IDs are both 2 but are kept as separate fields.
    /// </summary>
    public static readonly int SCANNER_DEFAULT_CONNECTOR_ID = 2;
    public static readonly int ADAPTER_DEFAULT_CONNECTOR_ID = 2;
    public static readonly int ADAPTER_DEVICE_INFO_ID = 2;
    public static readonly int SCANNER_PARAM_PRODUCT_CODE_ID = 2002;
    public static readonly int SCANNER_PARAM_VENDOR_CODE_ID = 2000;
    public static readonly string SCANNER_PARAM_PRODUCT_CODE = "Product Code";
    public static readonly string SCANNER_PARAM_VENDOR_CODE = "Vendor Code";
    public static readonly string ADAPTER_CONFIG_PARAM_PRODUCT_CODE = "ProductCode";
    public static readonly string ADAPTER_CONFIG_PARAM_VENDOR_ID = "VendorID";
    public static readonly string PROFINET_MASTER_LIMIT = "profinet_master_limitation";
    public static readonly string MODBUSTCP_MASTER_LIMIT = "modbusTCP_master_limitation";
    public static readonly int VIRTUAL_AXIS_TYPE = 1024;
    public static readonly int ECAT_SM_AXIS_TYPE = 1027;
    public static readonly int CAN_SM_AXIS_TYPE = 1026;
    public static readonly int ECAT_DML_AXIS_TYPE = 1185;
    public static readonly int CAN_DML_AXIS_TYPE = 1184;
    /// <summary>
    /// Held as a string in hexadecimal notation, so it is compared or parsed as text, not as an
    /// int.
    /// </summary>
    public static readonly string AS_PS02A_PRODUCT_CODE = "0x000002000602";
    public static readonly int AS_PS02A_MAX_AIO = 2;
    public static readonly string CNC_MASTER_DEVICE_ID = "16F7 9000";
    public static readonly int CNC_MASTER_DEVICE_TYPE = 41000;
    /// <summary>
    /// Typed long, unlike the other parameter IDs here, which are int.
    /// </summary>
    public static readonly long CNC_MASTER_DEVICE_SHOW_HIDE_PARAM_ID = 1;
    public static readonly string AS00FENLARIA_A_DEVICE_ID = "16F7 8401";
    /// <summary>
    /// Same type number as the device type matched by ConnectorParameterCustomizationEditorFactory,
    /// although the device ID strings differ.
    /// </summary>
    public static readonly int AS00FENLARIA_A_DEVICE_TYPE = 40000;
    public static readonly int DELTA_MODBUSTCP_MASTER_TYPE_ID = 34601;
    public static readonly string DELTA_MODBUSTCP_MASTER_ID = "16f7 8729";
  }
}
