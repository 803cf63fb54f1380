using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Trace;
using PELTELOR.ElreVia.TraceObject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Trace.Tests
{
    public class TraceTests
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid GUID_TRACEOBJECT = new Guid("{B6A18D24-A045-4a81-A2AC-7044C6F553C0}");
        static readonly Guid GUID_MULTICHANNEL = new Guid("{18C941C5-11E9-4efa-8E91-22925D890194}");
        static IFrame s_frame;

        /// <summary>Starts the host with its window and a project holding a trace object; a record with the signals (name, visible).</summary>
        static TraceEditorView OpenTrace(params (string name, bool visible)[] signals)
        {
            if (s_frame == null)
            {
                ComponentManager.Singleton.CreateSystemInstances(null);
                s_frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
            }
            SystemInstances.Engine.Frame = s_frame;
            int nProject = SystemInstances.Engine.Projects.CreateProject("trace" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            var traceObject = (IObject)ComponentManager.Singleton.CreateInstance(GUID_TRACEOBJECT);
            IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            Guid guid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), traceObject, "Trace", -1);
            var record = new TraceRec("Trace", false);
            foreach (var (name, visible) in signals)
            {
                ITraceVariable variable = ((ITraceObject5)traceObject).CreateTraceVariable();
                record.Signals.Add(new TraceSignal(variable, false) { VariableName = name, Visible = visible });
            }
            var editor = new TraceEditorView(objectMgr.GetObjectToRead(nProject, guid), record, null);
            s_frame.ActiveView = editor;
            return editor;
        }

        static IToggleCommand MultiChannelCommand()
        {
            return (IToggleCommand)ComponentManager.Singleton.CreateInstance(GUID_MULTICHANNEL);
        }

        static T Find<T>(Control parent, string stName) where T : Control
        {
            return (T)parent.Controls.Find(stName, true).Single();
        }

        [Fact]
        public void MultiChannel_TogglesTheEditorsModeAndItsDiagrams()
        {
            TraceEditorView editor = OpenTrace(("PLC_PRG.a", true), ("PLC_PRG.b", true), ("PLC_PRG.c", false));
            IToggleCommand command = MultiChannelCommand();
            Assert.True(command.IsVisible(true));
            Assert.True(command.Enabled);
            Assert.False(command.Checked);

            command.ExecuteBatch(command.CreateBatchArguments());

            Assert.True(editor.MultiChannel);
            Assert.True(command.Checked);
            Assert.Equal(2, editor.Plot.DiagramCount);
            command.ExecuteBatch();
            Assert.False(editor.MultiChannel);
            Assert.Equal(1, editor.Plot.DiagramCount);
        }

        [Fact]
        public void MultiChannel_NeedsTwoVisibleSignalsToSwitchOnButCanAlwaysSwitchOff()
        {
            TraceEditorView editor = OpenTrace(("PLC_PRG.a", true), ("PLC_PRG.b", false));
            IToggleCommand command = MultiChannelCommand();
            Assert.False(command.Enabled);
            editor.MultiChannel = true;
            Assert.True(command.Enabled);
        }

        [Fact]
        public void MultiChannel_WithoutActiveTraceEditor_IsOffAndDoesNothing()
        {
            OpenTrace(("PLC_PRG.a", true), ("PLC_PRG.b", true));
            s_frame.ActiveView = null;
            IToggleCommand command = MultiChannelCommand();
            Assert.False(command.Checked);
            Assert.False(command.Enabled);
            Assert.False(command.IsVisible(false));
            command.ExecuteBatch();
        }

        [Fact]
        public void ConfigDialog_AddsAVariableAfterTheSelectedOneAndWritesTheRecordOnOK()
        {
            TraceEditorView editor = OpenTrace(("PLC_PRG.a", true), ("PLC_PRG.b", true));
            TraceSignal first = editor.Record.Signals[0];
            editor.SelectedSignal = first;
            using (var dialog = new TraceConfigDialog(editor.Record, editor, EditAction.AddVariable, 100))
            {
                dialog.Show();
                Application.DoEvents();
                var recordNode = (RecordNode)dialog.GetModel().Sentinel.GetChild(0);
                Assert.Equal(3, recordNode.ChildCount);
                var added = (VariableNode)recordNode.GetChild(0);
                Assert.NotSame(first, added.Signal);
                Assert.DoesNotContain(editor.Record.Signals, s => s.nGraphColor == added.Signal.nGraphColor);

                Find<Button>(dialog, "Finish").PerformClick();
                Application.DoEvents();
            }
            Assert.Equal(3, editor.Record.Signals.Count);
            Assert.Same(first, editor.Record.Signals[1]);
        }

        [Fact]
        public void ConfigDialog_VariableSettingsStoreOnlyOrderedNumericLimits()
        {
            TraceEditorView editor = OpenTrace(("PLC_PRG.a", true));
            TraceSignal signal = editor.Record.Signals[0];
            editor.SelectedSignal = signal;
            using (var dialog = new TraceConfigDialog(editor.Record, editor, EditAction.None, 100))
            {
                dialog.Show();
                Application.DoEvents();
                var lower = Find<TextBox>(dialog, "_textBoxCriticalLowerLimit");
                var upper = Find<TextBox>(dialog, "_textBoxCriticalUpperLimit");
                upper.Text = "16#20";
                lower.Text = "2.5";
                Assert.Equal(32f, signal.fMaxWarningArea);
                Assert.Equal(2.5f, signal.fMinWarningArea);

                lower.Text = "40";
                Assert.Equal(2.5f, signal.fMinWarningArea);
                lower.Text = "abc";
                Assert.Equal(2.5f, signal.fMinWarningArea);
                dialog.Close();
            }
        }

        [Fact]
        public void ConfigDialog_UnknownVariableNameIsReported()
        {
            TraceEditorView editor = OpenTrace(("PLC_PRG.a", true));
            editor.SelectedSignal = editor.Record.Signals[0];
            using (var dialog = new TraceConfigDialog(editor.Record, editor, EditAction.None, 100))
            {
                dialog.Show();
                Application.DoEvents();
                var settings = dialog.Controls.Find("_panelTraceVariable", true).Single();
                Control page = settings;
                while (!(page is VariableSettings))
                    page = page.Parent;
                var errors = (ErrorProvider)typeof(VariableSettings).GetField("_errorProvider", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
                Assert.Equal("", errors.GetError(settings));
                TextBox editorBox = settings.Controls.OfType<TextBox>().Single();
                editorBox.Text = "PLC_PRG.a +";
                Assert.NotEqual("", errors.GetError(settings));
                Assert.Equal("PLC_PRG.a +", editor.Record.Signals[0].VariableName);
                editorBox.Text = "Maß";
                Assert.Contains("ASCII", errors.GetError(settings));
                dialog.Close();
            }
        }

        [Fact]
        public void AppearanceDialog_EditsTheTimeAxisAndBlocksOKOnInvalidValues()
        {
            var record = new TraceRec("Trace", false);
            using (var dialog = new EditAppearanceDialog(record))
            {
                dialog.Show();
                Application.DoEvents();
                var axis = Find<AxisSettingsCtrl>(dialog, "_avsT");
                Button ok = Find<Button>(dialog, "OK");

                axis.Edit(EAxisScaleMode.FixedScale, "2", "1", "10", false);
                Assert.False(ok.Enabled);
                axis.Edit(EAxisScaleMode.FixedScale, "2", "7", "10", true);
                Assert.True(ok.Enabled);
                Assert.Equal(EAxisScaleMode.FixedScale, record.Appearance.TimeAxis.Mode);
                Assert.Equal(7.0, record.Appearance.TimeAxis.MaxVal);
                Assert.True(((IAxisSettings2)record.Appearance.TimeAxis).TickMarkFixedSpacing);

                Find<Button>(dialog, "_buttonReset").PerformClick();
                Assert.Equal(EAxisScaleMode.AutoOffset, record.Appearance.TimeAxis.Mode);
                dialog.Close();
            }
        }

        [Fact]
        public void AppearanceDialog_ShowsEveryControlWithItsTextInsideTheDialogAndOverNoOther()
        {
            using (var dialog = new EditAppearanceDialog(new TraceRec("Trace", false)))
            {
                dialog.Show();
                Application.DoEvents();
                var controls = dialog.Controls.Cast<Control>().ToList();
                foreach (Control c in controls)
                {
                    Assert.True(dialog.ClientRectangle.Contains(c.Bounds) && c.Width > 0 && c.Height > 0, c.Name + " " + c.Bounds);
                    Assert.DoesNotContain(controls, o => o != c && o.Bounds.IntersectsWith(c.Bounds));
                    // The colour pickers show their colour, the divider is a line.
                    if ((c is Button && !(c is PELTELOR.ElreVia.Controls.Controls.ColorPicker)) || (c is Label && c.Name != "_divider"))
                        Assert.False(c.Text == "", c.Name + " has no text");
                }
                Assert.Equal(new[] { "X axis", "Y axis" }, Find<TabControl>(dialog, "_axisTabControl").TabPages.Cast<TabPage>().Select(p => p.Text));
                dialog.Close();
            }
        }

        [Fact]
        public void AppearanceDialog_FixedSpacingOnlyOutsideUserDefinedScale()
        {
            Assert.False(EditAppearanceDialog.HasFixedSpacing(EAxisScaleMode.UserDefined, true));
            Assert.True(EditAppearanceDialog.HasFixedSpacing(EAxisScaleMode.AutoOffset, true));
            Assert.False(EditAppearanceDialog.HasFixedSpacing(EAxisScaleMode.FixedScale, false));
        }
    }
}
