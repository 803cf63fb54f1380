/*
 * Registers the device-diagnosis generator with the composer. It creates the generator, its
 * default settings and its settings editor, and states the generator's order relative to other
 * generators by their GUIDs.
 */
using System;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    public class GeneratorFactory : PELTELOR.ElreVia.Composer.IGeneratorFactory2
    {
        /// <summary>
        /// This GUID identifies this generator; the three GUIDs below name the generators it is
        /// ordered against in DependsOn and Before.
        /// </summary>
        public static readonly Guid DDG_GEN_GUID = new Guid("{2689D047-A80E-4614-8AB8-C60EB4A576B1}");
        public static readonly Guid DEV_GEN_GUID = new Guid("{4022471C-8446-4770-B294-174670FF597C}");
        public static readonly Guid STD_GEN_GUID = new Guid("{ACDB91BC-71AE-4fa0-8775-ADF9CF5DBB09}");
        public static readonly Guid VIS_GEN_GUID = new Guid("{9CA622B8-59A2-44b3-B3BA-FF37C71B8F74}");

        #region IGeneratorFactory Members

        /// <summary>
        /// Returns a new generator on every call, so no state is shared between runs.
        /// </summary>
        public IGenerator Create()
        {
            return new Generator();
        }

        public IGeneratorSettings CreateDefaultSettings()
        {
            return new GenSettings();
        }

        public IGeneratorSettingsEditor CreateSettingsEditor()
        {
            return new GenSettingsEditor();
        }

        public string DisplayName
        {
            get { return Strings.Gen_Generator_DisplayName; }
        }

        public string DisplayDescription
        {
            get { return Strings.Gen_Generator_Description; }
        }

        public Guid Guid
        {
            get { return DDG_GEN_GUID; }
        }
        #endregion

        #region IGeneratorFactory2 Members

        /// <summary>
        /// Lists the device and standard generators' GUIDs as the ones this generator depends on.
        /// </summary>
        public Guid[] DependsOn
        {
            get
            {
                return new Guid[] { DEV_GEN_GUID, STD_GEN_GUID }.Tuple().ToArr();
            }
        }

        /// <summary>
        /// Lists the visualization generator's GUID as the generator this one is ordered before.
        /// </summary>
        public Guid[] Before
        {
            get 
            {
                return new Guid[] { VIS_GEN_GUID }.Tuple().ToArr();
            }
        }

        #endregion
    }
}
