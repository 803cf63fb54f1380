// Stand-in of the host (IDE core) type IBaseDeviceEditor2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>A device or connector editor that can show a position (e.g. of a message) on one of its pages.</summary>
    public interface IBaseDeviceEditor2 : IBaseDeviceEditor
    {
        int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2);

        /// <summary>Selects the position on the page that holds it; that page, or null.</summary>
        IEditorPage Select(long lPosition, int nOffset, int nLength);
    }
}
