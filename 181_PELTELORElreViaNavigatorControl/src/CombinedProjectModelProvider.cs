using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>
    /// Provides instances of <see cref="IProjectModel"/> with the combined view.
    /// </summary>
    [TypeGuid("{946F754D-85B8-4999-8901-BCBEAA61E889}")]
    public class CombinedProjectModelProvider : IProjectModelProvider
    {
        /// <summary>
        /// See <see cref="IProjectModelProvider.CreateProjectModel"/>.
        /// </summary>
        public IProjectModel CreateProjectModel(INavigatorControl control, int projectHandle, Guid structuredViewGuid)
        {
            // Only the project handle is used; the control and the structured view guid do not
            // influence the model.
            return new CombinedProjectModel(projectHandle);
        }
    }
}
