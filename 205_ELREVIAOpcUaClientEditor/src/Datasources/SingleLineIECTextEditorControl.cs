using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;

namespace ELREVIA.OpcUaClientEditor.Datasources
{
    /// <summary>
    /// A one-line editor of an IEC expression (here: the variable that holds the configuration),
    /// bound to the object it belongs to and to the input assistant categories it offers.
    /// </summary>
    public class SingleLineIECTextEditorControl : UserControl
    {
        private readonly TextBox _textBox = new TextBox();

        public SingleLineIECTextEditorControl()
        {
            _textBox.Dock = DockStyle.Fill;
            Controls.Add(_textBox);
            Height = _textBox.PreferredHeight;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public IInputAssistantCategory[] InputAssistantCategories { get; private set; }

        public override string Text
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        public void InitializeIecTextEditor(int nProjectHandle, Guid objectGuid, IInputAssistantCategory[] categories)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            InputAssistantCategories = categories;
        }

        /// <summary>The handler is called with this control as sender whenever the text changes.</summary>
        public void AttachTextChangedEventHandler(EventHandler handler)
        {
            _textBox.TextChanged += (sender, e) => handler(this, e);
        }

        public void Select(int nStart, int nLength)
        {
            _textBox.Select(nStart, nLength);
        }
    }
}
