// Stand-in of the host (IDE core) type IProjectModelProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>Creates the project model a navigator shows. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface IProjectModelProvider
    {
        /// <summary>Null: the navigator wraps the structured view itself.</summary>
        IProjectModel CreateProjectModel(INavigatorControl control, int projectHandle, Guid structuredViewGuid);
    }
}
