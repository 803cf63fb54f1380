/*
 * Label renderer for tree table cells with four shared instances, one for each combination of
 * path-ellipsis display and read-only handling passed to the base renderer. Its string-map form
 * matches the check box renderer's: the cell text plus a read-only flag from
 * TreeTableViewRendererHelper.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls
{
    using System.Globalization;
    using PELTELOR.ElreVia.Controls.Controls;

    public class DIALabelTreeTableViewRenderer : LabelTreeTableViewRenderer, ITreeTableViewRenderer3
    {
        public DIALabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        public DIALabelTreeTableViewRenderer(bool bPathEllipses, bool bConsiderReadOnly)
           : base(bPathEllipses, bConsiderReadOnly)
        {
        }

        /// <summary>
        /// Each of the four properties returns a static instance created once; callers share these
        /// rather than build new renderers.
        /// </summary>
        public static ITreeTableViewRenderer3 NormalString
        {
            get
            {
                return _normalString;
            }
        }

        public static ITreeTableViewRenderer3 PathString
        {
            get
            {
                return _pathString;
            }
        }

        public static ITreeTableViewRenderer3 NormalStringWithReadOnly
        {
            get
            {
                return _normalStringWithReadOnly;
            }
        }

        public static ITreeTableViewRenderer3 PathStringWithReadOnly
        {
            get
            {
                return _pathStringWithReadOnly;
            }
        }

        public string RendererType
        {
            get { return "Label"; }
        }

        /// <summary>
        /// A null node throws ArgumentNullException, and a null cell value yields an empty map, so
        /// consumers cannot count on the Label and ReadOnly keys being present. The method is
        /// virtual, so a subclass can override it to add keys.
        /// </summary>
        public virtual Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            else
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                object value = node.CellValues[nColumnIndex];
                if (value == null)
                {
                    return result;
                }
                result["Label"] = value.ToString();
                result["ReadOnly"] = TreeTableViewRendererHelper.
                    IsColumnReadOnly(node, nColumnIndex).
                    ToString(CultureInfo.InvariantCulture);

                return result;
            }
        }

        public virtual bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// The first constructor argument switches path ellipses on; the second, where given, turns
        /// on read-only handling.
        /// </summary>
        private static ITreeTableViewRenderer3 _normalString = new DIALabelTreeTableViewRenderer(false);
        private static ITreeTableViewRenderer3 _pathString = new DIALabelTreeTableViewRenderer(true);

        private static ITreeTableViewRenderer3 _normalStringWithReadOnly = new DIALabelTreeTableViewRenderer(false, true);
        private static ITreeTableViewRenderer3 _pathStringWithReadOnly = new DIALabelTreeTableViewRenderer(true, true);
    }
}
