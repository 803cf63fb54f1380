// Stand-in of the host (IDE core) type IOptionEditor2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>An options page that may hide itself.</summary>
    public interface IOptionEditor2 : IOptionEditor
    {
        bool IsVisible();
    }
}
