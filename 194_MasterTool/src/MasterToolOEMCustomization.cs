/*
 * Sets up vendor-specific branding and licensing at startup. A lazily built dictionary maps each
 * order code to its ProductInformation, and the named properties look entries up in it. Options
 * loads the OEM settings file and caches it. ConfigureCustomization copies those settings into the
 * static customization holders of shared libraries, picks the default license product and logo by
 * vendor flag, and fills ProductInformationInfo with program source templates formatted with fixed
 * program names. It sets the name, flags and logo before the UI holders that read them.
 */
using Crash;
using Key;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Waa.Forms;
using Waa.Resources;
using Waa.Utilities;
using ProductLibraryOEMCustomization = Waa.Utilities.ProductLibraryOEMCustomization;

namespace MasterTool
{
    public static class MasterToolOEMCustomization
    {
        /// <summary>
        /// These order codes are the dictionary keys, so each must be distinct or ToDictionary
        /// throws on the first access to Products.
        /// </summary>
        public const string MasterToolProfessional6M = "6003-707.5";
        public const string MasterToolProfessionalL6M = "6003-709.1";
        public const string BCSProfessional6M = "6003-727.0";

        public const string MasterToolAdvanced6M = "6003-705.9";
        public const string MasterToolAdvancedL6M = "6003-710.5";
        public const string BCSAdvanced6M = "6003-725.3";

        public const string MasterToolBasic6M = "6003-711.3";
        public const string MasterToolBasicL6M = "6003-712.1";
        public const string BCSBasic6M = "6003-728.8";

        public const string MasterToolLite6M = "6003-706.7";
        public const string MasterToolLiteL6M = "6003-708.3";
        public const string BCSLite6M = "6003-726.1";

        public const string BCSUnitedProgram6M = "6003-729.6";
        public const string BcsToolsUnitedProgramProfCode = "6003-733.4";

        /// <summary>
        /// These are private, so the Xtorm products have no public property and are reached only
        /// through the dictionary, for example via GetProductsAllowed.
        /// </summary>
        private const string MasterToolXtormAdvancedCode = "6008-804.4";
        private const string MasterToolXtormAdvancedLicCode = "6008-808.7";

        private const string UnitedProgramName = "United Program";

        /// <summary>
        /// Built on first use of any product property or of GetProductsAllowed. The three-argument
        /// form derives the license name from the operation mode, while the two United Program
        /// entries pass their own name delegates.
        /// </summary>
        private static readonly Lazy<IDictionary<string, ProductInformation>> Products = new Lazy<IDictionary<string, ProductInformation>>(() => new[] {
            CreateProductInformation(MasterToolProfessional6M, "MasterTool IEC XE Professional", "Professional"),
            CreateProductInformation(MasterToolProfessionalL6M, "MasterTool IEC XE Professional License", "Professional"),
            CreateProductInformation(MasterToolAdvanced6M, "MasterTool IEC XE Advanced", "Advanced"),
            CreateProductInformation(MasterToolAdvancedL6M, "MasterTool IEC XE Advanced License", "Advanced"),
            CreateProductInformation(MasterToolBasic6M, "MasterTool IEC XE Basic", "Basic"),
            CreateProductInformation(MasterToolBasicL6M, "MasterTool IEC XE Basic License", "Basic"),
            CreateProductInformation(MasterToolLite6M, "MasterTool IEC XE Lite", "Lite"),
            CreateProductInformation(MasterToolLiteL6M, "MasterTool IEC XE Lite License", "Lite"),

            CreateProductInformation(MasterToolXtormAdvancedCode, "MasterTool Xtorm Advanced", "Advanced"),
            CreateProductInformation(MasterToolXtormAdvancedLicCode, "MasterTool Xtorm Advanced License", "Advanced"),

            CreateProductInformation(BCSAdvanced6M, "BCS Tools Advanced", "Advanced"),
            CreateProductInformation(BCSLite6M, "BCS Tools Lite", "Lite"),
            CreateProductInformation(BCSProfessional6M, "BCS Tools Professional", "Professional"),
            CreateProductInformation(BCSBasic6M, "BCS Tools Basic", "Basic"),
            CreateProductInformation(BCSUnitedProgram6M, "BCS Tools United Program License", "Basic", () => UnitedProgramName),
            CreateProductInformation(BcsToolsUnitedProgramProfCode, "BCS Tools United Program Professional License", "Professional", () => UnitedProgramName + " " + OperationModesToString.ToString("Professional")),
        }.ToDictionary(p => p.OrderCode));

        private static OEMCustomization _config;

        /// <summary>
        /// Loaded from the default path on first read and then cached. If the load returns null,
        /// each later read tries again.
        /// </summary>
        public static OEMCustomization Options =>
            _config ?? (_config = OEMCustomization.LoadFromDefaultPath());

        /// <summary>
        /// Each getter indexes the dictionary by one of the constants above, so a code missing from
        /// Products would throw KeyNotFoundException.
        /// </summary>
        public static ProductInformation MasterToolProfessional => Products.Value[MasterToolProfessional6M];
        public static ProductInformation MasterToolAdvanced => Products.Value[MasterToolAdvanced6M];
        public static ProductInformation MasterToolBasic => Products.Value[MasterToolBasic6M];
        public static ProductInformation MasterToolLite => Products.Value[MasterToolLite6M];

        public static ProductInformation MasterToolProfessionalLic => Products.Value[MasterToolProfessionalL6M];
        public static ProductInformation MasterToolAdvancedLic => Products.Value[MasterToolAdvancedL6M];
        public static ProductInformation MasteToolBasicLic => Products.Value[MasterToolBasicL6M];
        public static ProductInformation MasteToolLiteLic => Products.Value[MasterToolLiteL6M];

        public static ProductInformation BcsToolsProfessional => Products.Value[BCSProfessional6M];
        public static ProductInformation BcsToolsAdvanced => Products.Value[BCSAdvanced6M];
        public static ProductInformation BcsToolsBasic => Products.Value[BCSBasic6M];
        public static ProductInformation BcsToolsLite => Products.Value[BCSLite6M];
        public static ProductInformation BcsToolsUnitedProgram => Products.Value[BCSUnitedProgram6M];
        public static ProductInformation BcsToolsUnitedProgramProfessional => Products.Value[BcsToolsUnitedProgramProfCode];


        /// <summary>
        /// Copies the dictionary's values into a new array on each call.
        /// </summary>
        public static ProductInformation[] GetProductsAllowed() => Products.Value.Values.ToArray();

        public static void ConfigureCustomization()
        {
            // Name and company must be copied first, because the UI holders further down read
            // ProductOEMCustomization.Name.
            SoftwareInformation.CompanyName = Options.CompanyName;
            SoftwareInformation.ProductName = Options.ProductName;

            ProductOEMCustomization.VendorId = Options.VendorId;
            ProductOEMCustomization.CompanyName = Options.CompanyName;
            ProductOEMCustomization.IsVeltebex = Options.IsVeltebex;
            ProductOEMCustomization.Name = Options.ProductName;

            // The full product list is published before a default product is chosen from it.
            ProductInformation.Produtos = GetProductsAllowed();

            // Veltebex takes precedence when both flags are set. With neither flag, no default
            // product or company logo is set here, and the About image gets whatever CompanyLogo
            // already held.
            if (Options.IsVeltebex)
            {
                LicenseKey.SetDefaultProduct(MasteToolLiteLic);
                ProductOEMCustomization.CompanyLogo = Logo.VeltebexLogo;
            }
            else if (Options.IsWelderaElectronics)
            {
                LicenseKey.SetDefaultProduct(BcsToolsLite);
                // Only this branch sets IsWelderaElectronics; the Veltebex flag was already copied
                // before the branch.
                ProductOEMCustomization.IsWelderaElectronics = Options.IsWelderaElectronics;
                ProductOEMCustomization.CompanyLogo = Logo.WelderaLogo;
            }

            // These read the name and logo set earlier in this method; placing them before those
            // assignments would show the previous values.
            VeltebexMessageBox.ProductName = ProductOEMCustomization.Name;

            AboutForm.ProductNameAbout = ProductOEMCustomization.Name;
            AboutForm.ProductLogoIcon = ProductOEMCustomization.FormIcon;
            // The cast throws InvalidCastException if CompanyLogo holds something other than an
            // Image, while a null logo passes through as null.
            AboutForm.ProductLogoImage = (Image)ProductOEMCustomization.CompanyLogo;

            // Category ids shown in the product library. The last two are 0 unless the vendor is
            // Veltebex.
            ProductLibraryOEMCustomization.CategoriesToShow = new[]
            {
                48000,
                41200,
                41100,
                41300,
                -1,
                44000,
                49000,
                ProductOEMCustomization.IsVeltebex ? 49200 : 0,
                ProductOEMCustomization.IsVeltebex ? 49100 : 0,
            };

            // Templates come from the Files resources and are filled with fixed program names
            // using string.Format with the invariant culture.
            ProductInformationInfo.DefaultPrgInterface = Files.DefaultPrgInterface;
            ProductInformationInfo.MainPrgInterface = string.Format(CultureInfo.InvariantCulture, Files.MainPrgInterface, "MainPrg");
            // The redundancy interface reuses the already formatted single-CPU interface, so this
            // line must stay after the one above.
            ProductInformationInfo.MainPrgInterfaceCpuRedundancy = ProductInformationInfo.MainPrgInterface;
            ProductInformationInfo.MainPrgInterfaceCpuRedundancySimulation = string.Format(CultureInfo.InvariantCulture, Files.MainPrgInterfaceCpuRedundancySimulation, "MainPrg");
            // The third argument is the literal text "{2}", so wherever the template has {2} the
            // output still contains {2} for a later format call. {0} and {1} become StartPrg and
            // UserPrg.
            ProductInformationInfo.MainPrgImplementation = string.Format(CultureInfo.InvariantCulture, Files.MainPrgImplementation, "StartPrg", "UserPrg", "{2}");
            ProductInformationInfo.XtormMainPrgImplementation = string.Format(CultureInfo.InvariantCulture, Files.XtormMainPrgImplementation, "StartPrg", "EngineeringPrg", "AlarmPrg", "UserPrg");
            // The fourth argument is empty, so any {3} in this template disappears from the
            // output.
            ProductInformationInfo.MainPrgImplementationCpuRedundancy = string.Format(CultureInfo.InvariantCulture, Files.MainPrgImplementationCpuRedundancy, "StartPrg", "NonSkippedPrg", "ActivePrg", string.Empty, "SpecialVariablesPrg", "SpecialVariablesRedundantPrg");
            ProductInformationInfo.XtormMainPrgImplementationCpuRedundancy = string.Format(CultureInfo.InvariantCulture, Files.XtormMainPrgImplementationCpuRedundancy, "StartPrg", "NonSkippedPrg", "EngineeringPrg", "AlarmPrg", "UserPrg");
            // The simulation template is formatted from its own resource with five names rather
            // than reusing the result above.
            ProductInformationInfo.MainPrgImplementationCpuRedundancySimulation = string.Format(CultureInfo.InvariantCulture, Files.MainPrgImplementationCpuRedundancySimulation, "StartPrg", "NonSkippedPrg", "EngineeringPrg", "AlarmPrg", "UserPrg");
            // Protected-program templates take only the user program name, plus the non-skipped
            // program name for the redundancy variants.
            ProductInformationInfo.ProtPrgImplementation = string.Format(CultureInfo.InvariantCulture, Files.ProtPrgImplementation, "UserProtPrg");
            ProductInformationInfo.ProtPrgImplementationCpuRedundancy = string.Format(CultureInfo.InvariantCulture, Files.ProtPrgImplementationCpuRedundancy, "NonSkippedProtPrg", "UserProtPrg");
            ProductInformationInfo.ProtPrgImplementationCpuRedundancySimulation = string.Format(CultureInfo.InvariantCulture, Files.ProtPrgImplementationCpuRedundancySimulation, "NonSkippedProtPrg", "UserProtPrg");
            // The global variable lists are copied as-is, without formatting.
            ProductInformationInfo.SpecialVariablesGvl = Files.SpecialVariablesGvl;
            ProductInformationInfo.SpecialVariablesGvlCpuRedundancy = Files.SpecialVariablesGvlCpuRedundancy;
            // The braces in this text reach string.Format as an argument, so they are copied
            // literally instead of being read as a placeholder.
            var attributeHide = "{attribute 'hide'}";
            ProductInformationInfo.SpecialVariablesPrgInterface = string.Format(CultureInfo.InvariantCulture, Files.SpecialVariablesPrgInterface, attributeHide, "SpecialVariablesPrg");
            ProductInformationInfo.SpecialVariablesPrgInterfaceCpuRedundancy = string.Format(CultureInfo.InvariantCulture, Files.SpecialVariablesPrgInterfaceCpuRedundancy, attributeHide, "SpecialVariablesRedundantPrg");
            ProductInformationInfo.SpecialVariablesPrgImplementation = Files.SpecialVariablesPrgImplementation;
            ProductInformationInfo.SpecialVariablesPrgImplementationCpuRedundancy = Files.SpecialVariablesPrgImplementationCpuRedundancy;
        }

        /// <summary>
        /// The license name is passed as a delegate, so the OperationModesToString call runs only
        /// when ProductInformation invokes it, not when the dictionary is built.
        /// </summary>
        private static ProductInformation CreateProductInformation(string code, string name, string operationMode)
            => CreateProductInformation(code, name, operationMode, () => OperationModesToString.ToString(operationMode));

        private static ProductInformation CreateProductInformation(string code, string name, string operationMode, Func<string> licenseNameInitializer)
            => new ProductInformation(code, name, operationMode, licenseNameInitializer);
    }
}
