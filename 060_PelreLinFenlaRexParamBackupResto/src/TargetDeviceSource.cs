/*
 * Names where the target-device list comes from: an archive file, the online topology or the
 * current project.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using PelreLin.FenlaRex.ControlLib;

  public enum TargetDeviceSource
  {
    /// <summary>
    /// None has no label and is the default value; the labeled sources then number 1, 2 and 3.
    /// </summary>
    None = 0,
    [LocalizedDescription("TARGET_DEVICE_ARCHIVE_FILE", typeof(Resources))]
    ARCHIVE_FILE,
    [LocalizedDescription("TARGET_DEVICE_ONLINE_TOPOLOGY", typeof(Resources))]
    ONLINE_TOPOLOGY,
    [LocalizedDescription("TARGET_DEVICE_CURRENT_PROJECT", typeof(Resources))]
    CURRENT_PROJECT,
  }
}
