// Written for this build: part of 089's own code that was not shipped (the state its commands share).
using System;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    /// <summary>What the static analysis commands share: the licence, the analysis state, the compiler and the active application.</summary>
    internal static class Common
    {
        /// <summary>Product code and version of the static analysis licence.</summary>
        private const uint LICENSE_PRODUCT_CODE = 2000110;
        private const uint LICENSE_VERSION = 1;

        /// <summary>Whether the static analysis licence was found; checked once, when the commands are first used.</summary>
        internal static readonly bool bLicensed = CheckLicense();

        /// <summary>The state of the static analysis (whether the next compile analyses, whether metrics are being computed).</summary>
        internal static readonly AnalysisManager SAM = new AnalysisManager();

        internal static ILanguageModelManager LMM
        {
            get { return APEnvironment.LanguageModelMgr; }
        }

        /// <summary>The active application of the primary project, or Guid.Empty.</summary>
        internal static Guid ActiveApplicationGuid
        {
            get
            {
                IProject pro = APEnvironment.Engine.Projects.PrimaryProject;
                return pro != null ? pro.ActiveApplication : Guid.Empty;
            }
        }

        /// <summary>A library project (file extension .library) is analysed by compiling it; it has no application to build.</summary>
        internal static bool IsLibrary(IProject pro)
        {
            return pro != null && string.Equals(System.IO.Path.GetExtension(pro.Path), ".library", StringComparison.OrdinalIgnoreCase);
        }

        private static bool CheckLicense()
        {
            try
            {
                using (CodeMeterDongle.FindByProductCode(new uint[] { LICENSE_PRODUCT_CODE }, LICENSE_VERSION, true, false))
                {
                    return true;
                }
            }
            catch (LicenseNotFoundException)
            {
                return false;
            }
        }
    }
}
