using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LibManEditor.Tests
{
    /// <summary>Answers the file dialogs of the program (Mono's own file dialog window): types the file name and saves or opens.</summary>
    static class FileDialogs
    {
        internal static void AnswerSave(string stPath)
        {
            Answer(stPath);
        }

        static void Answer(string stPath)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal && f.GetType().FullName.IndexOf("DialogForm", StringComparison.OrdinalIgnoreCase) >= 0);
                if (dialog == null)
                    return;
                timer.Stop();
                timer.Dispose();
                // The file name box: a plain combo box (the folder box is a subclass), not the one of the file types.
                ComboBox name = All(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text.IndexOf("(*", StringComparison.Ordinal) < 0);
                name.Text = stPath;
                Button ok = All(dialog).OfType<Button>().First(b => b.Text.Replace("&", string.Empty) == "Save" || b.Text.Replace("&", string.Empty) == "Open");
                ok.PerformClick();
            };
            timer.Start();
        }

        static IEnumerable<Control> All(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }
    }
}
