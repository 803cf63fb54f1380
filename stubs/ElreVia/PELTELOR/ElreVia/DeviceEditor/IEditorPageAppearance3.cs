// Stand-in of the host (IDE core) type IEditorPageAppearance3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IEditorPageAppearance3 : IEditorPageAppearance2
    {

        /// <summary>The identifier of the page (e.g. "ScannerEditorPage").</summary>
        string PageIdentifier { get; }
    }
}
