using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.NWLEditor;
using PELTELOR.ElreVia.POUEditor;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.PouEditorPatch.Tests
{
    /// <summary>
    /// The patcher as the hub runs it: exported through MEF from the part's assembly, told that a
    /// POU editor opened in the main window; the host's editor classes then run the patches.
    /// </summary>
    public class ViewOpenPatcherTests
    {
        static readonly Guid FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly POUEditor Editor = new POUEditor();

        static ViewOpenPatcherTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IEngine engine = SystemInstances.Engine;
            if (engine.Frame == null)
                engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(FRAME);
            engine.Frame.ActiveView = Editor;
            using (var container = new CompositionContainer(new AssemblyCatalog(typeof(ViewOpenPatcher).Assembly)))
            {
                foreach (IDIAPatcher patcher in container.GetExportedValues<IDIAPatcher>())
                    patcher.DoPatching(EventId.ViewOpened, Editor);
            }
        }

        [Fact]
        public void TextCellKeepsEditingWhileInputAssistantIsOpen()
        {
            var cell = new NWLTextCell { Text = "x" };
            cell.BeginEdit();
            cell.EditText = "bVar";
            bool bEditingWhileOpen = false;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                cell.EndEdit(false);
                bEditingWhileOpen = cell.IsEditing;
                Application.OpenForms.Cast<Form>().Last().DialogResult = DialogResult.Cancel;
            };
            timer.Start();

            // the input assistant (part 179) opens for a project
            int nProject = SystemInstances.Engine.Projects.PrimaryProject?.Handle ?? SystemInstances.Engine.Projects.CreateProject("patcher" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            new InputAssistantService().Invoke(new IInputAssistantCategory[0], null, null, null, null, null, nProject, Guid.Empty, null, null, out Guid selected);
            cell.EndEdit(false);

            Assert.True(bEditingWhileOpen);
            Assert.Equal("bVar", cell.Text);
        }

        [Fact]
        public void BrowsingIndexedComponentFindsTheComponentNotTheIndex()
        {
            var languageModel = (ILanguageModelManager22)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            IExpression expression = ((IParser2)languageModel.CreateParser(languageModel.CreateScanner("inst.arr[i]", false, false, false, false))).ParseExpression();
            var finder = new RightMostDeclaringSignatureFinder();

            expression.AcceptVisitor(finder);

            Assert.Equal("arr", finder.RightMost.ToString());
        }
    }
}
