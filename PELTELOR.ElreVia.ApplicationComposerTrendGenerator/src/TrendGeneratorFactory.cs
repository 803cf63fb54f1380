// Written for this build: 005's own generator factory (TrendGeneratorExtension names it; the job notes: not present in the part) (not shipped), with the members its code calls.
using System;
using PELTELOR.ElreVia.ApplicationComposerTrendGenerator.Properties;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>The trend generator: it runs after the standard generator; it has no settings.</summary>
    public class TrendGeneratorFactory : IGeneratorFactory2
    {
        public static readonly Guid TREND_GEN_GUID = new Guid("{3B71E8C4-0D92-4F5A-A6E3-C89F14D27B60}");
        public static readonly Guid STD_GEN_GUID = new Guid("{ACDB91BC-71AE-4fa0-8775-ADF9CF5DBB09}");

        public IGenerator Create()
        {
            return new TrendGenerator();
        }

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
            get { return Resources.Name_Generator; }
        }

        public string DisplayDescription
        {
            get { return Resources.Desc_Generator; }
        }

        public Guid Guid
        {
            get { return TREND_GEN_GUID; }
        }

        public Guid[] DependsOn
        {
            get { return new[] { STD_GEN_GUID }; }
        }

        public Guid[] Before
        {
            get { return new Guid[0]; }
        }
    }
}
