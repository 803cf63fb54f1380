/*
 * Declares loading a package or only its manifest XML, plus an existence check.
 */
using System.Xml;

namespace PelreLin.FwPkg.Update.Contract
{
    public interface IPackageService
    {
        IPackage Load(string source);
        XmlDocument LoadManifest(string source);
        bool Exist(string path);
    }
}
