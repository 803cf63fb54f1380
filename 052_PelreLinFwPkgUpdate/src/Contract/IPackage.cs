/*
 * Declares a disposable package that holds contents, a manifest XmlDocument, a working path, and
 * device and package identities. It can be protected by passcode and optionally signed with a key
 * file, then extracted or verified. Its one event hands handlers an exception when content
 * enumeration completes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace PelreLin.FwPkg.Update.Contract
{
    public interface IPackage : IDisposable
    {
        event EventHandler<EnumerateSourceEventArgs> EnumerateContentsComplete;

        Version Version { get; }

        bool IsCompiled { get; }
        IPackageIdentification PackageId { get; set; }
        IDiaDeviceIdentification DeviceId { get; set; }

        string Source { get; set; }
        string Destination { get; set; }
        bool OverwriteIfExist { get; set; }

        bool IsProtected { get; set; }
        ISecuredPasscode Passcode{get;}

        bool IsSignEnabled { get; set; }
        string KeyFile { get; set; }

        string WorkingPath { get; }

        IEnumerable<IContent> GetContentList();

        bool LoadBinaryFiles();

        void AddContent(ContentType type, string src, string dst);
        void AddContent(IContent newContent);
        void RemoveContent(ContentType type, string src, string dst);

        void SetPasscode(string passcode);
        /// <summary>
        /// Takes an already derived salt and hash instead of a plain passcode, matching the Salt
        /// and Hash that Passcode exposes.
        /// </summary>
        void SetPasscode(string salt, string hash);
        bool RemovePasscode(string oldCode);
        bool ChangePasscode(string oldCode, string newCode);

        XmlDocument ManifestXml { get; set; }

        void ResetWorkingPath();
        bool Extract(string target);
        /// <summary>
        /// Writes into a stream the caller supplies rather than to a target path.
        /// </summary>
        bool ExtractToTarFormat(Stream outStream);

        bool VerifySignature();
        IList<string> VerifyFileContents();
    }
}
