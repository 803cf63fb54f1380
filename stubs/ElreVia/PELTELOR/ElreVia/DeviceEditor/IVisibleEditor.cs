// Stand-in of the host (IDE core) type IVisibleEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>An editor page that is told whether it is hidden (implemented by 024 and 151).</summary>
    public interface IVisibleEditor
    {
        bool IsHidden { get; set; }
    }
}
