// Part 185's own code that was not shipped, written for this build: a project as a diff view shows it.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A compared project: its handle, its label, and whether the view closes it (and deletes its file) when it lets it go.</summary>
    internal class CompareProjectImpl : ICompareProject
    {
        internal CompareProjectImpl(int nProjectHandle, string stLabel, bool bCloseProject, bool bDeleteProject)
        {
            ProjectHandle = nProjectHandle;
            Label = stLabel ?? string.Empty;
            CloseProject = bCloseProject;
            DeleteProject = bDeleteProject;
        }

        public int ProjectHandle { get; }

        public string Label { get; }

        public bool CloseProject { get; }

        public bool DeleteProject { get; }
    }
}
