// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type StandardGeneratorFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The factory of the standard generator (the one the other generators depend on).</summary>
    public class StandardGeneratorFactory : IGeneratorFactory2
    {
        public static readonly Guid GUID = new Guid("{ACDB91BC-71AE-4fa0-8775-ADF9CF5DBB09}");

        public IGenerator Create()
        {
            return new StandardGenerator();
        }

        /// <summary>The standard generator has no settings.</summary>
        public IGeneratorSettings CreateDefaultSettings()
        {
            return null;
        }

        public IGeneratorSettingsEditor CreateSettingsEditor()
        {
            return null;
        }

        public string DisplayName
        {
            get { return "Standard generator"; }
        }

        public string DisplayDescription
        {
            get { return "Declares the function block instances of the toplevel module instances and the environment's extenders in each application."; }
        }

        public Guid Guid
        {
            get { return GUID; }
        }

        public Guid[] DependsOn
        {
            get { return new Guid[0]; }
        }

        public Guid[] Before
        {
            get { return new Guid[0]; }
        }
    }
}
