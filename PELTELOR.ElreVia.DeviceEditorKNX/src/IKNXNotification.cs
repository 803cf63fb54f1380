// Written for this build: 151's own system interface under which KNXNotification is registered (not shipped).
namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    /// <summary>The system interface of the KNX notification (it offers nothing beyond being one system instance).</summary>
    public interface IKNXNotification
    {
    }
}
