// Written for this build: part of 116's own code that was not shipped: the one-line editor of an IEC expression in its views and tables.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// A one-line text of an IEC expression with a button for the input assistant. It reports getting and losing the
    /// focus to its editor's view, and its text changes to the handlers attached.
    /// </summary>
    public class SingleLineIECTextEditorControl : UserControl
    {
        readonly TextBox _textBox = new TextBox();
        readonly Button _inputAssistantButton = new Button();
        IAlarmObjectEditorModelListener _listener;

        public SingleLineIECTextEditorControl()
        {
            _inputAssistantButton.Text = "...";
            _inputAssistantButton.Dock = DockStyle.Right;
            _inputAssistantButton.Width = 24;
            _textBox.Dock = DockStyle.Fill;
            Controls.Add(_textBox);
            Controls.Add(_inputAssistantButton);
            Height = _textBox.PreferredHeight;
            _textBox.GotFocus += (s, e) => _listener?.FocusGot(this, null, _textBox.SelectionStart);
            _textBox.LostFocus += (s, e) => _listener?.FocusLost(this, null);
        }

        public int ProjectHandle { get; private set; } = -1;

        public Guid ApplicationGuid { get; private set; }

        public IInputAssistantCategory[] InputAssistantCategories { get; private set; }

        public IInputAssistantCategory[] IntelliSenseCategories { get; private set; }

        public Button LaunchInputAssistantButton
        {
            get { return _inputAssistantButton; }
        }

        public override string Text
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value ?? string.Empty; }
        }

        internal void InitializeIntellisense(int nProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intelliSenseCategories, IAlarmObjectEditorModelListener listener)
        {
            ProjectHandle = nProjectHandle;
            ApplicationGuid = applObjectGuid;
            InputAssistantCategories = inputAssistantCategories;
            IntelliSenseCategories = intelliSenseCategories;
            _listener = listener;
        }

        /// <summary>The handler is called (with this control as sender) whenever the text changes.</summary>
        public void AttachEventHandler(EventHandler handler)
        {
            _textBox.TextChanged += (s, e) => handler(this, e);
        }

        public void Select(int nStart, int nLength)
        {
            _textBox.Select(Math.Max(0, nStart), Math.Max(0, nLength));
        }

        public void SetBounds(Rectangle bounds)
        {
            Bounds = bounds;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            _textBox.Focus();
        }
    }
}
