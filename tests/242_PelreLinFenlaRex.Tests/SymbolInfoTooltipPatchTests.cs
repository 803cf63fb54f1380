using System;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.IECTextEditor.Tests;
using Xunit;

namespace PelreLin.FenlaRex.Tests
{
    public class SymbolInfoTooltipPatchTests
    {
        const BindingFlags PRIVATE = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        [Fact]
        public void UiReady_ShiftsTheMouseCheckOfTheTooltip_By2Pixels()
        {
            using var host = new EditorHost("x := 1;");
            var editor = host.Editor;
            FieldInfo rectangle = editor.GetType().GetField("_toolTipRectangle", PRIVATE);
            MethodInfo onMouseMove = editor.GetType().GetMethod("OnMouseMove", PRIVATE);
            // The pointer on the last row of the tooltip: inside it, but no more when shifted by 2 pixels.
            var e = new MouseEventArgs(MouseButtons.None, 0, 10, 19, 0);

            rectangle.SetValue(editor, new Rectangle(0, 0, 20, 20));
            onMouseMove.Invoke(editor, new object[] { editor, e });
            Assert.Equal(new Rectangle(0, 0, 20, 20), rectangle.GetValue(editor));

            // The hub composes the part's patchers and raises the UI-ready event.
            var container = new CompositionContainer(new AssemblyCatalog(Assembly.Load("242_PelreLinFenlaRex")));
            foreach (IDIAPatcher patcher in container.GetExportedValues<IDIAPatcher>())
                patcher.DoPatching(EventId.UIReady, null);

            onMouseMove.Invoke(editor, new object[] { editor, e });
            Assert.Equal(Rectangle.Empty, rectangle.GetValue(editor));
        }
    }
}
