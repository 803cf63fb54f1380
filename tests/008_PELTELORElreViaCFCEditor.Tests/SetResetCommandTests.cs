using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUObject;
using Xunit;

namespace PELTELOR.ElreVia.CFCEditor.Tests
{
    /// <summary>
    /// The set/reset commands as the program runs them: found by the command manager, shown in the
    /// main window, acting on the pins selected in the CFC editor that is the active view.
    /// </summary>
    public class SetResetCommandTests
    {
        static readonly Guid FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid CFCEDITOR = new Guid("{6B2E9C47-1A3D-4F58-9E0B-7C4D2A8F5E13}");

        class Pin : ICFCPin
        {
            public long Id { get; set; }
            public bool HasSetReset { get; set; }
            public SetReset SetReset { get; set; }
            public System.Drawing.Rectangle Bounds { get; set; }
        }

        class Implementation : ICFCImplementationObject
        {
            public IMetaObject MetaObject { get; set; }
            public IList Items { get; } = new ArrayList();
            public ICFCItem Find(long nId) => Items.Cast<ICFCItem>().FirstOrDefault(i => i.Id == nId);
        }

        class Pou : IPOUObject
        {
            public IMetaObject MetaObject { get; set; }
            public IObject Implementation { get; set; }
            public PELTELOR.ElreVia.POUObject.POULevel Level { get; set; }
            public IObject Interface { get; set; }
        }

        static IEngine StartWithWindow()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IEngine engine = SystemInstances.Engine;
            if (engine.Frame == null)
                engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(FRAME);
            return engine;
        }

        static CFCEditor OpenEditor(IEngine engine, Implementation implementation)
        {
            int nProject = engine.Projects.CreateProject("SetResetCommandTests" + Guid.NewGuid() + ".project", false).Handle;
            Guid pouGuid = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(nProject, Guid.Empty, Guid.NewGuid(), new Pou { Implementation = implementation }, "CFC_PRG", -1);
            var editor = (CFCEditor)ComponentManager.Singleton.CreateInstance(CFCEDITOR);
            editor.SetObject(nProject, pouGuid);
            engine.Frame.ActiveView = editor;
            return editor;
        }

        [Fact]
        public void SetReset_MarksTheSelectedOutputPins_AsOneUndoableChange()
        {
            IEngine engine = StartWithWindow();
            var output = new Pin { Id = 1, HasSetReset = true };
            var input = new Pin { Id = 2, HasSetReset = false };
            var implementation = new Implementation();
            implementation.Items.Add(output);
            implementation.Items.Add(input);
            CFCEditor editor = OpenEditor(engine, implementation);
            editor.Select(1, 2);

            ToolStripMenuItem menu = engine.Frame.Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "CFC");
            Assert.Equal(new[] { "None", "Reset", "Set" }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));

            var set = (IToggleCommand)engine.CommandManager.GetBatchCommand(new[] { "cfc", "setreset", "set" });
            var none = (IToggleCommand)engine.CommandManager.GetBatchCommand(new[] { "cfc", "setreset", "none" });
            Assert.NotNull(set.SmallIcon);
            Assert.True(none.Checked);
            Assert.True(set.Enabled);
            Assert.False(none.Enabled);

            set.ExecuteBatch(new string[0]);

            Assert.Equal(SetReset.Set, output.SetReset);
            Assert.Equal(SetReset.None, input.SetReset);
            Assert.True(set.Checked);
            Assert.False(none.Checked);

            editor.Undo();
            Assert.Equal(SetReset.None, output.SetReset);
        }

        [Fact]
        public void SetReset_RefusesArguments_AndDoesNothingWithoutACfcEditor()
        {
            IEngine engine = StartWithWindow();
            engine.Frame.ActiveView = null;
            var reset = (IToggleCommand)engine.CommandManager.GetBatchCommand(new[] { "cfc", "setreset", "reset" });

            Assert.Throws<BatchTooManyArgumentsException>(() => reset.ExecuteBatch(new[] { "now" }));
            Assert.False(reset.Enabled);
            Assert.False(reset.Checked);
            reset.ExecuteBatch(new string[0]);
        }
    }
}
