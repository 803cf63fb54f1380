/*
 * Draws boolean string cells of the device-scan tree table as centered checked or unchecked
 * bitmaps. Rows with no device data, fixed devices and, unless drawUnknownDevice was passed,
 * devices without a description are left blank. When the view is read-only, a translucent overlay
 * dims the box. The preferred width leaves room for the bitmap plus the wider of the cell text and
 * the header text. Serialization can blank out the labels of cells that are not editable.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    class DeltaCheckBoxTreeTableViewRenderer : LabelTreeTableViewRenderer, ITreeTableViewRenderer3, ITreeTableViewRenderer2, ITreeTableViewRenderer
    {
        /// <summary>
        /// Both bitmaps come from embedded resources in the TreeTableView assembly and are shared
        /// by every instance.
        /// </summary>
        private static readonly Image s_checkedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Checked.bmp", Point.Empty);

        private static readonly Image s_uncheckedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Unchecked.bmp", Point.Empty);

        /// <summary>
        /// This stays false when the one-argument constructor is used, so devices with a null
        /// devsdesc get no checkbox.
        /// </summary>
        private readonly bool _drawUnknownDevice;

        public DeltaCheckBoxTreeTableViewRenderer(bool bPathEllipses)
          : base(bPathEllipses)
        { }

        public DeltaCheckBoxTreeTableViewRenderer(bool bPathEllipses, bool drawUnknownDevice)
        : base(bPathEllipses)
        { _drawUnknownDevice = drawUnknownDevice; }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (node.View == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }
            ITreeTableNode modelNode = node.View.GetModelNode(node);
            var deviceInfo = DeviceScanNodeEx.GetItemData(modelNode);
            if (deviceInfo == null || deviceInfo.FixedDevice)
                return;
            if (!_drawUnknownDevice && deviceInfo.devsdesc == null)
                return;
            // Only values that bool.TryParse accepts, such as "True" or "false", are drawn. Any
            // other value, including null, leaves the cell empty.
            if (bool.TryParse(modelNode.GetValue(nColumnIndex) as string, out bool result))
            {
                Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.All);
                Image image = result ? s_checkedImage : s_uncheckedImage;
                // Centers the image: with a bounds width of 60 and an image 13 wide, the image
                // starts 23 pixels from the left edge. The vertical offset is worked out the same
                // way.
                g.DrawImageUnscaled(image, bounds.Left + (bounds.Width - image.Width) / 2, bounds.Top + (bounds.Height - image.Height) / 2, image.Width, image.Height);
                if (node.View.ReadOnly)
                {
                    // An alpha of 160 paints the view's back color over the image at about 63
                    // percent opacity, so the box looks disabled.
                    using (Brush brush = new SolidBrush(Color.FromArgb(160, node.View.BackColor)))
                        g.FillRectangle(brush, bounds.Left + (bounds.Width - image.Width) / 2, bounds.Top + (bounds.Height - image.Height) / 2, image.Width, image.Height
                        );
                }
            }
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        public string RendererType
        {
            get
            {
                return "DeltaCheckBoxTreeTableViewRenderer";
            }
        }

        /// <summary>
        /// When unknown devices are not drawn, the callback returns an empty label for non-editable
        /// cells. Returning null instead makes FormatSerializedRepresentation fall back to the cell
        /// text.
        /// </summary>
        public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (_drawUnknownDevice)
                return this.FormatSerializedRepresentation(node, nColumnIndex);
            else
            {
                return this.FormatSerializedRepresentation(node, nColumnIndex, () =>
                {
                    ITreeTableNode modelNode = node?.View?.GetModelNode(node);
                    if (modelNode != null && !modelNode.IsEditable(nColumnIndex))
                        return string.Empty;

                    return null;
                });
            }
        }

        /// <summary>
        /// For example, text 40 wide, a header 55 wide and an image 13 wide give 2 + 13 + 55 = 70.
        /// An empty cell string skips measuring, which gives 2 + 13 = 15.
        /// </summary>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }
            string stringForPreferredWidth = GetStringForPreferredWidth(node, nColumnIndex);
            int num = 0;
            if (!string.IsNullOrEmpty(stringForPreferredWidth))
            {
                using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                {
                    num = TextRenderer.MeasureText(stringForPreferredWidth, font).Width;
                    int width = TextRenderer.MeasureText(view.Columns[nColumnIndex].Text, font).Width;
                    num = ((num > width) ? num : width);
                }
            }
            return 2 + s_checkedImage.Width + num;
        }
    }
}
