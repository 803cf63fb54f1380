using System;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace PELTELOR.ElreVia.TextList.Tests
{
    public class TextListTests
    {
        // An enumeration type of the project, declared as text.
        class Dut : IDUTObject
        {
            public Dut(string stDeclaration) { Interface = new Declaration(stDeclaration); }
            public IMetaObject MetaObject { get; set; }
            public object Interface { get; }
        }

        class Declaration : StandIn.TextVarDeclObject
        {
            public Declaration(string stText) { TextDocument.Insert(0, stText); }
        }

        static readonly Type s_helper = typeof(TextListObject).Assembly.GetType("PELTELOR.ElreVia.TextList.ImportExportDialogHelper");

        static void ImportExport(string stImportFile, string stExportFile, ImportExportTypes type, int nProjectHandle, Guid objectGuid)
        {
            s_helper.GetMethod("ImportExportFromFile", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { stImportFile, stExportFile, type, false, nProjectHandle, objectGuid });
        }

        // A project with the text list "Colors": a German column and the rows (0, Red, Rot) and (1, Green, "").
        static TextListObject CreateColors(out int nProjectHandle, out Guid guid)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            nProjectHandle = SystemInstances.Engine.Projects.CreateProject("colors.project", true).Handle;
            var textList = new TextListObject();
            textList.AddLanguage("de");
            var red = new TextListRow { ID = "0", Default = "Red" };
            red.SetText("de", "Rot");
            textList.InsertRow(red, 0);
            textList.InsertRow(new TextListRow { ID = "1", Default = "Green" }, 1);
            guid = SystemInstances.ObjectMgr.AddObject(nProjectHandle, Guid.Empty, Guid.Empty, textList, "Colors");
            return textList;
        }

        static string TempFile(string stContent)
        {
            string stFile = Path.GetTempFileName();
            if (stContent != null)
                File.WriteAllText(stFile, stContent);
            return stFile;
        }

        [Fact]
        public void Service_ConvertsAnEnumerationIntoATextListEnumeration()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            int nProjectHandle = SystemInstances.Engine.Projects.CreateProject("enums.project", true).Handle;
            Guid guid = SystemInstances.ObjectMgr.AddObject(nProjectHandle, Guid.Empty, Guid.Empty,
                new Dut("TYPE E_Color :\n(\n\tRed := 1,\n\tGreen, (* second *)\n\tBlue := 7\n);\nEND_TYPE"), "E_Color");
            var service = (ITextListService)ComponentManager.Singleton.CreateInstance(new Guid("{F6FB94A1-70B3-4B20-BE5E-A8AB3F83BEDD}"));

            Assert.True(service.TryConvertToTextListEnumeration(nProjectHandle, "E_Color"));

            var textList = (TextListEnumerationTextListObject)SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object;
            Assert.Equal(new[] { "1 Red", "2 Green", "7 Blue" },
                Enumerable.Range(0, textList.Count).Select(i => textList.GetTextListRowAt(i).ID + " " + textList.GetTextListRowAt(i).Default));
            // A text list enumeration is no plain enumeration any more: it is not converted twice.
            Assert.False(service.TryConvertToTextListEnumeration(nProjectHandle, "E_Color"));
        }

        [Fact]
        public void Export_WritesEveryRowWithItsTranslations()
        {
            CreateColors(out int nProjectHandle, out Guid guid);
            string stExport = TempFile(null);

            ImportExport(null, stExport, ImportExportTypes.Export, nProjectHandle, guid);

            Assert.Equal("TextList\tId\tDefault\tde\r\nColors\t0\tRed\tRot\r\nColors\t1\tGreen\t\r\n", File.ReadAllText(stExport));
        }

        [Fact]
        public void ExportOnlyDifferences_WritesTheRowsThatDifferFromTheComparisonFile()
        {
            CreateColors(out int nProjectHandle, out Guid guid);
            string stCompare = TempFile("TextList\tId\tDefault\tde\r\nColors\t0\tRed\tRot\r\nColors\t1\tGreen\tGrn\r\n");
            string stExport = TempFile(null);

            ImportExport(stCompare, stExport, ImportExportTypes.ExportOnlyDifferences, nProjectHandle, guid);

            Assert.Equal("TextList\tId\tDefault\tde\r\nColors\t1\tGreen\t\r\n", File.ReadAllText(stExport));
        }

        [Fact]
        public void Import_SetsTheTranslationsOfTheRowsWithTheSameId()
        {
            TextListObject textList = CreateColors(out int nProjectHandle, out Guid guid);
            string stImport = TempFile("TextList\tId\tDefault\tde\r\nColors\t1\tGreen\t\"Gr\"\"n\"\r\n");

            ImportExport(stImport, null, ImportExportTypes.Import, nProjectHandle, guid);

            Assert.Equal("Gr\"n", textList.GetTextListRowAt(1).GetText("de"));
            Assert.Equal(2, textList.Count);
        }

        /// <summary>Fix: a row imported with an empty ID into an ordinary list kept the empty ID instead of a free one.</summary>
        [Fact]
        public void Import_GivesARowWithoutIdAFreeId()
        {
            TextListObject textList = CreateColors(out int nProjectHandle, out Guid guid);
            string stImport = TempFile("TextList\tId\tDefault\tde\r\nColors\t\tBlue\tBlau\r\n");

            ImportExport(stImport, null, ImportExportTypes.Import, nProjectHandle, guid);

            Assert.Equal("2", Enumerable.Range(0, textList.Count).Select(textList.GetTextListRowAt).Single(r => r.Default == "Blue").ID);
        }

        [Fact]
        public void Export_IntoTheComparisonFileIsRefused()
        {
            CreateColors(out int nProjectHandle, out Guid guid);
            string stFile = TempFile("TextList\tId\tDefault\tde\r\n");

            ImportExport(stFile, stFile, ImportExportTypes.ExportOnlyDifferences, nProjectHandle, guid);

            Assert.Equal("TextList\tId\tDefault\tde\r\n", File.ReadAllText(stFile));
            Assert.Contains(SystemInstances.MessageStorage.GetMessages(new TextListMessageCategory()), m => m.Severity == Severity.Error);
        }

        [Fact]
        public void MaskedCellText_IsUnmasked()
        {
            var unMask = typeof(TextListObject).Assembly.GetType("PELTELOR.ElreVia.TextList.ExcelUtilities").GetMethod("UnMaskIfNecessary");

            Assert.Equal("say \"hi\"", unMask.Invoke(null, new object[] { "\"say \"\"hi\"\"\"" }));
            Assert.Equal("\"\"", unMask.Invoke(null, new object[] { "\"\"" }));
        }
    }
}
