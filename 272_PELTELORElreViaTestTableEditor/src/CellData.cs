/*
 * Plain data holders for table cells: an image with format and value strings, plus a variant
 * adding a placeholder string.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.TestTableEditor
{
    internal class ImageValueCellData : ICellData
    {
        public System.Drawing.Image Image;
        public string Format;
        public string Value;
    }

    internal class PlaceholderCellData : ImageValueCellData
    {
        public string Placeholder;
    }
}
