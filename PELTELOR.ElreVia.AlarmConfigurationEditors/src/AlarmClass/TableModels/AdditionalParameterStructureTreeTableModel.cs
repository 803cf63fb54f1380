// Written for this build: part of 116's own code that was not shipped: the table of a call notifiable's additional parameters.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
    /// <summary>One row per component of the structure: its name, type, whether it is mandatory, and the expression assigned (editable).</summary>
    public sealed class AdditionalParameterStructureTreeTableModel : AbstractTreeTableModel
    {
        internal delegate void AdditionalParameterStructureEventHandler(AdditionalParameterStructureTreeTableNode node, int iRow, int iCol, object value);

        internal event AdditionalParameterStructureEventHandler AdditionalParameterStructureChanged;

        internal AdditionalParameterStructureTreeTableModel(int nProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] categories, IInputAssistantCategory[] intelliSenseCategories, IAlarmObjectEditorModelListener listener)
        {
            UnderlyingModel.AddColumn(Strings.ParameterTableComponent_Title, HorizontalAlignment.Left, new ColumnWidthPreservingTreeTableRenderer(false), null, true);
            UnderlyingModel.AddColumn(Strings.ParameterTableType_Title, HorizontalAlignment.Left, new StructureComponentTypeTreeTableViewRenderer(80), null, true);
            UnderlyingModel.AddColumn(Strings.ParameterTableMandatory_Title, HorizontalAlignment.Center, new CheckBoxTreeTableViewRenderer(), null, true);
            var valueEditor = new StructureComponentRValueTreeTableViewRendererEditor(nProjectHandle, applObjectGuid, categories, intelliSenseCategories, 150, null, listener, this);
            UnderlyingModel.AddColumn(Strings.ParameterTableValue_Title, HorizontalAlignment.Left, valueEditor, valueEditor, true);
        }

        /// <summary>Shows these assignments (null: none).</summary>
        internal void SetStructureComponentAssignments(IStructureComponentAssignment[] assignments)
        {
            UnderlyingModel.ClearRootNodes();
            foreach (IStructureComponentAssignment assignment in assignments ?? new IStructureComponentAssignment[0])
                UnderlyingModel.AddRootNode(new AdditionalParameterStructureTreeTableNode(assignment, this));
        }

        internal void RaiseAdditionalParameterStructureChanged(AdditionalParameterStructureTreeTableNode node, int iRow, int iCol, object value)
        {
            if (AdditionalParameterStructureChanged != null)
                AdditionalParameterStructureChanged(node, iRow, iCol, value);
        }

        internal void RaiseChanged(AdditionalParameterStructureTreeTableNode node)
        {
            base.RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
        }
    }
}
