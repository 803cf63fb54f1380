// Written for this build: 005's own helper ACH, the composer's helpers as its code reaches them (not shipped), with the members its code calls.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>Static access to the composer's helpers: set once by the extension (<see cref="TrendGeneratorExtension.SetComposerHelperClass"/>).</summary>
    public static class ACH
    {
        static IComposerHelper s_helper;

        public static IComposerHelper Helpers
        {
            get { return s_helper; }
            set { s_helper = value; }
        }

        public static IModuleHelpers3 MH
        {
            get { return (IModuleHelpers3)s_helper.ModuleHelpers; }
        }

        public static ICompileHelpers CH
        {
            get { return s_helper.CompileHelpers; }
        }

        public static IDefSpecFactory3 SF
        {
            get { return (IDefSpecFactory3)s_helper.DefSpecFactory; }
        }

        public static IDefTypeFactory3 TF
        {
            get { return (IDefTypeFactory3)s_helper.DefTypeFactory; }
        }

        /// <summary>The generator helpers (GH names them through ACH).</summary>
        public static IGeneratorHelpers GeneratorHelpers
        {
            get { return s_helper.GeneratorHelpers; }
        }

        /// <summary>The module helpers (GH names them through ACH).</summary>
        public static IModuleHelpers ModuleHelpers
        {
            get { return s_helper.ModuleHelpers; }
        }
    }
}
