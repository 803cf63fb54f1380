/*
 * Renders the write-alias result column as one small status icon per row. DrawCell skips fixed
 * devices. GetImageByValue and IsValidValue override the base renderer's mapping from cell value
 * to image, comparing the value text with the WriteAliasResult descriptions. The tooltip instead
 * parses the text as an enum name and shows that member's description.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    public class WriteAliasResultTreeTableViewRenderer : SmallImageBasedTreeTableViewRenderer, ITreeTableViewRenderer3
    {
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // A null node throws ArgumentNullException here rather than failing later on
            // node.View.
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            var scanNode = node.View.GetModelNode(node);
            var item = DeviceScanNodeEx.GetItemData(scanNode);
            if (item.FixedDevice)
            {
                return;
            }
            base.DrawCell(node, nColumnIndex, g);
        }

        public string RendererType => "WriteAliasResultTreeTableViewRenderer";

        /// <summary>
        /// Requested width is always one small system icon, whatever the cell holds.
        /// </summary>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return SystemInformation.SmallIconSize.Width;
        }

        public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            return MyLabelTreeTableViewRendererEx.FormatSerializedRepresentation(this, node, nColumnIndex);
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex) => true;

        protected override Image GetImageByValue(object value)
        {
            if (value == null)
            {
                return null;
            }

            // Comparison is case-insensitive against each result's description. Succeeded, Failed,
            // Writing and Preparing each get their own icon; any other text, None included, gets
            // no image.
            if (string.Equals(value.ToString(), EnumHelper.GetEnumDescription(WriteAliasResult.Succeeded), StringComparison.OrdinalIgnoreCase))
            {
                return Resource.StatusOK;
            }

            if (string.Equals(value.ToString(), EnumHelper.GetEnumDescription(WriteAliasResult.Failed), StringComparison.OrdinalIgnoreCase))
            {
                return Resource.StatusError;
            }

            if (string.Equals(value.ToString(), EnumHelper.GetEnumDescription(WriteAliasResult.Writing), StringComparison.OrdinalIgnoreCase))
            {
                var bmp = Resource.StatusUpdateAvailable;
                // The update-available icon is turned upside down for the writing state: rotating
                // 180 degrees and then flipping horizontally amounts to a vertical flip.
                bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
                return bmp;
            }

            if (string.Equals(value.ToString(), EnumHelper.GetEnumDescription(WriteAliasResult.Preparing), StringComparison.OrdinalIgnoreCase))
            {
                return Resource.StatusPaused;
            }
            return null;
        }

        /// <summary>
        /// A value counts only if it is non-blank and differs from None's description; that
        /// description in any letter case is rejected.
        /// </summary>
        protected override bool IsValidValue(object value)
        {
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }
            if (!string.Equals(value.ToString(), EnumHelper.GetEnumDescription(WriteAliasResult.None), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }
        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            var value = node.CellValues[nColumnIndex];
            if (value == null)
            {
                return string.Empty;
            }

            // Text that is not a WriteAliasResult name gives an empty tooltip, as does None
            // itself. Enum.TryParse here is case-sensitive and also accepts numeric strings.
            if (!Enum.TryParse<WriteAliasResult>(value.ToString(), out var writeAliasResult))
            {
                return string.Empty;
            }

            if (writeAliasResult.Equals(WriteAliasResult.None))
            {
                return string.Empty;
            }

            return EnumHelper.GetEnumDescription(writeAliasResult);
        }
    }
}
