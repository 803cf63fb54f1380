// Stand-in of the host (IDE core) options dialog: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The options dialog: the loaded option editors by name (those that hide themselves left out), the control of the
    /// selected one beside the list. OK saves each control shown through its editor; an editor that refuses keeps the
    /// dialog open on its page, its message shown.
    /// </summary>
    internal class OptionsDialog : Form
    {
        readonly ListBox _list = new ListBox { Dock = DockStyle.Left, Width = 220, IntegralHeight = false, BackColor = SystemColors.Window };
        readonly Panel _page = new Panel { Dock = DockStyle.Fill };
        readonly List<IOptionEditor> _editors;
        readonly Dictionary<IOptionEditor, Control> _controls = new Dictionary<IOptionEditor, Control>();

        public OptionsDialog()
        {
            Text = "Options";
            ClientSize = new Size(760, 480);
            StartPosition = FormStartPosition.CenterParent;
            _editors = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IOptionEditor).FullName)
                .Select(g => ComponentManager.Singleton.TryCreateInstance<IOptionEditor>(g))
                .Where(e => e != null && !(e is IOptionEditor2 && !MainWindow.SafeGet(() => ((IOptionEditor2)e).IsVisible(), true)))
                .OrderBy(Name, StringComparer.CurrentCultureIgnoreCase).ToList();
            _list.Items.AddRange(_editors.Select(Name).ToArray());
            _list.SelectedIndexChanged += (s, e) => ShowPage(_list.SelectedIndex < 0 ? null : _editors[_list.SelectedIndex]);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK" };
            ok.Click += OnOk;
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(_page);
            Controls.Add(_list);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            if (_editors.Count > 0)
                _list.SelectedIndex = 0;
        }

        static string Name(IOptionEditor editor)
        {
            return MainWindow.SafeGet(() => editor.Name, null) ?? editor.GetType().Name;
        }

        /// <summary>Shows the editor's control (made on its first showing; when that fails, the error instead).</summary>
        void ShowPage(IOptionEditor editor)
        {
            _page.Controls.Clear();
            if (editor == null)
                return;
            Control control;
            if (!_controls.TryGetValue(editor, out control))
            {
                try
                {
                    control = editor.CreateControl();
                    if (control != null)
                        _controls.Add(editor, control);
                }
                catch (Exception ex)
                {
                    control = new Label { Text = ex.Message };
                }
            }
            if (control == null)
                return;
            control.Dock = DockStyle.Fill;
            _page.Controls.Add(control);
        }

        void OnOk(object sender, EventArgs e)
        {
            foreach (KeyValuePair<IOptionEditor, Control> page in _controls)
            {
                string stMessage = null;
                Control failedControl = null;
                bool bSaved;
                try
                {
                    bSaved = page.Key.Save(page.Value, ref stMessage, ref failedControl);
                }
                catch (Exception ex)
                {
                    bSaved = false;
                    stMessage = ex.Message;
                }
                if (!bSaved)
                {
                    _list.SelectedIndex = _editors.IndexOf(page.Key);
                    failedControl?.Focus();
                    SystemInstances.Engine.MessageService.Error(stMessage ?? string.Format("The options '{0}' can't be saved.", Name(page.Key)));
                    return;
                }
            }
            DialogResult = DialogResult.OK;
        }
    }
}
