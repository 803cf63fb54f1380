/*
 * Turns a firmware package file into an IPackage. The service reads the zipped manifest, a
 * ZipPackage is created over the same file, and the manifest's root element then fills in device
 * and package identity, destination, overwrite flag, optional passcode protection and the list of
 * file contents. The field readers are inherited from the XmlReader base, and the passcode is
 * wrapped with the protector service. A package is only usable after Create, because
 * InitializePackage is what fills it.
 */
using PelreLin.FwPkg.Update.Exception;
using PelreLin.FwPkg.Update.Contract;
using log4net;
using System;
using System.Xml;
using System.Reflection;

namespace PelreLin.FwPkg.Update
{
    class PackageLoader : PackageLoaderBase
    {
        private static readonly ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Manifest format handled by this loader, reported through the inherited Version property.
        /// </summary>
        private const string VERSION = "1.0.0.0";
        public PackageLoader(IPackageService packageService, IProtectorService protectorService)
            : base(packageService, protectorService)
        {
            _version = new Version(VERSION);
        }
        /// <inheritdoc />
        public override IPackage Create(string source)
        {
            // The manifest is read first, so a missing file or unreadable manifest throws before
            // any working directory is created.
            XmlDocument manifestXml = _packageService.LoadManifest(source);

            _workingPath = Utility.GetTemporaryDirectory(true);
            IPackage package = new ZipPackage(_packageService, _protectorService, source);
            InitializePackage(package, manifestXml);
            return package;
        }

        /// <summary>
        /// Initialize package.
        /// </summary>
        /// <param name="package">IPackage package.</param>
        /// <param name="manifestXml">XmlDocument manifestXml.</param>
        protected void InitializePackage(IPackage package, XmlDocument manifestXml)
        {
            package.ManifestXml = manifestXml;
            XmlNode root = manifestXml.SelectSingleNode(GlobalConstants.FWPACKAGE_XPATH);
            package.DeviceId = ReadDeviceIdentification(root);
            package.PackageId = ReadPackageIdentification(root);
            package.Destination = ReadDesitination(root);
            // Salt and hash reach the package only when the manifest marks it as protected;
            // otherwise the passcode stays null and is never used.
            ISecuredPasscode passcode;
            package.IsProtected = GetIsProtected(manifestXml, out passcode);
            if (package.IsProtected)
            {
                package.SetPasscode(passcode.Salt, passcode.Hash);
            }
            package.OverwriteIfExist = ReadOverwriteInfo(root);
            GetContentList(root, package);
        }

        /// <summary>
        /// To protect the package passcode with secure code.
        /// </summary>
        /// <param name="manifestXml">XmlDocument manifestXml.</param>
        /// <param name="passcode">ISecuredPasscode passcode.></param>
        /// <returns>To indicate the package is secured.</returns>
        protected bool GetIsProtected(XmlDocument manifestXml, out ISecuredPasscode passcode)
        {
            string salt;
            string hash;
            // Missing protection info means an unprotected package with a null passcode.
            if (!ReadProtectedInfo(manifestXml, out salt, out hash))
            {
                passcode = null;
                return false;
            }
            passcode = new SecuredPasscode(salt, hash, _protectorService);
            return true;
        }

        /// <summary>
        /// Get content list from Package.manifest file. This is for v1.0.0.0
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        /// <param name="package">The package.</param>
        protected void GetContentList(XmlNode rootNode, IPackage package)
        {
            // Each content entry is built against the ZipPackage itself, so any other IPackage
            // implementation is rejected as corrupted.
            ZipPackage zipPackage = package as ZipPackage;
            if (zipPackage == null)
            {
                throw new CorruptedPackageException();
            }
            XmlNodeList fileList = rootNode.SelectNodes(GlobalConstants.FILE_XPATH);
            if (fileList == null)
            {
                return;
            }
            foreach (var fileNode in fileList)
            {
                try
                {
                    //file/index
                    XmlNode fileNode2 = fileNode as XmlNode;
                    // Each file entry needs index, path, target and hash children; if one is
                    // absent the dereference below throws, and the catch turns that into a logged,
                    // skipped entry.
                    XmlNode indexNode = fileNode2.SelectSingleNode(GlobalConstants.FILE_ID_ELEM_NAME);
                    //file/path
                    XmlNode fileNameNode = fileNode2.SelectSingleNode(GlobalConstants.FILE_PATH_ELEM_NAME);
                    //file/target
                    XmlNode targetNode = fileNode2.SelectSingleNode(GlobalConstants.FILE_TARGET_ELEM_NAME);
                    //file/hash
                    XmlNode hashNode = fileNode2.SelectSingleNode(GlobalConstants.FILE_HASH_ELEM_NAME);
                    // The index must parse as an unsigned integer, so "7" gives 7 while "-1" or
                    // "x" throws; InnerXml returns markup, so a path written as a&amp;b.bin
                    // arrives as that text, not a&b.bin.
                    IContent content = new ZipContent(uint.Parse(indexNode.InnerXml), ContentType.File, fileNameNode.InnerXml, targetNode.InnerXml, hashNode.InnerXml, zipPackage);
                    package.AddContent(content);
                }
                catch
                {
                    // A bad entry is logged and skipped instead of failing the load, so the
                    // package can end up with fewer contents than the manifest lists.
                    log.ErrorFormat("Get content list from pacakge file failed {0}", fileNode is XmlNode ? (fileNode as XmlNode).InnerXml : fileNode.ToString());
                }
            }
        }
    }
}
