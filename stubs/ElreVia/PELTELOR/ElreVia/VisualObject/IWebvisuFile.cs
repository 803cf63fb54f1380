// Stand-in of the host (IDE core) type IWebvisuFile: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>A file of an application's web visualization (page, script, picture).</summary>
    public interface IWebvisuFile
    {
        string FileName { get; }

        /// <summary>The content, read when asked: a <c>Task&lt;Stream&gt;</c>.</summary>
        object GetContent();
    }
}
