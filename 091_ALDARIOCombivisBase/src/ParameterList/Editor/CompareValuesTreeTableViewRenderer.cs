/*
 * Colors tree-table cells to compare each parameter's offline value with its device value, but
 * only while the model's editor has quick compare enabled. GetBackColorBrush chooses a color from
 * the list parameter's communication result. When that result is zero, it uses valuesEqual, which
 * compares only the bits that the parameter type occupies. Disabled compare, nodes without a
 * default entry and any exception all fall back to the base renderer's brush.
 */
using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
using ALDARIO.ParameterModel;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Base.ParameterList.Editor
{
    public class CompareValuesTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private static readonly Color COLOR_COMM_ERROR = Color.Yellow;
        private static readonly Color COLOR_VALUE_INVALID = Color.Khaki;
        private static readonly Color COLOR_VALUES_EQUAL = Color.LightGreen;
        private static readonly Color COLOR_VALUES_DIFFERENT = Color.LightCoral;

        public CompareValuesTreeTableViewRenderer() : base(false) { }

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int columnIndex)
        {
            try
            {
                if ((node.View.Model as ALDARIOParameterListModel).ParameterListEditor.IsQuickCompareEnabled)
                {
                    // Both casts use 'as', so a missing model node would cause a
                    // NullReferenceException here, which the catch below turns into the default
                    // brush.
                    IDefaultParameterListEntry parameter = (node.View.GetModelNode(node) as ALDARIOParameterListNode).ParameterListEntry as IDefaultParameterListEntry;
                    if (parameter == null)
                    {
                        return base.GetBackColorBrush(node, columnIndex);
                    }

                    // Int32.MaxValue is tested before the general nonzero check, so it gets the
                    // invalid-value color rather than the communication-error color.
                    if (parameter.ListParameter.CommunicationResult == Int32.MaxValue)
                    {
                        return new SolidBrush(COLOR_VALUE_INVALID);
                    }
                    else if (parameter.ListParameter.CommunicationResult != 0)
                    {
                        return new SolidBrush(COLOR_COMM_ERROR);
                    }
                    else if (valuesEqual(parameter.ListParameter.XML_Parameter, parameter.OfflineValue,
                                              parameter.ListParameter.Value))
                    {
                        return new SolidBrush(COLOR_VALUES_EQUAL);
                    }
                    else
                    {
                        return new SolidBrush(COLOR_VALUES_DIFFERENT);
                    }
                }
                else
                {
                    return base.GetBackColorBrush(node, columnIndex);
                }
            }
            catch (Exception)
            {
                // Any failure while resolving the model, editor, entry or parameter yields the
                // default brush instead of breaking rendering.
                return base.GetBackColorBrush(node, columnIndex);
            }
        }

        /// <summary>
        /// Masks both values to the type's width before comparing: for UINT8, 0x1FF and 0x0FF both
        /// become 0xFF and count as equal, while other types compare the full int.
        /// </summary>
        private bool valuesEqual(IXML_ParameterBaseViewModel xmlParameter, int value1, int value2)
        {
            switch (xmlParameter.ParameterType)
            {
                case ALDARIOParameterType.UINT8:
                    return (value1 & 0xff) == (value2 & 0xff);
                case ALDARIOParameterType.UINT16:
                    return (value1 & 0xffff) == (value2 & 0xffff);
                default:
                    return value1 == value2;
            }
        }
    }
}
