/*
 * Exported to MEF as an IPackageLoaderProvider; the container supplies both services to the
 * importing constructor, and each Create call builds a new PackageLoader that shares them. Its
 * fixed version lets callers rank providers against a target version through GetMatch.
 */
using PelreLin.FwPkg.Update.Contract;
using log4net;
using System;
using System.ComponentModel.Composition;
using System.Reflection;

namespace PelreLin.FwPkg.Update
{
    /// <summary>
    /// PackageLoader provider.
    /// </summary>
    [Export(typeof(IPackageLoaderProvider))]
    class PackageLoaderProvider : IPackageLoaderProvider
    {
        private static readonly ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private const string VERSION = "1.0.0.0";
        private readonly IPackageService _packageService;
        private readonly IProtectorService _protectorService;
        [ImportingConstructor]
        public PackageLoaderProvider(IPackageService packageService, IProtectorService protectorService)
        {
            Version = new Version(VERSION);
            _packageService = packageService;
            _protectorService = protectorService;
        }

        /// <inheritdoc />
        public Version Version
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public IPackageLoader Create()
        {
            return new PackageLoader(_packageService, _protectorService);
        }

        /// <inheritdoc />
        public long GetMatch(Version targetVer)
        {
            return Utility.GetMatchValue(Version, targetVer);
        }
    }
}
