// Stand-in of the host (IDE core) type ISTSnippetEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.StaticAnalysis
{
    /// <summary>The editor of a piece of structured text shown read-only (e.g. in a result view): the text it holds.</summary>
    public interface ISTSnippetEditor
    {
        string STContent { get; set; }
    }
}
