// Stand-in of the host (IDE core) type ProjectInfoServices: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's services around the project information: version values, library categories, the standard
    /// properties. Signing: a project asks for its library to be signed by the property "ActivateSigning" (true);
    /// "SigningCertificate" names the certificate (the stand-in's own property names).
    /// </summary>
    [TypeGuid("{8F1C2D7A-4B3E-4A96-B5D0-6E2F1A9C3B58}")]
    public class ProjectInfoServices : IProjectInfoServices2, IProjectInfoServices3
    {
        public IVersion CreateVersion(string stVersion)
        {
            return new VersionValue(stVersion);
        }

        public ILibraryCategory[] CreateLibraryCategoryArray(int nLength)
        {
            return new ILibraryCategory[nLength];
        }

        /// <summary>The names of the selected categories, joined by ", ".</summary>
        public string CategoryDisplayList(ILibraryCategory[] categories, Guid[] selectedCategoryIds)
        {
            if (categories == null || selectedCategoryIds == null)
                return string.Empty;
            return string.Join(", ", categories.Where(c => c != null && selectedCategoryIds.Contains(c.Id)).Select(c => c.DefaultName));
        }

        /// <summary>The stand-in has no category dialog: nothing is changed.</summary>
        public bool LibraryCategoriesDialog(IWin32Window owner, ref ILibraryCategory[] categories, ref Guid[] selectedCategoryIds)
        {
            return false;
        }

        public bool GetActivateSigning(IProjectInfoObject projectInfo, out string stSigningInformation)
        {
            stSigningInformation = projectInfo?.GetValue("SigningCertificate") as string;
            return projectInfo != null && projectInfo.GetValue("ActivateSigning") is bool bActivate && bActivate;
        }

        /// <summary>The object guid of the project's information object, or null when it has none.</summary>
        public Guid? GetProjectInfoObjectGuid(int nProjectHandle)
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            return objectManager.ExistsObject(nProjectHandle, ProjectInfoObject.ObjectGuid) ? ProjectInfoObject.ObjectGuid : (Guid?)null;
        }

        public string GetCompany(IProjectInfoObject projectInfo)
        {
            return projectInfo?.GetValue("Company") as string;
        }

        public string GetTitle(IProjectInfoObject projectInfo)
        {
            return projectInfo?.GetValue("Title") as string;
        }

        public Version GetVersion(IProjectInfoObject projectInfo)
        {
            return (projectInfo?.GetValue("Version") as IVersion)?.ToVersion();
        }

        public string GetDefaultNamespace(IProjectInfoObject projectInfo)
        {
            return projectInfo?.GetValue("DefaultNamespace") as string;
        }

        public string GetAuthor(IProjectInfoObject projectInfo)
        {
            return projectInfo?.GetValue("Author") as string;
        }

        public string GetDescription(IProjectInfoObject projectInfo)
        {
            return projectInfo?.GetValue("Description") as string;
        }
    }
}
