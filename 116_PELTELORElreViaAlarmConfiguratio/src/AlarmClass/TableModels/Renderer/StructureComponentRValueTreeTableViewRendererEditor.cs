using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.InputAssistant;
#pragma warning disable 1587
/// <summary>
/// Represents the PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.Renderer namespace and contains all related types.
/// </summary>
#pragma warning restore 1587
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.Renderer
{
	/// <summary>
	/// Represents the renderer and editor for structure component values.
	/// </summary>
	internal sealed class StructureComponentRValueTreeTableViewRendererEditor : SingleLineIECTextEditorControlTreeTableViewEditor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StructureComponentRValueTreeTableViewRendererEditor"/> class.
		/// </summary>
		/// <param name="iProjectHandle">The handle of the parent project.</param>
		/// <param name="applObjectGuid">The GUID of the appl object to work for.</param>
		/// <param name="inputAssistantCategories">The input assistant categories, which can be empty but wich must not be <c>null</c>.</param>
		/// <param name="intelliSenseCategories">The IntelliSense categories, which can be empty but wich must not be <c>null</c>.</param>
		/// <param name="iMinWidth">The minimum width of the new editor.</param>
		/// <param name="isRowActive">the event handler that will be called to determine whether a table row is currently active (for the purposes of drawing its cell content).</param>
		/// <param name="alarmObjectEditorModelListener">The listener that is informed about editor model events.</param>
		/// <param name="treeTableModel">The managing tree table model.</param>
		internal StructureComponentRValueTreeTableViewRendererEditor(
			int iProjectHandle,
			Guid applObjectGuid,
			IInputAssistantCategory[] inputAssistantCategories,
			IInputAssistantCategory[] intelliSenseCategories,
			int iMinWidth,
			IsRowActive isRowActive,
			IAlarmObjectEditorModelListener alarmObjectEditorModelListener,
			AbstractTreeTableModel treeTableModel)
			: base(iProjectHandle, applObjectGuid, inputAssistantCategories, intelliSenseCategories, iMinWidth, isRowActive, alarmObjectEditorModelListener, treeTableModel)
		{ }

		/// <summary>
		/// Draws the cell content.
		/// </summary>
		/// <param name="node">The node to draw the cell content for.</param>
		/// <param name="nColumnIndex">The  column index.</param>
		/// <param name="g">The graphics object to use for drawing.</param>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// The problem check always uses the type column, whatever column is being drawn.
			if(ExistsProblem(node, 1))
			{
				if((null != node) && (null != g))
				{
					TreeTableView view = node.View;
					if(null != view)
					{
						Brush forecolorbrush = GetForeColorBrush(node, nColumnIndex);
						
						Rectangle cellbounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextAndEditor);
						string tmp = null;
						// An unsupported type takes precedence over an empty mandatory value when
						// picking the hint text.
						if(HasUnsupportedType(node))
						{
							tmp = ProblemIndicatingTreeTableViewRenderer.GetTruncatedText(Strings.UnsupportedType_Error, cellbounds.Width, view.Font);
						}
						else if(IsEmptyMandatoryParameter(node))
						{
							tmp = ProblemIndicatingTreeTableViewRenderer.GetTruncatedText(Strings.PleaseEnterExpressionToAssign_Text, cellbounds.Width, view.Font);
						}
						if(null != tmp)
						{
							g.DrawString(tmp, view.Font, forecolorbrush, cellbounds.Left, cellbounds.Top);
						}
						
						// Doing the following to draw problem indicating background needed, because the base does not draw any background problem.
						DrawCellProblemIndicating(node, nColumnIndex, g);
					}
				}
			}
			else
			{
				// No problems are identifiable.
				base.DrawCell(node, nColumnIndex, g);
			}
		}

		/// <summary>
		/// Determines whether there exist problems.
		/// </summary>
		/// <param name="node">The node to check the value of.</param>
		/// <param name="nColumnIndex">The column index where problems are searching</param>
		/// <returns>Returns true, if the specified node has a problem identified. Otherwise returns false.</returns>
		protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
		{
			return (HasUnsupportedType(node) || IsEmptyMandatoryParameter(node));
		}

		/// <summary>
		/// Determines whether the type of the specified node is not supported. In such a case, no right-hand-side for assignment is available.
		/// </summary>
		/// <param name="node">The node to check.</param>
		/// <returns><c>true</c> if the specified node refers an unsupported type; otherwise <c>false</c>.</returns>
		private bool HasUnsupportedType(TreeTableViewNode node)
		{
			// A cell that is not a TypeClass at all, for example empty, counts as unsupported.
			return ! (node.CellValues[1] is TypeClass) || ! StructureComponentTypeTreeTableViewRenderer.IsSupportedType((TypeClass) node.CellValues[1]);
		}

		/// <summary>
		/// Determines whether the mandatory node has an empty right-hand side.
		/// </summary>
		/// <param name="node">The node to check.</param>
		/// <returns>Returns <c>true</c> if the specified mandatory node has an empty expression; otherwise <c>false</c>.</returns>
		private bool IsEmptyMandatoryParameter(TreeTableViewNode node)
		{
			// Column 2 holds the mandatory flag and column 3 the right-hand side text; a
			// non-string value counts as empty.
			if(node.CellValues[2] is bool)
			{
				if((bool) node.CellValues[2])
				{
					return string.IsNullOrEmpty(node.CellValues[3] as string);
				}
			}
			else
			{
				// unavailable mandatory value, only present if a supported type was found for the assignment right-hand-side.
				return true;
			}
			return false;
		}
	}
}
