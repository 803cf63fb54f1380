// Written for this build: part of 100's own code that was not shipped (its lookups of library projects and watch lists).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.WatchList;

namespace PELTELOR.ElreVia.BrowserCommands
{
    internal static class Helper
    {
        /// <summary>The open project of the library (a signature's library path is the library project's file), or null.</summary>
        internal static IProject GetProjectByLibraryId(string stLibraryId)
        {
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                if (string.Equals(project.Path, stLibraryId, StringComparison.OrdinalIgnoreCase))
                    return project;
            }
            return null;
        }

        /// <summary>The active view when it is a watch list, else null.</summary>
        internal static IWatchListView4 GetFocusedWatchListView4()
        {
            return APEnvironment.Engine.Frame == null ? null : APEnvironment.Engine.Frame.ActiveView as IWatchListView4;
        }
    }
}
