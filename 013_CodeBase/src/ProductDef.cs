using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeBase.Helper;

namespace CodeBase
{
    /// <summary>
    /// This class is set up by the MainModule in GetStarted, when ELREVIA is started.
    /// In BASE, you need to add the following line to the GetStarted entry method:
    /// ProductDef.Setup(PRODUCTCODE, PRODUCTNAME, COMPANYNAME, EXECUTABLEPATH)
    /// </summary>
    public static class ProductDef
    {
        #region Properties

        /// <summary>
        /// Gets the code describing the product. It is, for example, used for creating the default product folder path.
        /// </summary>
        public static string ProductCode { get; private set; }

        /// <summary>
        /// Gets the file version of the ELREVIA process.
        /// </summary>
        public static Version ProductVersion { get; private set; }

        private static string productPathComponent;
        /// <summary>
        /// Gets the path component of the product. 
        /// This is, for example, part of the default application data folder path.
        /// </summary>
        public static string ProductPathComponent
        {
            get
            {
                // Falls back to the entry assembly's folder layout whenever the field is unset or
                // empty, so the getter works even before Setup has run.
                if (string.IsNullOrEmpty(productPathComponent))
                {
                    // In UnitTests, SetupProduct can be called externally, so we need to get the productPathComponent later:
                    return GetProductPathComponentFromAssembly();
                }

                return productPathComponent;
            }
            private set { productPathComponent = value; }
        }

        /// <summary>
        /// Gets the path component for downloaded files.
        /// </summary>
        public static string ProductPathInternal { get; private set; }

        /// <summary>
        /// Gets the profile name of the product used in the taskbar, dialogs etc.
        /// </summary>
        public static string ProfileName { get; private set; }

        /// <summary>
        /// Gets the company name.
        /// </summary>
        public static string CompanyName { get; private set; }

        /// <summary>
        /// Gets the executable path of the ELREVIA process.
        /// </summary>
        public static string ExecutablePath { get; private set; }

        /// <summary>
        /// Gets the working folder of the ELREVIA process.
        /// </summary>
        public static string WorkingFolder { get; private set; }

        /// <summary>
        /// Gets the folder where ELREVIA-Platform stores common files.
        /// </summary>
        public static string CommonFolder { get; private set; }

        /// <summary>
        /// Gets the folder where ELREVIA-Platform stores debug information which is used during development.
        /// </summary>
        public static string CommonDebugFolder { get; private set; }

        /// <summary>
        /// Gets the folder where ELREVIA-Platform searches for the base dependency AssemblyLoader.
        /// </summary>
        public static string LacBinaries { get; private set; }

        /// <summary>
        /// Gets the root folder where ELREVIA-Platform stores copies of libraries.
        /// </summary>
        public static string RootFolder { get; private set; }

        /// <summary>
        /// Gets the common application data folder.
        /// </summary>
        public static string CommonApplicationFolder { get; private set; }

        #endregion

        /// <summary>
        /// This method sets up the product definition and is called on Module Startup.
        /// </summary>
        /// <param name="productCode">Original product code from foxy part file</param>
        /// <param name="productName">Product name depending on the product and localizable</param>
        /// <param name="companyName">For example: "3S-Smart Software Solutions"</param>
        /// <param name="executablePath">Full executable path on the disk</param>
        public static void Setup(string productCode, string productName, string companyName, string executablePath, string parallelInstall = null)
        {
            // These must be assigned before UpdateProperties, which reads ExecutablePath,
            // ProductCode and CompanyName.
            ProductCode = productCode;
            CompanyName = companyName;
            ExecutablePath = executablePath;

            UpdateProperties(productName, parallelInstall);
        }

        private static void UpdateProperties(string productName, string parallelInstall = null)
        {
            // Throws when ExecutablePath does not name an existing file.
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(ExecutablePath);
            string programm = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            ProductVersion = Version.Parse(fvi.FileVersion);
            // Spaces are removed, so "My Tool" becomes "MyTool".
            ProductPathInternal = ProductCode.Replace(" ", string.Empty);
            SetProductPathComponentOnDebug(parallelInstall);
            SetProductPathComponentOnRelease();
            WorkingFolder = Path.GetDirectoryName(ExecutablePath);
            // Reads ProductPathComponent, set just above in Debug and Release builds; where
            // neither is defined, the field stays unset and the folder name derived from the
            // entry assembly is used.
            RootFolder = Path.Combine(programm, CompanyName, ProductPathComponent, ProductPathInternal);
            // Must follow the ProductVersion assignment, because SetProfileName reads it.
            SetProfileName(productName);
            CommonFolder = Path.Combine(RootFolder, "Common");
            // Debug information shares the common folder.
            CommonDebugFolder = CommonFolder;
            LacBinaries = Path.Combine(RootFolder, "LacBinaries");
            // With CommonApplicationData "C:\ProgramData" and component "P", this gives
            // "C:\ProgramData\P".
            CommonApplicationFolder = Path.Combine(appData, ProductPathComponent);
        }

        private static void SetProfileName(string productName)
        {
            string productVersionStage = VersionConverter.GetVersionStage(ProductVersion);
            ProfileName = productName + " " + productVersionStage;
        }

        /// <summary>
        /// Calls are compiled in only when DEBUG is defined; code "P", version 3.5 and no
        /// parallelInstall give "P 3.5".
        /// </summary>
        [Conditional("DEBUG")]
        private static void SetProductPathComponentOnDebug(string parallelInstall)
        {
            parallelInstall = parallelInstall ?? string.Empty;
            ProductPathComponent = string.Format(
                "{0} {1}.{2}{3}",
                ProductCode,
                ProductVersion.Major,
                ProductVersion.Minor,
                parallelInstall);
        }

        /// <summary>
        /// Calls are compiled in only when RELEASE is defined.
        /// </summary>
        [Conditional("RELEASE")]
        private static void SetProductPathComponentOnRelease()
        {
            ProductPathComponent = Path.GetDirectoryName(Path.GetDirectoryName(ExecutablePath) + "\\..\\..");
        }

        private static string GetProductPathComponentFromAssembly()
        {
            // For an entry assembly at ...\A\B\C\app.exe, GetParent yields C, the two Parent steps
            // reach A, and "A" is returned.
            return Directory.GetParent(AssemblyHelper.GetFilePath(Assembly.GetEntryAssembly()))
                .Parent // Start %ExecutablePath%
                .Parent // %ExecutablePath%..\
                .Name; //Get Binaries, Bin, etc. folder name
        }
    }
}
