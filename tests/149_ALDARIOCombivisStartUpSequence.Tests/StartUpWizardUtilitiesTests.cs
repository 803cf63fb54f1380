using System;
using System.IO;
using System.Linq;
using ALDARIO.Combivis.ParameterModel.Utilities;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.Combivis.StartUpSequence.Tests
{
    public class StartUpWizardUtilitiesTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "StartUpWizardUtilitiesTests-" + Guid.NewGuid().ToString("N"));

        public StartUpWizardUtilitiesTests()
        {
            // Configuration 5 names a wizard whose plug-in is not loaded and one that is loaded but
            // is no start-up step. (A start-up step plug-in needs WPF, which Mono has not, so the
            // kept case cannot run here.)
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "drive.xml"),
                "<LibraryRoot><FileHeaders><Header><Cfgid>5</Cfgid></Header></FileHeaders><Wizards>"
                + "<Wizard><Name>Missing</Name><GUID>0F0E0D0C-0B0A-0908-0706-050403020100</GUID><Founds>5</Founds></Wizard>"
                + "<Wizard><Name>NoStep</Name><GUID>C21E5A3D-7F4B-4E92-A1D8-5B6C7D8E9F10</GUID><Founds>5</Founds></Wizard>"
                + "</Wizards></LibraryRoot>");
            ParameterModelUtilities.Initializer.DescriptionFolder = _folder;
            ParameterModelUtilities.Initializer.ReloadParameterModel();
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void LeavesOutTheWizardsWhosePlugInIsNoStartUpStep()
        {
            Assert.Equal(2, ParameterModelUtilities.GetDeviceInfo(5).Wizards.Count);
            Assert.Empty(StartUpWizardUtilities.GetStartUpWizardInfos(0, 5));
        }
    }

    /// <summary>A loaded plug-in that is no start-up step.</summary>
    [TypeGuid("{C21E5A3D-7F4B-4E92-A1D8-5B6C7D8E9F10}")]
    public class NoStep
    {
    }
}
