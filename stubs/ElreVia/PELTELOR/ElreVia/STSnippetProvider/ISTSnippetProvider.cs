// Stand-in of the host (IDE core) type ISTSnippetProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.STSnippetProvider
{
    /// <summary>Provider of ST code snippets. (Members are added as parts need them.)</summary>
    public interface ISTSnippetProvider
    {
    }
}
