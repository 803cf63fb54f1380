/*
 * Keeps a linear undo history: m_actions holds the recorded actions, and m_iPos splits it into
 * undoable entries before it and redoable ones from it on. Undo and Redo move m_iPos by one and
 * raise InUndo or InRedo while the action runs. CanUndo and CanRedo are false during that time and
 * inside a compound action. Between BeginCompoundAction and the matching EndCompoundAction, added
 * actions are collected, merged where the last collected one accepts it, and stored as one entry
 * at the outermost end.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCEditor
{
	internal class UndoRedo : IUndoRedo
	{
		List<IUndoRedoAction> m_actions = new List<IUndoRedoAction>();
		int m_iPos = 0; // Position of next Action.

		// These two flags are nessecary to prohibit adding undo-redoable actions
		// when the document is modified by undo/redo actions.
		// This state shouldn't happen and should be catched by asserts. The
		// flags are set to prevent opening parenthesis to be mixed up when
		// executing actions while they are open.
		bool m_bInUndo = false;
		bool m_bInRedo = false;

		List<IUndoRedoAction> m_compound = null;
		int m_iNesting = 0;
		#region IUndoRedo Members

		public UndoRedo()
		{ }

		/// <summary>
		/// Refused inside a compound action; otherwise drops all undo and redo entries.
		/// </summary>
		public void Clear()
		{
			if (InCompoundAction)
				throw new InvalidOperationException("Clear during compound action");
			m_actions.Clear();
			m_iPos = 0;
		}

		public bool CanUndo
		{
			get { return !InCompoundAction && !InUndo && !InRedo && m_iPos > 0; }
		}

		public bool CanRedo
		{
			get { return !InCompoundAction && !InUndo && !InRedo && m_iPos < m_actions.Count; }
		}

		public void Undo()
		{
			if (!CanUndo) throw new InvalidOperationException("Undo");
			m_bInUndo = true;
			try
			{
				IUndoRedoAction uract = m_actions[m_iPos - 1];
				// If the action throws, m_iPos stays where it was and the finally block still
				// resets the flag.
				uract.Undo();
				--m_iPos;
			}
			finally
			{
				m_bInUndo = false;
			}
		}

		public void Redo()
		{
			if (!CanRedo) throw new InvalidOperationException("Redo");
			m_bInRedo = true;
			try
			{
				IUndoRedoAction uract = m_actions[m_iPos];
				uract.Redo();
				++m_iPos;
			}
			finally
			{
				m_bInRedo = false;
			}
		}

		public void BeginCompoundAction()
		{
			// Nested calls only count depth; the collection started by the outermost call is kept.
			if (InCompoundAction)
			{
				++m_iNesting;
				return;
			}
			m_iNesting = 1;
			m_compound = new List<IUndoRedoAction>();
		}

		public void EndCompoundAction()
		{
			if (!InCompoundAction)
				throw new InvalidOperationException("Unbalanced compound action");
			--m_iNesting;
			System.Diagnostics.Trace.Assert(m_iNesting >= 0);
			if (m_iNesting == 0)
			{
				// An empty collection records nothing, a single action is stored as is, and
				// several are wrapped in one CompoAction.
				switch (m_compound.Count)
				{
				case 1:
					AddAction(m_compound[0]);
					break;
				case 0:
					break;
				default:
					AddAction(new CompoAction(m_compound));
					break;
				}
				m_compound = null;
			}
		}

		public bool InCompoundAction
		{
			get { return m_iNesting > 0; }
		}

		public bool InUndo
		{
			get { return m_bInUndo; }
		}

		public bool InRedo
		{
			get { return m_bInRedo; }
		}
		#endregion

		#region Private Methods

		public void AddAction(IUndoRedoAction action)
		{
			if (InCompoundAction)
			{
				// The new action is first offered to the last collected one; if that one absorbs
				// it through Merge, nothing is appended.
				if (m_compound.Count == 0 || ! m_compound[m_compound.Count - 1].Merge(action))
					m_compound.Add(action);
			}
			else
			{
				// Recording outside a compound drops every redoable entry. With five actions and
				// m_iPos 3 after two undos, entries 3 and 4 are removed, the new action becomes
				// entry 3 and m_iPos becomes 4.
				m_actions.RemoveRange(m_iPos, m_actions.Count - m_iPos);
				m_actions.Add(action);
				m_iPos += 1;
				System.Diagnostics.Trace.Assert(m_iPos == m_actions.Count);
			}
		}
		#endregion
	}

	/// <summary>
	/// Replays a group of actions as one history entry.
	/// </summary>
	internal class CompoAction : IUndoRedoAction
	{
		#region Constructors

		public CompoAction(List<IUndoRedoAction> actions)
		{
			m_actions = actions;
		}
		#endregion

		#region IUndoRedoAction Members

		public void Undo()
		{
			// Undoes in reverse order of recording while Redo replays forward, so each action runs
			// against the state it was recorded on.
			for (int i = m_actions.Count - 1; i >= 0; --i)
				m_actions[i].Undo();
		}

		public void Redo()
		{
			foreach (IUndoRedoAction uract in m_actions)
				uract.Redo();
		}

		public bool Merge(IUndoRedoAction action)
		{
			// A compound never absorbs further actions.
			return false;
		}
		#endregion

		List<IUndoRedoAction> m_actions;
	}
}
