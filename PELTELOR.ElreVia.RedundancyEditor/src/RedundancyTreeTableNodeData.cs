// Written for this build: the value of one cell of the redundancy tree tables (text and how it is drawn).
using System.Drawing;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class RedundancyTreeTableNodeData
    {
        public RedundancyTreeTableNodeData(Image image, Image overlay, string stToolTip, string stText, string stEditText,
            Color foreColor, Color backColor, FontStyle fontStyle, bool bReadOnly, bool bError)
        {
            Image = image;
            Overlay = overlay;
            ToolTip = stToolTip;
            Text = stText;
            EditText = stEditText;
            ForeColor = foreColor;
            BackColor = backColor;
            FontStyle = fontStyle;
            ReadOnly = bReadOnly;
            Error = bError;
        }

        public Image Image { get; }
        public Image Overlay { get; }
        public string ToolTip { get; }
        public string Text { get; }
        public string EditText { get; }
        public Color ForeColor { get; }
        public Color BackColor { get; }
        public FontStyle FontStyle { get; }
        public bool ReadOnly { get; }
        public bool Error { get; }

        public override string ToString() => Text ?? string.Empty;
    }
}
