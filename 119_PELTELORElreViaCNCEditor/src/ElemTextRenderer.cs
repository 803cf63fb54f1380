/*
 * Cell renderers for the element table: a base text renderer takes its colours from shared
 * helpers, and subclasses turn cell values into text. One maps an index into a fixed list of
 * choices, one maps a 16-bit flag mask to a comma list of names, and one lists an element's H
 * functions. RenderH picks colours from the model node: cells that are not editable get grey text,
 * and cells whose column does not apply to the element get a hatched background. Shared instances
 * are exposed through static properties.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using System.Globalization;

namespace PELTELOR.ElreVia.CNCEditor {
    internal class ElemTextRenderer : LabelTreeTableViewRenderer {
        /// <summary>
        /// Returns the shared instance created by the static field initializer below.
        /// </summary>
        public static ElemTextRenderer TextRenderer { get { return s_tr; } }

        public ElemTextRenderer() : base(false) {
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex) {
            return RenderH.GetForeColorBrush(node, nColumnIndex);
        }
        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex) {
            return RenderH.GetBackColorBrush(node, nColumnIndex);
        }
        private static ElemTextRenderer s_tr = new ElemTextRenderer();
    }


    internal class ElemFixedChoiceRenderer : ElemTextRenderer {
        public ElemFixedChoiceRenderer(IEnumerable<string> items) {
            m_items = new List<string>(items);
        }

        protected override string ConvertToString(object value) {
            // Values that are not int or lie outside 0..Count-1 show as empty text, e.g. with
            // three items 2 gives the third item and 3 gives "".
            if (value is int && ((int)value) >= 0 && ((int)value) < m_items.Count) {
                return m_items[(int)value];
            }
            return "";
        }
        private List<string> m_items;

    }

    internal class SubSetRenderer : ElemTextRenderer {
        public SubSetRenderer(IEnumerable<string> items) {
            m_items = new List<string>(items);
            // At most 16 items, because item i is bit i of a ushort mask.
            if (m_items.Count > 16) {
                throw new ArgumentException("CheckedListBoxTreeTableViewEditor");
            }
        }
        protected override string ConvertToString(object value) {
            // A string value renders empty; any other value must be a boxed ushort, or the cast
            // throws.
            if (value is string) {
                return "";
            }
            else {
                ushort us = (ushort)value;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                bool bFirst = true;
                for (int i = 0; i != m_items.Count; ++i) {
                    // Bit i selects item i, e.g. mask 5 with items A, B, C gives "A,C". Empty
                    // names are skipped and get no comma.
                    ushort item = (ushort)(1 << i);
                    if ((us & item) != 0) {
                        if(m_items[i] != "") {
                            if (!bFirst) {
                                sb.Append(",");
                            }
                            else {
                                bFirst = false;
                            }
                            sb.Append(m_items[i]);
                        }
                    }
                }
                return sb.ToString();
            }
        }

        private List<string> m_items;
    }


    internal class HFunRenderer : ElemTextRenderer {
        public static HFunRenderer Renderer { get { return s_renderer; } }
        /// <summary>
        /// Each H function becomes "H", its value, a space, "L" for absolute mode or "O" otherwise,
        /// and its position from StrH.StrFromDouble. Entries are joined by "; " and formatted with
        /// invariant culture.
        /// </summary>
        public static string ToStr(IGeoElem ge) {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool bInsertSemicolon = false;
            foreach (HFun hf in ge.Params.HFuns) {
                string st = (bInsertSemicolon) ? "; " : "";
                sb.AppendFormat(NumberFormatInfo.InvariantInfo, "{0}H{1} {2}{3}", 
                    st, hf.Value, hf.Mode == HFun.HMode.Absolute ? "L" : "O", StrH.StrFromDouble(5, hf.Pos));
                bInsertSemicolon = true;
            }
            return sb.ToString();
        }
        protected override string ConvertToString(object value) {
            if (value is string) {
                return "";
            }
            // A non-string value must be a Pair of element and geo info; only the element is used.
            Pair<IGeoElem, IGeoInfo> p = (Pair<IGeoElem, IGeoInfo>)value;
            return ToStr(p.first);
        }
        private static HFunRenderer s_renderer = new HFunRenderer();
    }

    internal static class RenderH {
        /// <summary>
        /// A new brush is created on each call: the view's fore colour for editable cells, grey
        /// otherwise.
        /// </summary>
        public static Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex) {
            ITreeTableNode modelNode = node.View.GetModelNode(node);
            if (modelNode.IsEditable(nColumnIndex)) {
                return new SolidBrush(node.View.ForeColor);
            } else {
                return new SolidBrush(Color.Gray);
            }
        }
        public static Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex) {
            ITreeTableNode ttn = node.View.GetModelNode(node);
            bool bEditable = false;
            // For a TableNode the background depends on whether the column descriptor applies to
            // the element, not on IsEditable; other nodes fall back to IsEditable.
            if (ttn is TableNode) {
                TableNode tn = (TableNode)ttn;
                IColDesc cd = tn.GetColDesc(nColumnIndex);
                bEditable = cd.IsApplicable(tn.Elem);
            }
            else {
                bEditable = ttn.IsEditable(nColumnIndex);
            }
            if (bEditable) {
                return new SolidBrush(Color.Transparent);  // editable
            }
            else {
                // A light grey diagonal hatch on a transparent ground marks cells that do not
                // apply.
                Brush foreBrush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal,
                                                           Color.LightGray,
                                                           Color.Transparent);
                return foreBrush;
            }
        }
    }
}
