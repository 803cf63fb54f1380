// Stand-in of the host (IDE core) type IProjectInfoServices3: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
    /// <summary>The project information services: the project's information object and its standard fields.</summary>
    public interface IProjectInfoServices3 : IProjectInfoServices
    {
        /// <summary>The guid of the project's information object; null when the project has none.</summary>
        Guid? GetProjectInfoObjectGuid(int nProjectHandle);

        string GetCompany(IProjectInfoObject projectInfo);

        string GetTitle(IProjectInfoObject projectInfo);

        /// <summary>The project version; null when none is set.</summary>
        Version GetVersion(IProjectInfoObject projectInfo);

        string GetDefaultNamespace(IProjectInfoObject projectInfo);

        string GetAuthor(IProjectInfoObject projectInfo);

        string GetDescription(IProjectInfoObject projectInfo);
    }
}
