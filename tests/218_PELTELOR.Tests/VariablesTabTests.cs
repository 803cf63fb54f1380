using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace Redundancy.Editor.Tests
{
    /// <summary>Register areas > Variables of the editor, as the user clicks it.</summary>
    public class VariablesTabTests
    {
        /// <summary>A click on the check box of the program's row registers it as a non-redundant area; a second click unregisters it.</summary>
        [Fact]
        public void VariablesTab_AClickOnARowsCheckBox_TogglesTheProgramsRegistration()
        {
            using (var host = new Host(bControllers: false))
            using (var form = new Form { Size = new Size(600, 400) })
            {
                var pou = ComponentManager.Singleton.CreateInstance<IPOUObject>(new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}"));
                ((ITextVarDeclObject)pou.Interface).TextDocument.Text = "PROGRAM PLC_PRG\n";
                Guid program = SystemInstances.ObjectMgr.AddObject(host.Project, host.Application, Guid.NewGuid(), pou, "PLC_PRG", -1);
                var editor = new RedundancyEditor { Dock = DockStyle.Fill };
                editor.SetObject(host.Project, host.RedundancyObject);
                editor.Reload();
                form.Controls.Add(editor);
                form.Show();
                Control tab = All(editor).Single(c => c is RegisteredVariablesTab);
                for (Control c = tab; c != editor; c = c.Parent)
                    (c.Parent as TabControl)?.SelectTab((TabPage)c);
                Application.DoEvents();
                ListView list = tab.Controls.OfType<TreeTableView>().Single().Controls.OfType<ListView>().Single();
                Func<bool> registered = () => host.Redundancy.NonRedundantAreas.Any(a => a.ObjectGuid == program);
                Assert.False(registered());

                Click(list, list.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "PLC_PRG"));
                Assert.True(registered());
                Click(list, list.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "PLC_PRG"));
                Assert.False(registered());
            }
        }

        static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// The mouse moved onto the item's check box (the left of its first cell) and its left button pressed and let go there
        /// (Mono's list view takes the buttons in its item control and reads the point from the mouse's position).
        /// </summary>
        static void Click(ListView list, ListViewItem item)
        {
            var items = (Control)typeof(ListView).GetField("item_control", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
            Point screen = list.PointToScreen(new Point(item.Bounds.X + 5, item.Bounds.Y + item.Bounds.Height / 2));
            Cursor.Position = screen;
            Point point = items.PointToClient(screen);
            foreach (int message in new[] { 0x201, 0x202 })
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(items,
                    new object[] { Message.Create(items.Handle, message, (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)((point.Y << 16) | point.X)) });
            Application.DoEvents();
        }
    }
}
