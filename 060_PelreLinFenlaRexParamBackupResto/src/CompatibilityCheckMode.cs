/*
 * Lists three compatibility levels, each with a localized label. Without explicit values they
 * number 0, 1 and 2, so the default value is PARTIALLY_COMPATIBLE.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using PelreLin.FenlaRex.ControlLib;

  public enum CompatibilityCheckMode
  {
    [LocalizedDescription("DEVICE_CONFIG_PARTIALLY_COMPATIBLE", typeof(Resources))]
    PARTIALLY_COMPATIBLE,
    [LocalizedDescription("DEVICE_CONFIG_FULLY_COMPATIBLE", typeof(Resources))]
    FULLY_COMPATIBLE,
    [LocalizedDescription("DEVICE_CONFIG_FORCE_WRITE", typeof(Resources))]
    FORCE_WRITE
  }
}
