/*
 * Where an archive comes from: a file (0), an SD card (1), or Unknown (-1).
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  public enum SourceType
  {
    File = 0,
    SDCard = 1,
    Unknown = -1,
  }
}
