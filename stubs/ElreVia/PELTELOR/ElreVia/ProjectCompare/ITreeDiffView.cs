// Stand-in of the host (IDE core) type ITreeDiffView: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The tree diff view: the project tree beside the diff of the selected object, compared with options.</summary>
    public interface ITreeDiffView : IView
    {
        ICompareProject CreateCompareProject(int nProjectHandle, string stLabel, bool bCloseProject, bool bDeleteProject);

        IProjectDiffOptions CreateProjectDiffOptions();

        void DisplayTwoProjects(ICompareProject leftProject, ICompareProject rightProject, IProjectDiffOptions options);
    }
}
