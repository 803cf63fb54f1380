// Stand-in of the host (IDE core) type IDiffView: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The diff view (opened by its factory's guid): compares two projects.</summary>
    public interface IDiffView : IView
    {
        ICompareProject CreateCompareProject(int nProjectHandle, string stLabel, bool bCloseProject, bool bDeleteProject);

        void DisplayTwoProjects(ICompareProject leftProject, ICompareProject rightProject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
    }
}
