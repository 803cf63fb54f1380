// Stand-in of the host (IDE core) type ISourceControl: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SourceControl
{
    /// <summary>The source control integration (a plug-in of the host's profile; the stand-in host has none).</summary>
    public interface ISourceControl
    {
        /// <summary>Checks the project at the location of the server out into a new project file in the folder; returns the project's handle (negative: none).</summary>
        int CreateNewProjectFromSourceControl(string stHostName, int nPort, string stProjectLocation, string stScratchDirectory, string stFileName);
    }
}
