/*
 * Bit flags that say which device attributes a compatibility check may ignore. Each member is one
 * bit, so they combine: IGNORE_SERIES | IGNORE_VOLTAGE is 0x5.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using PelreLin.FenlaRex.ControlLib;

  [System.Flags]
  public enum CompatibilitySetting
  {
    /// <summary>
    /// IGNORE_NONE has no label, and as zero HasFlag(IGNORE_NONE) is true for every value.
    /// </summary>
    IGNORE_NONE = 0x0000,
    [LocalizedDescription("DEVICE_CONFIG_IGNORE_SERIES", typeof(Resources))]
    IGNORE_SERIES = 0x0001,
    [LocalizedDescription("DEVICE_CONFIG_IGNORE_REVISION", typeof(Resources))]
    IGNORE_REVISION = 0x0002,
    [LocalizedDescription("DEVICE_CONFIG_IGNORE_VOLTAGE", typeof(Resources))]
    IGNORE_VOLTAGE = 0x0004,
    [LocalizedDescription("DEVICE_CONFIG_IGNORE_POWER_RANGE", typeof(Resources))]
    IGNORE_POWER_RANGE = 0x0008,
  }
}
