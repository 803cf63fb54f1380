using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECTextEditor.Tests;
using PELTELOR.ElreVia.ToolBox;
using PelreLin.FenlaRex.EvvoLia.Itf;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IECTextEditorPatchTests
{
    /// <summary>A toolbox item of a statement (its operator names it).</summary>
    public class StatementItem : ICalleTiaItem
    {
        public string Name { get; set; }
        public string Description => Name;
        public IToolBoxCategory Category => null;
        public bool Enabled => true;
        public Icon SmallIcon => null;
        public string LibTitle => string.Empty;
        public Operator Operator { get; set; }
    }

    /// <summary>
    /// The patcher as the hub runs it: the host starts from the test bin/, the hub of 019 hands the patchers the UI-ready
    /// event; afterwards a toolbox item dropped into the ST editor's text inserts its statement template (before the patch
    /// the editor took only dropped text, and a toolbox item has none).
    /// </summary>
    public class UiReadyPatcherTests
    {
        static bool s_bUiReady;

        static EditorHost Start(string stText)
        {
            var host = new EditorHost(stText);
            if (!s_bUiReady)
            {
                ((PelreLin.FenlaRex.HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
                s_bUiReady = true;
            }
            return host;
        }

        [Fact]
        public void AnIfStatementDroppedFromTheToolboxInsertsItsTemplate()
        {
            using (EditorHost host = Start("x := 1;"))
            {
                var item = new StatementItem { Name = "IF", Operator = Operator.If };
                host.TextControl.DropData(new DataObject(DeltaToolBoxData.DeltaToolBoxDataFormat, item), 0);

                Assert.Equal("IF TRUE THEN\n\t;\nELSE\n\t;\nEND_IFx := 1;", host.TextControl.Text);
            }
        }
    }
}
