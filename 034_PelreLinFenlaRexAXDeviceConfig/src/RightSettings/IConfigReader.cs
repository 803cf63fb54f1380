/*
 * Reads a named config file and reports success as a bool.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    public interface IConfigReader
    {
        string FileName { get; }
        bool Read(string fileName);
    }
}
