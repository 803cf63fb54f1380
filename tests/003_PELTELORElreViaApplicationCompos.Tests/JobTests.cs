using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis.Tests
{
    /// <summary>One test per job of 003: the composer's generation run (the host's) calls the device diagnosis generator as the program does.</summary>
    public class JobTests
    {
        static readonly Guid DDG_GEN_GUID = new Guid("{2689D047-A80E-4614-8AB8-C60EB4A576B1}");

        static System.Drawing.Rectangle Rect(IVisualElem elem)
        {
            var rect = new System.Drawing.Rectangle();
            ((IVisualElem15)elem).GetRect(ref rect, false, false);
            return rect;
        }

        [Fact]
        public void Generate_WritesTheDiagnosisCode_OfTheDeviceTree()
        {
            using (var host = new Host())
            {
                Guid app;
                host.DiagnosedPlc(out app);

                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));

                Guid folder = host.Child(app, "AC_DDG");
                Assert.NotEqual(Guid.Empty, folder);
                // one element per device, numbered breadth first: PLC 0, Coupler 1, Module1 2, IoModule 3
                var gvl = host.Get<IGVLObject>(host.Child(folder, "AC_DDG_Globals"));
                Assert.Contains("g_DDGInfos : ARRAY [0..3] OF AC_DD.DeviceDiagnosisInfo;", ((ITextVarDeclObject)gvl.Interface).TextDocument.Text);

                var init = host.Get<IPOUObject>(host.Child(folder, "AC_DDGInit"));
                string stDecl = ((ITextVarDeclObject)init.Interface).TextDocument.Text;
                Assert.Contains("{attribute 'call_after_global_init_slot' := '1235'}", stDecl);
                Assert.Contains("FUNCTION AC_DDGInit", stDecl);
                string stCode = ((ISTImplementationObject)init.Implementation).TextDocument.Text;
                Assert.Equal(
                    "g_DDGInfos[0].Initialize(uiNodeName := 0, node := PLC);\n" +
                    "g_DDGInfos[1].Initialize(uiNodeName := 1, node := Coupler);\n" +
                    "g_DDGInfos[2].Initialize(uiNodeName := 2, node := Module1);\n" +
                    "DDG1.pDDIs := ADR(g_DDGInfos);\n" +
                    "DDG1.uiNumDDIs := 4;", stCode);

                // a row per device: its number and name (the generator adds an empty row before each and inserts its row
                // before that empty row, so an empty row follows each)
                var texts = host.Get<ITextListObject>(host.Child(folder, "AC_DiagnosisTextlist"));
                Assert.Equal(new[] { "0:PLC", "1:Coupler", "2:Module1" },
                    Enumerable.Range(0, texts.Count).Select(i => texts.GetTextListRowAt(i)).Where(r => !string.IsNullOrEmpty(r.ID)).Select(r => r.ID + ":" + r.Default).ToArray());
            }
        }

        [Fact]
        public void Generate_WithoutTheDiagnosisLibraryOfTheController_Fails()
        {
            using (var host = new Host())
            {
                Guid app;
                Guid plc = host.DiagnosedPlc(out app);
                var targetSettings = (PELTELOR.ElreVia.StandIn.TargetSettingsManager)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager>();
                targetSettings.GetOrAddTargetSettings(host.Get<IDeviceObject5>(plc).DeviceIdentificationNoSimulation).SetValue(Host.DIAG_LIBRARY, "");

                var run = host.Run();
                Assert.False(run.Run());
                Assert.Contains("The controller supports no device diagnosis.", Host.Errors(run));
                Assert.Equal(Guid.Empty, host.Child(app, "AC_DDG"));
            }
        }

        [Fact]
        public void Generate_BuildsTheDiagnosisPage_FromTheTemplates()
        {
            using (var host = new Host())
            {
                Guid app;
                host.DiagnosedPlc(out app);

                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));

                // the composer's visu generator asks the extender (found by its type guid) for the page of the instance
                var extender = (IVisuGeneratorExtender)ComponentManager.Singleton.CreateInstance(new Guid("{810CE5EF-3EAB-469E-8105-3881F842C9E9}"));
                var ddg1 = (IModuleInstance)host.Children<IModuleInstanceObject>(Guid.Empty).Single();
                IVisualObject page;
                bool bResize;
                Assert.True(extender.GetPageVisuForInstance(ddg1, out page, out bResize));
                Assert.Equal("PLC_Diagnosis", page.MetaObject.Name);
                Assert.Equal(app, page.MetaObject.ParentObjectGuid);

                // a frame per device showing its template, bound to its element of the array, and one per device's details
                IVisualElem15[] frames = page.VisualElemList.OfType<IVisualElem15>().Where(e => e.TypeName == "Frame").ToArray();
                Func<string, IVisualElem15> frame = stName => frames.Single(f => f.InstanceName == stName);
                Assert.Equal(new[] { "Coupler", "Coupler_Details", "IoModule", "IoModule_Details", "Module1", "Module1_Details", "PLC", "PLC_Details" }, frames.Select(f => f.InstanceName).OrderBy(n => n).ToArray());
                Assert.Equal("g_DDGInfos[0]", frame("PLC").GetVisualElemMember("ReferenceAssignments.ddi", false, null).Value);
                Assert.Equal("g_DDGInfos[1]", frame("Coupler").GetVisualElemMember("ReferenceAssignments.ddi", false, null).Value);
                Assert.Equal("g_DDGInfos[2]", frame("Module1_Details").GetVisualElemMember("ReferenceAssignments.ddi", false, null).Value);
                Assert.EndsWith("PLCTemp", frame("PLC").FrameInformation.ContainedVisualizations.Single());
                Assert.EndsWith("BusTemp", frame("Coupler").FrameInformation.ContainedVisualizations.Single());
                // a device on the bus shows the device template, a module below it the module (child) template
                Assert.EndsWith("ParentDevTemp", frame("Module1").FrameInformation.ContainedVisualizations.Single());
                Assert.EndsWith("ChildDevTemp", frame("IoModule").FrameInformation.ContainedVisualizations.Single());
                Assert.Equal("g_DDGInfos[3]", frame("IoModule").GetVisualElemMember("ReferenceAssignments.ddi", false, null).Value);
                // the controller's frame at the origin, the background as wide as the settings say
                Assert.Equal(new System.Drawing.Rectangle(0, 0, 100, 200), Rect(frame("PLC")));
                Assert.Equal(800, Rect(page.VisualElemList.Single(e => e.InstanceName == "DDG_Background")).Width);
                Assert.Contains(page.VisualElemList, e => e.InstanceName.StartsWith("DDG_Line_"));
            }
        }

        [Fact]
        public void SettingsEditor_OffersTheTemplates_AndSavesTheEditedSettings()
        {
            using (var host = new Host())
            {
                Guid app;
                host.DiagnosedPlc(out app);
                // the composer's generator configuration gets the editor from the generator factory of the extension it loaded
                IGeneratorFactory factory = ComposerExtensions.GeneratorFactories.Single(f => f.Guid == DDG_GEN_GUID);
                IGeneratorSettings settings = factory.CreateDefaultSettings();
                IGeneratorSettingsEditor editor = factory.CreateSettingsEditor();
                bool? bValid = null;
                editor.OnValidityChanged += (s, e) => bValid = e.Value;
                editor.Initialize(settings);
                Assert.True(bValid);

                Control control = editor.Control;
                var cbPage = (ComboBox)control.Controls.Find("_cbDDGVisu", true).Single();
                var cbBus = (ComboBox)control.Controls.Find("_cbBusTemp", true).Single();
                Assert.Equal("AC_DD.DDGVisuTemp", cbPage.Text);
                // the diagnosis page is offered as page, the visualizations with the interface variable ddi as templates
                Assert.Contains("DDGVisuTemp", cbPage.Items.Cast<string>());
                Assert.DoesNotContain("BusTemp", cbPage.Items.Cast<string>());
                Assert.Contains("BusTemp", cbBus.Items.Cast<string>());

                cbBus.Text = "StackTemp";
                ((NumericUpDown)control.Controls.Find("_nudWidth", true).Single()).Value = 1024;
                ((NumericUpDown)control.Controls.Find("_nudSpacing", true).Single()).Value = 0;
                Assert.False(bValid);
                ((NumericUpDown)control.Controls.Find("_nudSpacing", true).Single()).Value = 20;
                Assert.True(bValid);

                var saved = (IGenSettings)editor.Save();
                Assert.Equal("StackTemp", saved.BusTemp);
                Assert.Equal(1024, saved.WidthVisu);
                Assert.Equal(20, saved.Spacing);
                // the settings given to the editor are left as they were
                Assert.Equal("AC_DD.BusTemp", ((IGenSettings)settings).BusTemp);
                Assert.NotEqual(((IGenSettings)settings).GetGeneratorSettingsHashCode(), saved.GetGeneratorSettingsHashCode());

                // a run with the saved settings lays the page out in the new width
                var run = host.Run();
                run.SetSettings(DDG_GEN_GUID, saved);
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));
                var page = host.Get<IVisualObject>(host.Child(app, "PLC_Diagnosis"));
                Assert.Equal(1024, Rect(page.VisualElemList.Single(e => e.InstanceName == "DDG_Background")).Width);
            }
        }

        [Fact]
        public void SettingsHash_SeesAWidthChangeAboveTheLowByte()
        {
            IGeneratorFactory factory = new GeneratorFactory();
            var settings = (IGenSettings)factory.CreateDefaultSettings();
            var wider = (IGenSettings)factory.CreateDefaultSettings();
            wider.WidthVisu = settings.WidthVisu + 256;
            Assert.NotEqual(settings.GetGeneratorSettingsHashCode(), wider.GetGeneratorSettingsHashCode());
        }

        [Fact]
        public void StoredSettings_KeepTheStackAndTheDetailsTemplate()
        {
            IGeneratorFactory factory = new GeneratorFactory();
            var settings = (IGenSettings)factory.CreateDefaultSettings();
            settings.StackTemp = "MyStack";
            settings.DetailsTemp = "MyDetails";
            var stream = new System.IO.MemoryStream();
            var writer = new PELTELOR.ElreVia.StandIn.BinaryArchiveWriter();
            writer.Initialize(stream, null);
            writer.Save((IArchivable)settings);
            stream.Position = 0;
            var reader = new PELTELOR.ElreVia.StandIn.BinaryArchiveReader();
            reader.Initialize(stream);
            var loaded = (IGenSettings)reader.Load();
            Assert.Equal("MyStack", loaded.StackTemp);
            Assert.Equal("MyDetails", loaded.DetailsTemp);
        }
    }
}
