// Stand-in of the host (IDE core) type IWebvisuMainHtmArguments: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>How the main page of a web visualization is made: its file name and the size of the visualization.</summary>
    public interface IWebvisuMainHtmArguments
    {
        string FileName { get; }

        int Width { get; }

        int Height { get; }
    }
}
