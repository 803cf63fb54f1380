/*
 * Tracks one asynchronous service request, identified by an id, as an IAsyncResult. The creator
 * supplies the id, an optional callback and a state object. Later the Reply and ByteOrder are
 * filled in and SetComplete is called. That records the outcome, signals the manual-reset wait
 * handle, and for asynchronous completions runs the callback on the primary thread. The nested
 * wait handle pumps Windows messages on every wait, so a UI thread blocked on it keeps processing
 * messages.
 */
#region Using directives
using System;
using System.Threading;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
	internal class ExecuteServiceAsyncResult : IAsyncResult
	{
		#region Wait Handle

		internal class ExecuteServiceWaitHandle : EventWaitHandle
		{
			internal ExecuteServiceWaitHandle(bool bInitialState)
				: base(bInitialState, EventResetMode.ManualReset)
			{
			}

			public override bool WaitOne()
			{
				// 6000 waits of 5 ms each give 6000 × 5 = 30000 ms, or about 30 seconds, plus the
				// time spent in DoEvents on each pass.
				for (Int32 i = 0; i < 6000; i++)
				{	// timeout of 30 seconds
					if (WaitOne(5, false))
					{
						break;
					}
					// Reached only after the final 5 ms wait has also failed, so the caller sees
					// false instead of blocking forever.
					if (i == 5999)
					{	// timeout
						return false;
					}
				}

				return true;
			}

			public override bool WaitOne(Int32 millisecondsTimeout, bool exitContext)
			{
				// Pending messages are processed before each wait, so UI code can re-enter while a
				// caller is waiting.
				Application.DoEvents();
				return base.WaitOne(millisecondsTimeout, exitContext);
			}

			public override bool WaitOne(TimeSpan timeout, bool exitContext)
			{
				Application.DoEvents();
				return base.WaitOne(timeout, exitContext);
			}
		}
		#endregion

		#region Properties

		/*************************************************************************/
		// public properties
		/// <summary>
		///   Get the user-provided key that was specified when 
		///   this async request was made. 
		/// </summary>
		public uint Id
		{
			get { return _nId; }
		}
		#endregion

		#region Member variables

		/// <summary>
		/// Starts unsignaled. With manual reset it stays signaled once Set, so every waiter, early
		/// or late, is released.
		/// </summary>
		ExecuteServiceWaitHandle _asyncWaitHandle = new ExecuteServiceWaitHandle(false);

		private Object _asyncState;
		private bool _bCompletedSynchronously;
		private bool _bIsCompleted;
		private AsyncCallback _callback;
		private byte[] _reply;
		private TargetByteOrder _byteOrder;
		private Exception _exception;
		private IAsyncResult _topLevelAsyncResult;
		uint _nId;
		#endregion

		#region Construction / Destruction

		/*************************************************************************/
		// constructor
		internal ExecuteServiceAsyncResult(
			uint nId,
			AsyncCallback callback,
			Object asyncState)
		{
			_asyncState = asyncState;
			_callback = callback;
			_nId = nId;
		}
		#endregion

		#region Custom methods (internal)

		internal IAsyncResult TopLevelAsyncResult
		{
			get	{ return _topLevelAsyncResult; }
			set	{ _topLevelAsyncResult = value; }
		}
		#endregion

		#region Async Members

		// Async-specific members
		public Object AsyncState
		{
			get { return _asyncState; }
		}

		public WaitHandle AsyncWaitHandle
		{
			get { return _asyncWaitHandle; }
		}

		public bool CompletedSynchronously
		{
			get { return _bCompletedSynchronously; }
		}

		public bool IsCompleted
		{
			get { return _bIsCompleted; }
		}
		#endregion

		#region Custom members (internal)

		internal byte[] Reply
		{
			get { return _reply; }
			set { _reply = value; }
		}

		internal TargetByteOrder ByteOrder
		{
			get { return this._byteOrder; }
			set { this._byteOrder = value; }
		}

		internal Exception Exception
		{
			get { return _exception; }
		}

		/// <summary>
		/// The exception is stored as given; null stands for success. The wait handle is set before
		/// the callback runs, so code in the callback that waits on it returns at once.
		/// </summary>
		internal void SetComplete(bool bCompletedSynchronously, Exception exception)
		{
			_bCompletedSynchronously = bCompletedSynchronously;
			_bIsCompleted = true;
			_exception = exception;

			// Tell the subscriber that the IAsyncResult is ready
			_asyncWaitHandle.Set();
			// Gives up the rest of the time slice so threads woken by Set can run.
			System.Threading.Thread.Sleep(0);	// yield

			// A synchronous completion or a missing callback skips the notification entirely.
			if (!bCompletedSynchronously && _callback != null)
			{
				// When called off the frame form's thread, the callback is marshalled to the
				// primary thread with this result as its only argument.
				if (APEnvironment.FrameForm.InvokeRequired)
				{
					APEnvironment.Engine.InvokeInPrimaryThread(_callback, new object[] { this }, true);
				}
				else
				{
					_callback(this);
				}
			}
		}
		#endregion
	}
}
