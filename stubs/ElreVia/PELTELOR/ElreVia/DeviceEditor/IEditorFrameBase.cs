// Stand-in of the host (IDE core) type IEditorFrameBase: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>The frame of a device editor: the page the user looks at.</summary>
    public interface IEditorFrameBase
    {
        /// <summary>The page in front, or null.</summary>
        IEditorPage GetActiveEditorPage();
    }
}
