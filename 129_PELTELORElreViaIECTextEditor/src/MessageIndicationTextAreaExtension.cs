/*
 * Underlines compiler messages on each painted line, reading them from the editor's message
 * indication controller. Errors are drawn in red; warnings are drawn in blue, but only on lines
 * without an error. Precompile messages get a wavy line and all others a double straight line.
 * Both styles share one routine that clips the message to the line and converts offsets to screen
 * coordinates.
 */
using System;

using System.Drawing;

using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.IECTextEditor
{
	internal class MessageIndicationTextAreaExtension : PELTELOR.ElreVia.Controls.Controls.TextAreaExtension
	{

		private IECTextEditor _textEditor;

		public void Initialize(IECTextEditor textEditor)
		{
			if (textEditor == null)
				throw new ArgumentNullException("textEditor");
			_textEditor = textEditor;
		}

		/// <summary>
		/// Nothing to undo, since Initialize subscribes to no events.
		/// </summary>
		public void Uninitialize()
		{
		}

		public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
		{
			base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
			DrawMessageIndications(g, nPhysicalLine);
		}

		/// <summary>
		/// Adds no tooltip of its own and defers to the base class.
		/// </summary>
		public override string GetToolTipText(int x, int y)
		{
			return base.GetToolTipText(x, y);
		}

		private void DrawMessageIndications(Graphics g, int physicalLine)
		{
			// Set on the first error found, so warnings on the same line are skipped.
			bool bHasError = false;
			foreach (MessageIndication mi in _textEditor.MessageIndicationController.GetMessageIndications(physicalLine, delegate(MessageIndication p) { return p.Severity == Severity.Error; }))
			{
				bHasError = true;
				if (mi.Precompile)
					DrawWavyMessageIndication(g, Pens.Red, mi, physicalLine);
				else
					DrawLineMessageIndication(g, Pens.Red, mi, physicalLine);
			}
			if (!bHasError)
			{
				foreach (MessageIndication mi in _textEditor.MessageIndicationController.GetMessageIndications(physicalLine, delegate(MessageIndication p) { return p.Severity == Severity.Warning; }))
				{
					if (mi.Precompile)
						DrawWavyMessageIndication(g, Pens.Blue, mi, physicalLine);
					else
						DrawLineMessageIndication(g, Pens.Blue, mi, physicalLine);
				}
			}
		}

		/// <summary>
		/// Returns false, with all outputs zero, when the message does not overlap the line, when
		/// an offset has no screen point, or when the clipped start and end fall on different
		/// screen rows.
		/// </summary>
		private bool GetPoints(int physicalLine, MessageIndication messageIndication, out int startX, out int endX, out int y)
		{
			startX = endX = y = 0;
			var doc = _textEditor.GetTextDocument(false);
			int nLineStart = doc.GetLineStartOffset(physicalLine);
			int nLineEnd = doc.GetLineStartOffset(physicalLine) + doc.GetLineLength(physicalLine);
			int nMessageStart = messageIndication.Offset;
			int nMessageEnd = messageIndication.Offset + messageIndication.Length;
			// Clips the message to the line: a line spanning 100..130 and a message at offset 120
			// with length 20 give 120..130.
			int nStart = Math.Max(nLineStart, nMessageStart);
			int nEnd = Math.Min(nLineEnd, nMessageEnd);
			if (nEnd >= nStart)
			{
				Point? ptStart = _textEditor.SynEdControl.OffsetToXY(nStart);
				Point? ptEnd = _textEditor.SynEdControl.OffsetToXY(nEnd);
				if (ptStart != null && ptEnd != null)
				{
					if (ptStart.Value.Y == ptEnd.Value.Y)
					{
						startX = ptStart.Value.X;
						endX = ptEnd.Value.X;
						// Short ranges, including empty ones, are widened to one line height so
						// they stay visible.
						if (endX - startX < _textEditor.SynEdControl.TextArea.LineHeight)
							endX = startX + _textEditor.SynEdControl.TextArea.LineHeight;
						// The mark sits 2 pixels above the bottom of the text row; y comes from
						// the offset mapping, not from the paint call's y.
						y = ptStart.Value.Y + _textEditor.SynEdControl.TextArea.LineHeight - 2;
						return true;
					}
				}
				return false;
			}
			return false;
		}

		private void DrawWavyMessageIndication(Graphics g, Pen pen, MessageIndication messageIndication, int physicalLine)
		{
			int startX, endX, y;
			if (GetPoints(physicalLine, messageIndication, out startX, out endX, out y))
			{
				// Each 4-pixel step draws a rise and a fall; starting at x 0, it goes from (0,y)
				// to (1,y-1) and then to (3,y+1).
				for (int x = startX; x < endX; x += 4)
				{
					g.DrawLine(pen, x, y, x + 1, y - 1);
					g.DrawLine(pen, x + 1, y - 1, x + 3, y + 1);
				}
			}
		}

		private void DrawLineMessageIndication(Graphics g, Pen pen, MessageIndication messageIndication, int physicalLine)
		{
			int startX, endX, y;
			if (GetPoints(physicalLine, messageIndication, out startX, out endX, out y))
			{
				// Two lines, one pixel above and one below y, form the double underline.
				g.DrawLine(pen, startX, y - 1, endX, y - 1);
				g.DrawLine(pen, startX, y + 1, endX, y + 1);
			}
		}
	}
}
