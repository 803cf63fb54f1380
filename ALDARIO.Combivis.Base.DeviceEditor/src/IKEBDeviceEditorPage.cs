// Missing vendor code (ALDARIO.Combivis.Base.DeviceEditor), written for part 149: a page of the device editor.
namespace ALDARIO.Combivis.Base.DeviceEditor
{
    /// <summary>
    /// A page shown in the editor of an ALDARIO device; no part of this build calls a member of it.
    /// </summary>
    public interface IKEBDeviceEditorPage
    {
    }
}
