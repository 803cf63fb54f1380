// Stand-in of the host (IDE core) type IWebvisuFileApplicationInformation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The web visualization files of one application.</summary>
    public interface IWebvisuFileApplicationInformation
    {
        /// <summary>The main page, made for the arguments.</summary>
        IWebvisuFile GetWebvisuMainHtmFile(IWebvisuMainHtmArguments2 args);

        /// <summary>The file of that (relative) name, or null when the application has none.</summary>
        IWebvisuFile GetWebvisuFile(string fileName);
    }
}
