using System; // Exception
using System.Collections.Generic; // List
using System.ComponentModel; // CancelEventArgs
using System.Diagnostics; // Trace
using System.Text; // StringBuilder
using PELTELOR.ElreVia.Controls.Controls; // SynEdControl, ContentInsertedEvent, ContentRemovedEvent, ContentModifingEvent
using PELTELOR.ElreVia.Utilities; // Fun1
using System.Windows.Forms; // Control, Timer, KeyEventArgs

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Synchronizes the text of a syned control with a ICNCDin66025Object.
	/// </summary>
	/// <remarks>
	/// Synchronisation is performed in a timer interval after a sequence of modifications has ended.
	/// Timer is restarted when the user inserts certain character types.
	/// No syncing happens during a transaction.
	/// </remarks>
	internal class Synchronizer : IDisposable
	{
		/// <summary>
		/// A transaction in which modifications of the text are synced back to the object after the transaction ends.
		/// </summary>
		private class Transaction : ISyncTransaction
		{
			internal Transaction(Synchronizer s)
			{
				Trace.Assert(s != null);
				m_s = s;
				m_bCommitted = false;
				// A copy of the control text is kept so that later edits to the control do not
				// alter it.
				m_stSynedOrig = (string)m_s.Syned.Text.Clone();
			}

			internal string SynedStateOrig {
				get { return m_stSynedOrig; }
			}

			#region Implementation of IDisposable
			public void Dispose()
			{
				// Disposing without Commit rolls the control text back to its state when the
				// transaction started.
				if (!m_bCommitted) m_s.AbortTransaction(this);	// roll-back!
			}
			#endregion

			#region Implementation of ISyncTransaction
			public void Commit()
			{
				// Commit may be called only once; Dispose afterwards does nothing.
				Trace.Assert(!m_bCommitted);
				m_bCommitted = true;
				m_s.CommitTransaction(this);
			}
			#endregion

			#region Private part
			private Synchronizer m_s;
			private bool m_bCommitted;
			private string m_stSynedOrig;
			#endregion
		}

		#region Action

		private delegate void Action(ICNCDin66025Object cnc);

		#endregion

		/// <summary>
		/// Creates a new synchronizer between a syned control and a CNC program interface.
		/// </summary>
		/// <param name="syned">The syned control.</param>
		/// <param name="getObj">Delegate for query of the CNC program</param>
		public Synchronizer(SynEdControl syned, Fun1<bool, ICNCDin66025Object> getObj)
		{
			Trace.Assert(!ReferenceEquals(syned, null) && !ReferenceEquals(getObj, null));
			m_syned = syned;
			m_getObj = getObj;

			m_trans = null;
			m_actions = new List<Action>();
			m_bEventsEnabled = true;
			m_bKeyPressed = false;

			m_syned.ContentInserted += new ContentInsertedEventHandler(OnContentInserted);
			m_syned.ContentRemoved += new ContentRemovedEventHandler(OnContentRemoved);
			m_syned.ContentModifying += new ContentModifyingEventHandler(OnContentModifying);
			m_syned.Leave += new EventHandler(OnLeaveSyned);
			m_syned.TextArea.KeyDown += OnKey;
			m_syned.MarginArea.KeyDown += OnKey;

			m_timer = new System.Windows.Forms.Timer();
			m_timer.Tick += new EventHandler(OnTimerFired);
		}

		#region Implementation of IDisposable
		/// <summary>
		/// Destroys the synchronizer.
		/// </summary>
		public void Dispose()
		{
			m_timer.Stop();
			m_timer.Dispose();
			m_syned.ContentInserted -= new ContentInsertedEventHandler(OnContentInserted);
			m_syned.ContentRemoved -= new ContentRemovedEventHandler(OnContentRemoved);
			m_syned.ContentModifying -= new ContentModifyingEventHandler(OnContentModifying);
			m_syned.Leave -= new EventHandler(OnLeaveSyned);
			m_syned.TextArea.KeyDown -= OnKey;
			m_syned.MarginArea.KeyDown -= OnKey;
		}
		#endregion

		/// <summary>
		/// Only one transaction may be open at a time; a second start throws.
		/// </summary>
		public ISyncTransaction StartTransaction()
		{
			if (!ReferenceEquals(m_trans, null)) throw new InvalidOperationException("StartTransaction");

			// Start transaction
			Sync();
			m_trans = new Transaction(this);
			return m_trans;
		}

		public bool Enabled {
			get {
				return m_bEventsEnabled;
			}
			set {
				m_bEventsEnabled = value;
			}
		}

		/// <summary>
		/// Replays all queued edits in order against the program, then clears the queue and raises
		/// ObjectChanged.
		/// </summary>
		public void Sync()
		{
			if (m_actions.Count > 0) {
				Trace.Assert(ReferenceEquals(m_trans, null));

				// Synchronize
				ICNCDin66025Object cnc = m_getObj(true);
				if (!ReferenceEquals(cnc, null)) {
					foreach (Action a in m_actions) a(cnc);
					m_actions.Clear();
					OnObjectChanged(cnc);
				}
			}
			m_timer.Stop();
		}

		public delegate void ObjectChangedEventHandler(object sender, ObjectChangedEventArgs e);

		public event ObjectChangedEventHandler ObjectChanged;

		private void OnObjectChanged(ICNCDin66025Object cnc)
		{
			ObjectChangedEventHandler dl = this.ObjectChanged;
			if (!ReferenceEquals(dl, null)) dl(this, new ObjectChangedEventArgs(cnc));
		}

		/// <summary>
		/// Assumes the program object is available; a null result would throw here.
		/// </summary>
		public bool InSync()
		{
			ICNCDin66025Object cnc = m_getObj(false);
			return (m_actions.Count == 0 && cnc.TextDocument.Text == m_syned.Text);
		}

		#region Private part

		private const int TIMER_INTERVAL_MS = 1000;
		private const int TIMER_INTERVAL_SPACE_MS = 750;
		/// <summary>
		/// Enter syncs almost immediately, after 1 ms, so completed lines reach the program without
		/// delay.
		/// </summary>
		private const int TIMER_INTERVAL_ENTER_MS = 1;

		internal SynEdControl Syned {
			get {
				return m_syned;
			}
		}


		private void CommitTransaction(Transaction t)
		{
			Trace.Assert(!ReferenceEquals(m_trans, null) && ReferenceEquals(t, m_trans));
			m_trans = null;
			Sync();
		}

		/// <summary>
		/// Event handling is switched off while restoring text so that the rollback is not queued
		/// as new edits.
		/// </summary>
		private void AbortTransaction(Transaction t)
		{
			Trace.Assert(!ReferenceEquals(m_trans, null) && ReferenceEquals(t, m_trans));
			m_trans = null;
			// Undo changes to Syned!
			if (m_actions.Count > 0) {
				m_bEventsEnabled = false;
				m_syned.Text = t.SynedStateOrig;
				m_bEventsEnabled = true;
				m_actions.Clear();
			}
		}

		private void OnContentInserted(object sender, ContentChangedEventArgs e)
		{
			if (!m_bEventsEnabled) return;
			SynEdControl syned = sender as SynEdControl;
			Trace.Assert(!ReferenceEquals(syned, null) && !ReferenceEquals(e, null));
			// The inserted text is read now, because the buffer may change before the action runs.
			string stInsertedText = syned.Buffer.GetText(e.Offset, e.Length);
			Action a = delegate(ICNCDin66025Object cnc) {
				cnc.TextDocument.Insert(e.Offset, stInsertedText);
			};
			m_actions.Add(a);
			// A pending Enter or Space interval is kept rather than reset to the longer default;
			// the flag is then consumed by this one edit.
			if (ReferenceEquals(m_trans, null) && !m_bKeyPressed) RestartTimer(TIMER_INTERVAL_MS);
			m_bKeyPressed = false;
		}

		private void OnContentRemoved(object sender, ContentChangedEventArgs e)
		{
			if (!m_bEventsEnabled) return;
			Trace.Assert(!ReferenceEquals(e, null));
			Action a = delegate(ICNCDin66025Object cnc) {
				cnc.TextDocument.Remove(e.Offset, e.Length);
			};
			m_actions.Add(a);
			if (ReferenceEquals(m_trans, null) && !m_bKeyPressed) RestartTimer(TIMER_INTERVAL_MS);
			m_bKeyPressed = false;
		}

		/// <summary>
		/// Cancels any edit while no editable program exists, so queued actions always have a
		/// target.
		/// </summary>
		// This build: the host's ContentModifying hands over the buffer and a cancel flag; this passes them on as the
		// editor and CancelEventArgs that the handler below takes.
		private void OnContentModifying(Controls.Controls.Buffer buffer, ref bool bCancel)
		{
			CancelEventArgs e = new CancelEventArgs(bCancel);
			OnContentModifying(m_syned, e);
			bCancel = e.Cancel;
		}

		private void OnContentModifying(object sender, CancelEventArgs e)
		{
			SynEdControl syned = sender as SynEdControl;
			Trace.Assert(!ReferenceEquals(syned, null) && !ReferenceEquals(e, null));
			ICNCDin66025Object cnc = m_getObj(false);
			// Modification only allowed if CNC program is available and editable.
			if (cnc == null || cnc.TextDocument == null) {
				e.Cancel = true;
			}
		}

		private void OnLeaveSyned(object sender, EventArgs e)
		{
			Trace.Assert(m_trans == null);
			Sync();
			m_timer.Stop();
		}

		/// <summary>
		/// Within a transaction the tick is ignored; the commit syncs instead.
		/// </summary>
		private void OnTimerFired(object sender, EventArgs e)
		{
			if (ReferenceEquals(m_trans, null)) {
				Sync();
			}
			m_timer.Stop();
		}

		private void OnKey(object sender, KeyEventArgs e)
		{
			// Only Enter and Space shorten the delay, and only outside a transaction; other keys
			// leave the timer alone.
			int interval = -1;

			if (ReferenceEquals(m_trans, null)) {
				switch (e.KeyCode) {
					case Keys.Return:
						interval = TIMER_INTERVAL_ENTER_MS;
						break;
					case Keys.Space:
						interval = TIMER_INTERVAL_SPACE_MS;
						break;
				}
			}
			if (interval > 0) {
				RestartTimer(interval);
				m_bKeyPressed = true;
			}
		}

		/// <summary>
		/// Stopping first makes the new interval take effect from now.
		/// </summary>
		private void RestartTimer(int intervalMS)
		{
			Trace.Assert(intervalMS > 0);
			m_timer.Stop();
			m_timer.Interval = intervalMS;
			m_timer.Start();
		}

		private SynEdControl m_syned;
		private Fun1<bool, ICNCDin66025Object> m_getObj;
		private Transaction m_trans;
		private List<Action> m_actions;
		private bool m_bEventsEnabled;
		private bool m_bKeyPressed;
		private System.Windows.Forms.Timer m_timer;

		#endregion
	}
}
