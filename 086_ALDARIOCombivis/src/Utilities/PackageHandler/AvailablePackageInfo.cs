/*
 * Wraps one package file on disk as a bindable item for an installation list. The constructor
 * reads the manifest from the zip archive through GetPackageStub. It then compares the manifest's
 * required installer version with the version the profile resolves for the package manager
 * plug-in, and fills InfoText with either the description or an error. It also loads an optional
 * config file that sits next to the package. Setting InstalledVersion recomputes ShouldInstall,
 * and the toggle command can flip it only when installation is possible. The full package is
 * loaded lazily on first access to Package, and a load failure is reported through InfoText
 * instead of being thrown.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using PELTELOR.ElreVia.PackageManagement;
using ICSharpCode.SharpZipLib.Zip;
using Aldario.Common.BaseTypeExtensions;
using Aldario.Common.NotifyPropertyChanged;
using Aldario.Common.XmlUtilities;
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig;
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel.Interfaces;
using ALDARIO.Combivis.Utilities.Properties;
using ALDARIO.WPFLibrary.Utils;

namespace ALDARIO.Combivis.Utilities.PackageHandler {
    public class AvailablePackageInfo : NPCBase {
        #region const

        /// <summary>
        /// Used for both the profile's version constraint and the plug-in cache lookup, so both
        /// calls resolve the same plug-in.
        /// </summary>
        private static readonly Guid PACKAGE_MANAGER_PLUGIN_GUID = new Guid( "{90d7f9d2-27c9-4789-8250-6c18262b4a0e}" );

        /// <summary>
        /// Entry name looked up in the archive; an archive without it makes GetPackageStub throw
        /// InvalidDataException.
        /// </summary>
        private static readonly String MANIFEST_FILENAME= "package.manifest";

        #endregion

        #region field

        /// <summary>
        /// Null until Package is first read; it stays null after a failed load, so the next read
        /// tries again.
        /// </summary>
        private IPackage _package;
        private Version _installedVersion;
        private bool _shouldInstall;
        /// <summary>
        /// Fixed once in the constructor; it gates ShouldInstall and the toggle command's
        /// CanExecute.
        /// </summary>
        private readonly bool _canInstall;
        private String _infoText;
        /// <summary>
        /// Backs Id, Name and AvailableVersion; read once so those properties never reopen the
        /// file.
        /// </summary>
        private readonly IPackageStub _manifest;

        #endregion

        #region ctor

        public AvailablePackageInfo( FileInfo fileInfo ) {
            if ( fileInfo == null || ! fileInfo.Exists ) {
                throw new ArgumentException( "Invalid file info!", "fileInfo" );
            }
            ToggleShouldInstallCommand = new SimpleCommand( toggleShouldInstall, canToggleShouldInstall );
            File= fileInfo;

            // Must run before the version check and InfoText, which both read the manifest; a file
            // without a manifest makes construction fail here.
            _manifest= GetPackageStub( File );
            var packageInstallerVersion = APEnvironment.Profile
                .GetVersionConstraint( PACKAGE_MANAGER_PLUGIN_GUID )
                .FindVersionFast( APEnvironment.PlugInCache.GetPlugInVersionsFast( PACKAGE_MANAGER_PLUGIN_GUID ) ); // we install our package using the package manager plugin
            // Example: installer 2.1 against required 2.0 gives true; against required 3.0 gives
            // false, and the else branch below shows both versions.
            _canInstall = packageInstallerVersion >= _manifest.RequiredInstallerVersion;

            if ( CanInstall ) {
                InfoText = _manifest.Description;
            }
            else {
                InfoText = Resources.InstallationNotPossibleErrorMessage + Environment.NewLine
                         + String.Format( Resources.InsufficientInstallerVersionInfo, _manifest.RequiredInstallerVersion, packageInstallerVersion );
            }

            FileInfo autoInstallConfigFile= GetAutoInstallConfigFile( fileInfo );
            if ( autoInstallConfigFile != null && autoInstallConfigFile.Exists ) {
                global::AutoInstallConfig autoInstallConfigType;
                // An unreadable or malformed config file is swallowed; the factory still receives
                // null, so AutoInstallConfig is set whenever the file exists.
                try {
                    autoInstallConfigType = XmlDeSerializer.XMLDeserializeFile<global::AutoInstallConfig>( autoInstallConfigFile.FullName );
                }
                catch {
                    autoInstallConfigType = null;
                }
                AutoInstallConfig = new AutoInstallConfigDataModelFactory().CreateConfig( autoInstallConfigType );
            }
        }

        /// <summary>
        /// Returns null only for a missing package file; otherwise the returned FileInfo may point
        /// to a file that does not exist, so callers check Exists.
        /// </summary>
        public  FileInfo GetAutoInstallConfigFile( FileInfo fileInfo ) {
            if ( fileInfo == null || ! fileInfo.Exists ) {
                return null;
            }
            var packageFilePath = fileInfo.FullName;
            return new FileInfo( getAutoInstallConfigFilePath( packageFilePath ) );
        }

        private string getAutoInstallConfigFilePath( string packageFilePath ) {
            if ( packageFilePath is null ) {
                return null;
            }
            if ( packageFilePath == String.Empty) {
                return String.Empty;
            }
            // Example: C:\pkgs\Foo.package becomes C:\pkgs\Foo.autoinstallconfig; every occurrence
            // of ".package" in the full path is replaced.
            return packageFilePath.Replace( ".package", ".autoinstallconfig" );
        }

        #endregion

        #region properties

        public IPackage Package {
            get {
                if ( _package == null ) {
                    using ( var fileStream = File.OpenRead() ) {
                        try {
                            // Only InvalidOperationException is caught; its message replaces the
                            // description in InfoText and the getter returns null.
                            _package = APEnvironment.PackageEngine.LoadCompressedPackage( fileStream );
                        }
                        catch (InvalidOperationException e) {
                            InfoText = Resources.InstallationNotPossibleErrorMessage + Environment.NewLine
                                     + e.GetFullMessage( " " );
                        }
                    }
                }
                return _package;
            }
        }

        public FileInfo File { get; private set; }

        public Guid Id {
            get { return _manifest.Id; }
        }

        public String Name {
            get { return _manifest.Name; }
        }

        public Version AvailableVersion {
            get { return _manifest.PackageVersion; }
        }

        public Version InstalledVersion {
            get { return _installedVersion; }
            set {
                SetProperty( ref _installedVersion, value, "InstalledVersion" );
                // Recomputed on every set, which overrides any manual toggle. Example with
                // CanInstall true and available 1.2: installed 1.1 gives true, installed 1.2 gives
                // false, no installed version gives true. With CanInstall false it is always
                // false.
                ShouldInstall = CanInstall && AvailableVersion != null && ( ( InstalledVersion != null && AvailableVersion > InstalledVersion ) || InstalledVersion == null );
            }
        }

        public Boolean ShouldInstall {
            get { return _shouldInstall; }
            // Changed only through InstalledVersion and the toggle command.
            private set { SetProperty( ref _shouldInstall, value, "ShouldInstall" ); }
        }

        public String InfoText {
            get { return _infoText; }
            private set { SetProperty( ref _infoText, value, "InfoText" ); }
        }

        /// <summary>
        /// Null when no config file sits next to the package.
        /// </summary>
        public IAutoInstallConfigDataModel AutoInstallConfig { get; }


        #endregion

        #region command

        public ICommand ToggleShouldInstallCommand { get; private set; }

        #endregion

        #region method

        public bool CanInstall { get { return _canInstall; } }

        private bool canToggleShouldInstall( object parameter ) {
            return CanInstall;
        }

        private void toggleShouldInstall( object parameter ) {
            ShouldInstall = ! ShouldInstall;
        }

        /// <summary>
        /// Validates the file, then delegates to the stream overload; the file stream is closed
        /// once the manifest has been read.
        /// </summary>
        public static IPackageStub GetPackageStub( FileInfo packageFile ) {
            if ( packageFile == null ) {
                throw new ArgumentNullException( "packageFile" );
            }
            if ( ! packageFile.Exists ) {
                throw new ArgumentException( "File does not exist!", "packageFile" );
            }

            using ( var fileStream = packageFile.OpenRead() ) {
                return GetPackageStub( fileStream );
            }
        }

        /// <summary>
        /// Reads only the manifest entry from the archive, without loading the package through the
        /// package engine.
        /// </summary>
        public static IPackageStub GetPackageStub( Stream stream ) {
            // Lade package.manifest
            ZipFile zipFile = new ZipFile( stream );
            ZipEntry manifestZipEntry = zipFile.GetEntry(MANIFEST_FILENAME);
            if ( manifestZipEntry == null ) {
                throw new InvalidDataException( "The package file does not contain a package.manifest file!" );
            }
            using ( Stream manifestStream = zipFile.GetInputStream( manifestZipEntry ) ) {
                return XmlDeSerializer.XMLDeserializeStream<PackageManifest>( manifestStream );
            }
        }

        #endregion
    }
}
