/*
 * Declares how packages are handled: loading one from a source string, extracting a DotNetZip
 * archive and reading its secure code, and checking the manifest signature, the passcode and the
 * file contents. The content check comes in an async and a sync form, and both take a callback for
 * each IntegrityError.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;

namespace PelreLin.FwPkg.Update
{
    public interface IPackageLoaderService
    {
        PelreLin.FwPkg.Update.Contract.IPackage Load(string source);

        bool Extract(Ionic.Zip.ZipFile zip, string target);

        string GetSecureCode(Ionic.Zip.ZipFile zip);

        bool VerifySignature(XmlDocument manifestXml);

        Task<IList<IntegrityError>> VerifyFileContentsAsync(Contract.IPackage package, Action<IntegrityError> callback);

        IList<IntegrityError> VerifyFileContentsSync(Contract.IPackage package, Action<IntegrityError> callback);

        bool VerifyPasscode(Contract.IPackage package, string passcode);
    }
}
