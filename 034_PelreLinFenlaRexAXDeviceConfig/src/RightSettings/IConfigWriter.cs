/*
 * Writes config to a named file and reports success as a bool.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    public interface IConfigWriter
    {
        string FileName { get; }
        bool Write(string fileName);
    }
}
