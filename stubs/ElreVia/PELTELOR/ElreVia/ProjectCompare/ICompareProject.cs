// Stand-in of the host (IDE core) type ICompareProject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A project shown in a diff view, with its label and what happens to it when the view stops showing it.</summary>
    public interface ICompareProject
    {
        int ProjectHandle { get; }

        string Label { get; }

        /// <summary>The project is closed when the view lets it go.</summary>
        bool CloseProject { get; }

        /// <summary>The project's file is deleted when the view lets it go.</summary>
        bool DeleteProject { get; }
    }
}
