using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace FormLayout.Tests
{
    /// <summary>
    /// The forms and pages whose form resources were written for this build, opened as the program creates them (each part's
    /// file adds a static <c>Forms...</c> method that yields them): every visible control lies inside its parent, over no
    /// visible sibling.
    /// </summary>
    public partial class FormLayoutTests
    {
        static bool s_bStarted;

        [Fact]
        public void WrittenForms_GiveEachVisibleControlAPlaceOfItsOwn()
        {
            if (!s_bStarted)
            {
                ComponentManager.Singleton.CreateSystemInstances(null);
                s_bStarted = true;
            }
            var faults = new List<string>();
            var sources = typeof(FormLayoutTests).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(m => m.Name.StartsWith("Forms") && m.GetParameters().Length == 0).OrderBy(m => m.Name).ToArray();
            Assert.NotEmpty(sources);
            foreach (MethodInfo source in sources)
                foreach (Func<Control> create in (IEnumerable<Func<Control>>)source.Invoke(null, null))
                    faults.AddRange(Faults(create()));
            Assert.True(faults.Count == 0, string.Join(Environment.NewLine, faults));
        }

        /// <summary>Shows the control (a page in a form of its own size), then lists each visible control that lies outside
        /// its parent or over a visible sibling.</summary>
        internal static IEnumerable<string> Faults(Control control)
        {
            Form form = control as Form;
            if (form == null)
            {
                form = new Form { ClientSize = control.Size, StartPosition = FormStartPosition.Manual };
                control.Location = Point.Empty;
                form.Controls.Add(control);
            }
            var faults = new List<string>();
            try
            {
                form.Show();
                Application.DoEvents();
                Walk(control, control.GetType().Name, faults);
            }
            finally
            {
                form.Hide();
                form.Dispose();
            }
            return faults;
        }

        static void Walk(Control parent, string path, List<string> faults)
        {
            Control[] visible = parent.Controls.Cast<Control>().Where(c => c.Visible).ToArray();
            Rectangle area = Rectangle.Union(parent.ClientRectangle, parent.DisplayRectangle);
            for (int i = 0; i < visible.Length; i++)
            {
                Control c = visible[i];
                string name = path + "/" + (string.IsNullOrEmpty(c.Name) ? c.GetType().Name : c.Name);
                if (!(parent is TabControl) && !area.Contains(c.Bounds))
                    faults.Add(name + " " + c.Bounds + " lies outside its parent " + area);
                for (int j = i + 1; j < visible.Length; j++)
                    if (c.Bounds.IntersectsWith(visible[j].Bounds))
                        faults.Add(name + " " + c.Bounds + " lies over " + visible[j].Name + " " + visible[j].Bounds);
                // into the containers that the forms fill, not into a control's own parts (Mono's up-down box puts its arrows over its text)
                if ((c is Panel || c is GroupBox || c is TabControl || c is ContainerControl) && !(c is UpDownBase))
                    Walk(c, name, faults);
            }
        }
    }
}
