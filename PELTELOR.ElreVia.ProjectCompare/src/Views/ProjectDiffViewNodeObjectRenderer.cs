// Part 185's own code that was not shipped, written for this build: the renderer of the object columns of the project diff.
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Renders the object columns (the left project's and the right project's object) of the project diff tree; the
    /// right column is indented by the tree level. (The view draws the cells; no member of the renderer is asked for.)
    /// </summary>
    internal class ProjectDiffViewNodeObjectRenderer : ITreeTableViewRenderer
    {
        public static readonly ProjectDiffViewNodeObjectRenderer Indent = new ProjectDiffViewNodeObjectRenderer();

        public static readonly ProjectDiffViewNodeObjectRenderer NoIndent = new ProjectDiffViewNodeObjectRenderer();

        ProjectDiffViewNodeObjectRenderer()
        {
        }
    }
}
