using System.IO;
using System.Text;
using PELTELOR.ElreVia.EdsDeviceDescriptionConverter;
using PELTELOR.ElreVia.IniFiles;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.CIPImporterPatch.Tests
{
    public class CIPImporterPatchTests
    {
        [Fact]
        public void ImportReadsCommentedQuotedAndMultiLineEntries_OnceUiIsReady()
        {
            PatchHub.Raise(EventId.UIReady);
            string stEds = "[Device]\n" +
                           "VendCode = 65535; $ vendor code\n" +
                           "\"ProdName = \\\"Drive\\\";\"\n" +
                           "Catalog = \"A\",\n" +
                           "  \"B\";\n";

            IniFile eds = new CIPImporter().Import(new MemoryStream(Encoding.ASCII.GetBytes(stEds)), "drive.eds");

            IniSection device = eds.ReadSection("Device");
            Assert.Equal("65535", device.GetSectionEntry("VendCode").GetValue());
            Assert.Equal("\"Drive\"", device.GetSectionEntry("ProdName").GetValue());
            Assert.Equal("\"A\",\"B\"", device.GetSectionEntry("Catalog").GetValue());
        }
    }
}
