/*
 * Renders download server cells so that empty entries invite input: a null or zero-length value
 * shows a localized placeholder prompt in italics, and any other value shows its ToString text in
 * regular style.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceRepository
{
    internal class DownloadUrlLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public DownloadUrlLabelTreeTableViewRenderer()
            : base(true)
        {
        }

        protected override string ConvertToString(object value)
        {
            if (value == null || (value is string && ((string)value).Length == 0))
            {
                return ENTER_NEW_DOWNLOAD_SERVER_HERE;
            }
            else
                return value.ToString();
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // With no model node the value stays null, so the cell is treated as empty and drawn
            // italic.
            var nodeModel = node.View.GetModelNode(node);
            var value = nodeModel != null ? nodeModel.GetValue(nColumnIndex) : null;

            if (value == null || (value is string && ((string)value).Length == 0))
            {
                return FontStyle.Italic;
            }
            else
                return FontStyle.Regular;
        }
        /// <summary>
        /// The placeholder is read from the resources once, when the type is initialized.
        /// </summary>
        static string ENTER_NEW_DOWNLOAD_SERVER_HERE = Strings.DeviceDownloadEnterNewDownloadServerHere;
    }
}
