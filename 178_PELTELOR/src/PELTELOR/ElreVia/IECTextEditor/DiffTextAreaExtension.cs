using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Paint background color in diff-view according to change state.
	/// </summary>
	internal class DiffTextAreaExtension : Controls.Controls.TextAreaExtension
	{
		internal DiffTextAreaExtension(Controls.Controls.SynEdControl synEdControl, TextDiffCallbackHandler textDiffCallback)
		{
			if (synEdControl == null)
			{
				throw new ArgumentNullException("synEdControl");
			}
			if (textDiffCallback == null)
			{
				throw new ArgumentNullException("textDiffCallback");
			}
			this._synEdControl = synEdControl;
			this._textDiffCallback = textDiffCallback;
		}

		/// <summary>
		/// Paints a valid line (e.g. draw line number...).
		/// </summary>
		/// <param name="g">The graphics object.</param>
		/// <param name="nScreenLine">The screen-line index.</param>
		/// <param name="nPhysicalLine">The physical-line index.</param>
		/// <param name="nStart">The x start pixel for drawing.</param>
		/// <param name="nEnd">The x end pixel for drawing.</param>
		/// <param name="y">The y start pixel (top) for drawing.</param>
		public override void PaintValidLine(System.Drawing.Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
		{
			ProjectCompare.DiffState diffState;
			ProjectCompare.AcceptState acceptState;
			// The callback is given the physical line index, which is expected to be the same
			// index as the virtual line in the diff.
			this._textDiffCallback(nPhysicalLine, out diffState, out acceptState);

			// An accept decision takes precedence over the diff state: a decided line is always
			// gold, and any other differing line is light grey.
			if (acceptState != ProjectCompare.AcceptState.Undecided)
			{
				g.FillRectangle(System.Drawing.Brushes.Gold, 0, y, this._synEdControl.Width, this._synEdControl.TextArea.LineHeight);
			}
			else if (diffState != ProjectCompare.DiffState.None)
			{
				g.FillRectangle(System.Drawing.Brushes.LightGray, 0, y, this._synEdControl.Width, this._synEdControl.TextArea.LineHeight);
			}

			// The base painting runs after the background fill, so the fill does not cover it.
			base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
		}

		#region Member variables

		private Controls.Controls.SynEdControl _synEdControl;
		private TextDiffCallbackHandler _textDiffCallback;

		#endregion
	}
}
