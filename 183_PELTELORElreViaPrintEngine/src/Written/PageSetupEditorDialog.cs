// Written for this build: the page setup dialog the Page setup command opens (the project settings dialog on its page setup page, not shipped with the part).
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>
    /// The page of the printouts of the project: printer, orientation and margins (hundredths of an inch). Saving it
    /// with commit writes them to the project's print settings (kept in its workspace object).
    /// </summary>
    internal class PageSetupEditorDialog : WorkspaceEditor.IWorkspaceEditor, IEditor
    {
        readonly Form _form = new Form { Width = 420, Height = 220 };
        readonly TextBox _printer = new TextBox { Width = 250 };
        readonly CheckBox _landscape = new CheckBox { AutoSize = true };
        readonly NumericUpDown[] _margins = new NumericUpDown[4];
        int _nProjectHandle = -1;
        Guid _objectGuid;

        public PageSetupEditorDialog()
        {
            _form.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PageSetupDialogTitle");
            _landscape.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Landscape");
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            panel.Controls.Add(new Label { Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Printer"), AutoSize = true });
            panel.Controls.Add(_printer);
            panel.Controls.Add(_landscape);
            panel.Controls.Add(new Label { Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Margins"), AutoSize = true });
            for (int i = 0; i < 4; i++)
            {
                _margins[i] = new NumericUpDown { Minimum = 0, Maximum = 1000, Width = 60 };
                panel.Controls.Add(_margins[i]);
            }
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            panel.Controls.Add(ok);
            panel.Controls.Add(cancel);
            _form.Controls.Add(panel);
            _form.AcceptButton = ok;
            _form.CancelButton = cancel;
        }

        public IEditor Editor
        {
            get { return this; }
        }

        public Form Form
        {
            get { return _form; }
        }

        /// <summary>The dialog has the page setup page only.</summary>
        public void InitializeSelection(Guid pageEditorGuid)
        {
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        /// <summary>Shows the stored page settings.</summary>
        public void Reload()
        {
            string stPrinterName;
            bool bLandscape;
            int[] margins;
            OptionsHelper.GetPage(out stPrinterName, out bLandscape, out margins);
            PrinterName = stPrinterName ?? string.Empty;
            Landscape = bLandscape;
            Margins = margins;
        }

        public string PrinterName
        {
            get { return _printer.Text; }
            set { _printer.Text = value; }
        }

        public bool Landscape
        {
            get { return _landscape.Checked; }
            set { _landscape.Checked = value; }
        }

        /// <summary>Left, top, right, bottom in hundredths of an inch.</summary>
        public int[] Margins
        {
            get { return Array.ConvertAll(_margins, m => (int)m.Value); }
            set { for (int i = 0; i < 4; i++) _margins[i].Value = value[i]; }
        }

        /// <summary>With commit, writes the page settings to the project's print settings (into its workspace object, when it has one).</summary>
        public void Save(bool bCommit)
        {
            if (!bCommit)
                return;
            IProjectSpecificPrinterSettings settings = new ProjectSpecificPrinterSettings();
            object handle = APEnvironment.Engine.Projects.PrimaryProject != null ? settings.BeginModification() : null;
            try
            {
                OptionsHelper.SetPage(PrinterName, Landscape, Margins);
            }
            finally
            {
                if (handle != null)
                    settings.EndModification(handle);
            }
        }

        public IMetaObject GetObjectToRead()
        {
            return _nProjectHandle < 0 ? null : APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
        }

        public IMetaObject GetObjectToModify()
        {
            return _nProjectHandle < 0 ? null : APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
        }
    }
}
