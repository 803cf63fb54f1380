// Stand-in of the host (IDE core) type ColorPicker: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A button that shows a colour and lets the user choose another one.</summary>
    public class ColorPicker : Button
    {
        Color _color = Color.Black;

        public Color Color
        {
            get { return _color; }
            set
            {
                if (_color == value)
                    return;
                _color = value;
                BackColor = value;
                SelectedColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedColorChanged;

        /// <summary>The name of the colour chosen among the named colours; null when the colour has no name (or none was chosen).</summary>
        public string SelectedNamedColor
        {
            get { return _color.IsNamedColor ? _color.Name : null; }
            set
            {
                if (value != null)
                    Color = Color.FromName(value);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (ColorDialog dialog = new ColorDialog { Color = _color })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Color = dialog.Color;
            }
        }
    }
}
