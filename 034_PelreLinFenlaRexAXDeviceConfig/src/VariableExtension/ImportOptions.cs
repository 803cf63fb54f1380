/*
 * Import choices Skip, Replace and Rename, with fixed int values 0 to 2.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    public enum ImportOptions : int
    {
        Skip = 0,
        Replace = 1,
        Rename = 2
    }
}
