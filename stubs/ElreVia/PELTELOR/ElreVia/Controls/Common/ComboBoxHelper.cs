// Stand-in of the host (IDE core) type ComboBoxHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Common
{
    /// <summary>Helpers for combo boxes. (Members are added as parts need them.)</summary>
    public static class ComboBoxHelper
    {
        /// <summary>
        /// With bAutoAdjust, each time the list drops down it is made as wide as its widest item (never narrower than the
        /// combo box itself).
        /// </summary>
        public static void SetDropdownWithAutoAdjustment(ComboBox comboBox, bool bAutoAdjust)
        {
            if (comboBox == null)
                throw new ArgumentNullException("comboBox");
            if (!bAutoAdjust)
                return;
            comboBox.DropDown += (sender, e) =>
            {
                int nWidth = comboBox.Width;
                foreach (object item in comboBox.Items)
                {
                    nWidth = Math.Max(nWidth, TextRenderer.MeasureText(comboBox.GetItemText(item), comboBox.Font).Width + SystemInformation.VerticalScrollBarWidth);
                }
                comboBox.DropDownWidth = nWidth;
            };
        }
    }
}
