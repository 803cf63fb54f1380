using System;
using System.IO;
using System.Linq;
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.DW5;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.Utilities.Update;
using ALDARIO.Utilities.Diff.Engine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectArchive;
using Xunit;

namespace ALDARIO.Combivis.Base.Tests
{
    public class ImExportAndRulesTests
    {
        static ImExportAndRulesTests()
        {
            HostStart.Ensure();
            ListBuilder.LoadDescription();
        }

        class Item : IComparable<Item>
        {
            public Item(string text) { Text = text; }
            public string Text { get; }
            public int CompareTo(Item other) => string.CompareOrdinal(Text, other.Text);
        }

        static DiffList<Item> Items(string text) => new DiffList<Item>(text.Select(c => new Item(c.ToString())));

        [Fact]
        public void DW5_AListWrittenAsDW5TextIsReadBackWithItsParametersAndPause()
        {
            IProject project = ListBuilder.NewProject("Dw5");
            IParameterList list = ListBuilder.AddList(project, "L", ListBuilder.Parameter(0x2000, 2, 300), ParameterListUtilities.CreateDelayEntry(-1000, "pause"),
                ListBuilder.Parameter(0x2001, 512, -5)).GetViewModel();

            var text = DW5File.FromParameterlistObject(list, 3).ConvertToText().ToList();
            var read = new DW5File(text).GetParameters(3);

            Assert.Equal(3, read.Count);
            var first = (IDefaultParameterListEntry)read[0];
            var last = (IDefaultParameterListEntry)read[2];
            Assert.Equal(new[] { 0x2000, 2, 300 }, new[] { first.Address, first.SetCode, first.OfflineValue });
            Assert.Equal(new[] { 0x2001, 512, -5 }, new[] { last.Address, last.SetCode, last.OfflineValue });
            Assert.Equal(-1000, ((IDelayParameterListEntry)read[1]).OfflineValue);
            project.Close();
        }

        [Fact]
        public void UpdateInformation_ReadFromTheConfiguredPlace_KeepsOnlyCompleteComponentsForThisVersion()
        {
            string folder = Path.Combine(Path.GetTempPath(), "091update" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string info = Path.Combine(folder, "UpdateInfo.xml");
            File.WriteAllText(info,
                "<UpdateInfo>" +
                "<Component Category=\"Documents\" Name=\"Manual\" Location=\"manual.pdf\" Action=\"COPY\" ComponentDate=\"2030-01-02\" " +
                "DateComparisonFile=\"local.pdf\" CopyPath=\"local.pdf\" MinVersion=\"0.0.0.0\" MaxVersion=\"9999.0.0.0\" />" +
                "<Component Name=\"NoCopyPath\" Action=\"COPY\" Location=\"x\" ComponentDate=\"2030-01-02\" DateComparisonFile=\"y\" MinVersion=\"0.0.0.0\" MaxVersion=\"9999.0.0.0\" />" +
                "<Component Name=\"TooNew\" Action=\"UNZIP_AND_EXECUTE\" Location=\"x\" ExecOrInstallFilePattern=\"*.exe\" MinVersion=\"9000.0.0.0\" MaxVersion=\"9999.0.0.0\" />" +
                "</UpdateInfo>");
            OptionAccess.UpdateOptions.ConfigPath = new Uri(info).AbsoluteUri;

            // the provider's own reading and filtering (its components are WPF view models, which Mono cannot load)
            var read = UpdateUtilities.UpdateHelper.DownloadAndDeserializeXmlFile<ALDARIO.Combivis.Base.Update.UpdateInfoFile.UpdateInfo>(OptionAccess.UpdateOptions.ConfigPath);
            var kept = read.Components.Where(c => c.IsValid() && c.IsValidForThisVersion() && c.IsValidForThisProfile()).Select(c => c.Name).ToArray();

            Assert.Equal(new[] { "Manual" }, kept);
            Assert.Equal(new DateTime(2030, 1, 2), read.Components[0].ComponentDate);
        }

        [Fact]
        public void LicenseArchiveCategory_OffersNoLicenseFile_AsTheLicenceIsRefused()
        {
            IProject project = ListBuilder.NewProject("Archive");
            var category = ComponentManager.Singleton.CreateInstance<IProjectArchiveCategory>(new Guid("{4A094048-DDD8-4CFD-B7B4-3C858A43BAA1}"));

            Assert.Empty(category.GetArchiveItemIds(project.Handle));
            project.Close();
        }

        [Fact]
        public void DiffEngine_ReportsDeletedAndAddedRunsAroundMatches()
        {
            var engine = new DiffEngine<Item>();
            engine.ProcessDiff(Items("abxcd"), Items("abcdyz"), DiffEngineLevel.Medium);

            var report = engine.DiffReport();

            Assert.Equal(new[] { "Unchanged 0 0 2", "Deleted 2 -1 1", "Unchanged 3 2 2", "Added -1 4 2" },
                report.Select(s => s.Status + " " + s.SourceIndex + " " + s.DestIndex + " " + s.Length).ToArray());
        }

        [Fact]
        public void DiffEngine_PairsEqualRunsOfDeletedAndAddedItemsAsReplaced()
        {
            var engine = new DiffEngine<Item>();
            engine.ProcessDiff(Items("axyb"), Items("azb"), DiffEngineLevel.Medium);

            Assert.Equal(new[] { "Unchanged", "Replaced", "Deleted", "Unchanged" }, engine.DiffReport().Select(s => s.Status.ToString()).ToArray());
        }
    }
}
