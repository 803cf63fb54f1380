/*
 * Draws one breakpoint marker per margin line. A chosen active breakpoint is painted by the
 * manager's helper; otherwise, while online on a line that accepts breakpoints, a light gray
 * circle marks where one could be set.
 */
using System;

using System.Drawing;

using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
	internal class BreakpointMarginExtension : BreakpointExtension
	{
		public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
		{
			base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
			IBP5 displayBreakpoint = null;
			// The first breakpoint is kept until a later one replaces it, either because the kept
			// one is disabled or because it has a condition and the new one is enabled. As a
			// result, an enabled unconditional breakpoint wins.
			foreach (IBP5 bp in GetActiveBreakpoints(nPhysicalLine))
			{
				if (displayBreakpoint == null
					|| displayBreakpoint.IsEnabled == false
					|| (string.IsNullOrEmpty(displayBreakpoint.Condition) == false
					&& bp.IsEnabled))
				{
					displayBreakpoint = bp;
				}
			}
			Point mid = new Point((nStart + nEnd) / 2, y + _textEditor.SynEdControl.TextArea.LineHeight / 2);
			// With a line height of 16 the radius is 5, giving a 10x10 square centred in the
			// margin cell.
			int nSizeR = _textEditor.SynEdControl.TextArea.LineHeight / 2 - 3;
			Rectangle dest = new Rectangle(mid.X - nSizeR, mid.Y - nSizeR, 2 * nSizeR, 2 * nSizeR);

			IBPHelper bph = APEnvironment.BPMgr.CreateBreakpointHelper();
			if (displayBreakpoint != null)
			{
				if (bph is IBPHelper2)
					((IBPHelper2)bph).PaintBreakpoint(displayBreakpoint, _textEditor.OnlineState.InstancePath, g, dest);
				else
					bph.PaintBreakpoint(displayBreakpoint, g, dest);
			}
			else if (_textEditor.OnlineState.OnlineApplication != System.Guid.Empty && IsValidBreakpointLine(nPhysicalLine))
				g.FillEllipse(Brushes.LightGray, dest);
		}
	}

}
