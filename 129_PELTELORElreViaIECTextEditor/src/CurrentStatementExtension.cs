/*
 * Tracks where the online application is stopped, using the breakpoint manager's call-stack query,
 * and caches it in fields that the derived painters read on each paint. The state is refreshed on
 * Initialize, on each current-statement event and on Invalidate, and every online refresh repaints
 * both the margin and the text area. A statement only counts as present when its project, object
 * and instance path match what this editor shows.
 */
using System;


using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
	internal abstract class CurrentStatementExtension : PELTELOR.ElreVia.Controls.Controls.TextAreaExtension
	{
		protected IECTextEditor _textEditor;

		/// <summary>
		/// Derived painters check this flag before using the other fields, which keep their last
		/// values when it turns false.
		/// </summary>
		protected bool _bHasCurrentStatement;
		protected bool _bIsOnStackTop;
		protected int _nCurrentProjectHandle;
		protected Guid _currentObjectGuid;
		protected int _nCurrentLine;
		protected short _nCurrentOffset;
		protected int _nCurrentLength;
		protected string _stCurrentInstancePath;
		protected bool _bImplicitReturn;

		public virtual void Initialize(IECTextEditor textEditor)
		{
			if (textEditor == null)
				throw new ArgumentNullException("textEditor");
			_textEditor = textEditor;
			APEnvironment.BPMgr.CurrentStatementChanged += new EventHandler(this.OnCurrentStatementChanged);
			// Runs once right away so that an editor opened while already stopped shows the
			// current statement without waiting for an event.
			OnCurrentStatementChanged(this, EventArgs.Empty);
		}

		public virtual void Uninitialize()
		{
			APEnvironment.BPMgr.CurrentStatementChanged -= new EventHandler(this.OnCurrentStatementChanged);
		}

		public void Invalidate()
		{
			OnCurrentStatementChanged(this, EventArgs.Empty);
		}

		void OnCurrentStatementChanged(object sender, EventArgs e)
		{
			string rStack;
			long nPosition;
			int nStackIndex;

			if (_textEditor.OnlineState.OnlineApplication != System.Guid.Empty)
			{
				// Out parameters write straight into the fields, so they are overwritten even when
				// the call returns false.
				if (APEnvironment.BPMgr.GetStatementOnCallstack(_textEditor.OnlineState.OnlineApplication, out _nCurrentProjectHandle, out _currentObjectGuid, out nPosition, out _nCurrentLength, out _stCurrentInstancePath, out rStack, out nStackIndex, out _bIsOnStackTop))
				{
					long nIECObjectID;
					PositionHelper.SplitPosition(nPosition, out nIECObjectID, out _nCurrentOffset);

					ITextDocument idoc = _textEditor.GetTextDocument(false);
					System.Diagnostics.Debug.Assert(idoc != null);
					// A negative line index matches no painted line, so nothing is drawn on a
					// line.
					_nCurrentLine = idoc.FindLineById(nIECObjectID);
					// When the implicit return is hidden, _bImplicitReturn is not updated and
					// keeps its previous value.
					if (!_textEditor.IsImplictReturnHiddden)
					{
						long nImplicitReturnPosition;
						int nRes;
						_bImplicitReturn = APEnvironment.BPMgr.GetImplicitReturnPosition(_nCurrentProjectHandle, _currentObjectGuid, out nImplicitReturnPosition, out nRes) && nPosition == nImplicitReturnPosition;
					}
					_bHasCurrentStatement = _nCurrentProjectHandle == _textEditor.ProjectHandle && _currentObjectGuid == _textEditor.ObjectGuid && _stCurrentInstancePath == _textEditor.OnlineState.InstancePath;
				}
				else
				{
					_bHasCurrentStatement = false;
					_bIsOnStackTop = false;
				}
				_textEditor.SynEdControl.MarginArea.Repaint();
				_textEditor.SynEdControl.TextArea.Invalidate();
			}
			else
			{
				_bHasCurrentStatement = false;
				_bIsOnStackTop = false;
			}
		}

		/// <summary>
		/// The result is truncated toward zero: 4 at zoom 1.3 gives 5.2, so 5.
		/// </summary>
		protected int ApplyZoomFactor(int nValue)
		{
			return (int)(nValue * _textEditor.SynEdControl.ZoomFactor);
		}
	}
}
