// Stand-in of the host (IDE core) type IEditorPage3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>A page of a device editor that can select a position. (Members are added as parts need them.)</summary>
    public interface IEditorPage3 : IEditorPage
    {
        void Select(long nPosition, int nLength);
    }
}
