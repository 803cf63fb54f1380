using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using Xunit;

namespace DeviceEditorASInterface.Tests
{
    /// <summary>The AS-i devices as a user adds and opens them in the program's main window.</summary>
    [Collection("Program")]
    public class WindowTests
    {
        static readonly Guid MAIN_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid DEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

        /// <summary>The user at the message boxes: keeps what was shown.</summary>
        class User : IMessageService
        {
            internal readonly List<string> Shown = new List<string>();
            public void Error(string stMessage) { Shown.Add(stMessage); }
            public void Warning(string stMessage) { Shown.Add(stMessage); }
            public void Information(string stMessage) { Shown.Add(stMessage); }
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Shown.Add(stMessage); return defaultResult; }
            public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
            {
                Shown.Add(stMessage);
                selection = new bool[items == null ? 0 : items.Length];
                return defaultResult;
            }
        }

        [Fact]
        public void Window_AddsTheControllerChosenFromTheRepository_AndOpensItInTheDeviceEditorWithTheMasterPage()
        {
            Host.NewProject(out Guid _);
            IEngine engine = SystemInstances.Engine;
            var user = new User();
            ((IEngine2)engine).SetMessageService(user);
            engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(MAIN_FRAME);
            try
            {
                INavigatorControl navigator = engine.Frame.GetViews().OfType<INavigatorControl>().Single(n => n.StructuredViewGuid == DEVICES);
                var tree = (Control)navigator;
                navigator.SelectedSVNodes = new ISVNode[0];
                tree.ContextMenuStrip.Show(tree, System.Drawing.Point.Empty);
                ToolStripItem add = ((ToolStripMenuItem)tree.ContextMenuStrip.Items[0]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Device");
                using (var timer = new Timer { Interval = 100 })
                {
                    // As the user: in the dialog, choose the controller's description on the factory's page, name it and press OK.
                    timer.Tick += (s, e) =>
                    {
                        Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Add Device" && f.Visible);
                        if (dialog == null)
                            return;
                        timer.Stop();
                        ListView descriptions = Host.Find<ListView>(dialog);
                        descriptions.SelectedItems.Clear();
                        descriptions.Items.Cast<ListViewItem>().Single(i => i.Text == "ASi-PLC").Selected = true;
                        dialog.Controls.OfType<TextBox>().Single().Text = "Master";
                        dialog.AcceptButton.PerformClick();
                    };
                    timer.Start();
                    add.PerformClick();
                }
                tree.ContextMenuStrip.Close();
                // The new device is selected; a double click on its row opens it.
                Assert.Equal("Master", navigator.SelectedSVNodes.Single().Name);
                ListView rows = tree.Controls.OfType<TreeTableView>().Single().Controls.OfType<ListView>().Single();
                typeof(ListView).GetMethod("OnItemActivate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rows, new object[] { EventArgs.Empty });

                Assert.Empty(user.Shown);
                var editor = (IEditorView)engine.Frame.ActiveView;
                var device = (IDeviceObject)editor.Editor.GetObjectToRead().Object;
                Assert.Equal("ASi-PLC", device.DeviceIdentification.Id);
                Assert.Equal(new[] { "Master Configuration" }, Host.Find<TabControl>((Control)editor).TabPages.Cast<TabPage>().Select(t => t.Text));
            }
            finally
            {
                engine.Frame.Form.Dispose();
                engine.Frame = null;
                ((IEngine2)engine).SetMessageService(null);
            }
        }
    }
}
