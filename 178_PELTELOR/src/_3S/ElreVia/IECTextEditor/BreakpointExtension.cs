/*
 * Shared base for editor extensions that mark breakpoints. It keeps two per-line caches that are
 * built on demand: one maps a physical line index to the IBP entries on that line, and the other
 * holds the set of lines where a breakpoint may be placed. Initialize must run before any painting
 * because both caches read _textEditor; it also subscribes to the BPMgr set, cleared and changed
 * events, and Uninitialize removes those handlers again. Each of those events drops only the
 * active-entry cache, and the valid-line set is rebuilt only after Invalidate is called with
 * validBreakpoints true. Subclasses call GetActiveBreakpoints and IsValidBreakpointLine from their
 * paint code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.IECTextEditor
{
  internal abstract class BreakpointExtension : TextAreaExtension
  {
    protected IECTextEditor          _textEditor;
    /// <summary>
    /// Maps a line index to the IBP entries on that line, and lines without entries have no key.
    /// Null means stale, and the next GetActiveBreakpoints call rebuilds it.
    /// </summary>
    protected LDictionary<int, LList<IBP>>   _activeBreakpointsPerLine;
    /// <summary>
    /// Lines that accept a breakpoint; null means stale, and IsValidBreakpointLine rebuilds it on
    /// its next call.
    /// </summary>
    protected LHashSet<int>          _validBreakpointLines;

    #region public methods

    /// <summary>
    /// Call once before the extension paints, and pair it with Uninitialize so the three BPMgr
    /// handlers are detached again.
    /// </summary>
    public virtual void Initialize (IECTextEditor textEditor)
    {
      if (textEditor == null)
        throw new ArgumentNullException ("textEditor");
      _textEditor = textEditor;

      APEnvironment.BPMgr.BreakpointSet += OnBreakpointSet;
      APEnvironment.BPMgr.BreakpointCleared += OnBreakpointCleared;
      APEnvironment.BPMgr.BreakpointChanged += OnBreakpointChanged;
    }

    public virtual void Uninitialize ()
    {
      APEnvironment.BPMgr.BreakpointSet -= OnBreakpointSet;
      APEnvironment.BPMgr.BreakpointCleared -= OnBreakpointCleared;
      APEnvironment.BPMgr.BreakpointChanged -= OnBreakpointChanged;
    }

    /// <summary>
    /// Invalidate breakpoint and breakpoint line caches.
    /// </summary>
    /// <param name="activeBreakpoints">TRUE - breakpoint cache will be invalidated</param>
    /// <param name="validBreakpoints">TRUE - breakpoint line cache will be invalidated</param>
    public void Invalidate (bool activeBreakpoints, bool validBreakpoints)
    {
      if (activeBreakpoints)
        _activeBreakpointsPerLine = null;

      if (validBreakpoints)
        _validBreakpointLines = null;

      // The margin is repainted even when both flags are false, so Invalidate(false, false) only
      // forces a redraw; painting then rebuilds whichever cache was nulled.
      _textEditor.SynEdControl.MarginArea.Repaint ();
    }

    #endregion

    #region protected methods

    /// <summary>
    /// Yields the IBP entries whose position maps to nPhysicalLine, building the whole per-line
    /// cache on the first call after invalidation. With no online application the cache stays
    /// empty, so every line yields nothing. Because this is an iterator, the cache is built only
    /// when the caller starts enumerating.
    /// </summary>
    protected IEnumerable<IBP> GetActiveBreakpoints (int nPhysicalLine)
    {
      if (_activeBreakpointsPerLine == null)
      {
        _activeBreakpointsPerLine = new LDictionary<int, LList<IBP>> ();
        if (_textEditor.OnlineState.OnlineApplication != Guid.Empty)
        {
          IBP[] breakpoints = APEnvironment.BPMgr.GetBreakpoints (_textEditor.OnlineState.OnlineApplication,
            _textEditor.ProjectHandle,
            _textEditor.ObjectGuid,
            _textEditor.OnlineState.InstancePath);
          Debug.Assert (breakpoints != null);

          long position;
          int length;
          // An entry at the implicit return position belongs to the last buffer line, where the
          // RETURN label is painted. If the editor hides that label, the entry falls through to
          // the normal line lookup instead.
          bool implicitReturn = (APEnvironment.BPMgr.GetImplicitReturnPosition (_textEditor.ProjectHandle, _textEditor.ObjectGuid, out position, out length) && !_textEditor.IsImplictReturnHiddden);

          ITextDocument textDocument = _textEditor.GetTextDocument (false);
          Debug.Assert (textDocument != null);

          foreach (IBP bp in breakpoints)
          {
            if (implicitReturn && position == bp.Position)
            {
              // breakpoint on implicit return statement
              LList<IBP> bpList;
              // Example: in a buffer of 10 lines, implicit-return entries are filed under index 9.
              _activeBreakpointsPerLine.TryGetValue (_textEditor.SynEdControl.Buffer.LineCount - 1, out bpList);
              if (bpList == null)
              {
                bpList = new LList<IBP>();
                _activeBreakpointsPerLine[_textEditor.SynEdControl.Buffer.LineCount - 1] = bpList;
              }
              bpList.Add (bp);
            }
            else
            {
              // normal breakpoint
              long documentId;
              short offset;
              // The position packs a line id and an in-line offset. Only the id is used here, and
              // FindLineById turns it into the current line index.
              PositionHelper.SplitPosition (bp.Position, out documentId, out offset);
              int lineIndex = textDocument.FindLineById (documentId);
              // A negative index means no line has that id, so the entry is left out of the cache.
              if (lineIndex >= 0)
              {
                LList<IBP> bpList;
                _activeBreakpointsPerLine.TryGetValue (lineIndex, out bpList);
                if (bpList == null)
                {
                  bpList = new LList<IBP>();
                  _activeBreakpointsPerLine[lineIndex] = bpList;
                }
                bpList.Add (bp);
              }
            }
          }
        }
      }

      LList<IBP> list;
      // Several entries on one line come back in the order BPMgr returned them.
      _activeBreakpointsPerLine.TryGetValue (nPhysicalLine, out list);
      if (list != null)
      {
        foreach (IBP bp in list)
        {
          yield return bp;
        }
      }
    }

    /// <summary>
    /// Answers whether nPhysicalLine accepts a breakpoint, building the line set on the first call
    /// after it was nulled. Unlike GetActiveBreakpoints it queries BPMgr without checking for an
    /// online application; the margin painter checks that before calling.
    /// </summary>
    protected bool IsValidBreakpointLine (int nPhysicalLine)
    {
      // calculate lines with valid breakpoint positions
      // and save it in a hashmap
      if (_validBreakpointLines == null)
      {
        _validBreakpointLines = new LHashSet<int> ();
        long[] positions;
        int[] flags;
        APEnvironment.BPMgr.GetBreakpointPositions (
          _textEditor.OnlineState.OnlineApplication,
          _textEditor.ProjectHandle,
          _textEditor.ObjectGuid,
          out positions,
          out flags);

        // A null positions array leaves the implicit return line as the only possible entry.
        if (positions != null)
        {
          ITextDocument textDocument = _textEditor.GetTextDocument (false);
          Debug.Assert (!(textDocument == null));
          for (int i=0; i<positions.Length;i++)
          {
            long documentId;
            short offset;
            PositionHelper.SplitPosition (positions[i], out documentId, out offset);
            int lineindex = textDocument.FindLineById (documentId);
            if (lineindex >= 0)
            {
              _validBreakpointLines.Add (lineindex);
            }
          }
        }

        // mark last line for possible implicit return breakpoint
        long implicitReturnPosition;
        int implicitReturnLength;
        bool implicitReturn = APEnvironment.BPMgr.GetImplicitReturnPosition (_textEditor.ProjectHandle, _textEditor.ObjectGuid, out implicitReturnPosition, out implicitReturnLength);
        // The last line is added whenever an implicit return exists and is not hidden, even if no
        // other position maps there.
        if (implicitReturn && !_textEditor.IsImplictReturnHiddden)
        {
          _validBreakpointLines.Add (_textEditor.SynEdControl.Buffer.LineCount - 1);
        }
      }

      // Indices are physical line indices as FindLineById returns them, with the last line at
      // LineCount - 1.
      return _validBreakpointLines.Contains (nPhysicalLine);
    }

    #endregion

    #region private methods

    private void OnBreakpointSet (object sender, BPEventArgs e)
    {
      //breakpoints positions won't change, no need to invalidate them
      this.Invalidate (true, false);
    }

    /// <summary>
    /// Clearing and changing are handled like setting: the per-line entry cache is dropped and the
    /// margin is repainted.
    /// </summary>
    private void OnBreakpointCleared (object sender, BPEventArgs e)
    {
      this.Invalidate (true, false);
    }

    private void OnBreakpointChanged (object sender, BPEventArgs e)
    {
      this.Invalidate (true, false);
    }

    #endregion
  }
}
