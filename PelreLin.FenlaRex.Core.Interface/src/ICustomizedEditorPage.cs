// Part 043's own code that was not shipped: written for this build, compiled into 043_PelreLinFenlaRex.
namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// An editor page that a family part customizes: a device editor page (034's right settings page is shown by its
    /// editor as one through this interface alone).
    /// </summary>
    public interface ICustomizedEditorPage : PELTELOR.ElreVia.DeviceEditor.IEditorPage
    {
    }
}
