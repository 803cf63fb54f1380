// Stand-in of the host (IDE core) type IDeviceUserManagement4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A user management that sets credentials and exports/imports the users as a password-protected file.</summary>
    public interface IDeviceUserManagement4 : IDeviceUserManagement3
    {
        void SetCredentialsUser(string stUserName, string stPassword);

        /// <summary>Exports the user management of the controller into a temporary file (and the file name the controller gave).</summary>
        void ExportUserManagement(string stPassword, out string exportedTempFile, out string fileName);

        void ImportUserManagement(string stPassword, string fileToImport);
    }
}
