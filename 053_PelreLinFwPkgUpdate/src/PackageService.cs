/*
 * Reads firmware package zip files and derives keys from their signed manifests. LoadManifest
 * opens the archive, pulls the first entry named *.manifest into memory and parses it.
 * GetSecureCode parses a manifest stream with whitespace preserved, asks the signature protector
 * for its digest and passes that digest to GetDerivedKey. The protector service is lazy, so it is
 * resolved only when a secure code is first requested.
 */
using PelreLin.FwPkg.Update.Exception;
using PelreLin.FwPkg.Update.Contract;
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Ionic.Zip;
using System.Linq;

namespace PelreLin.FwPkg.Update
{
    /// <summary>
    /// Package service is a base class of package services.
    /// </summary>
    public class PackageService : IPackageService
    {
        private static readonly ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        protected string _source;
        protected string _target;
        protected IPasscodeProtector _passcode;
        protected ISignatureProtector _signature;
        protected Lazy<IProtectorService> _protectorService;
        protected IList<IContent> _contentList = new List<IContent>();
        public PackageService(Lazy<IProtectorService> protectorService)
        {
            _protectorService = protectorService;
        }

        /// <inheritdoc />
        public virtual IPackage Load(string source)
        {
            // The base implementation builds no package and returns null.
            return null;
        }

        public XmlDocument LoadManifest(string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            // Missing files are logged before the exception, so the path appears in the log even
            // if the caller swallows the error.
            if (!File.Exists(source))
            {
                log.ErrorFormat(CultureInfo.InvariantCulture, "Package file does not exist: {0}", source);
                throw new FileNotFoundException(source);
            }

            using (ZipFile package = Ionic.Zip.ZipFile.Read(source))
            {
                // Only the first entry whose name ends in .manifest is used; an archive with none
                // yields null, not an exception.
                var entry = package.SelectEntries("name = *.manifest", "").FirstOrDefault();
                if (entry == null)
                {
                    return null;
                }
                XmlDocument manifest = new XmlDocument();
                using (MemoryStream ms = new MemoryStream())
                {
                    entry.Extract(ms);
                    // Extract leaves the stream at its end, so it is rewound before parsing.
                    ms.Seek(0, SeekOrigin.Begin);
                    try
                    {
                        manifest.Load(ms);
                        return manifest;
                    }
                    catch (XmlException ex)
                    {
                        // Malformed XML maps to CorruptedManifestException and any other load
                        // failure to FailedOpenPackageException; errors from opening the zip
                        // itself are not wrapped.
                        throw new CorruptedManifestException(ex.Message, ex);
                    }
                    catch (System.Exception ex)
                    {
                        throw new FailedOpenPackageException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Exist file or folder
        /// </summary>
        public bool Exist(string path)
        {
            return Directory.Exists(path) || File.Exists(path);
        }

        /// <summary>
        ///  Get secure code value for passcode secured package.
        /// </summary>
        /// <param name="manifestStream">package manifest file stream.</param>
        /// <returns>secure code value.</returns>
        protected string GetSecureCode(Stream manifestStream)
        {
            if (manifestStream == null)
            {
                return string.Empty;
            }
            XmlDocument manifestXml = new XmlDocument();
            // Whitespace is kept so the document handed to the signature protector is not
            // reformatted from what was read.
            manifestXml.PreserveWhitespace = true;
            try
            {
                // The stream is rewound because the caller may already have read from it.
                manifestStream.Seek(0, SeekOrigin.Begin);
                manifestXml.Load(manifestStream);
            }
            catch (System.Exception ex)
            {
                // A manifest that fails to parse yields an empty secure code instead of an
                // exception.
                log.DebugFormat("Failed to get digest value: {0}", ex.Message);
                return string.Empty;
            }
            string diggestValue;
            ISignatureProtector signProtector = _protectorService.Value.GetProtector<ISignatureProtector>() as ISignatureProtector;
            if (signProtector.GetDigestValue(manifestXml, out diggestValue))
            {
                return GetDerivedKey(diggestValue);
            }
            return string.Empty;
        }

        /// <summary>
        /// Get derived key with digest value.
        /// </summary>
        /// <param name="digestValue">digest value.</param>
        /// <returns>derived key based on digest vlaus.</returns>
        protected static string GetDerivedKey(string digestValue)
        {
            if (string.IsNullOrEmpty(digestValue))
            {
                return string.Empty;
            }
            byte[] bytePackageId = Encoding.ASCII.GetBytes(digestValue);
            // PBKDF2 with the digest as both password and ASCII salt, 999 iterations; the library
            // rejects salts under 8 bytes, so a digest shorter than 8 characters throws. The 16
            // derived bytes encode to a 24-character Base64 string ending in ==.
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(digestValue, bytePackageId, 999);
            return Convert.ToBase64String(rfc.GetBytes(16));
        }
        /// <summary>
        /// Read manifest version of package.manifest.
        /// </summary>
        /// <returns>Manifest version</returns>
        protected Version GetManifestVersion(XmlDocument manifestXml)
        {
            try
            {
                // Any failure on this path, such as a missing root node, a missing attribute or an
                // unparsable value, becomes a CorruptedManifestException carrying only the
                // message.
                return Version.Parse(manifestXml.SelectSingleNode(GlobalConstants.FWPACKAGE_XPATH).Attributes[GlobalConstants.MANIFEST_VERSION_ATTR].Value);
            }
            catch (System.Exception ex)
            {
                log.Error("Read package.manifest version failed.");
                throw new CorruptedManifestException(ex.Message);
            }
        }
    }
}
