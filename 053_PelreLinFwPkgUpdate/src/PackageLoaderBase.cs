/*
 * Shared base for package loaders. It keeps the package and protector services passed in by the
 * derived constructor, plus the working path and format version that derived classes fill in, and
 * leaves Create to them. Version returns null until a derived constructor assigns _version.
 */
using PelreLin.FwPkg.Update.Contract;
using log4net;
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml;

namespace PelreLin.FwPkg.Update
{
    /// <summary>
    /// PackageLoader Base Class
    /// </summary>
    abstract class PackageLoaderBase : XmlReader, IPackageLoader
    {
        private static readonly ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        protected IPackageService _packageService;
        protected IProtectorService _protectorService;
        protected string _workingPath;
        protected Version _version;
        protected PackageLoaderBase(IPackageService packageService, IProtectorService protectorService)
        {
            _packageService = packageService;
            _protectorService = protectorService;
        }

        /// <inheritdoc />
        public virtual Version Version
        {
            get
            {
                return _version;
            }
        }

        /// <inheritdoc />
        public abstract IPackage Create(string source);
    }
}
