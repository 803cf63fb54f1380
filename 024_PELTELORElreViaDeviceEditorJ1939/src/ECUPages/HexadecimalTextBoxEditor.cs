/*
 * Text-box editor that trims the cell text and turns a leading 16# prefix into 0x before handing
 * it to the base string conversion; one shared instance is exposed through a static property.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    public class HexadecimalTextBoxEditor : TextBoxTreeTableViewEditor
    {
        private static ITreeTableViewEditor s_textBoxWithHexConversion = new HexadecimalTextBoxEditor();
        public static ITreeTableViewEditor TextBoxWithHexConversion => s_textBoxWithHexConversion;

        protected override object ConvertFromString(string stText, System.Type type)
        {
            stText = stText.Trim();
            if (stText.StartsWith("16#", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // Example: " 16#1F " is trimmed to "16#1F" and becomes "0x1F"; every "16#" in the
                // text is replaced, not only the first.
                stText = stText.Replace("16#", "0x");
            }
            return base.ConvertFromString(stText, type);
        }
    }
}
