// Stand-in of the host (IDE core) type IWebvisuMainHtmArguments2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The main page arguments with the scaling: whether the page scales to the display and clips.</summary>
    public interface IWebvisuMainHtmArguments2 : IWebvisuMainHtmArguments
    {
        bool ScaleToDisplay { get; }

        bool Clip { get; }
    }
}
