// Stand-in of the host (IDE core) type IEditorPageAppearance: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>A page that names itself independently of its (localized) page name.</summary>
    public interface IEditorPageAppearance
    {
        string PageIdentifier { get; }
    }
}
