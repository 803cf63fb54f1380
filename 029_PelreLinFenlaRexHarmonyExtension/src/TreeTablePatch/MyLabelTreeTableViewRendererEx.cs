/*
 * Gives device-scan renderers access to private members of the platform's label renderer by
 * calling them by name through the Reflection helper. It also builds the serialized cell
 * representation used by both custom renderers. That representation is a dictionary with a Label
 * key and a ForeColor key; FontStyle appears only when no result color applies.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    internal static class MyLabelTreeTableViewRendererEx
    {
        /// <summary>
        /// Yields null when the invoked method returns something other than a string.
        /// </summary>
        internal static string ConvertToString(this ITreeTableViewRenderer treeTableViewRenderer, object value)
            => Reflection.InvokePrivateMethod(treeTableViewRenderer, "ConvertToString", new object[] { value }) as string;

        internal static StringFormat GetStringFormat(this ITreeTableViewRenderer treeTableViewRenderer, TreeTableView view, int nModelColumnIndex)
        => Reflection.InvokePrivateMethod(treeTableViewRenderer, "GetStringFormat", new object[] { view, nModelColumnIndex }) as StringFormat;

        internal static Brush GetBackColorBrush(this ITreeTableViewRenderer treeTableViewRenderer, TreeTableViewNode node, int nColumnIndex) 
        => Reflection.InvokePrivateMethod(treeTableViewRenderer, "GetBackColorBrush", new object[] { node, nColumnIndex }) as Brush;

        internal static Brush GetForeColorBrush(this ITreeTableViewRenderer treeTableViewRenderer, TreeTableViewNode node, int nColumnIndex) 
        => Reflection.InvokePrivateMethod(treeTableViewRenderer, "GetForeColorBrush", new object[] { node, nColumnIndex }) as Brush;

        /// <summary>
        /// The result is unboxed, so a null return from the invoked method throws
        /// NullReferenceException.
        /// </summary>
        internal static FontStyle GetFontStyle(this ITreeTableViewRenderer treeTableViewRenderer, TreeTableViewNode node, int nColumnIndex) 
        => (FontStyle)Reflection.InvokePrivateMethod(treeTableViewRenderer, "GetFontStyle", new object[] { node, nColumnIndex });

        /// <summary>
        /// The label comes from the callback when it returns non-null; otherwise it is the
        /// converted cell value. A callback returning string.Empty therefore blanks the label.
        /// FontStyle and ForeColor are set to empty strings when there is no model node or no
        /// parameter at index 104.
        /// </summary>
        internal static Dictionary<string, string> FormatSerializedRepresentation(this ITreeTableViewRenderer treeTableViewRenderer, TreeTableViewNode node, int nColumnIndex, Func<string> callback = null)
        {
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			if (callback != null)
			{
				string text = callback();
				if (text != null)
				{
					dictionary["Label"] = text;
				}
			}
			if (!dictionary.ContainsKey("Label"))
			{
				dictionary["Label"] = treeTableViewRenderer.ConvertToString(node.CellValues[nColumnIndex]);
			}

			ITreeTableNode modelNode = node.View.GetModelNode(node);
            if(modelNode == null)
            {
                dictionary["FontStyle"] = string.Empty;
                dictionary["ForeColor"] = string.Empty;
                return dictionary;
            }

            var additionalParam = DeviceScanNodeEx.GetDeviceScanAdditionalParamByParamIndex(modelNode, 104);
            if (additionalParam == null)
            {
                dictionary["FontStyle"] = string.Empty;
                dictionary["ForeColor"] = string.Empty;
                return dictionary;
            }

            var color = Utilities.GetResultForeColor(additionalParam.Result, node);
            // Color.ToString yields text such as "Color [Red]". On this path the FontStyle key is
            // not added.
            dictionary["ForeColor"] = color.Color.ToString();
            return dictionary;
        }

    }
}
