// Written for this build: 173's own auto-declare dialog (the plug-in's form was not shipped), in its plainest form: scope, name, type, object, initial value, address, comment, flags, automatic refactoring; OK checks and applies the declaration.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
    public class AutoDeclareDialog : Form
    {
        private static readonly VarDeclarationScope[] s_scopes =
        {
            VarDeclarationScope.Local, VarDeclarationScope.Input, VarDeclarationScope.Output, VarDeclarationScope.Static,
            VarDeclarationScope.External, VarDeclarationScope.Global, VarDeclarationScope.InputConfig
        };

        private readonly ComboBox _cbScope = new ComboBox { Name = "_cbScope", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox _tbName = new TextBox { Name = "_tbName" };
        private readonly TextBox _tbType = new TextBox { Name = "_tbType" };
        private readonly ComboBox _cbObject = new ComboBox { Name = "_cbObject", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox _tbInitValue = new TextBox { Name = "_tbInitValue" };
        private readonly TextBox _tbAddress = new TextBox { Name = "_tbAddress" };
        private readonly TextBox _tbComment = new TextBox { Name = "_tbComment" };
        private readonly CheckBox _chkConstant = new CheckBox { Name = "_chkConstant", Text = "CONSTANT" };
        private readonly CheckBox _chkRetain = new CheckBox { Name = "_chkRetain", Text = "RETAIN" };
        private readonly CheckBox _chkPersistent = new CheckBox { Name = "_chkPersistent", Text = "PERSISTENT" };
        private readonly CheckBox _chkRefactoring = new CheckBox { Name = "_chkRefactoring", Text = "Refactoring" };
        private readonly Label _lblError = new Label { Name = "_lblError", ForeColor = Color.Red, AutoSize = true };
        private readonly Button _btnOK = new Button { Name = "_btnOK", Text = "OK" };
        private readonly Button _btnCancel = new Button { Name = "_btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };

        private IAutoDeclare2 _autoDeclare;
        private bool _bUpdating;

        public AutoDeclareDialog()
        {
            Text = "Auto Declare";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(520, 300);

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            AddRow(layout, "Scope", _cbScope);
            AddRow(layout, "Name", _tbName);
            AddRow(layout, "Type", _tbType);
            AddRow(layout, "Object", _cbObject);
            AddRow(layout, "Initialization", _tbInitValue);
            AddRow(layout, "Address", _tbAddress);
            AddRow(layout, "Comment", _tbComment);
            var flags = new FlowLayoutPanel { AutoSize = true };
            flags.Controls.AddRange(new Control[] { _chkConstant, _chkRetain, _chkPersistent, _chkRefactoring });
            AddRow(layout, "Flags", flags);
            AddRow(layout, "", _lblError);
            var buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.AddRange(new Control[] { _btnOK, _btnCancel });
            AddRow(layout, "", buttons);
            Controls.Add(layout);

            AcceptButton = _btnOK;
            CancelButton = _btnCancel;

            foreach (VarDeclarationScope scope in s_scopes)
                _cbScope.Items.Add(scope);
            _cbScope.SelectedIndexChanged += (s, e) => OnScopeOrPersistentChanged();
            _chkPersistent.CheckedChanged += (s, e) => OnScopeOrPersistentChanged();
            _btnOK.Click += OnOK;
        }

        /// <summary>Whether OK applies the declaration (a dry run only describes it).</summary>
        public bool ApplyOnOkButton { get; set; } = true;

        /// <summary>Shows the declaration; the dialog writes back into it.</summary>
        public void Initialize(IAutoDeclare2 autoDeclare)
        {
            _autoDeclare = autoDeclare ?? throw new ArgumentNullException(nameof(autoDeclare));
            _bUpdating = true;
            try
            {
                if (!_cbScope.Items.Contains(autoDeclare.Scope))
                    _cbScope.Items.Add(autoDeclare.Scope);
                _cbScope.SelectedItem = autoDeclare.Scope;
                _tbName.Text = autoDeclare.Name;
                _tbType.Text = autoDeclare.Type;
                _tbInitValue.Text = autoDeclare.InitValue;
                _tbAddress.Text = autoDeclare.Address;
                _tbComment.Text = autoDeclare.Comment;
                _chkConstant.Checked = autoDeclare.Constant;
                _chkRetain.Checked = autoDeclare.Retain;
                _chkPersistent.Checked = autoDeclare.Persistent;
                FillObjects();
                UpdateRefactoring();
            }
            finally
            {
                _bUpdating = false;
            }
        }

        private static void AddRow(TableLayoutPanel layout, string stLabel, Control control)
        {
            layout.Controls.Add(new Label { Text = stLabel, AutoSize = true });
            control.Dock = DockStyle.Fill;
            layout.Controls.Add(control);
        }

        private void OnScopeOrPersistentChanged()
        {
            if (_bUpdating || _autoDeclare == null)
                return;
            _autoDeclare.Scope = (VarDeclarationScope)_cbScope.SelectedItem;
            _autoDeclare.Persistent = _chkPersistent.Checked;
            FillObjects();
            UpdateRefactoring();
        }

        private void FillObjects()
        {
            _cbObject.Items.Clear();
            foreach (IAutoDeclareObject obj in _autoDeclare.ObjectList)
                _cbObject.Items.Add(obj);
            if (_autoDeclare.SelectedObject != null)
                _cbObject.SelectedItem = _cbObject.Items.Cast<IAutoDeclareObject>().FirstOrDefault(o => o.ObjectGuid == _autoDeclare.SelectedObject.ObjectGuid);
        }

        private void UpdateRefactoring()
        {
            var ad4 = _autoDeclare as IAutoDeclare4;
            _chkRefactoring.Enabled = ad4 != null && ad4.IsRefactorableOperation;
            _chkRefactoring.Checked = ad4 != null && ad4.IsRefactoringEnabled;
        }

        /// <summary>Writes the fields into the declaration, checks them and (unless a dry run) applies it; the dialog stays open with the error when one fails.</summary>
        private void OnOK(object sender, EventArgs e)
        {
            try
            {
                _autoDeclare.Scope = (VarDeclarationScope)_cbScope.SelectedItem;
                _autoDeclare.Name = _tbName.Text.Trim();
                _autoDeclare.Type = _tbType.Text.Trim();
                if (_cbObject.SelectedItem != null)
                    _autoDeclare.SelectedObject = (IAutoDeclareObject)_cbObject.SelectedItem;
                _autoDeclare.InitValue = _tbInitValue.Text.Trim();
                _autoDeclare.Address = _tbAddress.Text.Trim();
                _autoDeclare.Comment = _tbComment.Text.Trim();
                _autoDeclare.SetFlags(_chkPersistent.Checked, _chkRetain.Checked, _chkConstant.Checked);
                if (_autoDeclare is IAutoDeclare4 ad4 && _chkRefactoring.Enabled)
                    ad4.IsRefactoringEnabled = _chkRefactoring.Checked;

                if (_autoDeclare is AutoDeclare ad)
                {
                    foreach (AutoDeclareItems item in Enum.GetValues(typeof(AutoDeclareItems)))
                    {
                        string stError = ad.GetItemError(item);
                        if (stError != null)
                            throw new AutoDeclareException(stError);
                    }
                }

                if (ApplyOnOkButton)
                    _autoDeclare.Apply();

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                _lblError.Text = ex.Message;
            }
        }
    }
}
