using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using PELTELOR.ElreVia.DeviceEditorSoftMotion;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.PDOAutoMappingPatch.Tests
{
    /// <summary>
    /// The patcher as the hub runs it: exported through MEF from the part's assembly, told that the
    /// UI is ready; the motion-axis editor then fills its mapping table through the patched code.
    /// </summary>
    public class UiReadyPatcherTests
    {
        class MappedObject : IDataElement
        {
            public string Value { get; set; }
            public string DefaultValue { get; set; }
            public string VisibleName { get; set; }
            public bool HasSubElements => false;
            public IDataElementCollection SubElements => null;
            public IDataElement this[string stIdentifier] => throw new System.Collections.Generic.KeyNotFoundException(stIdentifier);
        }

        static UiReadyPatcherTests()
        {
            using (var container = new CompositionContainer(new AssemblyCatalog(typeof(UiReadyPatcher).Assembly)))
            {
                foreach (IDIAPatcher patcher in container.GetExportedValues<IDIAPatcher>())
                    patcher.DoPatching(EventId.UIReady, null);
            }
        }

        [Fact]
        public void MappingTableWritesSubindexAsTwoHexDigits()
        {
            var editor = new StaticSoftMotionEditor();
            var mapped = new List<IDataElement> { new MappedObject { VisibleName = "Controlword", Value = "16#60400010" }, new MappedObject { VisibleName = "Target position", Value = "16#607A0A20" } };

            typeof(StaticSoftMotionEditor).GetMethod("SetMappingTable", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { mapped, 0, false });

            Assert.Equal("16#6040:00", editor.MappingTable[0][2]);
            Assert.Equal("16#607A:0A", editor.MappingTable[1][2]);
        }
    }
}
