using PELTELOR.ElreVia.Core;

namespace CodeBase.Helper
{
    /// <summary>Provides methods to help managing projects.</summary>
    public static class ProjectHelper
    {
        /// <summary>Gets the name of the application.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The application name.</returns>
        [System.Obsolete("Old API. Use CodeObject.Finder.GetApplicationFrom().")]
        public static string GetApplicationName(int projectHandle)
        {
            IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(projectHandle);
            // Null is returned when the project handle is unknown or its active application object
            // no longer exists.
            if (project != null && SystemInstances.ObjectMgr.ExistsObject(projectHandle, project.ActiveApplication))
            {
                return SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, project.ActiveApplication).Name;
            }

            return null;
        }
    }
}
