using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VarDeclObject;
using PelreLin.FenlaRex.AXDeviceConfig.VariableExtension;
using PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.Archive;
using Xunit;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>
    /// Job: variable import/export of the declaration editor. The commands write and read the variables through the part's
    /// archive files (XML, or an .xls workbook); their file dialogs are WPF and are not shown here.
    /// </summary>
    public class ImportExportTests
    {
        static List<VarDeclaration> Variables()
        {
            var speed = new VarDeclaration { Scope = VarDeclarationScope.Global, Name = "Speed", Type = "INT", InitValue = "5", Flags = VarDeclarationFlags.Retain };
            speed.SetComment("motor speed");
            var limits = new VarDeclaration { Scope = VarDeclarationScope.Global, Name = "Limits", Type = "ARRAY[0..2] OF REAL" };
            return new List<VarDeclaration> { speed, limits };
        }

        static string TempFile(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);

        [Theory]
        [InlineData(".xml")]
        [InlineData(".xls")]
        public void ExportedGlobalVariables_AreImportedBack_IntoAGvlButNotIntoAPou(string extension)
        {
            Host.Start();
            Assert.Contains(SystemInstances.Engine.CommandManager.Commands, c => c is VariableExportCommand);
            Assert.Contains(SystemInstances.Engine.CommandManager.Commands, c => c is VariableImportCommand);

            IVarArchiveFile file = extension == ".xml" ? new VarArchiveFile() : (IVarArchiveFile)new VarExcelFile();
            string path = TempFile(extension);

            Assert.True(file.Save(path, Variables(), "GVL"), file.ErrorMessage);
            Assert.True(file.Load(path, "GVL", out IList<VarDeclaration> loaded), file.ErrorMessage);

            Assert.Equal(new[] { "Speed", "Limits" }, loaded.Select(v => v.Name).ToArray());
            Assert.Equal(new[] { "INT", "ARRAY[0..2] OF REAL" }, loaded.Select(v => v.Type).ToArray());
            Assert.Equal("5", loaded[0].InitValue);
            Assert.Equal(VarDeclarationFlags.Retain, loaded[0].Flags);
            Assert.Equal("motor speed", loaded[0].Comment.Trim());
            Assert.All(loaded, v => Assert.Equal(VarDeclarationScope.Global, v.Scope));

            Assert.False(file.Load(path, "POU", out _));
            Assert.NotEmpty(file.ErrorMessage);
        }
    }
}

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>The import's refusals: a file that is no export, the export of another kind of object, a kind the import does not take.</summary>
    public class ImportFaultTests
    {
        static string Write(string xml)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, xml);
            return path;
        }

        [Fact]
        public void Import_RefusesWhatIsNoExportOfThisKindOfObject()
        {
            Host.Start();
            var file = new VarArchiveFile();
            const string VAR = "<Var Name='Speed' Scope='Global' Type='INT' />";

            Assert.False(file.Load(Write("<Declarations ObjType='GVL'>" + VAR + "</Declarations>"), "GVL", out _));
            string notAnExport = file.ErrorMessage;
            Assert.False(file.Load(Write("<Variables Version='1.0.0' ObjType='POU'>" + VAR + "</Variables>"), "GVL", out _));
            string otherObject = file.ErrorMessage;
            Assert.False(file.Load(Write("<Variables Version='1.0.0' ObjType='DUT'>" + VAR + "</Variables>"), "DUT", out _));
            string otherKind = file.ErrorMessage;
            Assert.False(file.Load(Write("<Variables Version='1.0.0' ObjType='GVL' />"), "GVL", out IList<VarDeclaration> none));
            string empty = file.ErrorMessage;

            Assert.Equal(4, new[] { notAnExport, otherObject, otherKind, empty }.Distinct().Count());
            Assert.Empty(none);
        }
    }
}
