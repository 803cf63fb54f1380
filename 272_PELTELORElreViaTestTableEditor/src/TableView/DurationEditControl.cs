/*
 * Edits a duration cell's data in place: a drop-down picks one of four kinds, and a flow panel
 * beside it shows a text box for a count or time text, an edit button that opens a condition
 * dialog, or nothing for a single run. LoadFromData pushes the data into the controls while events
 * are muted, and SaveToData reads the text box back into the data for a given combo index. When
 * the user changes the kind, the value typed under the previous kind is saved first, then the new
 * kind is set and the view rebuilt. Reading Data saves the current selection before returning the
 * same object.
 */
using System;
using System.Windows.Forms;
using System.Linq;

using PELTELOR.ElreVia.Controls;

using Strings = PELTELOR.ElreVia.TestTableEditor.Strings;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    internal class DurationEditControl : UserControl
    {
        private static readonly string SINGLE = Strings.Single;
        private static readonly string REPEATCOUNT = Strings.Cycles;
        private static readonly string TIMESPAN = Strings.Time;
        /// <summary>
        /// The order here is what every index switch below relies on: 0 single, 1 cycles, 2 time, 3
        /// condition. CONDITION is a constant, so it already has its value here even though it is
        /// declared later.
        /// </summary>
        private static readonly string[] DURTYPES = new string[] { SINGLE, REPEATCOUNT, TIMESPAN, CONDITION };
        private const string CONDITION = "...";

        private TestTableEditor _editor;
        private DurationCellData _data;
        /// <summary>
        /// False while LoadFromData sets the selection, so the change handler does not save and
        /// reload again from inside a load.
        /// </summary>
        private bool _eventsAllowed;
        /// <summary>
        /// Index shown before the latest change. The handler saves the text box under this kind,
        /// because one text box serves both count and time.
        /// </summary>
        private int _previousIndex = -1;
        private TextBox _tbValue;
        private Button _bEditButton;

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel _tlpMain;
        private ComboBox _cbDurationType;
        private FlowLayoutPanel _flpContainer;

        public DurationEditControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The data object is edited in place, and Data returns this same instance.
        /// </summary>
        public DurationEditControl(TestTableEditor editor, DurationCellData data)
        {
            InitializeComponent();
            _editor = editor;
            _data = data;
        }

        public object Data
        {
            get
            {
                SaveToData(_cbDurationType.SelectedIndex);
                return _data;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Binding the list raises SelectedIndexChanged while _eventsAllowed is still false, so
            // the handler only records the index.
            _cbDurationType.DataSource = DURTYPES;
            LoadFromData();
        }

        void _cbDurationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_eventsAllowed)
            {
                // Example: switching from Cycles to Time with "5" typed stores Count 5 before the
                // text box is refilled with the Timespan text.
                SaveToData(_previousIndex);
                switch (_cbDurationType.SelectedIndex)
                {
                    case 0:
                        _data.DurationType = DurationType.Single;
                        break;
                    case 1:
                        _data.DurationType = DurationType.RepeatCount;
                        break;
                    case 2:
                        _data.DurationType = DurationType.Timespan;
                        break;
                    case 3:
                        _data.DurationType = DurationType.Condition;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
                LoadFromData();
            }
            // Runs even while events are muted, so selections made by loads are tracked too.
            _previousIndex = _cbDurationType.SelectedIndex;
        }

        private void LoadFromData()
        {
            _eventsAllowed = false;
            _flpContainer.Controls.Clear();
            switch (_data.DurationType)
            {
                case DurationType.Single:
                    _cbDurationType.SelectedItem = SINGLE;
                    break;
                case DurationType.RepeatCount:
                    _flpContainer.Controls.Add(ValueBox);
                    _cbDurationType.SelectedItem = REPEATCOUNT;
                    ValueBox.Text = _data.Count.ToString();
                    break;
                case DurationType.Timespan:
                    _flpContainer.Controls.Add(ValueBox);
                    _cbDurationType.SelectedItem = TIMESPAN;
                    // A null Timespan is shown as an empty box.
                    ValueBox.Text = _data.Timespan != null 
                        ? _data.Timespan 
                        : "";
                    break;
                case DurationType.Condition:
                    _flpContainer.Controls.Add(EditButton);
                    _cbDurationType.SelectedItem = CONDITION;
                    break;
                default:
                    throw new InvalidOperationException();
            }
            _eventsAllowed = true;
        }

        private void SaveToData(int nIndex)
        {
            switch (nIndex)
            {
                case 0:
                    _data.DurationType = DurationType.Single;
                    break;
                case 1:
                    _data.DurationType = DurationType.RepeatCount;
                    // If the text is not a whole number, TryParse sets Count to 0.
                    long.TryParse(_tbValue.Text, out _data.Count);
                    break;
                case 2:
                    _data.DurationType = DurationType.Timespan;
                    _data.Timespan = _tbValue.Text;
                    break;
                case 3:
                    _data.DurationType = DurationType.Condition;
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        private TextBox ValueBox
        {
            get
            {
                if (_tbValue == null)
                {
                    // Created once and reused by both the count and time kinds, so its text
                    // carries over unless a load overwrites it.
                    _tbValue = new TextBox();
                    _tbValue.Anchor = AnchorStyles.Left;
                    _tbValue.Width = 80;
                }
                return _tbValue;
            }
        }

        private Button EditButton
        {
            get
            {
                if (_bEditButton == null)
                {
                    _bEditButton = new Button();
                    _bEditButton.Anchor = AnchorStyles.Left;
                    _bEditButton.AutoSize = true;
                    _bEditButton.Text = Strings.Edit;
                    // The handler is attached only at creation, so it runs once per click.
                    _bEditButton.Click += _bEditButton_Click;
                }
                return _bEditButton;
            }
        }

        void _bEditButton_Click(object sender, EventArgs e)
        {
            // The dialog gets the same data object and is disposed when it closes. The combo and
            // text box are not reloaded afterwards.
            using (var dialog = new DurationConditionEditDialog(_editor, _data))
			{
				dialog.ShowDialog(APEnvironment.FrameForm);

			}
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// DropDownList stops free typing, so the combo's index is one of the four items or -1.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DurationEditControl));
            _tlpMain = new TableLayoutPanel();
            _cbDurationType = new ComboBox();
            _flpContainer = new FlowLayoutPanel();
            _tlpMain.SuspendLayout();
            SuspendLayout();
            // 
            // _tlpMain
            // 
            resources.ApplyResources(_tlpMain, "_tlpMain");
            _tlpMain.Controls.Add(_cbDurationType, 0, 0);
            _tlpMain.Controls.Add(_flpContainer, 1, 0);
            _tlpMain.Name = "_tlpMain";
            // 
            // _cbDurationType
            // 
            resources.ApplyResources(_cbDurationType, "_cbDurationType");
            _cbDurationType.DropDownStyle = ComboBoxStyle.DropDownList;
            _cbDurationType.FormattingEnabled = true;
            _cbDurationType.Name = "_cbDurationType";
            _cbDurationType.SelectedIndexChanged += new EventHandler(_cbDurationType_SelectedIndexChanged);
            // 
            // _flpContainer
            // 
            resources.ApplyResources(_flpContainer, "_flpContainer");
            _flpContainer.Name = "_flpContainer";
            // 
            // DurationEditControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_tlpMain);
            Name = "DurationEditControl";
            _tlpMain.ResumeLayout(false);
            _tlpMain.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
