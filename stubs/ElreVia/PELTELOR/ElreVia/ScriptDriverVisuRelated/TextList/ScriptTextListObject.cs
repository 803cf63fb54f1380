// Stand-in of the host (IDE core) type ScriptTextListObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList
{
    /// <summary>A text list object as the script driver hands it to scripts; owner of its script rows.</summary>
    public class ScriptTextListObject
    {
    }
}
