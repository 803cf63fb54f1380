/*
 * Gives each backup/restore error code a localized solution text, read from the Resources type
 * under keys prefixed ES_. The numbers match those in BackupRestoreErrorText member for member, so
 * a cast between the two enums moves from an error's text to its solution. The high hex digits
 * group the codes: 0x000x for archive reading, writing and content, 0x1xxx for device type and
 * timeout, 0x2xxx for device state and parameters, and 0x30xx for master, communication, copy and
 * process failures.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using PelreLin.FenlaRex.ControlLib;

  /// <summary>
  /// Members share bits (3 is 0b11, 4112 is 0x1000|0x10), so under Flags an undefined number
  /// formats as the members its bits cover; for example, 7 prints as the read and write archive
  /// errors.
  /// </summary>
  [System.Flags]
  public enum BackupRestoreErrorSolution
  {
    [LocalizedDescription("ES_COMMON_ERROR", typeof(Resources))]
    NONE = 0x0000,
    [LocalizedDescription("ES_HOST_OR_SDCARD_ARCHIVES_READ_ERROR", typeof(Resources))]
    HOST_OR_SDCARD_ARCHIVES_READ_ERROR = 3,
    [LocalizedDescription("ES_HOST_OR_SDCARD_ARCHIVES_WRITE_ERROR", typeof(Resources))]
    HOST_OR_SDCARD_ARCHIVES_WRITE_ERROR = 4,
    [LocalizedDescription("ES_ARCHIVES_CONTENT_ERROR", typeof(Resources))]
    ARCHIVES_CONTENT_ERROR = 9, // 0x00000009
    [LocalizedDescription("ES_DEVICE_TYPE_NOT_MATCH", typeof(Resources))]
    DEVICE_TYPE_NOT_MATCH = 4112, // 0x00001010
    [LocalizedDescription("ES_DEVICE_RESPONSE_TIMEOUT", typeof(Resources))]
    DEVICE_RESPONSE_TIMEOUT = 4352, // 0x00001100
    [LocalizedDescription("ES_DEVICE_IN_ERROR", typeof(Resources))]
    DEVICE_IN_ERROR = 8196, // 0x00002004
    [LocalizedDescription("ES_DEVICE_PARAMETER_NOT_MATCH", typeof(Resources))]
    DEVICE_PARAMETER_NOT_MATCH = 8198, // 0x00002006
    [LocalizedDescription("ES_ECAT_MASTER_NOT_EXIST", typeof(Resources))]
    ECAT_MASTER_NOT_EXIST = 12288, // 0x00003000
    [LocalizedDescription("ES_FAIL_TO_SWITCH_DEVICE_COMMU", typeof(Resources))]
    FAIL_TO_SWITCH_DEVICE_COMMU = 12289, // 0x00003001
    [LocalizedDescription("ES_FAIL_TO_COPY_SD_CARD_ARCHIVES", typeof(Resources))]
    FAIL_TO_COPY_SD_CARD_ARCHIVES = 12290, // 0x00003002
    /// <summary>
    /// All five FAIL_PROCESS members show the same solution text, but their distinct numbers still
    /// tell apart which failure occurred.
    /// </summary>
    [LocalizedDescription("ES_FAIL_PARAM_BR_PROCESS", typeof(Resources))]
    FAIL_PROCESS_01 = 12304, // 0x00003010
    [LocalizedDescription("ES_FAIL_PARAM_BR_PROCESS", typeof(Resources))]
    FAIL_PROCESS_02 = 12305, // 0x00003011
    [LocalizedDescription("ES_FAIL_PARAM_BR_PROCESS", typeof(Resources))]
    FAIL_PROCESS_03 = 12306, // 0x00003012
    [LocalizedDescription("ES_FAIL_PARAM_BR_PROCESS", typeof(Resources))]
    FAIL_PROCESS_04 = 12307, // 0x00003013
    [LocalizedDescription("ES_FAIL_PARAM_BR_PROCESS", typeof(Resources))]
    FAIL_PROCESS_05 = 12308, // 0x00003014
  }
}
