/*
 * Hosts a text editor for a DIN 66025 G-code program and keeps it consistent with the program
 * object held by the surrounding CNC editor. A Synchronizer pushes edited text into that object.
 * When it reports a change, the object's queue of geometric elements is rebuilt, its messages are
 * logged and QueueChanged subscribers are notified. Edits from the graphical side (moving points,
 * inserting or deleting elements, whole-program transformations) change the queue or reparse the
 * text. They then write G-code back into the buffer inside a sync transaction that is committed
 * only when every step succeeded. Caret movement and graphical selection are mirrored both ways,
 * and option changes restyle the editor.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics; //Trace
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
// using PELTELOR.ElreVia.PlotLib; (this build: nothing of it is used here, and that namespace would hide the type _PlotLib.PlotLib from the editor)
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Implements the CNC sub-editor, input assistant and online help interfaces for DIN 66025
	/// text; each instance is bound to the one CNC editor passed to its constructor.
	/// </summary>
	public class	CNCDin66025Editor : UserControl, ICNCSubEditor,
		IInputAssistantTarget,
		IHasAssociatedOnlineHelpTopic
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Owning CNC editor; it supplies the program object, project handle, object GUID, settings
		/// and the shared selection, and is never null after construction.
		/// </summary>
		private ICNCEditorI _cnceditor=null;
		/// <summary>
		/// Text control whose buffer holds the G-code; InitializeComponent configures and docks it.
		/// </summary>
		private SynEdControl _syned=null;
		/// <summary>
		/// Links the buffer to the program object; transactions started on it group buffer edits,
		/// and its Enabled flag suspends syncing.
		/// </summary>
		Synchronizer m_sync;
		/// <summary>
		/// Backing delegate for QueueChanged, invoked from DoUpdateQueue with the refreshed queue.
		/// </summary>
		private NewQueue dc;

		public CNCDin66025Editor(ICNCEditorI cnceditor)
		{
			if (cnceditor == null)
				throw new ArgumentNullException("cnceditor");
			_cnceditor = cnceditor;

			// The control must exist before InitializeComponent, which sets its properties and
			// adds it; the Synchronizer gets GetCNCObjectDin66025 so it can fetch the object
			// whenever it needs it.
			_syned = new SynEdControl();
			_syned.Buffer.TokenMarker = new TokenMarker();
			m_sync = new Synchronizer(_syned, GetCNCObjectDin66025);

			// Erforderlich für die Windws Form-Designerunterstützung
			InitializeComponent();

			// Styles are applied from the current options once here; later option changes reapply
			// them through OnOptionChanged.
			UpdateProperties();
			m_sync.ObjectChanged += new Synchronizer.ObjectChangedEventHandler(OnSyncToObject);
			_syned.CaretUpdate += new CaretUpdateEventHandler(OnCaretUpdate);
			APEnvironment.OptionStorage.OptionChanged += new OptionEventHandler(OnOptionChanged);
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Detaches each handler registered in the constructor; removing a fresh delegate works
			// because delegates compare equal by target and method.
			if( disposing )
			{
				Font.Dispose();
				APEnvironment.OptionStorage.OptionChanged -= new OptionEventHandler(OnOptionChanged);
				_syned.CaretUpdate -= new CaretUpdateEventHandler(OnCaretUpdate);
				m_sync.ObjectChanged -= new Synchronizer.ObjectChangedEventHandler(OnSyncToObject);
				m_sync.Dispose();
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Every instance reports the single DIN 66025 source type.
		/// </summary>
		public ICNCProgramSourceType	SourceType { get { return CNCDin66025Type.Singleton; }}

		#region IAbstractCNCEditor Members

		public Control	Control { get { return this; }}
		public void		Sync()
		{
			// Pushes pending buffer text into the program object; the transformations call this
			// before parsing so object info and parsed text agree.
			m_sync.Sync();
		}

		/// <summary>
		/// Turns an encoded position into a buffer selection. A REGULAR encoding uses the caller's
		/// length, any other uses the length carried by the encoding. The range is ordered and
		/// clamped to the buffer, e.g. offset 10 with length -4 selects 6..10. An invalid position,
		/// a line past the end or an offset beyond the buffer clears the selection instead.
		/// </summary>
		public void Select(long lPos, int nLength)
		{
			bool bSuccess = false;
			int iLength = 0;
			Din66025Pos.Enc type;
			if (Din66025Pos.IsValid(lPos, out type, out iLength))
			{
				Din66025Pos pos = new Din66025Pos(lPos);
				int nOverflowFixedLength = type == Din66025Pos.Enc.REGULAR ? nLength:iLength;
				if (pos.Line < LineCount)
				{
					int nPos = GetLineStartOffset(pos.Line) + pos.Column;
					if (nPos <= _syned.Buffer.Length)
					{
						int nEnd = nPos + nOverflowFixedLength;
						int nMinPos = Math.Max (Math.Min (nPos, nEnd), 0);
						int nMaxPos = Math.Min (Math.Max (nPos, nEnd), _syned.Buffer.Length);

						_syned.SetCaretPosition(nPos, true);
						_syned.SetSelection(new RangeSelection(nMinPos, nMaxPos));
						bSuccess = true;
					}
				}
			}
			if (!bSuccess)
				_syned.SetSelection(null);
		}

		/// <summary>
		/// Reports the selection as an encoded position plus signed length, anchored where the
		/// caret is. Without a selection the caret position with length 0 is used. If the caret
		/// sits at the selection end, e.g. Start 20, End 25, caret 25, the result is offset 25 on
		/// EndLine with length -5.
		/// </summary>
		public void GetSelection(out long lPos, out int nLength)
		{
			Selection [] sels = _syned.Selection;
			int nStartLine=0, nEndLine=0, nPos=0;
			if (sels.Length == 0)
			{
				nStartLine = _syned.CaretLine;
				nPos = _syned.CaretPosition;
				nLength = 0;
			}
			else
			{
				nStartLine = sels[0].StartLine;
				nEndLine = sels[0].EndLine;
				nPos = sels[0].Start;
				nLength = sels[0].End - sels[0].Start;
			}

			int iLine = nStartLine;
			if (nPos != _syned.CaretPosition)
			{
				iLine = nEndLine;
				nPos += nLength;
				nLength = -nLength;
			}

			int nCol = nPos - GetLineStartOffset(iLine);
			// The column is stored as a short, so columns above 0x7FFF cannot be encoded.
			if (nCol > 0x7FFF)
				throw new OverflowException(Strings.CNCDin66025_PositionColOverflow);

			lPos = new Din66025Pos(iLine, (short)nCol).ToPosID();
		}

		/// <summary>
		/// Orders encoded positions with -1 counted as larger than any valid position: (-1, p)
		/// gives 1, (p, -1) gives -1 and (-1, -1) gives 0.
		/// </summary>
		public int ComparePositions(long nPosition1, long nPosition2)
		{
			if (nPosition1 == -1 || nPosition2 == -1)
			{
				if (nPosition1 == nPosition2)
					return 0;
				return nPosition1 == -1 ? 1 : -1;
			}

			Din66025Pos pos1 = new Din66025Pos(nPosition1);
			Din66025Pos pos2 = new Din66025Pos(nPosition2);
			// The result is -1 when pos1 lies before pos2.
			return pos1.CompareTo(pos2);
		}
		#endregion

		#region Messages
		/// <summary>
		/// Runs after every sync: old CNC messages are cleared first so only those of the rebuilt
		/// queue remain, and subscribers are notified before the new messages are written.
		/// </summary>
		private void DoUpdateQueue(ICNCDin66025Object cnc)
		{
			Logging.ClearMessages (MessageCatCNC.Inst);
			List<ElreVia.CNCEditor.GMessage> msgs = cnc.UpdateQueue();
			if (dc != null)
				dc(((ICNCProgramSource)cnc).Queue);
			LogMessages (msgs, MessageCatCNC.Inst);
		}

		/// <summary>
		/// Instance overload that fills in this editor's project handle and object GUID.
		/// </summary>
		void Log(string stMsg, int iLine, int iCol, int iLength, Severity sev, IMessageCategory cat)
		{
			Log (stMsg, iLine, iCol, iLength, sev, cat, _cnceditor.ProjectHandle, _cnceditor.ObjectGuid);
		}
		/// <summary>
		/// Writes one message. A negative line or column gives position -1, meaning no location; a
		/// column above 0x7FFF is logged as column 0, and a length outside 0..0x7FFF as 0, so both
		/// fit their short fields.
		/// </summary>
		static void Log (string stMsg, int iLine, int iCol, int iLength, Severity sev, IMessageCategory cat, int nProj, Guid gdObj)
		{
			long lPosID = -1;
			if (iLine >= 0 && iCol >= 0)
			{
				short iColShort = iCol <= 0x7FFF? (short)iCol : (short)0;
				lPosID = new Din66025Pos(iLine, iColShort).ToPosID();
			}
			short nLen = 0;
			if (iLength >= 0 && iLength <= 0x7FFF)
				nLen = (short)iLength;

			Logging.Write (stMsg, gdObj, nProj, lPosID, nLen, sev, cat);
		}

		/// <summary>
		/// Handed to Trafos as its warning callback so transformation warnings land in the
		/// transformation category.
		/// </summary>
		void WarnTrafo (string stMsg, int iLine, int iCol, int iLength)
		{
			Log (stMsg, iLine, iCol, iLength, Severity.Warning, MessageCatTrafo.Inst);
		}

		void LogMessages (IEnumerable<GMessage> msgs, IMessageCategory cat)
		{
			foreach (GMessage m in msgs)
			{
				Log (m._stError, m._iSourceLine, m._iColumnNumber, m._iLength, Logging.ConvertSev(m.Severity), cat);
			}
		}

		/// <summary>
		/// Static variant for the static ParseProg, which has no instance to take project and
		/// object from.
		/// </summary>
		static void LogMessages (IEnumerable<GMessage> msgs, IMessageCategory cat, int nProj, Guid gdCNCObj)
		{
			foreach (GMessage m in msgs)
			{
				Log (m._stError, m._iSourceLine, m._iColumnNumber, m._iLength, Logging.ConvertSev(m.Severity), cat, nProj, gdCNCObj);
			}
		}
		#endregion

		/// <summary>
		/// Aktualisiert Inhalt des Editors von der CNCDin66025Object.
		/// </summary>
		public void	ReloadContent()
		{
			// Only reads the object. Syncing is disabled so assigning the text does not flow back
			// into the object, and the finally block re-enables it even if assignment throws. Undo
			// history is cleared only when the text changed, and the buffer is marked clean either
			// way; afterwards buffer and object must agree.
			ICNCDin66025Object cnc = GetCNCObjectDin66025 (false);
			if (cnc != null)
			{
				try
				{
					m_sync.Enabled = false;
					if (_syned.Text != cnc.TextDocument.Text)
					{
						_syned.Text = cnc.TextDocument.Text;
						_syned.Buffer.ClearUndoHistory();
					}
					_syned.Buffer.Dirty = false;
				}
				finally
				{
					m_sync.Enabled = true;
				}
				Trace.Assert (m_sync.InSync());
			}
		}

		#region Interface IEditorObjectSelection
		public void SelectionChanged(ICNCEditorSelection sel)
		{
			// Reacts only to selections made in the graphical editor. The caret handler is
			// detached while moving so OnCaretUpdate does not send the same selection back through
			// SelectObject. A negative line number leaves the caret where it is.
			if (sel != null && sel.Source==SelSource.GRAPHICAL_EDITOR)
			{
				this._syned.CaretUpdate -= new CaretUpdateEventHandler(OnCaretUpdate);
				int iLine = sel.LineNumber;
				if (iLine >= 0)
				{
					_syned.SetCaretPosition(GetLineStartOffset (iLine), true);
					_syned.SelectLine();
				}
				this._syned.CaretUpdate += new CaretUpdateEventHandler(OnCaretUpdate);
			}
		}
		#endregion

		#region Changes from the GUI in CNC class
		//all possible things done inside the GUI
		bool		ModifyStartPoint(int n, Vector3 v_W)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025(true);
			if (cnc == null)
				return false;
			using (ISyncTransaction sync = m_sync.StartTransaction())
			{
				if (cnc.Queue[n].ModifyStartPoint(v_W) && UpdateGCode(n))
				{
					sync.Commit();
					return true;
				}
				cnc.InvalidateQueue();
				return false;
			}
		}
		/// <summary>
		/// Moving an end point also moves the start point of the next element that is not
		/// administrative, so the path stays connected. That following element is rewritten before
		/// element n. If it fails, the queue is invalidated and n's line is left as it was. If the
		/// element refuses the point itself, false is returned without invalidating.
		/// </summary>
		public bool		ModifyDestPoint(int n, Vector3 v_W)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025(true);
			if (cnc == null)
				return false;
			using (ISyncTransaction sync = m_sync.StartTransaction())
			{
				if (!cnc.Queue[n].ModifyDestPoint(v_W))
					return false;
				int i=n+1;
				// Skips administrative entries; with queue [n, admin, admin, line] the loop stops
				// at n + 3, and it stops at Count when no such element follows.
				for (;i != cnc.Queue.Count && cnc.Queue[i].IsAdministrative(); ++i);

				if (i != cnc.Queue.Count)	
				{
					if (!cnc.Queue[i].ModifyStartPoint(v_W) || !UpdateGCode(i))
					{
						cnc.InvalidateQueue();
						return false;
					}
				}
				if (UpdateGCode(n))
				{
					sync.Commit();
					return true;
				}
				cnc.InvalidateQueue();
				return false;
			}
		}
		public bool		ModifyMidPoint(int n, Vector3 v_W)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025(true);
			if (cnc == null)
				return false;
			using (ISyncTransaction sync = m_sync.StartTransaction())
			{
				if (cnc.Queue[n].ModifyMidPoint(v_W) && UpdateGCode(n))
				{
					sync.Commit();
					return true;
				}
				cnc.InvalidateQueue();
				return false;
			}
		}
		/// <summary>
		/// Tangents are changed like points, but only element n is touched; neighbouring elements
		/// are not adjusted.
		/// </summary>
		public bool		ModifyTangentStart(int n, Vector3 vT_W)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025(true);
			if (cnc == null)
				return false;
			using (ISyncTransaction sync = m_sync.StartTransaction())
			{
				if (cnc.Queue[n].ModifyTangentStart(vT_W) && UpdateGCode(n))
				{
					sync.Commit();
					return true;
				}
				cnc.InvalidateQueue();
				return false;
			}
		}
		public bool		ModifyTangentDest(int n, Vector3 vT_W)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025(true);
			if (cnc == null)
				return false;
			using (ISyncTransaction sync = m_sync.StartTransaction())
			{
				if (cnc.Queue[n].ModifyTangentDest(vT_W) && UpdateGCode(n))
				{
					sync.Commit();
					return true;
				}
				cnc.InvalidateQueue();
				return false;
			}
		}
		/// <summary>
		/// iHIndex chooses which of the element's H points is replaced; otherwise handled like the
		/// other Modify methods.
		/// </summary>
		public bool		ModifyHPoint(int n, int iHIndex, Vector3 vT_W)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025(true);
			if (cnc == null)
				return false;
			using (ISyncTransaction sync = m_sync.StartTransaction())
			{
				if (cnc.Queue[n].ModifyHPoint(iHIndex, vT_W) && UpdateGCode(n))
				{
					sync.Commit();
					return true;
				}
				cnc.InvalidateQueue();
				return false;
			}
		}

		#endregion

		#region Management

		/// <summary>
		/// Übergibt einen Fehlertext wenn the Trafos nicht verwendet werden können.
		/// </summary>
		public bool		CanBeMoved(out string stError)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025(false);
			CNCDin66025ProgramInfo info = cnc.Info;

			if (info.ContainsErrors)
			{
				stError = Strings.ErrorTrafoParse;
				return false;
			}
			if (info.usedIECVars.Count != 0)
			{
				stError = Strings.ErrorVarsIncluded;
				return false;
			}
			if (info.bUsesAxesABC)
			{
				stError = Strings.ErrorAxesABC;
				return false;
			}
			stError = "";
			return true;
		}

		/// <summary>
		/// Verschiebt das ganze Teil bzw. entlang der Applikatensachse.
		/// </summary>
		public void		MoveProgram(PosInfo pos)
		{
			// Sync first so the object and its info match the text being parsed, and clear the
			// previous transformation's messages. Parse errors, already logged by ParseProg,
			// cancel the operation without changing the text.
			Sync ();
			Logging.ClearMessages (MessageCatTrafo.Inst);
			List<GElem> list = Parse (_syned.Text);
			if (list == null)
				return;

			IMetaObject ob = _cnceditor.GetObjectToRead();
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(ob);

			// The parsed elements are changed in the list, which ReplaceProgram then writes back;
			// the 3D mode flag of the CNC property is passed through.
			Trafos.MoveProgram (list, pos, prop.Use3DMode, WarnTrafo);

			ReplaceProgram (list);
		}

		/// <summary>
		/// Übergibt z.B. der Fehlertext wenn the Trafos nicht verwendet werden können.
		/// </summary>
		public bool		CanBeRotated(out string stError, out bool bContains2DElems)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025(false);
			CNCDin66025ProgramInfo info = cnc.Info;
			bContains2DElems = info.bContains2DElems;

			if (info.ContainsErrors)
			{
				stError = Strings.ErrorTrafoParse;
				return false;
			}
			if (info.usedIECVars.Count != 0)
			{
				stError = Strings.ErrorVarsIncluded;
				return false;
			}
			if (info.bContainsG56)
			{
				stError = Strings.ErrorRotateG56;
				return false;
			}
			if (info.bUsesAxesABC)
			{
				stError = Strings.ErrorAxesABC;
				return false;
			}
			stError = "";
			return true;
		}
		
		/// <summary>
		/// Dreht das ganze Teil um eine Achse.
		/// </summary>
		public void		RotateProgram(double dAngleDeg, Vector3 vAxis)
		{
			Sync ();
			Logging.ClearMessages (MessageCatTrafo.Inst);
			List<GElem> list = Parse (_syned.Text);
			if (list == null)
				return;
			IMetaObject ob = _cnceditor.GetObjectToRead();
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(ob);
			// The configured start position is handed to Trafos together with angle and axis.
			Vector3 vStart = new Vector3(prop.StartPosition.X, prop.StartPosition.Y, prop.StartPosition.Z);
			Trafos.RotateProgram (list, dAngleDeg, vAxis, vStart, prop.Use3DMode, WarnTrafo);

			ReplaceProgram (list);
		}

		public bool		CanBeScaled(out string stError)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025(false);
			CNCDin66025ProgramInfo info = cnc.Info;
			if (info.ContainsErrors)
			{
				stError = Strings.ErrorTrafoParse;
				return false;
			}
			if (info.usedIECVars.Count != 0)
			{
				stError = Strings.ErrorVarsIncluded;
				return false;
			}
			if (info.bUsesAxesABC)
			{
				stError = Strings.ErrorAxesABC;
				return false;
			}
			stError = "";
			return true;
		}
		
		/// <summary>
		/// dScale and axes are passed unchanged to Trafos; the rest follows MoveProgram.
		/// </summary>
		public void		ScaleProgram(double dScale, uint axes)
		{
			Sync ();
			Logging.ClearMessages (MessageCatTrafo.Inst);
			List<GElem> list = Parse (_syned.Text);
			if (list == null)
				return;

			IMetaObject ob = _cnceditor.GetObjectToRead();
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(ob);
			Trafos.ScaleProgram (list, dScale, axes, prop.Use3DMode, WarnTrafo);

			ReplaceProgram (list);
		}

		/// <summary>
		/// Reversal has the most checks: jumps, step suppression, G56 and G75 block it as well.
		/// </summary>
		public bool		CanBeReversed(out string stError)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025(false);
			CNCDin66025ProgramInfo info = cnc.Info;
			if (info.ContainsErrors)
			{
				stError = Strings.ErrorTrafoParse;
				return false;
			}
			if (info.usedIECVars.Count != 0)
			{
				stError = Strings.ErrorVarsIncluded;
				return false;
			}
			if (info.bContainsJumps)
			{
				stError = Strings.ErrorReverseJumps;
				return false;
			}
			if (info.bUsesStepSuppression)
			{
				stError = Strings.ErrorReverseStepSuppression;
				return false;
			}
			if (info.bContainsG56)
			{
				stError = Strings.ErrorReverseG56;
				return false;
			}
			if (info.bContainsG75)
			{
				stError = Strings.ErrorReverseG75;
				return false;
			}
			if (info.bUsesAxesABC)
			{
				stError = Strings.ErrorAxesABC;
				return false;
			}
			stError = "";
			return true;
		}

		/// <summary>
		/// Unlike the other transformations it needs the whole GProgram plus decoder arguments
		/// built from the CNC property's start position and default velocity, acceleration and
		/// deceleration values. Any message with Severity 0 cancels it, as in Parse.
		/// </summary>
		public void		ReverseDirection()
		{
			Sync ();
			Logging.ClearMessages (MessageCatTrafo.Inst);
			IMetaObject ob = _cnceditor.GetObjectToRead();
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(ob);
			GProgram program = ParseProg (_syned.Text);
			foreach (ICNCMessage msg in program.Messages)
				if (msg.Severity == 0)
					return;

			DecoderArgs args = new DecoderArgs(new PosInfo(prop.StartPosition), prop.DefaultVelocity,
				prop.DefaultAcceleration, prop.DefaultDeceleration,
				prop.DefaultVelocityFF, prop.DefaultAccelerationFF, prop.DefaultDecelerationFF, 
				prop.Use3DMode);

			IEnumerable<GElem> list = Trafos.ReverseProgram (program, args, WarnTrafo);
			ReplaceProgram (list);
		}

		/// <summary>
		/// No preconditions are checked here; Renumber itself checks whether the source type
		/// supports renumbering.
		/// </summary>
		public bool		CanBeRenumbered(out string stError)
		{
			stError = "";
			return true;
		}

		public void		Renumber()
		{
			// Checked before syncing, so an unsupported source type leaves buffer and messages
			// untouched.
			ICNCProgramSourceType tp = ((ICNCProgramSource)GetCNCObjectDin66025(false)).SourceType;
			if (!tp.SupportsRenumber)
				throw new InvalidOperationException(string.Format(Strings.RenumberNotSupported, tp.Name));

			Sync ();
			Logging.ClearMessages (MessageCatTrafo.Inst);

			GProgram program = ParseProg (_syned.Text);
			Trafos.RenumberProgram (program.Sentences, WarnTrafo);

			// The renumbered sentences are flattened back to elements with the same flags Parse
			// uses.
			ReplaceProgram(GHelpers.ToElems(program.Sentences, true, true));
		}

		void ReplaceProgram (IEnumerable<GElem> words)
		{
			using (ISyncTransaction tx = m_sync.StartTransaction())
			{
				using (new CompoundAction(this))
				{
					int nCaretLine = _syned.CaretLine;
					_syned.Text = GCodeToString(words, _syned.Text.Length);
					nCaretLine = Math.Min(nCaretLine, _syned.Buffer.LineCount - 1);
					int nStartPos = _syned.Buffer.GetLineStartOffset(nCaretLine);
					_syned.SetCaretPosition (nStartPos, true);
				}
				tx.Commit();
			}
		}

		/// <summary>
		/// A space follows every element except newline elements, so no line starts with a blank;
		/// iSizeHint, the old text length, only sets the builder's initial capacity.
		/// </summary>
		string GCodeToString (IEnumerable<GElem> words, int iSizeHint)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder (iSizeHint);
			foreach (GElem word in words)
			{
				sb.Append (word.GetTextRepresentation ());
				if (!(word is GCodeNL))
					sb.Append (' ');
			}
			return sb.ToString ();
		}

		/// <summary>
		/// Returns null when any message has Severity 0; ParseProg has logged the messages before
		/// this check.
		/// </summary>
		List<GElem> Parse(string st)
		{
			GProgram program = ParseProg(st);
			foreach (GMessage msg in program.Messages)
				if (msg.Severity == 0)
					return null;
			return new List<GElem>(GHelpers.ToElems(program.Sentences, true, true));
		}

		/// <summary>
		/// Default parse: messages are logged and SMC_CNC_REF compile mode is used.
		/// </summary>
		GProgram ParseProg(string st)
		{
			return ParseProg (st, true, CNCCompileMode.SMC_CNC_REF);
		}

		GProgram ParseProg(string st, bool bLog, CNCCompileMode cncCompileMode)
		{
			return ParseProg(st, bLog, cncCompileMode, _cnceditor.Settings, _cnceditor.ProjectHandle, _cnceditor.ObjectGuid);
		}

		/// <summary>
		/// Static so the help lookup can parse without instance state. Preprocessor state comes
		/// from the settings' preprocessor paths and the compiler version from Common.
		/// </summary>
		static GProgram ParseProg(string st, bool bLog, CNCCompileMode cncCompileMode,
			ICNCSettings settings, int nProj, Guid gdCNCObj)
		{
			GProgram program = GHelpers.Parse(st, GHelpers.GetPreprocState(settings.PathPreprocessors),
				Common.CompilerVersionToUse, cncCompileMode);
			if (bLog)
				LogMessages (program.Messages, MessageCatTrafo.Inst, nProj, gdCNCObj);
			return program;
		}

		/// <summary>
		/// Inserts gencode command at the given line.
		/// </summary>
		/// <param name="n">Queuenumber where the new command is to be inserted.</param>
		/// <param name="create">Delegate that produces the relevant infolayer.</param>
		public void	InsertObject(int n, GeoInfoCreator create)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025(true);
			if (cnc == null)
				return;
			int nPos;
			Vector3 v_W;
			string s = cnc.CreateGCode (n, create, out nPos, out v_W);
			if (s == "")
				return;
			// Captured before the edits, since a sync can clear the editor's selection in
			// OnSyncToObject.
			ICNCEditorSelection sel = _cnceditor.Selection;
			using (new CompoundAction(this))
			{
				if (n != cnc.Queue.Count)
				{
					// If the neighbour cannot take the new start point, the insertion is
					// abandoned.
					if (!ModifyStartPoint(n, v_W))
						return;
				}
				using (ISyncTransaction sync = m_sync.StartTransaction())
				{
					this._syned.SetSelectedText (new RangeSelection(nPos, nPos), s);
					sync.Commit();
				}
				// The queue is read after the insertion has been committed. When n + 1 equals its
				// count the new element is last, and the caret goes to the end of the buffer with
				// the caret handler detached. Otherwise the line of the element after it is
				// selected, but only if something was selected before.
				if (n + 1 == cnc.Queue.Count)
				{
					int iLine = LineCount - 1;
					int nEnd = GetLineStartOffset (iLine) + GetLineLength (iLine);
					_syned.CaretUpdate -= new CaretUpdateEventHandler(this.OnCaretUpdate);
					_syned.SetSelection (new RangeSelection (nEnd, nEnd));
					_syned.SetCaretPosition(nEnd, true);
					_syned.CaretUpdate += new CaretUpdateEventHandler (this.OnCaretUpdate);
				}
				else if (sel != null)
				{
					Trace.Assert(n + 1 < cnc.Queue.Count);
					int iLine = cnc.Queue[n + 1].SOURCELINE_NR;
					int nOffset = GetLineStartOffset (iLine);
					_syned.SetCaretPosition (nOffset, true);
					_syned.SelectLine ();
				}
			}
		}

		/// <summary>
		/// Deletes a line.
		/// </summary>
		/// <param name="iLine">Line that is about to be deleted.</param>
		public void DeleteLine(int iLine)
		{
			// Out-of-range lines are ignored; the caret is placed at the line's start before the
			// control's DeleteLine is called, all in one undo action and transaction.
			if (iLine >= 0 && iLine < LineCount)
			{
				using (new CompoundAction(this))
				using (ISyncTransaction tx = m_sync.StartTransaction())
				{
					_syned.SetCaretPosition(GetLineStartOffset(iLine), true);
					_syned.DeleteLine();
					tx.Commit();
				}
			}
		}
		
		/// <summary>
		/// Explicit accessors keep handlers in dc, which DoUpdateQueue invokes after each sync.
		/// </summary>
		public event NewQueue QueueChanged
		{
			add {dc += value;}
			remove {dc -= value;}
		}
		#endregion

		#region IASCIIEditableObject Members

		public bool	HasASCIIRepresentation() { return true; }
		public string	ASCIIRepresentation
		{
			get 
			{
				return _syned.Text;
			}
			set 
			{
				// The shared selection is cleared before the text is replaced, then Sync pushes
				// the new text into the object.
				_cnceditor.Selection = null;
				_syned.Text = value;
				Sync ();
			}
		}

		public string	ASCIINameExtension { get { return "cnc"; }}
		public string	ASCIINameExtensionDesc { get { return Strings.CNCDin66025_ExtensionDesc; }}


		#endregion

		#region IStandardCommands
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// Undo and redo are unavailable while a compound action is open; every other command
			// is reported as not executable.
			if (commandGuid == Guids.EditUndo)
				return !_syned.Buffer.InsideCompoundAction && _syned.CanUndo;
			if (commandGuid == Guids.EditRedo)
				return !_syned.Buffer.InsideCompoundAction && _syned.CanRedo;
			return false;
		}
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// Only undo and redo clear the selection and commit the transaction; for any other
			// GUID nothing changes.
			bool bSyncRequired=true;

			using (ISyncTransaction tx = m_sync.StartTransaction())
			{
				if (commandGuid == Guids.EditUndo)
					_syned.Undo();
				else if (commandGuid == Guids.EditRedo)
					_syned.Redo();
				else
					bSyncRequired = false;

				if (bSyncRequired)
				{
					_cnceditor.Selection = null;
					tx.Commit();
				}
			}
		}
		#endregion

		#region IRefactoring
		/// <summary>
		/// Must be paired with EndCompoundAction; while the action is open,
		/// CanExecuteStandardCommand disables undo and redo.
		/// </summary>
		public void BeginCompoundAction()
		{
			_syned.Buffer.BeginCompoundAction();
		}

		public void EndCompoundAction()
		{
			_syned.Buffer.EndCompoundAction();
		}

		public bool Empty
		{
			get
			{
				return _syned.Buffer.Length == 0;
			}
		}

		/// <summary>
		/// Converts the encoded line and column to a buffer offset and replaces nLength characters
		/// from there; it always reports success.
		/// </summary>
		public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
		{
			Din66025Pos pos = new Din66025Pos(nPosition);
			int nStart = GetLineStartOffset(pos.Line) + pos.Column;
			_syned.SetSelectedText (new RangeSelection(nStart, nStart + nLength), stReplacement);
			return true;
		}
		#endregion

		/// <summary>
		/// Rewrites the whole buffer from a queue of geometric infos via the object's generator;
		/// the selection is cleared first because line numbers change.
		/// </summary>
		public void UpdateFromQueue(List<IGeoInfo> queue)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025 (true);
			if (cnc != null)
			{
				_cnceditor.Selection = null;
				using (ISyncTransaction tx = m_sync.StartTransaction ())
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder ();
					cnc.GCodeFromQueue (sb, queue);
					_syned.Text = sb.ToString ();
					tx.Commit ();
				}
			}
		}

		#region InputAssistent Members

		/// <summary>
		/// Filter for the variables category: only variables flagged static are offered.
		/// </summary>
		static bool OnInputAssistantCallback (ElreVia.Core.LanguageModel.IPreCompileContext pcc, ElreVia.Core.LanguageModel.ISignature signature,
			ElreVia.Core.LanguageModel.IVariable variable,
			ElreVia.Core.LanguageModel.ISignature signTopLevel,
			ElreVia.Core.LanguageModel.ISignature signCurrent)
		{
			return variable.GetFlag(ElreVia.Core.LanguageModel.VarFlag.Static);
		}

		public bool IsEnabled
		{
			get { return true; }
		}
		public IInputAssistantCategory []GetInputAssistantCategories()
		{
			IVariablesInputAssistantCategory vars = APEnvironment.CreateVariablesInputAssistantCategory();
			vars.CallbackVariable = OnInputAssistantCallback;
			return new IInputAssistantCategory[] {vars};
		}
		public void InputAssistantCompleted(string stText)
		{
			if (stText != null)
			{
				int n = _syned.CaretPosition;
				// The chosen name is inserted at the caret enclosed in dollar signs; nothing is
				// inserted when the text is null.
				_syned.SetSelectedText (new RangeSelection(n, n), "$" + stText + "$");
			}
		}


		public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
		{
			get { return null; }
		}

		public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
		{
			get { return null; }
		}

		public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
		{
			get { return null; }
		}

		public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
		{
			get { return null; }
		}

		public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
		{
			get { return null; }
		}
		#endregion

		private void OnOptionChanged(object sender, OptionEventArgs e)
		{
			// Restyles only when the changed key is the text editor options key; the object cast
			// compares the key with null by reference.
			if ((object)e.OptionKey != null && e.OptionKey.Name == TextEditorOptions.SUB_KEY)
				UpdateProperties();
		}

		/// <summary>
		/// Converts an option style to the control's style, bound to the given properties.
		/// </summary>
		static SyntaxStyle Cvt (Controls.Controls.Properties prp, SHStyle s)
		{
			return new SyntaxStyle (prp, s.Fore, s.Back, s.Style);
		}

		private void UpdateProperties()
		{
			Controls.Controls.Properties prp = _syned.Properties;
			prp.UndoCount = TextEditorOptions.UndoCount;
			prp.Font = TextEditorOptions.Font;
			prp.FontSize = TextEditorOptions.FontSize;
			prp.LineHighlight = TextEditorOptions.LineHighlight;
			prp.LineHighlightColor = TextEditorOptions.LineHighlightColor;
			prp.BracketHighlight = TextEditorOptions.BracketHighlight;
			prp.BracketHighlightColor = TextEditorOptions.BracketHighlightColor;
			prp.CaretColor = TextEditorOptions.CaretColor;
			prp.SelectionColor = TextEditorOptions.SelectionColor;
			prp.MarginBackgroundColor = TextEditorOptions.MarginBackgroundColor;
			prp.MarginForegroundColor = TextEditorOptions.MarginForegroundColor;
			prp.MarginHighlightColor = TextEditorOptions.MarginHighlightColor;
			prp.MarginBracketHighlight = TextEditorOptions.MarginBracketHighlight;
			prp.MarginBracketHighlightColor = TextEditorOptions.MarginBracketHighlightColor;
			prp.MarginFocusBorderColor = TextEditorOptions.MarginFocusBorderColor;
			prp.MarginNoFocusBorderColor = TextEditorOptions.MarginNoFocusBorderColor;
			prp.MarginFont = TextEditorOptions.MarginFont;
			prp.MarginFontSize = TextEditorOptions.MarginFontSize;
			prp.MarginFontStyle = TextEditorOptions.MarginFontStyle;
			prp.MarginLineNumbers = TextEditorOptions.MarginLineNumbers;
			prp.MarginHighlightCurrentLine = TextEditorOptions.MarginHighlightCurrentLine;

			// Array.Clone gives a shallow copy, so the control receives a new array when it is
			// assigned back. KeywordOperator reuses the keyword style, and StilistError the
			// single-byte string style.
			SyntaxStyle [] styles = (SyntaxStyle [])prp.SyntaxStyles.Clone ();
			styles[(int)TextStyles.Integer] = Cvt (prp, TextEditorOptions.IntegerStyle);
			styles[(int)TextStyles.Real] = Cvt (prp, TextEditorOptions.RealStyle);
			styles[(int)TextStyles.Keyword] = Cvt (prp, TextEditorOptions.KeywordStyle);
			styles[(int)TextStyles.KeywordOperator] = Cvt (prp, TextEditorOptions.KeywordStyle);
			styles[(int)TextStyles.Operator] = Cvt (prp, TextEditorOptions.OperatorStyle);
			styles[(int)TextStyles.Identifier] = Cvt (prp, TextEditorOptions.IdentifierStyle);
			styles[(int)TextStyles.StandardString] = Cvt (prp, TextEditorOptions.SingleByteStringStyle);
			styles[(int)TextStyles.Comment] = Cvt (prp, TextEditorOptions.CommentStyle);
			styles[(int)TextStyles.SyntaxError] = Cvt (prp, TextEditorOptions.ErrorStyle);
			styles[(int)TextStyles.StilistError] = Cvt (prp, TextEditorOptions.SingleByteStringStyle);
			
			prp.SyntaxStyles = styles;
		}

		/// <summary>
		/// Keyword for the G code on the caret line, e.g. G1; null for M sentences or when no
		/// sentence starts on that line.
		/// </summary>
		public string	GetOnlineHelpKeyword()
		{
			return GetPageOrKeyword (_syned.Text, _syned.CaretLine, _cnceditor.Settings,
				_cnceditor.ProjectHandle, _cnceditor.ObjectGuid).second;
		}
		/// <summary>
		/// A known page gives a path inside core_SoftMotion.chm, and no keyword gives the general
		/// editor page. A G keyword without a page returns null, leaving only the keyword. For
		/// example, G1 maps to cnc_line.htm, while G7 yields keyword G7 and no URL.
		/// </summary>
		public string	GetOnlineHelpUrl()
		{
			var pair = GetPageOrKeyword (_syned.Text, _syned.CaretLine, _cnceditor.Settings,
				_cnceditor.ProjectHandle, _cnceditor.ObjectGuid);
			if (pair.first != null)
				return "core_SoftMotion.chm::/" + pair.first;
			if (pair.second == null)
				return "f_cnc_editor.htm";
			return null;
		}

		static Pair<string, string> GetPageOrKeyword (string stText, int nCaretLine,
			ICNCSettings settings, int nProj, Guid gdCNCObj)
		{
			// Parsed without logging so help lookups do not touch the message list.
			GProgram program = ParseProg (stText, false, CNCCompileMode.SMC_CNC_REF, settings,
				nProj, gdCNCObj);
			// Takes the first sentence whose source line is the caret line; -1 means none starts
			// there.
			int nPos = GHelpers.FindFirst <GSentence> (program.Sentences, delegate (GSentence s)
				{return s.SourceLine == nCaretLine;});
			string stPage = null, stKeyword = null;
			if (nPos != -1)
			{
				GSentence stencode = program.Sentences[nPos];
				switch (stencode.Type)
				{
				case GSentence.Category.M:
					stPage = "cnc_mfunction.htm";
					break;
				case GSentence.Category.G:
					// Formatted with the invariant culture so the keyword, e.g. G17, does not
					// depend on locale.
					stKeyword = String.Format ("G{0}",
						stencode.Value.ToString(NumberFormatInfo.InvariantInfo));
					switch (stencode.Value)
				{
				case 0:
				case 92:
					stPage = "cnc_positioning.htm";
					break;
				case 1:
					stPage = "cnc_line.htm";
					break;
				case 2:
				case 3:
					stPage = "cnc_arc.htm";
					break;
				case 4:
					stPage = "cnc_delay_time.htm";
					break;
				case 5:
				case 10:
					stPage = "cnc_spline.htm";
					break;
				case 6:
					stPage = "cnc_parabola.htm";
					break;
				case 8:
				case 9:
					stPage = "cnc_ellipse.htm";
					break;
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
					stPage = "cnc_3dmode.htm";
					break;
				case 20:
				case 36:
				case 37:
					stPage = "cnc_jump.htm";
					break;
				case 40:
				case 41:
				case 42:
				case 50:
				case 51:
				case 52:
				case 60:
				case 61:
					stPage = "cnc_preprocessor.htm";
					break;
				case 53:
				case 54:
				case 55:
				case 56:
					stPage = "cnc_coordinateshift.htm";
					break;
				case 90:
				case 91:
				case 98:
				case 99:
					stPage = "cnc_modes.htm";		
					break;
				case 75:
					stPage = "cnc_time_synchronisation_with_interpolator.htm";
					break;

				// G numbers not listed keep their keyword but get no page.
				default:
					break;
					}   //switch (stencode.Value)
					break;  //case Gcode
				}   //switch (stencode.Type)
			}
			return Fun.Pair (stPage, stKeyword);
		}

		/// <summary>
		/// bToModify is passed to GetCNCProgram, and null comes back when there is no program. The
		/// source object is cast directly, so another source type throws InvalidCastException.
		/// </summary>
		private ICNCDin66025Object GetCNCObjectDin66025(bool bToModify)
		{
			ICNCObjectI ob = _cnceditor.GetCNCProgram(bToModify);
			return ob == null ? null : ((ICNCDin66025Object)ob.SourceObject);
		}

		int LineCount { get { return _syned.Buffer.LineCount; }}
		int GetLineStartOffset(int iLine) { return _syned.Buffer.GetLineStartOffset(iLine); }
		int GetLineLength(int iLine) { return _syned.Buffer.GetLineLength(iLine); }

		/// <summary>
		/// Regenerates the source line of queue element iObj. Lines holding more than one object
		/// are refused, since replacing the whole line would rewrite the others too. Offset and
		/// length of the line are read before the object produces new text, and an empty result
		/// counts as failure.
		/// </summary>
		bool UpdateGCode(int iObj)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025(true);
			if (cnc == null)
				return false;
			int iLine = cnc.Queue[iObj].SOURCELINE_NR;

			if (cnc.GetObjectsOfLine(iLine).Count > 1)
				return false;

			int nPosStart = GetLineStartOffset(iLine);
			int nLenStart = GetLineLength(iLine);

			string stGCode = cnc.UpdateGCode(iObj);
			if (stGCode != "")
			{
				_syned.SetSelectedText(new RangeSelection(nPosStart, nPosStart + nLenStart), stGCode);
				return true;
			}
			return false;
		}

		#region Vom Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CNCDin66025Editor));
			this.SuspendLayout();
			// 
			// _syned
			// 
			this._syned.CaretPosition = 0;
			this._syned.ControlReturnForNewline = false;
			this._syned.Dock = System.Windows.Forms.DockStyle.Fill;
			this._syned.FirstLine = 0;
			this._syned.HorizontalOffset = 0;
			this._syned.Location = new System.Drawing.Point(0, 0);
			this._syned.MultiSelect = false;
			this._syned.Name = "_syned";
			this._syned.Overwrite = false;
			this._syned.SelectedText = null;
			this._syned.Selection = new Selection[0];
			this._syned.SingleLine = false;
			this._syned.Size = new System.Drawing.Size(150, 150);
			this._syned.TabIndex = 0;
			// 
			// CNCDin66025Editor
			// 
			this.Controls.Add(this._syned);
			resources.ApplyResources(this, "$this");
			this.Name = "CNCDin66025Editor";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Each caret move onto a line with objects selects that line in the CNC editor, unless it
		/// is already selected, which avoids repeated SelectObject calls while moving within a
		/// line.
		/// </summary>
		private void OnCaretUpdate (object sender, EventArgs e)
		{
			ICNCDin66025Object cnc = GetCNCObjectDin66025 (false);
			List<int> objs = cnc.GetObjectsOfLine (_syned.CaretLine);
			if (objs.Count > 0)
			{
				if (_cnceditor.Selection==null || _cnceditor.Selection.LineNumber != _syned.CaretLine)
					_cnceditor.SelectObject (_syned.CaretLine);
			}	
		}

		/// <summary>
		/// Handler for Synchronizer.ObjectChanged: rebuilds the queue, then clears the shared
		/// selection if it refers to the caret line and that line no longer holds an object.
		/// </summary>
		void OnSyncToObject(object sender, ObjectChangedEventArgs args)
		{
			DoUpdateQueue(args.Object);
			// ensure selection integrity
			ICNCEditorSelection sel = _cnceditor.Selection;
			if (sel != null && sel.LineNumber == this._syned.CaretLine)
			{
				ICNCDin66025Object cnc = GetCNCObjectDin66025(false);
				List<int> objs = cnc.GetObjectsOfLine(this._syned.CaretLine);
				if (objs.Count == 0)
					_cnceditor.Selection = null;
			}

		}
	}
}
