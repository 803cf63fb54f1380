// Written for this build: the cell data of the configuration dialog's tree (text and colour) and its renderer.
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>A cell of the trace configuration tree: a text in a colour (a signal's graph colour), bold for records.</summary>
    public class TraceTreeData
    {
        public TraceTreeData(Color color, string stText, bool bIsVariable)
        {
            Color = color;
            Text = stText;
            IsVariable = bIsVariable;
        }

        public Color Color { get; private set; }

        public string Text { get; private set; }

        public bool IsVariable { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>Draws a TraceTreeData cell as its text.</summary>
    public class TraceTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public static readonly TraceTreeTableViewRenderer Renderer = new TraceTreeTableViewRenderer();
    }
}
