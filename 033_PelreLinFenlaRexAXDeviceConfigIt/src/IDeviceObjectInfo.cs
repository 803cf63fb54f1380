namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    /// <summary>
    /// device information, type, id, moduleid and compatible version
    /// </summary>
    public interface IDeviceObjectInfo
    {
        /// <summary>
        /// Device type, matched together with Id, ModuleId and CompatibleVersion.
        /// </summary>
        int Type { get; }
        string Id { get; }
        string ModuleId { get; }
        string CompatibleVersion { get; }
    }
}
