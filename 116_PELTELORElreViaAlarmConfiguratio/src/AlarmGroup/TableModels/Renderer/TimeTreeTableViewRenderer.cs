using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Adapter;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer
{
	/// <summary>
	/// The specialized renderer for the time cells handled by the <see cref="AlarmTreeTableModel"/>
	/// </summary>
	internal sealed class TimeTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer
	{
		/// <summary>
		/// converts IEC string to time
		/// </summary>
		private IConverterFromIEC _converterFromIEC;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="iMinWidth">The minimum width to render</param>
		internal TimeTreeTableViewRenderer(int iMinWidth)
			: base(iMinWidth, false)
		{			
			this._converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
		}

		/// <summary>
		/// Returns if the type of observation type is supported (since the others don't have a time property)
		/// </summary>
		/// <param name="node">The tree node</param>
		/// <returns><c>true</c> if the passed node has an <see cref="IObservationType"/> in column 1 which has time, <c>false</c> if there type has no time</returns>
		private bool IsSupported(TreeTableViewNode node)
		{
			IObservationType observation = node.CellValues[1] as IObservationType;
			if (null != observation)
			{
				// Integer range and byte bits observations have no time value.
				if (ObservationType.IntegerRange == observation.Type
					|| ObservationType.ByteBits == observation.Type)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// <see cref="ProblemIndicatingTreeTableViewRenderer.ExistsProblem"/>
		/// </summary>
		protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
		{
			if (!IsSupported(node))
            {
                // Unsupported types show placeholder text, which should not be flagged as a bad
                // duration.
                return false;
            }

            if (node.CellValues[nColumnIndex] is string)
			{
				string stCellValue = (string)node.CellValues[nColumnIndex];
				if (string.IsNullOrEmpty(stCellValue))
				{
					return false;
				}

                // A problem only when the IEC duration text cannot be parsed; an empty cell is not
                // a problem.
                try
                {
                    this._converterFromIEC.GetDuration(stCellValue);
                    return false;
                }
                catch (FormatException)
                {
                    return true;
                }
			}

			return true;

		}

		/// <summary>
		/// <see cref="ITreeTableViewRenderer.DrawCell"/>
		/// </summary>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (null == node || null == g)
			{
				return;
			}

			TreeTableView treeTableView = node.View;
			if (null == treeTableView)
			{
				return;
			}

			string stTime = null;
            Brush pBrush = null;
            if (IsSupported(node))
            {
                stTime = node.CellValues[nColumnIndex] as string;
                pBrush = this.GetForeColorBrush(node, nColumnIndex);
            }
            else
            {
                //if not supported visualize via grey text
                stTime = Strings.NotAvailable_Text;
                pBrush = ProblemIndicatingBrush;
            }
            
            // A supported cell whose value is not a string draws nothing. The brush is still
            // disposed because it was created above.
            if (null == stTime)
			{
				pBrush.Dispose();
				return;
			}

			using (pBrush)
			{
				Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);
				string stUnused = GetTruncatedText(stTime, bounds.Width, treeTableView.Font);
				g.DrawString(stUnused, treeTableView.Font, pBrush, bounds.Left, bounds.Top);
				// The problem marker is drawn while the brush is still in scope, right after the
				// text.
				base.DrawCellProblemIndicating(node, nColumnIndex, g);
			}
		}

		/// <summary>
		/// <see cref="ProblemIndicatingTreeTableViewRenderer.ConvertToString"/>
		/// </summary>
		protected override string ConvertToString(object value)
		{
			// Non-string values show as an empty string rather than failing.
			string stConvertedValue = value as string;
			if (null == stConvertedValue)
			{
				return string.Empty;
			}

			return stConvertedValue;
		}
	}
}
