// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>The control where a user enters what to check out: the repository URL and revision, the local project file, and how to open it.</summary>
    public interface ISvnCheckOutControl
    {
        ISvnRepositoryUrlControl RepositoryUrlControl { get; }

        ISvnRevision Revision { get; set; }

        string LocalProjectName { get; set; }

        string LocalProjectFilePath { get; set; }

        bool OmitExternals { get; set; }

        bool AsLibrary { get; set; }

        Control Control { get; }

        void SetAssociatedOnlineHelpTopic(string topic = null, string keyword = null);
    }
}
