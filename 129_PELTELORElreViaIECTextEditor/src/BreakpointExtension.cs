/*
 * Keeps two per-line caches for one IEC text editor, built lazily and used by the margin and
 * text-area painters. One holds the breakpoints set on each source line; the other holds the lines
 * where a breakpoint may be placed. Both are filled from the global breakpoint manager: each code
 * position is split into an object ID, and that ID is resolved to a source line. Breakpoints at
 * the implicit return position go to the buffer's last line. Initialize must run first; after
 * that, set, cleared and changed breakpoint events drop only the active-breakpoint cache and
 * repaint the margin.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
	internal abstract class BreakpointExtension : PELTELOR.ElreVia.Controls.Controls.TextAreaExtension
	{
		protected IECTextEditor _textEditor;
		/// <summary>
		/// Maps a source line index to the breakpoints on it; null means stale, and the map is
		/// rebuilt on the next GetActiveBreakpoints enumeration.
		/// </summary>
		protected LDictionary<int, LList<IBP>> _activeBreakpointsPerLine;
		/// <summary>
		/// Lines that accept a breakpoint; null means stale, and IsValidBreakpointLine rebuilds it
		/// on its next call.
		/// </summary>
		protected LHashSet<int> _validBreakpointLines;

		/// <summary>
		/// Needs a non-null editor; subscribes to the manager's breakpoint events so that any
		/// breakpoint change discards the active cache.
		/// </summary>
		public virtual void Initialize(IECTextEditor textEditor)
		{
			if (textEditor == null)
				throw new ArgumentNullException("textEditor");
			_textEditor = textEditor;
			APEnvironment.BPMgr.BreakpointSet += new BPEventHandler(this.OnBreakpointSet);
			APEnvironment.BPMgr.BreakpointCleared += new BPEventHandler(this.OnBreakpointCleared);
			APEnvironment.BPMgr.BreakpointChanged += new BPEventHandler(this.OnBreakpointChanged);
		}

		/// <summary>
		/// Removing newly created delegates works because delegate equality compares target and
		/// method, so these match the handlers added in Initialize.
		/// </summary>
		public virtual void Uninitialize()
		{
			APEnvironment.BPMgr.BreakpointSet -= new BPEventHandler(this.OnBreakpointSet);
			APEnvironment.BPMgr.BreakpointCleared -= new BPEventHandler(this.OnBreakpointCleared);
			APEnvironment.BPMgr.BreakpointChanged -= new BPEventHandler(this.OnBreakpointChanged);
		}

		/// <summary>
		/// Setting a cache to null only marks it stale; the rebuild happens on the next query.
		/// </summary>
		public void Invalidate(bool activeBreakpoints, bool validBreakpoints)
		{
			if (activeBreakpoints)
				_activeBreakpointsPerLine = null;
			if (validBreakpoints)
				_validBreakpointLines = null;
			_textEditor.SynEdControl.MarginArea.Repaint();
		}

		/// <summary>
		/// This is an iterator, so the cache is built when enumeration starts, not when this method
		/// is called. When offline, the map stays empty and is still kept, so no breakpoints show
		/// until Invalidate clears it.
		/// </summary>
		protected IEnumerable<IBP> GetActiveBreakpoints(int nPhysicalLine)
		{
			if (_activeBreakpointsPerLine == null)
			{
				_activeBreakpointsPerLine = new LDictionary<int, LList<IBP>>();
				if (_textEditor.OnlineState.OnlineApplication != System.Guid.Empty)
				{
					IBP[] rgBreakpoint = APEnvironment.BPMgr.GetBreakpoints(_textEditor.OnlineState.OnlineApplication, _textEditor.ProjectHandle, _textEditor.ObjectGuid);
					System.Diagnostics.Debug.Assert(rgBreakpoint != null);
					long nImplicitReturnPosition;
					int nRes;
					// A hidden implicit return counts as absent, so breakpoints at its position
					// then go through the normal line lookup below.
					bool bImplicitReturnExists = APEnvironment.BPMgr.GetImplicitReturnPosition(_textEditor.ProjectHandle, _textEditor.ObjectGuid, out nImplicitReturnPosition, out nRes) && !_textEditor.IsImplictReturnHiddden;
					ITextDocument idoc = _textEditor.GetTextDocument(false);
					System.Diagnostics.Debug.Assert(idoc != null);
					foreach (IBP i in rgBreakpoint)
					{
						// Breakpoints at the implicit return have no source line of their own, so
						// they are attached to the last buffer line. For example, in a 10-line
						// buffer they go to line index 9, where ImplicitReturnExtension draws its
						// RETURN tag.
						if (bImplicitReturnExists && nImplicitReturnPosition == i.Position)
						{
							LList<IBP> bl;
							_activeBreakpointsPerLine.TryGetValue(_textEditor.SynEdControl.Buffer.LineCount-1, out bl);
							if (bl == null)
							{
								bl = new LList<IBP>();
								_activeBreakpointsPerLine[_textEditor.SynEdControl.Buffer.LineCount - 1] = bl;
							}
							bl.Add(i);
						}
						else
						{
							long nIECObjectID;
							short nIECOffset;
							PositionHelper.SplitPosition(i.Position, out nIECObjectID, out nIECOffset);
							int nSourceLine = idoc.FindLineById(nIECObjectID);
							// Positions whose object ID resolves to a negative line index are
							// dropped, so those breakpoints are never drawn.
							if (nSourceLine >= 0)
							{
								LList<IBP> bl;
								_activeBreakpointsPerLine.TryGetValue(nSourceLine, out bl);
								if (bl == null)
								{
									bl = new LList<IBP>();
									_activeBreakpointsPerLine[nSourceLine] = bl;
								}
								bl.Add(i);
							}

						}
					}
				}
			}
			LList<IBP> bps;
			_activeBreakpointsPerLine.TryGetValue(nPhysicalLine, out bps);
			if (bps != null)
			{
				foreach (IBP bp in bps)
					yield return bp;
			}
		}

		/// <summary>
		/// Builds the set once per invalidation. Breakpoint set, cleared and changed events leave
		/// it intact, so only Invalidate with validBreakpoints true refreshes it.
		/// </summary>
		protected bool IsValidBreakpointLine(int nPhysicalLine)
		{
			if (_validBreakpointLines == null)
			{
				_validBreakpointLines = new LHashSet<int>();
				long[] positions;
				int[] restVars;
				APEnvironment.BPMgr.GetBreakpointPositions(_textEditor.OnlineState.OnlineApplication, _textEditor.ProjectHandle, _textEditor.ObjectGuid, out positions, out restVars);
				long nImplicitReturnPosition;
				int nRes;
				if (positions != null)
				{
					ITextDocument idoc = _textEditor.GetTextDocument(false);
					System.Diagnostics.Debug.Assert(idoc != null);
					for (int i = 0; i < positions.Length; i++)
					{
						long nIECObjectID;
						short nIECOffset;
						PositionHelper.SplitPosition(positions[i], out nIECObjectID, out nIECOffset);
						int nSourceLine = idoc.FindLineById(nIECObjectID);
						if (nSourceLine >= 0)
						{
							_validBreakpointLines.Add(nSourceLine);
						}
					}
				}
				// The last buffer line counts as valid whenever a visible implicit return exists,
				// which matches where its breakpoints are attached.
				if (APEnvironment.BPMgr.GetImplicitReturnPosition(_textEditor.ProjectHandle, _textEditor.ObjectGuid, out nImplicitReturnPosition, out nRes) && !_textEditor.IsImplictReturnHiddden)
				{
					_validBreakpointLines.Add(_textEditor.SynEdControl.Buffer.LineCount - 1);
				}
			}
			return _validBreakpointLines.Contains(nPhysicalLine);
		}

		private void OnBreakpointSet(object sender, BPEventArgs e)
		{
			Invalidate(true, false);
		}

		private void OnBreakpointCleared(object sender, BPEventArgs e)
		{
			Invalidate(true, false);
		}

		private void OnBreakpointChanged(object sender, BPEventArgs e)
		{
			Invalidate(true, false);
		}
	}
}
