using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECTextEditor.Tests;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.IntelligentInputPatch.Tests
{
    /// <summary>
    /// The patches as the program applies them: the host is started from the test bin/, the patch hub (019)
    /// hands the part's patcher the UI-ready event, and a user types into the IEC text editor (178).
    /// </summary>
    public class IntelligentInputPatchTests
    {
        static IntelligentInputPatchTests()
        {
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
        }

        static void Type(SynEdControl control, char ch)
        {
            typeof(SynEdControl).GetMethod("TypeCharacter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { ch });
        }

        [Fact]
        public void TabAfterAKeywordInsertsItsStatementWithThePlaceholderSelected()
        {
            using (var host = new EditorHost("IF"))
            {
                host.TextControl.MoveCaretPosition(2);

                Type(host.TextControl, '\t');

                Assert.Equal("IF TRUE THEN\n\t;\nELSE\n\t;\nEND_IF", host.Document.Text);
                Assert.Equal("TRUE", host.TextControl.SelectedText);
            }
        }

        [Fact]
        public void TabAfterAKeywordBehindOtherWordsReplacesOnlyTheKeyword()
        {
            using (var host = new EditorHost("a IF"))
            {
                host.TextControl.MoveCaretPosition(4);

                Type(host.TextControl, '\t');

                Assert.Equal("a IF TRUE THEN\n  \t;\n  ELSE\n  \t;\n  END_IF", host.Document.Text);
                Assert.Equal("TRUE", host.TextControl.SelectedText);
            }
        }

        [Fact]
        public void TabWithTheKeywordSelectedKeepsTheTextBeforeIt()
        {
            using (var host = new EditorHost("a IF"))
            {
                host.TextControl.MoveCaretPosition(4);
                host.TextControl.SetSelection(new RangeSelection(2, 4));

                Type(host.TextControl, '\t');

                Assert.Equal("a IF TRUE THEN\n  \t;\n  ELSE\n  \t;\n  END_IF", host.Document.Text);
                Assert.Equal("TRUE", host.TextControl.SelectedText);
            }
        }

        [Fact]
        public void TypingALetterOffersTheStatementTemplates()
        {
            using (var host = new EditorHost(""))
            {
                Type(host.TextControl, 'I');

                IntelliSenseItem template = host.TextControl.IntelliSense.Items.Single(item => item.MainText == "IF...THEN...");
                Assert.Equal("IF TRUE THEN\n\t;\nELSE\n\t;\nEND_IF", template.InsertionText);
            }
        }
    }
}
