// Stand-in of the host (IDE core) type SingleLineIECTextEditor: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's one-line IEC expression editor, as a plain text box: no syntax colouring; the completion callback and
    /// input assistant categories are kept for the caller but the stand-in offers no completion list.
    /// </summary>
    [TypeGuid("{CAA263F7-7301-49c4-8777-36D1300AFBB5}")]
    public class SingleLineIECTextEditor : ISingleLineIECTextEditor6, ISingleLineIECTextEditor3
    {
        readonly TextBox _textBox = new TextBox { Multiline = false };

        public SingleLineIECTextEditor()
        {
            _textBox.KeyDown += (sender, e) => KeyDown?.Invoke(this, e);
        }

        public event KeyEventHandler KeyDown;

        IntelliSenseItemsCallback _intelliSenseItemsCallback;

        public Control Control => _textBox;

        public string Text
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        public Font Font
        {
            get { return _textBox.Font; }
            set { _textBox.Font = value; }
        }

        public Color ForeColor
        {
            get { return _textBox.ForeColor; }
            set { _textBox.ForeColor = value; }
        }

        public Color BackColor
        {
            get { return _textBox.BackColor; }
            set { _textBox.BackColor = value; }
        }

        public Rectangle Bounds
        {
            get { return _textBox.Bounds; }
            set { _textBox.Bounds = value; }
        }

        public IInputAssistantCategory[] InputAssistantCategories { get; set; }

        public bool AcceptsTab
        {
            get { return _textBox.AcceptsTab; }
            set { _textBox.AcceptsTab = value; }
        }

        public void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback)
        {
            _intelliSenseItemsCallback = callback;
        }

        public void SelectAll()
        {
            _textBox.SelectAll();
        }

        public void Select(int nStart, int nLength)
        {
            _textBox.Select(nStart, nLength);
        }
    }
}
