/*
 * Replaces the label renderer for the device-scan tree table so that the first eight columns
 * reflect scan state. Text is drawn on one line and cut to 4096 characters. Columns 0 to 6 take
 * their fore color from the row's result parameter, and highlighted rows get a light coral
 * background. Column 1 shows a trailing "..." when a device has more than one description. Font
 * style adds italic for shown differences or edited extra columns, and bold for multiple
 * descriptions. The base class's private drawing helpers are reached through the reflection
 * extensions in MyLabelTreeTableViewRendererEx.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    class LabelTreeTableViewRenderEx : LabelTreeTableViewRenderer, ITreeTableViewRenderer3, ITreeTableViewRenderer2, ITreeTableViewRenderer
    {
        public LabelTreeTableViewRenderEx(bool bPathEllipses)
          : base(bPathEllipses)
        { }
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            DrawCellInternal(node, nColumnIndex, g);
        }

        public void DrawCellInternal(TreeTableViewNode node, int nColumnIndex, Graphics g)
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
            ITreeTableNode modelNode = node.View.GetModelNode(node);
            bool showMoreFunction = false;
            // ConvertToString reaches the base class's private method through reflection. A null
            // result means nothing is drawn, not even the background.
            string stValue = ConvertToString(node.CellValues[nColumnIndex]);
            var deviceInfo = DeviceScanNodeEx.GetItemData(modelNode);
            // The marker applies only to column 1, and only when the device has more than one
            // device description.
            if ( modelNode != null && deviceInfo != null && deviceInfo.DevDescCount > 1 && nColumnIndex == 1)
                showMoreFunction = true;

            if (stValue != null)
            {
                // Collapses line breaks so the text stays on one row. For example, "A\r\nB"
                // becomes "A  B"; a lone \r or \n also becomes two spaces.
                stValue = stValue.Replace("\r\n", "  ");
                stValue = stValue.Replace("\r", "  ");
                stValue = stValue.Replace("\n", "  ");
                StringFormat stringFormat = GetStringFormat(view, nColumnIndex);
                Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.All);
                bounds.X += 2;
                bounds.Width -= 2;
                using (Brush backColorBrush = GetBackColorBrush(node, nColumnIndex))
                    g.FillRectangle(backColorBrush, (RectangleF)bounds);
                Brush brush2 = null;
                // Columns 7 and above get their background filled but no text drawn.
                if ((long)nColumnIndex < 7L && modelNode != null)
                {
                    
                    // The private static overload below is used here, and it picks a color from
                    // the comparison result. If it yields null, the renderer's own brush is used
                    // instead.
                    if (deviceInfo != null && deviceInfo.AdditionalParams != null)
                    {
                        brush2 = GetForeColorBrush(this, node, nColumnIndex);
                    }

                    if (brush2 == null)
                        brush2 = this.GetForeColorBrush(node, nColumnIndex);

                    // The brush is disposed after drawing, so each fore-color source must return a
                    // new brush per call.
                    using (Brush foreColor = brush2)
                    {
                        FontStyle fontStyle = GetFontStyle(node, nColumnIndex);
                        using (Font font = new Font(view.Font, fontStyle))
                        {
                            // Text longer than 4096 characters is cut to its first 4096 before
                            // drawing.
                            if (stValue.Length > 4096)
                            {
                                stValue = stValue.Substring(0, 4096);
                            }
                            g.DrawString(stValue, font, foreColor, (RectangleF)bounds, stringFormat);
                            if (showMoreFunction)
                            {
                                // Puts the marker in a 20-pixel box at the right edge, one pixel
                                // lower. For example, bounds at X 102 and width 198 become X 280
                                // and width 20.
                                bounds.Y += 1;
                                bounds.Height -= 1;
                                bounds.X += (bounds.Width - 20);
                                bounds.Width = 20;
                                g.DrawString("...", font, foreColor, (RectangleF)bounds, stringFormat);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Columns 0 to 7 use scan-state styling. Higher columns turn italic only when their
        /// additional parameter is marked as edited.
        /// </summary>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode tableNode = node.View.GetModelNode(node);
            FontStyle fontStyle = base.GetFontStyle(node, nColumnIndex);
            if (tableNode == null || DeviceScanNodeEx.GetItemData(tableNode) == null)
                return fontStyle;

            if ((long)nColumnIndex <= 7L)
            {
                // Italic marks a device that differs from the configured one, but only while
                // differences are shown.
                if (DeviceScanNodeEx.GetItemData(tableNode).bShowDifferencesActive && !DeviceScanNodeEx.GetItemData(tableNode).bDeviceIsEqual)
                    fontStyle |= FontStyle.Italic;
                if (DeviceScanNodeEx.GetItemData(tableNode).DevDescCount > 1)
                {
                    fontStyle |= FontStyle.Bold;
                }
                return fontStyle;
            }
            else
            {
                UpdateFontStyle4Edited(node, nColumnIndex, ref fontStyle);
                return fontStyle;
            }
        }

        private void UpdateFontStyle4Edited(TreeTableViewNode node, int nColumnIndex, ref FontStyle fontStyle)
        {
            ITreeTableNode tableNode = node.View.GetModelNode(node);
            if (tableNode == null)
                return;

            var param = DeviceScanNodeEx.GetDeviceScanAdditionalParamByColIndex(tableNode, nColumnIndex);
            // Italic is added only when the parameter found for this column also has an entry in
            // AdditionalInfo with bEdited set.
            if (param != null && DeviceScanNodeEx.GetItemData(tableNode).AdditionalInfo.ContainsKey(param) && DeviceScanNodeEx.GetItemData(tableNode).AdditionalInfo[param].bEdited)
                fontStyle |= FontStyle.Italic;
        }

        /// <summary>
        /// Returns the renderer's normal brush for columns above 7, or when no device data,
        /// additional parameters or result parameter exists. Otherwise the color comes from the
        /// comparison result.
        /// </summary>
        private static Brush GetForeColorBrush(ITreeTableViewRenderer treeTableViewRenderer, TreeTableViewNode node, int nColumnIndex)
        {
            if (nColumnIndex > 7L) 
                return treeTableViewRenderer.GetForeColorBrush(node, nColumnIndex);

            ITreeTableNode tableNode = node.View.GetModelNode(node);
            if (tableNode == null || DeviceScanNodeEx.GetItemData(tableNode) == null || DeviceScanNodeEx.GetItemData(tableNode).AdditionalParams == null)
                return treeTableViewRenderer.GetForeColorBrush(node, nColumnIndex);

            // The value 104 equals DefaultTreeTableModelEx.RESULT_COL_INDEX, the compare-result
            // column.
            var additionalParam = DeviceScanNodeEx.GetDeviceScanAdditionalParamByParamIndex(tableNode, 104);
            if (additionalParam == null)
                return treeTableViewRenderer.GetForeColorBrush(node, nColumnIndex);

            return Utilities.GetResultForeColor(additionalParam.Result, node);
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        public string RendererType
        {
            get
            {
                return "LabelTreeTableViewRenderEx";
            }
        }

        public virtual Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            return this.FormatSerializedRepresentation(node, nColumnIndex);
        }

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode tableNode = node.View.GetModelNode(node);
            if (tableNode == null || DeviceScanNodeEx.GetItemData(tableNode) == null)
                return base.GetBackColorBrush(node, nColumnIndex);

            var deviceInfo = DeviceScanNodeEx.GetItemData(tableNode);
            if (deviceInfo == null)
                return base.GetBackColorBrush(node, nColumnIndex);

            // A new brush is returned here, and DrawCellInternal disposes it after filling the
            // background.
            if (deviceInfo.Highlight)
                return new SolidBrush(Color.LightCoral);

            return base.GetBackColorBrush(node, nColumnIndex);
        }
    }
}
