/*
 * Base for extensions that mark the statement where execution currently stands.
 * OnCurrentStatementChanged asks BPMgr for the statement on the call stack and caches its project
 * handle, object guid, instance path, line, offset, length, and whether it is the implicit return.
 * Initialize subscribes to CurrentStatementChanged and fills the cache right away; Invalidate
 * reruns the same query on demand, and Uninitialize detaches the handler. Subclasses read these
 * protected fields while painting.
 */
using System;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.TextDocument;


namespace PELTELOR.ElreVia.IECTextEditor
{
  /// <summary>
  /// Base class for painting the current statement.
  /// </summary>
  internal abstract class CurrentStatementExtension : TextAreaExtension
  {
    #region field

    protected IECTextEditor _textEditor;
    /// <summary>
    /// True only when the running statement belongs to the project, object and instance path that
    /// this editor shows.
    /// </summary>
    protected bool _bHasCurrentStatement;
    /// <summary>
    /// Passed through from GetStatementOnCallstack; the margin arrow uses it to choose yellow over
    /// green.
    /// </summary>
    protected bool _bIsOnStackTop;
    protected Int32 _nCurrentProjectHandle;
    protected Guid _currentObjectGuid;
    protected int _nCurrentLine;
    protected short _nCurrentOffset;
    protected int _nCurrentLength;
    protected string _stCurrentInstancePath;
    protected bool _bImplicitReturn;

    #endregion

    #region public methods

    public virtual void Initialize (IECTextEditor textEditor)
    {
      if (textEditor == null)
        throw new ArgumentNullException ("textEditor");
      _textEditor = textEditor;
      APEnvironment.BPMgr.CurrentStatementChanged += new EventHandler (OnCurrentStatementChanged);
      OnCurrentStatementChanged (this, EventArgs.Empty);
    }

    public virtual void Uninitialize ()
    {
      APEnvironment.BPMgr.CurrentStatementChanged -= new EventHandler (OnCurrentStatementChanged);
    }

    public void Invalidate ()
    {
      OnCurrentStatementChanged (this, EventArgs.Empty);
    }

    #endregion

    #region private methods

    private void OnCurrentStatementChanged (object sender, EventArgs e)
    {
      bool bFunctionRunning = false;
      if (_textEditor.OnlineState.OnlineApplication != Guid.Empty)
      {
        string stCurrentFunctionName = null;
        long documentId = 0;

        // The ref fields are overwritten in place, and _nCurrentLine is then replaced below by the
        // line found through the document id.
        bFunctionRunning = APEnvironment.BPMgr.GetStatementOnCallstack (
          _textEditor.OnlineState.OnlineApplication,
          ref _nCurrentProjectHandle,
          ref _currentObjectGuid,
          ref documentId,
          ref _nCurrentLength,
          ref _stCurrentInstancePath,
          ref stCurrentFunctionName,
          ref _nCurrentLine,
          ref _bIsOnStackTop);

        if (bFunctionRunning)
        {
          long lId;
          // documentId carries a packed position: its id part locates the line, and its short part
          // becomes _nCurrentOffset.
          PositionHelper.SplitPosition (documentId, out lId, out _nCurrentOffset);
          ITextDocument textDocument = _textEditor.GetTextDocument (false);
          Debug.Assert (textDocument != null);
          // A negative result, meaning no line has that id, matches no painted line, so no
          // line-based mark appears.
          _nCurrentLine = textDocument.FindLineById (lId);

          if (!_textEditor.IsImplictReturnHiddden)
          {
            long implicitReturnPosition;
            int implicitReturnLength;
            _bImplicitReturn = (APEnvironment.BPMgr.GetImplicitReturnPosition (_nCurrentProjectHandle, _currentObjectGuid, out implicitReturnPosition, out implicitReturnLength) && documentId == implicitReturnPosition);
          }

          _bHasCurrentStatement = (_nCurrentProjectHandle == _textEditor.ProjectHandle
            && _currentObjectGuid == _textEditor.ObjectGuid
            && _stCurrentInstancePath == _textEditor.OnlineState.InstancePath);
        }
        else
        {
          _bHasCurrentStatement = false;
          _bIsOnStackTop = false;
        }

        // Repaints happen only while online; when offline, the flags are cleared without a redraw.
        _textEditor.SynEdControl.MarginArea.Repaint ();
        _textEditor.SynEdControl.TextArea.Invalidate ();
      }
      else
      {
        _bHasCurrentStatement = false;
        _bIsOnStackTop = false;
      }
    }
    #endregion

  }

}
