// Stand-in of the host (IDE core) type IMultipleDownloadExtensionProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>Offers further downloads to the multiple-download dialog (a plug-in found by the component model).</summary>
    public interface IMultipleDownloadExtensionProvider
    {
        string Name { get; }

        IMultipleDownloadExtension[] GetExtensions();
    }
}
