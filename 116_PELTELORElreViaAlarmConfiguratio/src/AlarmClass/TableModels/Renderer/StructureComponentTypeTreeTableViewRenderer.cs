using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
#pragma warning disable 1587
/// <summary>
/// Represents the PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.Renderer namespace and contains all related types.
/// </summary>
#pragma warning restore 1587
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.Renderer
{
	/// <summary>
	/// Implements a renderer for structure component types within additional parameter of a notfication object.
	/// </summary>
	internal sealed class StructureComponentTypeTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer
	{
		#region Implementation
		/// <summary>
		/// Determines whether the specified type is supported.
		/// </summary>
		/// <param name="type">The type to check.</param>
		/// <returns><c>true</c> if the specified type is supported; otherwise <c>false</c>.</returns>
		internal static bool IsSupportedType(TypeClass type)
		{
			return APEnvironment.CallNotifiable.IsSupportedType(type);
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="StructureComponentTypeTreeTableViewRenderer"/> class.
		/// </summary>
		/// <param name="iMinWidth">The minimum width of the renderer.</param>
		internal StructureComponentTypeTreeTableViewRenderer(int iMinWidth)
			: base(iMinWidth, false)
		{ }

		/// <summary>
		/// Determines whether there exist problems with the cell content, e.g. an error which indicates a failure to parse the content.
		/// </summary>
		/// <param name="node">The node to check the value of.</param>
		/// <param name="nColumnIndex">The column index where problems are searching</param>
		/// <returns>Returns true, if the specified node has a problem identified. Otherwise returns false.</returns>
		protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
		{
			// Any value that is not a TypeClass, or a type rejected by the notifiable service, is
			// shown as a problem.
			return ! (node.CellValues[nColumnIndex] is TypeClass) || ! IsSupportedType((TypeClass) node.CellValues[nColumnIndex]);
		}

		/// <summary>
		/// Draws the cell content.
		/// </summary>
		/// <param name="node">The node to draw the cell content for.</param>
		/// <param name="nColumnIndex">The  column index.</param>
		/// <param name="g">The graphics object to use for drawing.</param>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if((null != node) && (null != g))
			{
				TreeTableView view = node.View;
				if(null != view)
				{
					string tmp = null;
					Brush forecolorbrush = GetForeColorBrush(node, nColumnIndex);
					
					if(node.CellValues[nColumnIndex] is TypeClass)
					{
						tmp = ((TypeClass) node.CellValues[nColumnIndex]).ToString();
					}
					
					// Non-TypeClass values draw nothing, including no problem background.
					if(null != tmp)
					{
						Rectangle cellbounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextAndEditor);
						string truncatedtext = ProblemIndicatingTreeTableViewRenderer.GetTruncatedText(tmp, cellbounds.Width, view.Font);
						g.DrawString(truncatedtext, view.Font, forecolorbrush, cellbounds.Left, cellbounds.Top);
						DrawCellProblemIndicating(node, nColumnIndex, g);
					}
				}
			}
		}

		/// <summary>
		/// Converts the specified value to its string representation.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>The string representation of the specified value.</returns>
		protected override string ConvertToString(object value)
		{
			if(value is TypeClass)
			{
				return ((TypeClass) value).ToString();
			}
			return string.Empty;
		}
	}
}
