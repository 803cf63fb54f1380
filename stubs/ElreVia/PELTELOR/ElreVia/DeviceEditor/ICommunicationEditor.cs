// Stand-in of the host (IDE core) type ICommunicationEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface ICommunicationEditor
    {

        /// <summary>The device editor frame the communication page is in (218 hands its own).</summary>
        IDeviceEditorFrame DeviceEditorFrame { get; set; }
    }
}
