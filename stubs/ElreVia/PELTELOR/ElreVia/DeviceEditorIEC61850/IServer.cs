// Stand-in of the host (IDE core) type IServer: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorIEC61850
{
    /// <summary>Marks a server node of the IEC 61850 editor's tree.</summary>
    public interface IServer
    {
    }
}
