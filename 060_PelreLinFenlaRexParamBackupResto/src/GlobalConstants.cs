/*
 * Names shared by archive writing and reading: the configuration version, the configuration file
 * name, the parameter folder and the version attribute.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  public static class GlobalConstants
  {
    public static readonly string CONFIG_FILE_VERSION = "1.0.0.0";
    public static readonly string CONFIG_FILE_NAME = "archive.aconf";
    public static readonly string PAR_FOLDER_NAME = "files";
    public static readonly string CONFIG_FILE_ATTR_VERSION = "version";
  }
}
