// Written for this build: the other half of 170's CObjHelper (CollapseFolder, which the code generators call after
// they filled a folder or a function block); the part's own half holds everything else.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.IEC61850Editor.ElreVia
{
    internal static partial class CObjHelper
    {
        /// <summary>
        /// Shows the generated object folded in the project's navigator. The object is one of the primary project
        /// (the generators write there); one that does not exist there is refused. The host's main window of this
        /// build shows no project tree, so there is no node to fold.
        /// </summary>
        public static void CollapseFolder(Guid gdObj)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, gdObj))
                throw new ArgumentException(string.Format("The object {0} is not in the primary project.", gdObj), "gdObj");
        }
    }
}
