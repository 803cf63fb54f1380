/*
 * Draws a small RETURN tag just past the end of the last buffer line while online. The tag stands
 * for the implicit return, which the breakpoint and current-statement painters also map to that
 * line. It reuses the current-statement state from its base class for colouring and looks up
 * breakpoints at paint time. Breakpoint set, cleared and changed events, as well as
 * current-statement events, refresh that state.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Breakpoints;

namespace PELTELOR.ElreVia.IECTextEditor
{
	internal class ImplicitReturnExtension : CurrentStatementExtension
	{
		/// <summary>
		/// Initialize the extension.
		/// </summary>
		/// <param name="textEditor">The text editor which uses this extension.</param>
		public override void Initialize(IECTextEditor textEditor)
		{
			base.Initialize(textEditor);
			// These extra subscriptions are removed in Uninitialize, after the base class
			// unsubscribes.
			APEnvironment.BPMgr.BreakpointSet += new BPEventHandler(this.OnBreakpointSet);
			APEnvironment.BPMgr.BreakpointCleared += new BPEventHandler(this.OnBreakpointCleared);
			APEnvironment.BPMgr.BreakpointChanged += new BPEventHandler(this.OnBreakpointChanged);
		}

		public override void Uninitialize()
		{
			base.Uninitialize();
			APEnvironment.BPMgr.BreakpointSet -= new BPEventHandler(this.OnBreakpointSet);
			APEnvironment.BPMgr.BreakpointCleared -= new BPEventHandler(this.OnBreakpointCleared);
			APEnvironment.BPMgr.BreakpointChanged -= new BPEventHandler(this.OnBreakpointChanged);
		}

		
		public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
		{
			base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
			// Only the last buffer line gets the tag, for example index 9 of 10 lines, and only
			// while an application is online.
			if (_textEditor.OnlineState.OnlineApplication != System.Guid.Empty && nPhysicalLine == _textEditor.SynEdControl.Buffer.LineCount-1)
			{
				int nLineEndOffset = _textEditor.SynEdControl.Buffer.GetLineEndOffset(nPhysicalLine);
				int nLineEndX = _textEditor.SynEdControl.OffsetToXY(nPhysicalLine, nLineEndOffset).X;
				// Being the current statement takes priority over having a breakpoint; the
				// stack-top flag is not checked here.
				bool bIsCurrentImplicitReturn = _bHasCurrentStatement && _bImplicitReturn;
				bool bIsBreakpointEnabled;
				bool bIsBreakpoint = IsBreakpointOnImplicitReturn(out bIsBreakpointEnabled);
				// Default is dark gray on light gray; yellow when stopped at the implicit return.
				// With a breakpoint, the background is light coral if enabled or light gray if
				// disabled, and the border and text are dark coral in both cases.
				Color colorBack = Color.LightGray;
				Color colorFore = ControlPaint.Dark(colorBack);
				if (bIsCurrentImplicitReturn)
				{
					colorBack = Color.Yellow;
					colorFore = ControlPaint.Dark(colorBack);
				}
				else if (bIsBreakpoint)
				{
					colorBack = bIsBreakpointEnabled ? Color.LightCoral : Color.LightGray;
					colorFore = ControlPaint.Dark(Color.LightCoral);
				}
				// The font, brushes and pen are created on each paint and disposed by the using
				// blocks; the font is three quarters of the configured editor font size.
				using (Font f = new Font(FontFamily.GenericSansSerif, 0.75f * OptionsHelper.FontSize))
				{
					using (Brush back = new SolidBrush(colorBack))
					{
						using (Brush fore = new SolidBrush(colorFore))
						{
							using (Pen border = new Pen(colorFore))
							{
								Size sizeText = g.MeasureString("RETURN", f, -1).ToSize();
								// The box starts at the line's end X and is centred vertically: a
								// line height of 16 and a text height of 10 put its top 3 pixels
								// below y. Its width is the measured text width plus one.
								Rectangle r = new Rectangle(nLineEndX, y + (_textEditor.SynEdControl.TextArea.LineHeight - sizeText.Height) / 2, sizeText.Width + 1, sizeText.Height);
								g.FillRectangle(back, r);
								g.DrawRectangle(border, r);
								g.DrawString("RETURN", f, fore, r);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Queries the manager on every call, using the editor's instance path, and reports the
		/// first breakpoint at the implicit return position. Returns false when there is no
		/// implicit return or no breakpoint there.
		/// </summary>
		private bool IsBreakpointOnImplicitReturn(out bool bEnabled)
		{
			bEnabled = false;
			IBP[] rgBreakpoint = APEnvironment.BPMgr.GetBreakpoints(_textEditor.OnlineState.OnlineApplication, _textEditor.ProjectHandle, _textEditor.ObjectGuid,  _textEditor.OnlineState.InstancePath);
			System.Diagnostics.Debug.Assert(rgBreakpoint != null);
			long nImplicitReturnPosition;
			int nRes;
			if (!APEnvironment.BPMgr.GetImplicitReturnPosition(_textEditor.ProjectHandle, _textEditor.ObjectGuid, out nImplicitReturnPosition, out nRes))
				return false;
			foreach (IBP bp in rgBreakpoint)
			{
				if (bp.Position == nImplicitReturnPosition)
				{
					bEnabled = bp.IsEnabled;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Breakpoint events re-run the current-statement refresh, which repaints the margin and
		/// text area when online.
		/// </summary>
		private void OnBreakpointSet(object sender, BPEventArgs e)
		{
			Invalidate();
		}

		private void OnBreakpointCleared(object sender, BPEventArgs e)
		{
			Invalidate();
		}

		private void OnBreakpointChanged(object sender, BPEventArgs e)
		{
			Invalidate();
		}
	}
}
