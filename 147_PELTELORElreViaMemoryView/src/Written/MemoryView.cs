// Written for this build: the memory view's screen (not shipped with the part): picks application, area, address and columns, shows the model's hex dump, edits nibbles, writes back and saves.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.MemoryView
{
    internal class MemoryView : UserControl, IView
    {
        readonly MemoryViewModel _model = new MemoryViewModel();
        readonly ComboBox _applications = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        readonly ComboBox _areas = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 100 };
        readonly Label _addressLabel = new Label { AutoSize = true };
        readonly ComboBox _address = new ComboBox { Width = 150 };
        readonly ComboBox _columns = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 60 };
        readonly Button _load = new Button { Text = "Go", AutoSize = true };
        readonly Button _assistant = new Button { Text = "...", AutoSize = true };
        readonly Button _write = new Button { Text = "Write", AutoSize = true };
        readonly Button _save = new Button { Text = "Save", AutoSize = true };
        readonly RichTextBox _dump = new RichTextBox { Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9f), WordWrap = false, DetectUrls = false };

        public MemoryView()
        {
            Text = Strings.MemoryViewCaption;
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = true };
            bar.Controls.AddRange(new Control[] { _applications, _areas, _addressLabel, _address, _assistant, _load, _columns, _write, _save });
            Controls.Add(_dump);
            Controls.Add(bar);

            _applications.SelectedIndexChanged += (s, e) => OnApplicationSelected();
            _areas.SelectedIndexChanged += (s, e) => OnAreaSelected();
            _columns.SelectedIndexChanged += (s, e) => ShowMemory();
            _load.Click += (s, e) => LoadAddress();
            _address.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) LoadAddress(); };
            _assistant.Click += (s, e) => AddressFromInputAssistant();
            _write.Click += (s, e) => WriteChanges();
            _save.Click += (s, e) => _model.WriteToFile();
            _dump.KeyPress += OnDumpKeyPress;
            _dump.KeyDown += OnDumpKeyDown;
            Resize += (s, e) => ShowMemory();

            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            APEnvironment.ObjectMgr.ObjectAdded += OnObjectChanged;
            APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
            APEnvironment.ObjectMgr.ObjectRenamed += OnObjectRenamed;
            if (APEnvironment.OnlineMgr is Core.Online.IOnlineManager14 onlineMgr14)
                onlineMgr14.ApplicationStateChanged += OnApplicationStateChanged;
            FillLists();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
                APEnvironment.ObjectMgr.ObjectAdded -= OnObjectChanged;
                APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
                APEnvironment.ObjectMgr.ObjectRenamed -= OnObjectRenamed;
                if (APEnvironment.OnlineMgr is Core.Online.IOnlineManager14 onlineMgr14)
                    onlineMgr14.ApplicationStateChanged -= OnApplicationStateChanged;
            }
            base.Dispose(disposing);
        }

        void OnPrimaryProjectSwitched(Core.IProject oldProject, Core.IProject newProject)
        {
            _model.PrimaryProjectSwitched(oldProject, newProject);
            FillLists();
        }

        void OnObjectChanged(object sender, ObjectEventArgs e)
        {
            _model.ObjectAdded(sender, e);
            FillLists();
        }

        void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            _model.ObjectRemoved(sender, e);
            FillLists();
        }

        void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            _model.ObjectRenamed(sender, e);
            FillLists();
        }

        void OnApplicationStateChanged(object sender, Core.Online.OnlineEventArgs e)
        {
            _model.ApplicationStateChanged(sender, e);
            UpdateButtons();
        }

        bool _filling;

        void FillLists()
        {
            _filling = true;
            try
            {
                _applications.Items.Clear();
                foreach (ApplicationOption app in _model.Applications ?? new LList<ApplicationOption>())
                {
                    _applications.Items.Add(new Item(app.Name, app));
                    if (app.Value == _model.SelectedApplication)
                        _applications.SelectedIndex = _applications.Items.Count - 1;
                }
                _areas.Items.Clear();
                foreach (AreaOption area in _model.Areas ?? new LList<AreaOption>())
                {
                    _areas.Items.Add(new Item(area.Name, area));
                    if (area.Value == _model.SelectedAreaValue)
                        _areas.SelectedIndex = _areas.Items.Count - 1;
                }
                if (_areas.SelectedIndex < 0 && _areas.Items.Count > 0)
                    _areas.SelectedIndex = 0;
                _columns.Items.Clear();
                foreach (ColumnOption column in _model.Columns ?? new LList<ColumnOption>())
                {
                    _columns.Items.Add(new Item(column.Name, column));
                    if (column.Value == _model.SelectedNumberOfColumns)
                        _columns.SelectedIndex = _columns.Items.Count - 1;
                }
            }
            finally
            {
                _filling = false;
            }
            OnAreaSelected();
        }

        void OnApplicationSelected()
        {
            if (_filling || !(_applications.SelectedItem is Item item))
                return;
            _model.SelectedApplication = ((ApplicationOption)item.Value).Value;
            _model.UpdateModel(true, false);
            FillLists();
        }

        int SelectedArea
        {
            get { return (_areas.SelectedItem as Item)?.Value is AreaOption area ? area.Value : MemoryViewModel.ABSOLUTE_ADDRESS_VALUE; }
        }

        void OnAreaSelected()
        {
            if (_filling)
                return;
            _addressLabel.Text = SelectedArea == MemoryViewModel.ABSOLUTE_ADDRESS_VALUE ? Strings.AddressAbsoluteLabel : Strings.AddressAreaLabel;
            _address.Items.Clear();
            foreach (string address in _model.GetRecentAddresses(_model.SelectedApplication, SelectedArea))
                _address.Items.Add(address);
            UpdateButtons();
        }

        void UpdateButtons()
        {
            bool available = _model.MemoryViewAvailable;
            _load.Enabled = _assistant.Enabled = available;
            _write.Enabled = available && _model.MemoryViewCanWrite && _model.MemoryLoaded;
            _save.Enabled = _model.MemoryLoaded;
        }

        void LoadAddress()
        {
            int area = SelectedArea;
            ulong value;
            if (!Utilities.ConvertToUInt(_address.Text.Trim(), _model.PointerSize, out value))
            {
                MessageBox.Show(this, Strings.ErrInvalidAddress, Strings.MemoryViewCaption);
                return;
            }
            if (!_model.IsOffsetValid(area, value))
            {
                MessageBox.Show(this, Strings.ErrInvalidAddressForArea, Strings.MemoryViewCaption);
                return;
            }
            _model.Load(area, value);
            if (_model.MemoryLoaded)
                _model.AddToAddressList(area, _address.Text.Trim());
            OnAreaSelected();
            ShowMemory();
        }

        void AddressFromInputAssistant()
        {
            int area;
            ulong offset;
            if (!_model.TryGetAddressFromInputAssistant(out area, out offset))
                return;
            _areas.SelectedIndex = 0;
            _address.Text = _model.FormatAddress(offset);
            LoadAddress();
        }

        void WriteChanges()
        {
            _model.DownloadChanges();
            if (_model.AreaIndex != MemoryViewModel.ABSOLUTE_ADDRESS_VALUE || _model.MemoryLoaded)
                _model.Load(_model.AreaIndex, _model.AreaIndex == MemoryViewModel.ABSOLUTE_ADDRESS_VALUE ? _model.StartAddress : (ulong)_model.Offset);
            ShowMemory();
        }

        int Columns
        {
            get
            {
                int columns = (_columns.SelectedItem as Item)?.Value is ColumnOption option ? option.Value : MemoryViewModel.AUTO_COLUMNS_VALUE;
                return columns == MemoryViewModel.AUTO_COLUMNS_VALUE ? _model.CalcNumAutoColumns(_dump.Font, Math.Max(1, _dump.ClientSize.Width)) : columns;
            }
        }

        void ShowMemory()
        {
            UpdateButtons();
            if (_filling || !_model.MemoryLoaded)
            {
                _dump.Clear();
                return;
            }
            int caret = _dump.SelectionStart;
            LList<int> changed;
            _dump.Text = _model.FormatMemoryView(Columns, out changed);
            foreach (int position in changed)
            {
                _dump.Select(position, 2);
                _dump.SelectionColor = Color.Red;
            }
            _dump.Select(Math.Min(caret, _dump.TextLength), 0);
        }

        void OnDumpKeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
            if (!Utilities.IsHexChar(e.KeyChar))
                return;
            int position = _dump.SelectionStart;
            if (_model.TrySetNibbleAtPosition(position, Convert.ToByte(e.KeyChar.ToString(), 16)))
            {
                ShowMemory();
                _dump.Select(Math.Min(position + 1, _dump.TextLength), 0);
            }
        }

        void OnDumpKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Back && e.KeyCode != Keys.Delete)
                return;
            e.Handled = e.SuppressKeyPress = true;
            int position = _dump.SelectionStart - (e.KeyCode == Keys.Back ? 1 : 0);
            if (position < 0)
                return;
            _model.ResetNibbleAtPosition(position);
            ShowMemory();
            _dump.Select(position, 0);
        }

        sealed class Item
        {
            internal Item(string name, object value)
            {
                Name = name;
                Value = value;
            }

            internal string Name { get; }
            internal object Value { get; }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
