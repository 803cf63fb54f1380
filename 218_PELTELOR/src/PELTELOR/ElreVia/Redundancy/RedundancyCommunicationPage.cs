/*
 * Shows the redundancy page for two PLCs. For each PLC it reads the configured gateway and address
 * into a PlcData snapshot, draws a laptop, gateway and PLC diagram, and, while the refresh toolbar
 * button is checked, polls that PLC's gateway and redundancy state. Each result is mapped to
 * images, label text and enabled command buttons. PLC 1 is the parent of the first PLC-logic
 * ancestor of the edited object, and PLC 2 is the editor frame's own device. Two 50 ms timers
 * drive the polling, each with at most one outstanding asynchronous call held in an IAsyncResult
 * field that its completion callback clears. Object-modified events reread the snapshots. Timers
 * stop and shared connections are released when the tab hides, the handle is destroyed or the
 * primary project closes.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
#endregion

namespace PELTELOR.ElreVia.Redundancy
{
	/// <summary>
	/// The page implements the editor, page and appearance interfaces itself, so a redundancy
	/// editor frame can host it directly as one tab; every PLC 1 / PLC 2 pair of members below
	/// follows the same pattern with its own fields, timers and controls.
	/// </summary>
	public class RedundancyCommunicationPage : UserControl, IBaseRedundancyEditor, IRedundancyEditorPage, IEditorPage, IRedundancyEditorPageAppearance, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
	{
		#region Constructors

		/// <summary>
		/// The designer builds the controls first, and the timers it enables are stopped straight
		/// away. Then PLC 1's GUID is resolved, both snapshots are read and object-manager events
		/// are subscribed; OnProjectClosed and OnHandleDestroyed undo those subscriptions.
		/// </summary>
		public RedundancyCommunicationPage(IRedundancyEditorFrame editorFrame)
		{
			InitializeComponent();

			_toolStrip.Renderer = new ProfessionalToolStripRenderer();

			// Tooltips start at the unknown-state text and are replaced on the first
			// UpdateControlStatesPlc1 or UpdateControlStatesPlc2 call.
			_redundancyStatePlc1ToolTip.SetToolTip(_imageOverlayPlc1, Resources.RedundancyStateUnknownText);
			_redundancyStatePlc1ToolTip.SetToolTip(_imageUnderlayPlc1, Resources.RedundancyStateUnknownText);

			_redundancyStatePlc2ToolTip.SetToolTip(_imageOverlayPlc2, Resources.RedundancyStateUnknownText);
			_redundancyStatePlc2ToolTip.SetToolTip(_imageUnderlayPlc2, Resources.RedundancyStateUnknownText);

			_editorFrame = editorFrame;

			// InitializeComponent creates these timers enabled; stopping them here keeps device
			// traffic off until OnVisibilityChanged or the refresh button starts them.
			_updateTimerPlc1.Stop();
			_updateTimerPlc1.Tick += OnUpdateTimerTickPlc1;

			_updateTimerPlc2.Stop();
			_updateTimerPlc2.Tick += OnUpdateTimerTickPlc2;

			// The control-state timers run only on demand: UpdateOnlineStatePlc1 and
			// UpdateOnlineStatePlc2 start them when they reset a state to Unknown, and their tick
			// stops them again, so each start yields a single delayed repaint.
			_updateTimerControlStatesPlc1.Stop();
			_updateTimerControlStatesPlc1.Tick += OnUpdateTimerTickControlStatesPlc1;

			_updateTimerControlStatesPlc2.Stop();
			_updateTimerControlStatesPlc2.Tick += OnUpdateTimerTickControlStatesPlc2;

			IMetaObject mo = _editorFrame.GetMetaObject(false);

			// Walks up the parent chain of the edited object. At the first ancestor whose type is
			// a PLC-logic object, PLC 1 is taken to be that ancestor's parent. If the root is
			// reached with no match, _guidPlc1 stays Guid.Empty.
			IMetaObjectStub theObj = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid);
			while (theObj.ParentObjectGuid != Guid.Empty)
			{
				theObj = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, theObj.ParentObjectGuid);
				if (typeof(IPlcLogicObject).IsAssignableFrom(theObj.ObjectType))
				{
					_guidPlc1 = theObj.ParentObjectGuid;
					break;
				}
			}

			// Both snapshots must exist before Reload, because SetGatwayVisibility and the info
			// labels read them.
			ReadDataPlc1();
			ReadDataPlc2();

			// ObjectModified keeps the snapshots current. ProjectClosed lets the page release its
			// connections even if its handle is never destroyed.
			APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
			APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);

			// The as cast yields null when the command is not an IStandardCommand;
			// OnSwapActivePathsClick checks for null before using it.
			_swapActivePathsCommand = APEnvironment.Engine.CommandManager.GetCommand(SwapPlcCommunicationSettings.COMMAND_GUID) as IStandardCommand;
		}

		#endregion

		#region Project closed event

		/// <summary>
		/// Reacts only to the primary project closing; close events for other projects are ignored.
		/// It does the same teardown as OnHandleDestroyed, so whichever runs first releases the
		/// connections, and the second finds null devices and already removed handlers.
		/// </summary>
		private void OnProjectClosed(object sender, ProjectClosedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
			{
				_updateTimerPlc1.Stop();
				_updateTimerPlc2.Stop();

				DisconnectOnlineDevice1();
				DisconnectOnlineDevice2();

				APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
				// A newly created delegate with the same target and method compares equal to the
				// one added in the constructor, so this removes it.
				APEnvironment.ObjectMgr.ProjectClosed -= new ProjectClosedEventHandler(OnProjectClosed);
			}
		}
		#endregion

		#region Settings

		/// <summary>
		/// Process-wide flag passed to SetActivePathPlc2Command.SetActivePath. The first read
		/// subscribes once, for all pages, to PrimaryProjectSwitched, which sets the flag back to
		/// true on every switch of the primary project.
		/// </summary>
		private static bool AllowScanInfoUpdate
		{
			get
			{
				if (!_bIsInitialized)
				{
					_bIsInitialized = true;
					APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
				}

				return _bUpdateScanInfo;
			}
			set
			{
				_bUpdateScanInfo = value;
			}
		}

		private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			_bUpdateScanInfo = true;
		}
		#endregion

		#region Read data

		/// <summary>
		/// Reads PLC 1 from the object found in the constructor. Any exception leaves _dataPlc1
		/// null, which SetGatwayVisibility and UpdateInfoLabelPlc1 treat as no device configured.
		/// </summary>
		private void ReadDataPlc1()
		{
			try
			{
				IMetaObject mo = _editorFrame.GetMetaObject(false);

				IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, _guidPlc1).Object as IDeviceObject;

				_dataPlc1 = CreatePlcData(deviceObject);
			}
			catch
			{
				_dataPlc1 = null;
			}
		}

		/// <summary>
		/// PLC 2 is the frame's own device. Exceptions from the lookup or from CreatePlcData are
		/// not caught here and reach the caller.
		/// </summary>
		private void ReadDataPlc2()
		{
			IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);

			_dataPlc2 = CreatePlcData(deviceObject);
		}

		#endregion Read data

		#region Event: object changed
		/// <summary>
		/// Is called when an object is changed in the object manager.
		/// </summary>
		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			// Shares the _sema lock with OnUpdateTimerTickPlc1 and OnUpdateTimerTickPlc2, which
			// read the same snapshot, state and device fields.
			lock (_sema)
			{
				// Events for any project other than the primary one are ignored.
				if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
				{
					return;
				}

				IEditor editor = _editorFrame as IEditor;
				// Once the edited object itself has been removed from the project, the handler
				// stops here and queries nothing through the frame.
				if (editor == null || !APEnvironment.ObjectMgr.ExistsObject(editor.ProjectHandle, editor.ObjectGuid))
				{
					return;
				}

				// Gateway and address are captured before the reread, so only a change in either
				// of them drops the live connection; other edits just refresh _dataPlc1. Example:
				// gateway A before and B after gives A != B, which disconnects, lays out again and
				// rebuilds the info text.
				if (e.ObjectGuid == _guidPlc1)
				{
					Guid guidOldGateway = Guid.Empty;
					string stOldElreviaAddress = null;
					if (_dataPlc1 != null)
					{
						guidOldGateway = _dataPlc1.Gateway;
						stOldElreviaAddress = _dataPlc1.ElreviaAddress;
					}

					ReadDataPlc1();
					
					Guid guidNewGateway = Guid.Empty;
					string stNewElreviaAddress = null;
					if (_dataPlc1 != null)
					{
						guidNewGateway = _dataPlc1.Gateway;
						stNewElreviaAddress = _dataPlc1.ElreviaAddress;
					}
					
					// String inequality compares contents, so the same address read twice is no
					// change. A null on one side only, which happens when data appears or
					// vanishes, counts as a change.
					if (guidOldGateway != guidNewGateway || stOldElreviaAddress != stNewElreviaAddress)
					{
						// Dropping the connection makes the next poll reconnect through the new
						// path. The gateway row may need to appear or disappear, because the two
						// gateways may now match or differ.
						DisconnectOnlineDevice1();

						SetGatwayVisibility();
						
						UpdateInfoLabelPlc1();
					}
				}

				// PLC 2 is matched against the redundancy object's DeviceObjectGuid instead of a
				// stored GUID. When both checks match the same event, both blocks run.
				IRedundancyObject redundancyObject = _editorFrame.GetRedundancyObject(false);

				if (e.ObjectGuid == redundancyObject.DeviceObjectGuid)
				{
					Guid guidOldGateway = Guid.Empty;
					string stOldElreviaAddress = null;
					if (_dataPlc2 != null)
					{
						guidOldGateway = _dataPlc2.Gateway;
						stOldElreviaAddress = _dataPlc2.ElreviaAddress;
					}

					ReadDataPlc2();

					Guid guidNewGateway = Guid.Empty;
					string stNewElreviaAddress = null;
					if (_dataPlc2 != null)
					{
						guidNewGateway = _dataPlc2.Gateway;
						stNewElreviaAddress = _dataPlc2.ElreviaAddress;
					}

					if (guidOldGateway != guidNewGateway ||
					    stOldElreviaAddress != stNewElreviaAddress)
					{
						DisconnectOnlineDevice2();

						SetGatwayVisibility();
						
						UpdateInfoLabelPlc2();
					}
				}
			}
		}
		#endregion

		#region Event: handle destroyed
		/// <summary>
		/// Runs when the window handle is destroyed. It stops polling, releases both shared
		/// connections and unsubscribes from the object manager, and only then calls the base
		/// implementation.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			_updateTimerPlc1.Stop();
			_updateTimerPlc2.Stop();

			DisconnectOnlineDevice1();
			DisconnectOnlineDevice2();

			APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
			APEnvironment.ObjectMgr.ProjectClosed -= new ProjectClosedEventHandler(OnProjectClosed);

			base.OnHandleDestroyed(e);
		}
		#endregion

		#region IsHidden
		/// <summary>
		/// Only a real change calls OnVisibilityChanged. The field starts true, so the first
		/// assignment of false is what starts polling.
		/// </summary>
		public bool IsHidden
		{
			get
			{
				return _bTabIsHidden;
			}
			set
			{
				if (_bTabIsHidden != value)
				{
					_bTabIsHidden = value;

					OnVisibilityChanged();
				}
			}
		}
		#endregion

		#region Visibility changed
		/// <summary>
		/// Showing the tab with refresh checked resets all four states to unknown, paints that at
		/// once and restarts both poll timers, so results from before the tab was hidden are never
		/// shown. Gateway pictures are repainted only while the gateway row is visible.
		/// </summary>
		private void OnVisibilityChanged()
		{
			if (_bTabIsHidden == false)
			{
				if (_refreshButton.Checked)
				{
					_onlineStateGw1 = GatewayOnlineState.DontKnow;
					_onlineStateGw2 = GatewayOnlineState.DontKnow;

					_onlineStatePlc1 = RedundancyState.Unknown;
					_onlineStatePlc2 = RedundancyState.Unknown;

					UpdateControlStatesPlc1();
					UpdateControlStatesPlc2();

					if (!_bGatwaysHidden)
					{
						UpdateControlStatesGw1();
						UpdateControlStatesGw2();
					}

					_updateTimerPlc1.Start();
					_updateTimerPlc2.Start();
				}
			}
			else
			{
				// Hiding always stops polling. The connections are dropped only when some other
				// kind of editor view is in front; with a RedundancyEditor or no view in front
				// they stay open.
				_updateTimerPlc1.Stop();
				_updateTimerPlc2.Stop();

				IEditorView myView = APEnvironment.Engine.Frame.EditorViewInFront;
				if (myView != null && !(myView is RedundancyEditor))
				{
					DisconnectOnlineDevice1();
					DisconnectOnlineDevice2();
				}
			}
		}
		#endregion

		#region Online: Redundancy updates
		/// <summary>
		/// Fires every 50 ms. The guards return when the control is being disposed, when refresh is
		/// off, or when an earlier tick is still inside this method. The flag is needed because a
		/// lock does not block the same thread from entering again.
		/// </summary>
		private void OnUpdateTimerTickPlc1(object sender, EventArgs e)
		{
			lock (_sema)
			{
				if (this.Disposing || this.IsDisposed)
				{
					return;
				}

				if (!_refreshButton.Checked)
				{
					return;
				}

				if (_bInOnUpdateTimerTickPlc1)
				{
					return;
				}

				try
				{
					_bInOnUpdateTimerTickPlc1 = true;

					// Visible is false whenever a parent control is hidden, so a page off screen
					// sends nothing even while its timer runs.
					if (Visible)
					{
						UpdateOnlineStateGw1();
						UpdateOnlineStatePlc1();
					}
				}
				finally
				{
					// Cleared in finally so an exception in an update cannot block all later
					// ticks.
					_bInOnUpdateTimerTickPlc1 = false;
				}
			}
		}
		
		/// <summary>
		/// Same guard sequence as OnUpdateTimerTickPlc1, applied to the gateway 2 and PLC 2 checks
		/// and the PLC 2 reentrancy flag.
		/// </summary>
		private void OnUpdateTimerTickPlc2(object sender, EventArgs e)
		{
			lock (_sema)
			{
				if (this.Disposing || this.IsDisposed)
				{
					return;
				}

				if (!_refreshButton.Checked)
				{
					return;
				}

				if (_bInOnUpdateTimerTickPlc2)
				{
					return;
				}

				try
				{
					_bInOnUpdateTimerTickPlc2 = true;

					if (Visible)
					{
						UpdateOnlineStateGw2();
						UpdateOnlineStatePlc2();
					}

				}
				finally
				{
					_bInOnUpdateTimerTickPlc2 = false;
				}
			}
		}

		/// <summary>
		/// One-shot: it stops itself and then repaints from the current state. The completion
		/// callback repaints on its own, so this delayed repaint shows Unknown only when the read
		/// is still outstanding 500 ms after it began. A faster answer just gets painted again.
		/// </summary>
		private void OnUpdateTimerTickControlStatesPlc1(object sender, EventArgs e)
		{
			if (this.Disposing || this.IsDisposed)
			{
				return;
			}

			_updateTimerControlStatesPlc1.Stop();
			UpdateControlStatesPlc1();
		}

		/// <summary>
		/// Same one-shot delayed repaint as the PLC 1 version, for PLC 2's state and buttons.
		/// </summary>
		private void OnUpdateTimerTickControlStatesPlc2(object sender, EventArgs e)
		{
			if (this.Disposing || this.IsDisposed)
			{
				return;
			}

			_updateTimerControlStatesPlc2.Stop();
			UpdateControlStatesPlc2();
		}

		#region Gateways

		/// <summary>
		/// Works out gateway 1's state without keeping a connection. An already connected gateway
		/// is Online; otherwise a test connect starts once MinPingInterval seconds have passed
		/// since the last attempt. Example: an interval of 5 with the last attempt 3 s ago gives 3
		/// &lt; 5, so nothing is sent. A value of 0 or less disables the test and keeps the
		/// previous state.
		/// </summary>
		private void UpdateOnlineStateGw1()
		{
			// While the gateway row is hidden no gateway traffic happens and _onlineStateGw1 keeps
			// its last value.
			if (_bGatwaysHidden)
			{
				return;
			}

			try
			{
				IMetaObject mo = _editorFrame.GetMetaObject(false);
				
				// The PLC 1 device is read again on each check, so a changed gateway setting is
				// picked up without waiting for a snapshot refresh.
				IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, _guidPlc1).Object as IDeviceObject;

				IGateway gw = null;

				if (deviceObject != null && deviceObject.CommunicationSettings != null && deviceObject.CommunicationSettings.Gateway != Guid.Empty)
				{
					gw = APEnvironment.OnlineMgr.GetGateway(deviceObject.CommunicationSettings.Gateway);
				}

				// No configured gateway, or one the online manager does not return, maps to
				// DontKnow. This branch and the Online branch only set the field; the picture
				// changes at the next repaint from the callback, a visibility change, the refresh
				// button or Reload.
				if (gw == null)
				{
					_onlineStateGw1 = GatewayOnlineState.DontKnow;
				}
				else if (gw.IsConnected)
				{
					_onlineStateGw1 = GatewayOnlineState.Online;
				}
				else if (_asyncResultGw1 == null)
				{
					int nMinPingInterval = gw.Driver.MinPingInterval;
					if (nMinPingInterval > 0)
					{
						// _dtLastConnectGw1 starts at DateTime(0), so the first test is never held
						// back by the interval.
						TimeSpan ts = DateTime.Now.Subtract(_dtLastConnectGw1);
						if (ts.TotalSeconds >= nMinPingInterval)
						{
							try
							{
								// The gateway itself is passed as AsyncState so that the callback
								// can call EndConnect and Disconnect on the same object.
								_asyncResultGw1 = gw.BeginConnect(CBUpdateOnlineStateGw1, gw);
							}
							catch
							{
								// A BeginConnect that throws is replaced by a
								// ConnectFailedAsyncRes, which the callback maps to Offline.
								_asyncResultGw1 = new ConnectFailedAsyncRes(gw);
							}

							// Results that report synchronous completion are finished right here
							// through the callback, which clears the pending marker and stamps the
							// attempt time.
							if (_asyncResultGw1 != null && _asyncResultGw1.CompletedSynchronously)
							{
								CBUpdateOnlineStateGw1(_asyncResultGw1);
							}
						}
					}
				}
			}
			catch
			{
				_onlineStateGw1 = GatewayOnlineState.DontKnow;
			}
		}

		/// <summary>
		/// Completes gateway 1's test connect. A successful EndConnect means the gateway is
		/// reachable, and the test connection is closed again at once. A ConnectFailedAsyncRes or
		/// any exception means Offline, and an AsyncState that is not an IGateway leaves the state
		/// unchanged. The finally clears the pending marker and records the attempt time that
		/// spaces the next test.
		/// </summary>
		private void CBUpdateOnlineStateGw1(IAsyncResult asyncResult)
		{
			if (asyncResult == null)
			{
				throw new ArgumentNullException("asyncResult");
			}

			try
			{
				if (asyncResult is ConnectFailedAsyncRes)
				{
					_onlineStateGw1 = GatewayOnlineState.Offline;
				}
				else
				{
					IGateway gw = asyncResult.AsyncState as IGateway;
					if (gw != null)
					{
						gw.EndConnect(asyncResult);
						gw.Disconnect();
						_onlineStateGw1 = GatewayOnlineState.Online;
					}
				}
			}
			catch (Exception)
			{
				_onlineStateGw1 = GatewayOnlineState.Offline;
			}
			finally
			{
				_asyncResultGw1 = null;
				_dtLastConnectGw1 = DateTime.Now;

				// Repaints only while refresh is on, so a result that arrives after refresh was
				// switched off cannot overwrite the unknown pictures painted then.
				if (_refreshButton.Checked)
				{
					UpdateControlStatesGw1();
				}
			}
		}

		/// <summary>
		/// Same logic as UpdateOnlineStateGw1, reading the frame's own device and using the gateway
		/// 2 fields and pending result.
		/// </summary>
		private void UpdateOnlineStateGw2()
		{
			if (_bGatwaysHidden)
			{
				return;
			}

			try
			{
				IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);

				IGateway gw = null;

				if (deviceObject != null && deviceObject.CommunicationSettings != null && deviceObject.CommunicationSettings.Gateway != Guid.Empty)
				{
					gw = APEnvironment.OnlineMgr.GetGateway(deviceObject.CommunicationSettings.Gateway);
				}

				if (gw == null)
				{
					_onlineStateGw2 = GatewayOnlineState.DontKnow;
				}
				else if (gw.IsConnected)
				{
					_onlineStateGw2 = GatewayOnlineState.Online;
				}
				else if (_asyncResultGw2 == null)
				{
					int nMinPingInterval = gw.Driver.MinPingInterval;
					if (nMinPingInterval > 0)
					{
						TimeSpan ts = DateTime.Now.Subtract(_dtLastConnectGw2);
						if (ts.TotalSeconds >= nMinPingInterval)
						{
							try
							{
								_asyncResultGw2 = gw.BeginConnect(CBUpdateOnlineStateGw2, gw);
							}
							catch
							{
								_asyncResultGw2 = new ConnectFailedAsyncRes(gw);
							}

							if (_asyncResultGw2 != null && _asyncResultGw2.CompletedSynchronously)
							{
								CBUpdateOnlineStateGw2(_asyncResultGw2);
							}
						}
					}
				}
			}
			catch
			{
				_onlineStateGw2 = GatewayOnlineState.DontKnow;
			}
		}

		/// <summary>
		/// Same completion logic as CBUpdateOnlineStateGw1 for gateway 2: success means Online,
		/// failure means Offline, and the finally clears the pending marker and records the time.
		/// </summary>
		private void CBUpdateOnlineStateGw2(IAsyncResult asyncResult)
		{
			if (asyncResult == null)
			{
				throw new ArgumentNullException("asyncResult");
			}

			try
			{
				if (asyncResult is ConnectFailedAsyncRes)
				{
					_onlineStateGw2 = GatewayOnlineState.Offline;
				}
				else
				{
					IGateway gw = asyncResult.AsyncState as IGateway;
					if (gw != null)
					{
						gw.EndConnect(asyncResult);
						gw.Disconnect();
						_onlineStateGw2 = GatewayOnlineState.Online;
					}
				}
			}
			catch (Exception)
			{
				_onlineStateGw2 = GatewayOnlineState.Offline;
			}
			finally
			{
				_asyncResultGw2 = null;
				_dtLastConnectGw2 = DateTime.Now;

				if (_refreshButton.Checked)
				{
					UpdateControlStatesGw2();
				}
			}
		}
		#endregion

		/// <summary>
		/// Has two modes, chosen by _asyncResultPlc1. With no read pending, a new redundancy-state
		/// read starts once 1 s has passed since the last completion. With a read pending, the
		/// device's service status is checked once the read is 1 s old. Example: with 50 ms ticks
		/// and a completion at T, ticks before T+1 s return without doing anything, and the first
		/// tick at or after T+1 s begins a new read.
		/// </summary>
		private void UpdateOnlineStatePlc1()
		{
			if (_asyncResultPlc1 == null)
			{
				TimeSpan ts = DateTime.Now - _dtLastStatusUpdatePlc1;

				// Check time drift
				if (ts < TimeSpan.Zero)
				{
					// Resetting the stamp after the clock went backwards restarts the 1 s wait
					// from now, so it does not last until the clock catches up.
					_dtLastStatusUpdatePlc1 = DateTime.Now;

					return;
				}

				if (ts >= new TimeSpan(0, 0, 0, 1))
				{
					// Unknown is set and the 500 ms repaint timer started before the read, so the
					// display falls back to unknown only when the answer takes longer than that.
					_onlineStatePlc1 = RedundancyState.Unknown;
					_updateTimerControlStatesPlc1.Start();

					try
					{
						// ConnectOnlineDevice1 reuses a connected device or opens a shared one.
						// Every failure path below stores a ConnectFailedAsyncRes in place of a
						// real read, which the callback maps to Unknown.
						if (ConnectOnlineDevice1())
						{
							if (_onlineDevicePlc1.IsConnected)
							{
								// The handler is passed as AsyncState so that
								// CBReadRedundancyStatePlc1 ends the read on the same instance.
								IRedundancyServiceHandler2 handler = new RedundancyServiceHandler(_onlineDevicePlc1);

								_asyncResultPlc1 = handler.BeginReadRedundancyState(new AsyncCallback(CBReadRedundancyStatePlc1), handler);
								// Start time of the read; the pending branch uses it to decide
								// when to look at the service status.
								_dtLastBeginReadStatePlc1 = DateTime.Now;
							}
							else
							{
								_asyncResultPlc1 = new ConnectFailedAsyncRes(null);
							}
						}
						else
						{
							_asyncResultPlc1 = new ConnectFailedAsyncRes(null);
						}
					}
					catch
					{
						_asyncResultPlc1 = new ConnectFailedAsyncRes(null);
					}

					if (_asyncResultPlc1 != null && _asyncResultPlc1.CompletedSynchronously)
					{
						CBReadRedundancyStatePlc1(_asyncResultPlc1);
					}
				}
			}
			else
			{
				TimeSpan ts = DateTime.Now - _dtLastBeginReadStatePlc1;

				// Check time drift
				if (ts < TimeSpan.Zero)
				{
					_dtLastBeginReadStatePlc1 = DateTime.Now;

					return;
				}

				if (ts >= new TimeSpan(0, 0, 0, 1))
				{
					try
					{
						// Only a real ReadRedundancyStateServiceAsyncHandler on a connected device
						// is inspected; a placeholder result or a dropped device skips the check.
						if (_onlineDevicePlc1 != null && _onlineDevicePlc1.IsConnected)
						{
							RedundancyServiceHandler.ReadRedundancyStateServiceAsyncHandler handler = _asyncResultPlc1 as RedundancyServiceHandler.ReadRedundancyStateServiceAsyncHandler;
							if (handler != null)
							{
								int nServiceStatus;
								byte nServiceType;
								int dwReserved;
								int nUserReserved;
								_onlineDevicePlc1.GetServiceStatus(handler.ExecuteServiceAsyncResult,
									out nServiceStatus,
									out nServiceType,
									out dwReserved,
									out nUserReserved);

								// Any nonzero service status counts as a failed read: the state
								// goes to Unknown, a delayed repaint is scheduled and the device
								// is disconnected so that a later start reconnects.
								if (nServiceStatus != 0)
								{
									_onlineStatePlc1 = RedundancyState.Unknown;
									_updateTimerControlStatesPlc1.Start();

									DisconnectOnlineDevice1();
								}
							}
						}
					}
					catch
					{
						// An exception while querying the status is handled the same way as a
						// nonzero status.
						_onlineStatePlc1 = RedundancyState.Unknown;
						_updateTimerControlStatesPlc1.Start();

						DisconnectOnlineDevice1();
					}
				}
			}
		}

		/// <summary>
		/// Mirror of UpdateOnlineStatePlc1 using PLC 2's pending result, timestamps, connection,
		/// callback and repaint timer.
		/// </summary>
		private void UpdateOnlineStatePlc2()
		{
			if (_asyncResultPlc2 == null)
			{
				TimeSpan ts = DateTime.Now - _dtLastStatusUpdatePlc2;

				// Check time drift
				if (ts < TimeSpan.Zero)
				{
					_dtLastStatusUpdatePlc2 = DateTime.Now;

					return;
				}

				if (ts >= new TimeSpan(0, 0, 0, 1))
				{
					_onlineStatePlc2 = RedundancyState.Unknown;
					_updateTimerControlStatesPlc2.Start();

					try
					{
						if (ConnectOnlineDevice2())
						{
							if (_onlineDevicePlc2.IsConnected)
							{
								IRedundancyServiceHandler2 handler = new RedundancyServiceHandler(_onlineDevicePlc2);

								_asyncResultPlc2 = handler.BeginReadRedundancyState(new AsyncCallback(CBReadRedundancyStatePlc2), handler);
								_dtLastBeginReadStatePlc2 = DateTime.Now;
							}
							else
							{
								_asyncResultPlc2 = new ConnectFailedAsyncRes(null);
							}
						}
						else
						{
							_asyncResultPlc2 = new ConnectFailedAsyncRes(null);
						}
					}
					catch
					{
						_asyncResultPlc2 = new ConnectFailedAsyncRes(null);
					}

					if (_asyncResultPlc2 != null && _asyncResultPlc2.CompletedSynchronously)
					{
						CBReadRedundancyStatePlc2(_asyncResultPlc2);
					}
				}
			}
			else
			{
				TimeSpan ts = DateTime.Now - _dtLastBeginReadStatePlc2;

				// Check time drift
				if (ts < TimeSpan.Zero)
				{
					_dtLastBeginReadStatePlc2 = DateTime.Now;

					return;
				}

				if (ts >= new TimeSpan(0, 0, 0, 1))
				{
					try
					{
						if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
						{
							RedundancyServiceHandler.ReadRedundancyStateServiceAsyncHandler handler = _asyncResultPlc2 as RedundancyServiceHandler.ReadRedundancyStateServiceAsyncHandler;
							if (handler != null)
							{
								int nServiceStatus;
								byte nServiceType;
								int dwReserved;
								int nUserReserved;
								_onlineDevicePlc2.GetServiceStatus(handler.ExecuteServiceAsyncResult,
									out nServiceStatus,
									out nServiceType,
									out dwReserved,
									out nUserReserved);

								if (nServiceStatus != 0)
								{
									_onlineStatePlc2 = RedundancyState.Unknown;
									_updateTimerControlStatesPlc2.Start();

									DisconnectOnlineDevice2();
								}
							}
						}
					}
					catch
					{
						_onlineStatePlc2 = RedundancyState.Unknown;
						_updateTimerControlStatesPlc2.Start();

						DisconnectOnlineDevice2();
					}
				}
			}
		}
		#endregion 

		#region Initialization

		/// <summary>
		/// Chooses the laptop, gateway and PLC images, letting a custom image provider replace each
		/// one for the frame's device identification, stretched to fit. It then re-parents the
		/// pictures onto _imageConnection and each state overlay onto its device picture, so
		/// Color.Transparent shows the parent's pixels instead of the page background.
		/// </summary>
		private void InitializeImages()
		{
			Image imageLaptop = Resources.ImageLaptop;
			Image imageGateway = Resources.ImageGateway;
			Image imagePlc = Resources.ImagePlc;

			ICustomImageProvider provider = APEnvironment.TryCreateFirstCustomImageProvider();
			IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);

			if (provider != null && deviceObject != null)
			{
				// Any result that is not an Image leaves the built-in resource and the designer's
				// size mode in place.
				object pic = provider.GetCustomImageOrIcon(CustomImageType.PC, deviceObject.DeviceIdentification);
				if (pic is Image)
				{
					imageLaptop = (Image)pic;
					_pbLaptop.SizeMode = PictureBoxSizeMode.StretchImage;
				}

				pic = provider.GetCustomImageOrIcon(CustomImageType.Gateway, deviceObject.DeviceIdentification);
				if (pic is Image)
				{
					imageGateway = (Image)pic;
					_pbGw1.SizeMode = PictureBoxSizeMode.StretchImage;
					_pbGw2.SizeMode = PictureBoxSizeMode.StretchImage;
				}

				pic = provider.GetCustomImageOrIcon(CustomImageType.Plc, deviceObject.DeviceIdentification);
				if (pic is Image)
				{
					imagePlc = (Image)pic;
					_pbPlc1.SizeMode = PictureBoxSizeMode.StretchImage;
					_pbPlc2.SizeMode = PictureBoxSizeMode.StretchImage;
				}
			}

			_pbLaptop.Image = imageLaptop;
			_pbGw1.Image = imageGateway;
			_pbGw2.Image = imageGateway;
			_pbPlc1.Image = imagePlc;
			_pbPlc2.Image = imagePlc;

			//
			// Laptop
			//

			Point pt = PointToScreen(_pbLaptop.Location);
			// Location is relative to the page, so converting page to screen to _imageConnection
			// client coordinates keeps the picture on the same spot after its parent changes.
			// Example: a picture at (100, 40) over a background whose origin is at (10, 30) ends
			// up at (90, 10).
			pt = _imageConnection.PointToClient(pt);

			_pbLaptop.Parent = _imageConnection;
			_pbLaptop.Location = pt;
			_pbLaptop.BackColor = Color.Transparent;

			//
			// Gw 1
			//

			pt = PointToScreen(_pbGw1.Location);
			pt = _imageConnection.PointToClient(pt);

			_pbGw1.Parent = _imageConnection;
			_pbGw1.Location = pt;
			_pbGw1.BackColor = Color.Transparent;

			//
			// Gw 2
			//

			pt = PointToScreen(_pbGw2.Location);
			pt = _imageConnection.PointToClient(pt);

			_pbGw2.Parent = _imageConnection;
			_pbGw2.Location = pt;
			_pbGw2.BackColor = Color.Transparent;

			//
			// Plc 1
			//

			pt = PointToScreen(_pbPlc1.Location);
			pt = _imageConnection.PointToClient(pt);

			_pbPlc1.Parent = _imageConnection;
			_pbPlc1.Location = pt;
			_pbPlc1.BackColor = Color.Transparent;

			//
			// Plc 2
			//

			pt = PointToScreen(_pbPlc2.Location);
			pt = _imageConnection.PointToClient(pt);

			_pbPlc2.Parent = _imageConnection;
			_pbPlc2.Location = pt;
			_pbPlc2.BackColor = Color.Transparent;

			//
			// Gw 1
			//

			pt = PointToScreen(_imageUnderlayGw1.Location);
			pt = _imageConnection.PointToClient(pt);

			// Underlays become siblings of the device pictures on the background, so HideGateways
			// and ShowGateways have to move them explicitly.
			_imageUnderlayGw1.Parent = _imageConnection;
			_imageUnderlayGw1.Location = pt;
			_imageUnderlayGw1.BackColor = Color.Transparent;

			//
			// Gw 2
			//

			pt = PointToScreen(_imageUnderlayGw2.Location);
			pt = _imageConnection.PointToClient(pt);

			_imageUnderlayGw2.Parent = _imageConnection;
			_imageUnderlayGw2.Location = pt;
			_imageUnderlayGw2.BackColor = Color.Transparent;

			//
			// Plc 1
			//

			pt = PointToScreen(_imageUnderlayPlc1.Location);
			pt = _imageConnection.PointToClient(pt);

			_imageUnderlayPlc1.Parent = _imageConnection;
			_imageUnderlayPlc1.Location = pt;
			_imageUnderlayPlc1.BackColor = Color.Transparent;

			//
			// Plc 2
			//

			pt = PointToScreen(_imageUnderlayPlc2.Location);
			pt = _imageConnection.PointToClient(pt);

			_imageUnderlayPlc2.Parent = _imageConnection;
			_imageUnderlayPlc2.Location = pt;
			_imageUnderlayPlc2.BackColor = Color.Transparent;

			//
			// Gw 1
			//

			pt = PointToScreen(_imageOverlayGw1.Location);
			pt = _pbGw1.PointToClient(pt);

			// Overlays go one level deeper and are converted into their device picture's client
			// coordinates. Because they are children of those pictures, they travel with them when
			// the PLC rows are shifted.
			_imageOverlayGw1.Parent = _pbGw1;
			_imageOverlayGw1.Location = pt;
			_imageOverlayGw1.BackColor = Color.Transparent;

			//
			// Gw 2
			//

			pt = PointToScreen(_imageOverlayGw2.Location);
			pt = _pbGw2.PointToClient(pt);

			_imageOverlayGw2.Parent = _pbGw2;
			_imageOverlayGw2.Location = pt;
			_imageOverlayGw2.BackColor = Color.Transparent;

			//
			// Plc 1
			//

			pt = PointToScreen(_imageOverlayPlc1.Location);
			pt = _pbPlc1.PointToClient(pt);

			_imageOverlayPlc1.Parent = _pbPlc1;
			_imageOverlayPlc1.Location = pt;
			_imageOverlayPlc1.BackColor = Color.Transparent;

			//
			// Plc 2
			//

			pt = PointToScreen(_imageOverlayPlc2.Location);
			pt = _pbPlc2.PointToClient(pt);

			_imageOverlayPlc2.Parent = _pbPlc2;
			_imageOverlayPlc2.Location = pt;
			_imageOverlayPlc2.BackColor = Color.Transparent;

			if (_nDiffLocation == -1)
			{
				// Measured only on the first call, from the horizontal positions just set in
				// background coordinates.
				_nDiffLocation = _pbPlc1.Location.X - _pbGw1.Location.X;
			}
		}
		#endregion

		#region Gateways

		#region Visibility

		/// <summary>
		/// Collapses the diagram to the layout without gateways: it hides the six gateway controls,
		/// swaps the background and moves every PLC-row control up by 72 pixels. Overlays need no
		/// move because they are children of the PLC pictures. The guard makes repeated calls do
		/// nothing, which matters because two shifts in a row would move the rows up by 144.
		/// </summary>
		private void HideGateways()
		{
			if (_bGatwaysHidden)
			{
				return;
			}

			try
			{
				//
				// Hide Gateways
				//

				_pbGw1.Hide();
				_imageOverlayGw1.Hide();
				_imageUnderlayGw1.Hide();

				_pbGw2.Hide();
				_imageOverlayGw2.Hide();
				_imageUnderlayGw2.Hide();

				//
				//  Lock windows updates
				//

				SendMessage(_imageConnection.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

				// WM_SETREDRAW with wParam 0 stops each control painting until the matching call
				// with 1 in finally, so the moves do not show intermediate positions.
				SendMessage(_pbPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_imageOverlayPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_imageUnderlayPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_switchoverPlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_synchronizePlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_activatePlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_simulationPlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

				SendMessage(_lbPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_lbRedundancyStatePlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_lbInfoPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

				SendMessage(_pbPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_imageOverlayPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_imageUnderlayPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_switchoverPlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_synchronizePlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_activatePlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_simulationPlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

				SendMessage(_lbPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_lbRedundancyStatePlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_lbInfoPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

				//
				// Move
				//

				_imageConnection.Image = Resources.ImageBackgroundWithoutGw;

				// The 72-pixel offset must equal the one in ShowGateways, so that hiding and then
				// showing returns every control to where it started.
				_pbPlc1.Location = new Point(_pbPlc1.Location.X, _pbPlc1.Location.Y - (72));
				_imageUnderlayPlc1.Location = new Point(_imageUnderlayPlc1.Location.X, _imageUnderlayPlc1.Location.Y - 72);
				_switchoverPlc1Button.Location = new Point(_switchoverPlc1Button.Location.X, _switchoverPlc1Button.Location.Y - 72);
				_synchronizePlc1Button.Location = new Point(_synchronizePlc1Button.Location.X, _synchronizePlc1Button.Location.Y - 72);
				_activatePlc1Button.Location = new Point(_activatePlc1Button.Location.X, _activatePlc1Button.Location.Y - 72);
				_simulationPlc1Button.Location = new Point(_simulationPlc1Button.Location.X, _simulationPlc1Button.Location.Y - 72);

				_lbPlc1.Location = new Point(_lbPlc1.Location.X, _lbPlc1.Location.Y - 72);
				_lbRedundancyStatePlc1.Location = new Point(_lbRedundancyStatePlc1.Location.X, _lbRedundancyStatePlc1.Location.Y - 72);
				_lbInfoPlc1.Location = new Point(_lbInfoPlc1.Location.X, _lbInfoPlc1.Location.Y - 72);

				_pbPlc2.Location = new Point(_pbPlc2.Location.X, _pbPlc2.Location.Y - (72));
				_imageUnderlayPlc2.Location = new Point(_imageUnderlayPlc2.Location.X, _imageUnderlayPlc2.Location.Y - 72);
				_switchoverPlc2Button.Location = new Point(_switchoverPlc2Button.Location.X, _switchoverPlc2Button.Location.Y - 72);
				_synchronizePlc2Button.Location = new Point(_synchronizePlc2Button.Location.X, _synchronizePlc2Button.Location.Y - 72);
				_activatePlc2Button.Location = new Point(_activatePlc2Button.Location.X, _activatePlc2Button.Location.Y - 72);
				_simulationPlc2Button.Location = new Point(_simulationPlc2Button.Location.X, _simulationPlc2Button.Location.Y - 72);

				_lbPlc2.Location = new Point(_lbPlc2.Location.X, _lbPlc2.Location.Y - 72);
				_lbRedundancyStatePlc2.Location = new Point(_lbRedundancyStatePlc2.Location.X, _lbRedundancyStatePlc2.Location.Y - 72);
				_lbInfoPlc2.Location = new Point(_lbInfoPlc2.Location.X, _lbInfoPlc2.Location.Y - 72);
			}
			finally
			{
				//
				// Unlock windows updates
				//

				SendMessage(_imageConnection.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

				// Redraw is turned back on in finally, so an exception during the moves cannot
				// leave the controls frozen.
				SendMessage(_pbPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_imageOverlayPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_imageUnderlayPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_switchoverPlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_synchronizePlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_activatePlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_simulationPlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

				SendMessage(_lbPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_lbRedundancyStatePlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_lbInfoPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

				SendMessage(_pbPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_imageOverlayPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_imageUnderlayPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_switchoverPlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_synchronizePlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_activatePlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_simulationPlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

				SendMessage(_lbPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_lbRedundancyStatePlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_lbInfoPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				
				// Painting skipped while redraw was off is not redone by itself, so a full refresh
				// follows.
				Refresh();
				
				// Set in finally, so the flag flips even if a move threw part-way.
				_bGatwaysHidden = true;
			}
		}

		/// <summary>
		/// Inverse of HideGateways: it shows the gateway controls, restores the background with
		/// gateways and moves the same PLC-row controls down by 72 pixels. It returns at once when
		/// the gateways are already shown, which is the starting state.
		/// </summary>
		private void ShowGateways()
		{
			if (_bGatwaysHidden == false)
			{
				return;
			}

			try
			{
				//
				// Show Gateways
				//

				_pbGw1.Show();
				_imageOverlayGw1.Show();
				_imageUnderlayGw1.Show();

				_pbGw2.Show();
				_imageOverlayGw2.Show();
				_imageUnderlayGw2.Show();

				//
				// Lock windows updates
				//

				SendMessage(_imageConnection.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

				SendMessage(_pbPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_imageOverlayPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_imageUnderlayPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_switchoverPlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_synchronizePlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_activatePlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_simulationPlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

				SendMessage(_lbPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_lbRedundancyStatePlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_lbInfoPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

				SendMessage(_pbPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_imageOverlayPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_imageUnderlayPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_switchoverPlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_synchronizePlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_activatePlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_simulationPlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

				SendMessage(_lbPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_lbRedundancyStatePlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				SendMessage(_lbInfoPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				
				//
				// Move
				//

				_imageConnection.Image = Resources.ImageBackgroundWithGw;

				_pbPlc1.Location = new Point(_pbPlc1.Location.X, _pbPlc1.Location.Y + (72));
				_imageUnderlayPlc1.Location = new Point(_imageUnderlayPlc1.Location.X, _imageUnderlayPlc1.Location.Y + 72);
				_switchoverPlc1Button.Location = new Point(_switchoverPlc1Button.Location.X, _switchoverPlc1Button.Location.Y + 72);
				_synchronizePlc1Button.Location = new Point(_synchronizePlc1Button.Location.X, _synchronizePlc1Button.Location.Y + 72);
				_activatePlc1Button.Location = new Point(_activatePlc1Button.Location.X, _activatePlc1Button.Location.Y + 72);
				_simulationPlc1Button.Location = new Point(_simulationPlc1Button.Location.X, _simulationPlc1Button.Location.Y + 72);

				_lbPlc1.Location = new Point(_lbPlc1.Location.X, _lbPlc1.Location.Y + 72);
				_lbRedundancyStatePlc1.Location = new Point(_lbRedundancyStatePlc1.Location.X, _lbRedundancyStatePlc1.Location.Y + 72);
				_lbInfoPlc1.Location = new Point(_lbInfoPlc1.Location.X, _lbInfoPlc1.Location.Y + 72);

				_pbPlc2.Location = new Point(_pbPlc2.Location.X, _pbPlc2.Location.Y + (72));
				_imageUnderlayPlc2.Location = new Point(_imageUnderlayPlc2.Location.X, _imageUnderlayPlc2.Location.Y + 72);
				_switchoverPlc2Button.Location = new Point(_switchoverPlc2Button.Location.X, _switchoverPlc2Button.Location.Y + 72);
				_synchronizePlc2Button.Location = new Point(_synchronizePlc2Button.Location.X, _synchronizePlc2Button.Location.Y + 72);
				_activatePlc2Button.Location = new Point(_activatePlc2Button.Location.X, _activatePlc2Button.Location.Y + 72);
				_simulationPlc2Button.Location = new Point(_simulationPlc2Button.Location.X, _simulationPlc2Button.Location.Y + 72);

				_lbPlc2.Location = new Point(_lbPlc2.Location.X, _lbPlc2.Location.Y + 72);
				_lbRedundancyStatePlc2.Location = new Point(_lbRedundancyStatePlc2.Location.X, _lbRedundancyStatePlc2.Location.Y + 72);
				_lbInfoPlc2.Location = new Point(_lbInfoPlc2.Location.X, _lbInfoPlc2.Location.Y + 72);
			}
			finally
			{
				//
				// Unlock windows updates
				//

				SendMessage(_imageConnection.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

				SendMessage(_pbPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_imageOverlayPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_imageUnderlayPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_switchoverPlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_synchronizePlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_activatePlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_simulationPlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

				SendMessage(_lbPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_lbRedundancyStatePlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_lbInfoPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

				SendMessage(_pbPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_imageOverlayPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_imageUnderlayPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_switchoverPlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_synchronizePlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_activatePlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_simulationPlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

				SendMessage(_lbPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_lbRedundancyStatePlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				SendMessage(_lbInfoPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

				Refresh();

				_bGatwaysHidden = false;
			}
		}
		#endregion

		#region UpdateControlStates
		/// <summary>
		/// Paints both gateway 1 state pictures from _onlineStateGw1; a value outside the three
		/// cases leaves the pictures unchanged.
		/// </summary>
		private void UpdateControlStatesGw1()
		{
			switch (_onlineStateGw1)
			{
				case GatewayOnlineState.DontKnow:
				{
					_imageOverlayGw1.Image = Resources.GatewayStateUnknown;
					_imageUnderlayGw1.Image = Resources.GatewayStateUnknown;
					break;
				}

				case GatewayOnlineState.Offline:
				{
					_imageOverlayGw1.Image = Resources.GatewayStateBad;
					_imageUnderlayGw1.Image = Resources.GatewayStateBad;
					break;
				}

				case GatewayOnlineState.Online:
				{
					_imageOverlayGw1.Image = Resources.GatewayStateOk;
					_imageUnderlayGw1.Image = Resources.GatewayStateOk;
					break;
				}
			}
		}

		/// <summary>
		/// Same mapping for gateway 2's two state pictures.
		/// </summary>
		private void UpdateControlStatesGw2()
		{
			switch (_onlineStateGw2)
			{
				case GatewayOnlineState.DontKnow:
				{
					_imageOverlayGw2.Image = Resources.GatewayStateUnknown;
					_imageUnderlayGw2.Image = Resources.GatewayStateUnknown;
					break;
				}

				case GatewayOnlineState.Offline:
				{
					_imageOverlayGw2.Image = Resources.GatewayStateBad;
					_imageUnderlayGw2.Image = Resources.GatewayStateBad;
					break;
				}

				case GatewayOnlineState.Online:
				{
					_imageOverlayGw2.Image = Resources.GatewayStateOk;
					_imageUnderlayGw2.Image = Resources.GatewayStateOk;
					break;
				}
			}
		}

		#endregion

		/// <summary>
		/// Maps _onlineStatePlc1 to an image, a label text and which of the four command buttons
		/// are enabled. A button is enabled only in states its click handler acts on, for example
		/// switchover only in Active and simulation only in Passive. Unknown and any unlisted state
		/// fall to default with every button off.
		/// </summary>
		private void UpdateControlStatesPlc1()
		{
			Image imageOverlay = null;

			string labelText = null;
			switch (_onlineStatePlc1)
			{
				case RedundancyState.Standalone:
				{
					imageOverlay = Resources.RedundancyStateStandalone;
					labelText = Resources.RedundancyStateStandaloneText;

					_switchoverPlc1Button.Enabled = false;
					_synchronizePlc1Button.Enabled = true;
					_activatePlc1Button.Enabled = false;
					_simulationPlc1Button.Enabled = false;
					break;
				}

				case RedundancyState.Active:
				{
					imageOverlay = Resources.RedundancyStateActive;
					labelText = Resources.RedundancyStateActiveText;

					_switchoverPlc1Button.Enabled = true;
					_synchronizePlc1Button.Enabled = false;
					_activatePlc1Button.Enabled = false;
					_simulationPlc1Button.Enabled = false;
					break;
				}

				case RedundancyState.Passive:
				{
					imageOverlay = Resources.RedundancyStatePassive;
					labelText = Resources.RedundancyStatePassiveText;

					_switchoverPlc1Button.Enabled = false;
					_synchronizePlc1Button.Enabled = false;
					_activatePlc1Button.Enabled = false;
					_simulationPlc1Button.Enabled = true;
					break;
				}

				// Both simulation states share the image and text; the activate button then runs a
				// different command for each (see OnActivatePlc1ButtonClick).
				case RedundancyState.SimulationPassive:
				{
					imageOverlay = Resources.RedundancyStateSimulation;
					labelText = Resources.RedundancyStateSimulationText;

					_switchoverPlc1Button.Enabled = false;
					_synchronizePlc1Button.Enabled = true;
					_activatePlc1Button.Enabled = true;
					_simulationPlc1Button.Enabled = false;
					break;
				}

				case RedundancyState.SimulationActive:
				{
					imageOverlay = Resources.RedundancyStateSimulation;
					labelText = Resources.RedundancyStateSimulationText;

					_switchoverPlc1Button.Enabled = false;
					_synchronizePlc1Button.Enabled = true;
					_activatePlc1Button.Enabled = true;
					_simulationPlc1Button.Enabled = false;
					break;
				}

				// Each error state allows only synchronize, except the missing-license state
				// further down, which allows nothing.
				case RedundancyState.BootupError:
				{
					imageOverlay = Resources.RedundancyStateError;
					labelText = Resources.RedundancyStateBootupErrorText;

					_switchoverPlc1Button.Enabled = false;
					_synchronizePlc1Button.Enabled = true;
					_activatePlc1Button.Enabled = false;
					_simulationPlc1Button.Enabled = false;
					break;
				}

				case RedundancyState.StartSyncError:
				{
					imageOverlay = Resources.RedundancyStateError;
					labelText = Resources.RedundancyStateSynchroErrorText;

					_switchoverPlc1Button.Enabled = false;
					_synchronizePlc1Button.Enabled = true;
					_activatePlc1Button.Enabled = false;
					_simulationPlc1Button.Enabled = false;
					break;
				}

				case RedundancyState.CycleError:
				{
					imageOverlay = Resources.RedundancyStateError;
					labelText = Resources.RedundancyStateCycleErrorText;

					_switchoverPlc1Button.Enabled = false;
					_synchronizePlc1Button.Enabled = true;
					_activatePlc1Button.Enabled = false;
					_simulationPlc1Button.Enabled = false;
					break;
				}

				case RedundancyState.RedundancyComponentNotFound:
				{
					imageOverlay = Resources.RedundancyStateNone;
					labelText = Resources.RedundancyStateComponentNotLoadedText;

					_switchoverPlc1Button.Enabled = false;
					_synchronizePlc1Button.Enabled = false;
					_activatePlc1Button.Enabled = false;
					_simulationPlc1Button.Enabled = false;
					break;
				}

				case RedundancyState.Startup:
				{
					imageOverlay = Resources.RedundancyStateNone;
					labelText = Resources.RedundancyStateStartupText;

					_switchoverPlc1Button.Enabled = false;
					_synchronizePlc1Button.Enabled = false;
					_activatePlc1Button.Enabled = false;
					_simulationPlc1Button.Enabled = false;
					break;
				}

				case RedundancyState.StartSync:
				{
					imageOverlay = Resources.RedundancyStateNone;
					labelText = Resources.RedundancyStateSynchroText;

					_switchoverPlc1Button.Enabled = false;
					_synchronizePlc1Button.Enabled = false;
					_activatePlc1Button.Enabled = false;
					_simulationPlc1Button.Enabled = false;
					break;
				}

				case RedundancyState.ErrorNoLicense:
				{
					imageOverlay = Resources.RedundancyStateError;
					labelText = Resources.RedundancyStateNoLicenseText;

					_switchoverPlc1Button.Enabled = false;
					_synchronizePlc1Button.Enabled = false;
					_activatePlc1Button.Enabled = false;
					_simulationPlc1Button.Enabled = false;
					break;
				}

				default:
				{
					imageOverlay = Resources.RedundancyStateUnknown;
					labelText = Resources.RedundancyStateUnknownText;

					_switchoverPlc1Button.Enabled = false;
					_synchronizePlc1Button.Enabled = false;
					_activatePlc1Button.Enabled = false;
					_simulationPlc1Button.Enabled = false;
					break;
				}
			}

			// Overlay and underlay always get the same image.
			_imageOverlayPlc1.Image = imageOverlay;
			_imageUnderlayPlc1.Image = imageOverlay;

			// Resources.RedundancyState serves as a format string with the state text as its one
			// argument.
			_lbRedundancyStatePlc1.Text = string.Format(Resources.RedundancyState, labelText);

			// Both pictures carry the same tooltip as the label's state text.
			_redundancyStatePlc1ToolTip.SetToolTip(_imageOverlayPlc1, labelText);
			_redundancyStatePlc1ToolTip.SetToolTip(_imageUnderlayPlc1, labelText);
		}

		/// <summary>
		/// Same state-to-display mapping as UpdateControlStatesPlc1, applied to PLC 2's pictures,
		/// label, tooltips and buttons.
		/// </summary>
		private void UpdateControlStatesPlc2()
		{
			Image imageOverlay = null;

			string labelText = null;
			switch (_onlineStatePlc2)
			{
				case RedundancyState.Standalone:
				{
					imageOverlay = Resources.RedundancyStateStandalone;
					labelText = Resources.RedundancyStateStandaloneText;

					_switchoverPlc2Button.Enabled = false;
					_synchronizePlc2Button.Enabled = true;
					_activatePlc2Button.Enabled = false;
					_simulationPlc2Button.Enabled = false;
					break;
				}

				case RedundancyState.Active:
				{
					imageOverlay = Resources.RedundancyStateActive;
					labelText = Resources.RedundancyStateActiveText;

					_switchoverPlc2Button.Enabled = true;
					_synchronizePlc2Button.Enabled = false;
					_activatePlc2Button.Enabled = false;
					_simulationPlc2Button.Enabled = false;
					break;
				}

				case RedundancyState.Passive:
				{
					imageOverlay = Resources.RedundancyStatePassive;
					labelText = Resources.RedundancyStatePassiveText;

					_switchoverPlc2Button.Enabled = false;
					_synchronizePlc2Button.Enabled = false;
					_activatePlc2Button.Enabled = false;
					_simulationPlc2Button.Enabled = true;
					break;
				}

				case RedundancyState.SimulationPassive:
				{
					imageOverlay = Resources.RedundancyStateSimulation;
					labelText = Resources.RedundancyStateSimulationText;

					_switchoverPlc2Button.Enabled = false;
					_synchronizePlc2Button.Enabled = true;
					_activatePlc2Button.Enabled = true;
					_simulationPlc2Button.Enabled = false;
					break;
				}

				case RedundancyState.SimulationActive:
				{
					imageOverlay = Resources.RedundancyStateSimulation;
					labelText = Resources.RedundancyStateSimulationText;

					_switchoverPlc2Button.Enabled = false;
					_synchronizePlc2Button.Enabled = true;
					_activatePlc2Button.Enabled = true;
					_simulationPlc2Button.Enabled = false;
					break;
				}

				case RedundancyState.BootupError:
				{
					imageOverlay = Resources.RedundancyStateError;
					labelText = Resources.RedundancyStateBootupErrorText;

					_switchoverPlc2Button.Enabled = false;
					_synchronizePlc2Button.Enabled = true;
					_activatePlc2Button.Enabled = false;
					_simulationPlc2Button.Enabled = false;
					break;
				}

				case RedundancyState.StartSyncError:
				{
					imageOverlay = Resources.RedundancyStateError;
					labelText = Resources.RedundancyStateSynchroErrorText;

					_switchoverPlc2Button.Enabled = false;
					_synchronizePlc2Button.Enabled = true;
					_activatePlc2Button.Enabled = false;
					_simulationPlc2Button.Enabled = false;
					break;
				}

				case RedundancyState.CycleError:
				{
					imageOverlay = Resources.RedundancyStateError;
					labelText = Resources.RedundancyStateCycleErrorText;

					_switchoverPlc2Button.Enabled = false;
					_synchronizePlc2Button.Enabled = true;
					_activatePlc2Button.Enabled = false;
					_simulationPlc2Button.Enabled = false;
					break;
				}

				case RedundancyState.RedundancyComponentNotFound:
				{
					imageOverlay = Resources.RedundancyStateNone;
					labelText = Resources.RedundancyStateComponentNotLoadedText;

					_switchoverPlc2Button.Enabled = false;
					_synchronizePlc2Button.Enabled = false;
					_activatePlc2Button.Enabled = false;
					_simulationPlc2Button.Enabled = false;
					break;
				}

				case RedundancyState.Startup:
				{
					imageOverlay = Resources.RedundancyStateNone;
					labelText = Resources.RedundancyStateStartupText;

					_switchoverPlc2Button.Enabled = false;
					_synchronizePlc2Button.Enabled = false;
					_activatePlc2Button.Enabled = false;
					_simulationPlc2Button.Enabled = false;
					break;
				}

				case RedundancyState.StartSync:
				{
					imageOverlay = Resources.RedundancyStateNone;
					labelText = Resources.RedundancyStateSynchroText;

					_switchoverPlc2Button.Enabled = false;
					_synchronizePlc2Button.Enabled = false;
					_activatePlc2Button.Enabled = false;
					_simulationPlc2Button.Enabled = false;
					break;
				}

				case RedundancyState.ErrorNoLicense:
				{
					imageOverlay = Resources.RedundancyStateError;
					labelText = Resources.RedundancyStateNoLicenseText;

					_switchoverPlc2Button.Enabled = false;
					_synchronizePlc2Button.Enabled = false;
					_activatePlc2Button.Enabled = false;
					_simulationPlc2Button.Enabled = false;
					break;
				}

				default:
				{
					imageOverlay = Resources.RedundancyStateUnknown;
					labelText = Resources.RedundancyStateUnknownText;

					_switchoverPlc2Button.Enabled = false;
					_synchronizePlc2Button.Enabled = false;
					_activatePlc2Button.Enabled = false;
					_simulationPlc2Button.Enabled = false;
					break;
				}
			}

			_imageOverlayPlc2.Image = imageOverlay;
			_imageUnderlayPlc2.Image = imageOverlay;

			_lbRedundancyStatePlc2.Text = string.Format(Resources.RedundancyState, labelText);

			_redundancyStatePlc2ToolTip.SetToolTip(_imageOverlayPlc2, labelText);
			_redundancyStatePlc2ToolTip.SetToolTip(_imageUnderlayPlc2, labelText);
		}
		#endregion

		#region Connect / Disconnect
		/// <summary>
		/// Returns true when a device object for PLC 1 is held after the call. A connected device
		/// is reused; otherwise the device is looked up again from _guidPlc1 and a shared
		/// connection is opened with this page as owner, which DisconnectOnlineDevice1 releases
		/// with the same owner. True does not prove the link is up, so UpdateOnlineStatePlc1 checks
		/// IsConnected again.
		/// </summary>
		private bool ConnectOnlineDevice1()
		{
			if (_onlineDevicePlc1 == null || !_onlineDevicePlc1.IsConnected)
			{
				IMetaObject mo = _editorFrame.GetMetaObject(false);

				IDeviceObject6 theDevice = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, _guidPlc1).Object as IDeviceObject6;

				_onlineDevicePlc1 = APEnvironment.OnlineMgr.GetOnlineDevice(theDevice.MetaObject.ObjectGuid) as IOnlineDevice8;

				try
				{
					// A throwing SharedConnect clears the device and records a failed result, so
					// the method returns false.
					_onlineDevicePlc1.SharedConnect(this);
				}
				catch
				{
					_onlineDevicePlc1 = null;
					_asyncResultPlc1 = new ConnectFailedAsyncRes(null);
				}
			}

			return _onlineDevicePlc1 != null;
		}

		/// <summary>
		/// Releases this page's share of the connection. The finally forgets the device even when
		/// SharedDisconnect throws or the device was already disconnected, so the next connect
		/// starts from scratch.
		/// </summary>
		private void DisconnectOnlineDevice1()
		{
			try
			{
				if (_onlineDevicePlc1 != null && _onlineDevicePlc1.IsConnected)
				{
					_onlineDevicePlc1.SharedDisconnect(this);
				}
			}
			catch
			{
			}
			finally
			{
				_onlineDevicePlc1 = null;
			}
		}

		/// <summary>
		/// Same as ConnectOnlineDevice1 for the frame's own device. When the frame has no device
		/// object the field is left as it was, so the result reflects whatever was held before.
		/// </summary>
		private bool ConnectOnlineDevice2()
		{
			if (_onlineDevicePlc2 == null || !_onlineDevicePlc2.IsConnected)
			{
				IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);

				if (deviceObject != null)
				{
					_onlineDevicePlc2 = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice8;

					try
					{
						_onlineDevicePlc2.SharedConnect(this);
					}
					catch
					{
						_onlineDevicePlc2 = null;
						_asyncResultPlc2 = new ConnectFailedAsyncRes(null);
					}
				}
			}

			return _onlineDevicePlc2 != null;
		}

		/// <summary>
		/// Same release as DisconnectOnlineDevice1 for PLC 2; the device field is always cleared.
		/// </summary>
		private void DisconnectOnlineDevice2()
		{
			try
			{
				if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
				{
					_onlineDevicePlc2.SharedDisconnect(this);
				}
			}
			catch
			{
			}
			finally
			{
				_onlineDevicePlc2 = null;
			}
		}
		#endregion

		#region Async completion callbacks
		/// <summary>
		/// Completes PLC 1 state reads, whether from a real read or called directly for a
		/// synchronous or failed start. A result other than the current _asyncResultPlc1 is only
		/// ended, so a stale read cannot overwrite the state, and a ConnectFailedAsyncRes gives
		/// Unknown. The finally clears the pending marker and stamps _dtLastStatusUpdatePlc1, which
		/// starts the 1 s wait before the next read.
		/// </summary>
		private void CBReadRedundancyStatePlc1(IAsyncResult asyncResult)
		{
			try
			{
				IRedundancyServiceHandler2 handler = asyncResult.AsyncState as IRedundancyServiceHandler2;
				if (asyncResult != _asyncResultPlc1)
				{
					handler.EndReadRedundancyState(asyncResult);
				}
				else if (asyncResult is ConnectFailedAsyncRes)
				{
					_onlineStatePlc1 = RedundancyState.Unknown;
				}
				else
				{
					_onlineStatePlc1 = handler.EndReadRedundancyState(asyncResult);
				}
			}
			catch
			{
				// Any error, including a missing handler, ends as Unknown.
				_onlineStatePlc1 = RedundancyState.Unknown;
			}
			finally
			{
				_asyncResultPlc1 = null;
				_dtLastStatusUpdatePlc1 = DateTime.Now;

				// Repaints only while refresh is on, for the same reason as the gateway callbacks.
				if (_refreshButton.Checked)
				{
					UpdateControlStatesPlc1();
				}
			}
		}

		/// <summary>
		/// Same completion logic as CBReadRedundancyStatePlc1, writing _onlineStatePlc2 and the PLC
		/// 2 timestamp.
		/// </summary>
		private void CBReadRedundancyStatePlc2(IAsyncResult asyncResult)
		{
			try
			{
				IRedundancyServiceHandler2 handler = asyncResult.AsyncState as IRedundancyServiceHandler2;
				if (asyncResult != _asyncResultPlc2)
				{
					handler.EndReadRedundancyState(asyncResult);
				}
				else if (asyncResult is ConnectFailedAsyncRes)
				{
					_onlineStatePlc2 = RedundancyState.Unknown;
				}
				else
				{
					_onlineStatePlc2 = handler.EndReadRedundancyState(asyncResult);
				}
			}
			catch
			{
				_onlineStatePlc2 = RedundancyState.Unknown;
			}
			finally
			{
				_asyncResultPlc2 = null;
				_dtLastStatusUpdatePlc2 = DateTime.Now;

				if (_refreshButton.Checked)
				{
					UpdateControlStatesPlc2();
				}
			}
		}
		#endregion

		#region IXEditor implementation
		public Control Control
		{
			get
			{
				return this;
			}
		}

		public System.Drawing.Icon Icon
		{
			get
			{
				return null;
			}
		}

		public string PageName
		{
			get
			{
				return Resources.RedundancyStatePageName;
			}
		}

		public string PageIdentifier
		{
			get
			{
				return PAGE_IDENTIFIER;
			}
		}

		public bool HasOnlineMode
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// A single-page editor: the only page it lists is itself.
		/// </summary>
		public IRedundancyEditorPage[] Pages
		{
			get
			{
				return new IRedundancyEditorPage[] { this };
			}
		}

		/// <summary>
		/// Rebuilds the view from the cached snapshots and last known states with no device
		/// traffic. Images and parents come first, then gateway visibility, which may move the PLC
		/// rows, then the state pictures and the info text.
		/// </summary>
		public void Reload()
		{
			InitializeImages();

			SetGatwayVisibility();

			UpdateControlStatesGw1();
			UpdateControlStatesGw2();

			UpdateControlStatesPlc1();
			UpdateControlStatesPlc2();

			UpdateInfoLabelPlc1();
			UpdateInfoLabelPlc2();
		}

		/// <summary>
		/// Left empty: the page has no editable data of its own, and path changes are written
		/// through SetActivePathPlc2Command when they happen.
		/// </summary>
		public void Save(bool bCommit)
		{
		}
		#endregion

		#region Set gateway visibility
		/// <summary>
		/// Shows the gateway row only when both PLCs have data and their gateways are two different
		/// non-empty GUIDs; missing data on either side, a shared gateway or exactly one empty
		/// gateway hides it. Examples: A and B are shown; A and A, A and Empty, or Empty and Empty
		/// are hidden.
		/// </summary>
		private void SetGatwayVisibility()
		{
			if ((_dataPlc1 == null && _dataPlc2 == null) || 
			    (_dataPlc1 == null && _dataPlc2 != null) ||
			    (_dataPlc1 != null && _dataPlc2 == null))
			{
				HideGateways();
			}
			else if (_dataPlc1 != null && _dataPlc2 != null)
			{
				if (_dataPlc1.Gateway == _dataPlc2.Gateway || 
				    (_dataPlc1.Gateway == Guid.Empty && _dataPlc2.Gateway != Guid.Empty) ||
				    (_dataPlc1.Gateway != Guid.Empty && _dataPlc2.Gateway == Guid.Empty))
				{
					HideGateways();
				}
				else
				{
					ShowGateways();
				}
			}
			else
			{
				ShowGateways();
			}
		}
		#endregion

		#region Info label
		/// <summary>
		/// Builds the info text. A "Gateway:" section lists the gateway name if it is not blank,
		/// then each driver parameter. A "Device:" section lists device entries only when the
		/// tracking mode is not Disabled. Each entry is an indented name line, its value line and a
		/// blank line; with no data the no-device text is shown instead.
		/// </summary>
		private void UpdateInfoLabelPlc1()
		{
			string infoText;
			if (_dataPlc1 != null)
			{
				infoText = "Gateway:" + Environment.NewLine + Environment.NewLine;
				if (!string.IsNullOrWhiteSpace(_dataPlc1.GatewayName))
				{
					infoText += "   Gateway Name:" + Environment.NewLine;
					infoText += "   " + _dataPlc1.GatewayName + Environment.NewLine + Environment.NewLine;
				}
				
				foreach (Tuple<string, string> pair in _dataPlc1.DescriptionsGw)
				{
					infoText += "   " + pair.Item1 + ":" + Environment.NewLine;
					infoText += "   " + pair.Item2 + Environment.NewLine + Environment.NewLine;
				}

				infoText += "Device:" + Environment.NewLine + Environment.NewLine;

				if (_dataPlc1.AddDeviceMode != DeviceTrackingMode.Disabled)
				{
					foreach (Tuple<string, string> pair in _dataPlc1.DescriptionsPlc)
					{
						infoText += "   " + pair.Item1 + ":" + Environment.NewLine;
						infoText += "   " + pair.Item2 + Environment.NewLine + Environment.NewLine;
					}
				}
			}
			else
			{
				infoText = Resources.NoDeviceConfigured;
			}

			_lbInfoPlc1.Text = infoText;
		}


		/// <summary>
		/// Same text layout as UpdateInfoLabelPlc1, built from _dataPlc2 into _lbInfoPlc2.
		/// </summary>
		private void UpdateInfoLabelPlc2()
		{
			string infoText;
			if (_dataPlc2 != null)
			{
				infoText = "Gateway:" + Environment.NewLine + Environment.NewLine;
				
				if (!string.IsNullOrWhiteSpace(_dataPlc2.GatewayName))
				{
					infoText += "   Gateway Name:" + Environment.NewLine;
					infoText += "   " + _dataPlc2.GatewayName + Environment.NewLine + Environment.NewLine;
				}
				
				foreach (Tuple<string, string> pair in _dataPlc2.DescriptionsGw)
				{
					infoText += "   " + pair.Item1 + ":" + Environment.NewLine;
					infoText += "   " + pair.Item2 + Environment.NewLine + Environment.NewLine;
				}

				infoText += "Device:" + Environment.NewLine + Environment.NewLine;

				if (_dataPlc2.AddDeviceMode != DeviceTrackingMode.Disabled)
				{
					foreach (Tuple<string, string> pair in _dataPlc2.DescriptionsPlc)
					{
						infoText += "   " + pair.Item1 + ":" + Environment.NewLine;
						infoText += "   " + pair.Item2 + Environment.NewLine + Environment.NewLine;
					}
				}
			}
			else
			{
				infoText = Resources.NoDeviceConfigured;
			}

			_lbInfoPlc2.Text = infoText;
		}
		#endregion

		#region Communication
		/// <summary>
		/// Builds the snapshot for one device: gateway GUID and name, named driver parameters,
		/// address, node name, tracking mode and labelled device properties. It returns null when
		/// the device or its settings are missing, when the settings are not
		/// ICommunicationSettings5, and when they have neither scan information nor an address, so
		/// callers read null as nothing configured.
		/// </summary>
		private static PlcData CreatePlcData(IDeviceObject deviceObject)
		{
			PlcData data = null;

			Guid guidGateway = Guid.Empty;
			string stGateway = string.Empty;
			LList<Tuple<string, string>> lstGateway = new LList<Tuple<string, string>>();

			string stElreviaAddress = string.Empty;
			string stNodeName = string.Empty;
			LList<Tuple<string, string>> lstDevice = new LList<Tuple<string, string>>();

			DeviceTrackingMode trackingMode = DeviceTrackingMode.Enabled;

			if (deviceObject != null && deviceObject.CommunicationSettings != null)
			{
				bool bLegacyAddress = false;

				guidGateway = deviceObject.CommunicationSettings.Gateway;

				IGateway gw = APEnvironment.OnlineMgr.GetGateway(deviceObject.CommunicationSettings.Gateway);
				if (gw != null)
				{
					stGateway = gw.Name;

					if (gw.Driver != null)
					{
						// Parameter reading is best effort: an exception ends the loop but keeps
						// the gateway name and the parameters already collected.
						try
						{
							IGatewayParamDescription[] paramDescriptions = gw.Driver.GetParameterDescriptions();
							if (paramDescriptions != null)
							{
								foreach (IGatewayParamDescription description in paramDescriptions)
								{
									string stValue = gw.DriverParameters[description.Id].ToString();
									// Only pairs with a non-blank name and a non-blank value are
									// kept.
									if (!string.IsNullOrWhiteSpace(stValue) && !string.IsNullOrWhiteSpace(description.Name))
									{
										Tuple<string, string> pair = new Tuple<string, string>(description.Name, stValue);
										lstGateway.Add(pair);
									}
								}
							}
						}
						catch
						{
						}
					}
				}

				if (deviceObject.CommunicationSettings is ICommunicationSettings5)
				{
					trackingMode = ((ICommunicationSettings5)deviceObject.CommunicationSettings).TrackingMode;
					IScanInformation scanInfo = ((ICommunicationSettings5)deviceObject.CommunicationSettings).ScanInformation;
					if (scanInfo != null)
					{
						Tuple<string, string> pair = new Tuple<string, string>(Resources.PropertyNodeName, scanInfo.DeviceName);
						lstDevice.Add(pair);

						if (deviceObject.CommunicationSettings.Address != null)
						{
							stElreviaAddress = deviceObject.CommunicationSettings.Address.ToString();
							pair = new Tuple<string, string>(Resources.PropertyAddress, stElreviaAddress);
							lstDevice.Add(pair);
						}

						// A non-blank IP address and port wins and forces IP mode. Otherwise
						// Enabled or Disabled both become Enabled, with the address in brackets as
						// node name, and Name mode takes the settings' name. Example: an address
						// printing as A gives node name "[A]"; with no address the brackets are
						// empty.
						if (!string.IsNullOrWhiteSpace(scanInfo.IPAddressAndPort))
						{
							trackingMode = DeviceTrackingMode.IP;
							stNodeName = scanInfo.IPAddressAndPort;
							
							pair = new Tuple<string, string>(Resources.PropertyIPAddress, scanInfo.IPAddressAndPort);
							lstDevice.Add(pair);
						}
						else if ((trackingMode == DeviceTrackingMode.Enabled) || (trackingMode == DeviceTrackingMode.Disabled))
						{
							stNodeName = stNodeName = "[" + stElreviaAddress + "]";
							trackingMode = DeviceTrackingMode.Enabled;
						}
						else if (trackingMode == DeviceTrackingMode.Name)
						{
							stNodeName = ((ICommunicationSettings2)deviceObject.CommunicationSettings).Name;
						}

						// Target fields are added only when non-blank, so the info label lists
						// only what the scan reported.
						if (!string.IsNullOrWhiteSpace(scanInfo.TargetID))
						{
							pair = new Tuple<string, string>(Resources.PropertyTargetId, scanInfo.TargetID);
							lstDevice.Add(pair);
						}

						if (!string.IsNullOrWhiteSpace(scanInfo.TargetType))
						{
							pair = new Tuple<string, string>(Resources.PropertyTargetType, scanInfo.TargetType);
							lstDevice.Add(pair);
						}

						if (!string.IsNullOrWhiteSpace(scanInfo.TargetVendor))
						{
							pair = new Tuple<string, string>(Resources.PropertyTargetVendor, scanInfo.TargetVendor);
							lstDevice.Add(pair);
						}

						if (!string.IsNullOrWhiteSpace(scanInfo.TargetVersion))
						{
							pair = new Tuple<string, string>(Resources.PropertyTargetVersion, scanInfo.TargetVersion);
							lstDevice.Add(pair);
						}

						data = new PlcData(guidGateway, stGateway, lstGateway, stElreviaAddress, stNodeName, lstDevice, trackingMode);
					}
					else
					{
						// Without scan information, the plain address below is used instead.
						bLegacyAddress = true;
					}
				}

				// Legacy form: the node name is the bracketed address, the mode is Enabled, and
				// the device list holds at most the settings' name. With no address nothing is
				// built and null is returned.
				if (bLegacyAddress && deviceObject.CommunicationSettings.Address != null)
				{
					stNodeName = "[" + deviceObject.CommunicationSettings.Address.ToString() + "]";
					stElreviaAddress = deviceObject.CommunicationSettings.Address.ToString();
					trackingMode = DeviceTrackingMode.Enabled;

					if (deviceObject.CommunicationSettings is ICommunicationSettings2)
					{
						Tuple<string, string> pair = new Tuple<string, string>(Resources.PropertyNodeName, ((ICommunicationSettings2)deviceObject.CommunicationSettings).Name);
						lstDevice.Add(pair);
					}

					data = new PlcData(guidGateway, stGateway, lstGateway, stElreviaAddress, stNodeName, lstDevice, trackingMode);
				}
			}

			return data;
		}

		/// <summary>
		/// Points PLC 2 at a new gateway and device identifier. It resets gateway 2 and PLC 2 to
		/// unknown, writes the path, and on success notifies the RedundancyEditor that the active
		/// path changed. Callers get only the bool, not the exception from SetActivePath. Whatever
		/// happens, the finally repaints PLC 2's state pictures and info label from the current
		/// fields.
		/// </summary>
		internal bool TriggerActivePath(bool bInteractive, Guid guidGateway, string stIdentifier, DeviceTrackingMode trackingMode, string stVolatileNodeName)
		{
			_onlineStateGw2 = GatewayOnlineState.DontKnow;
			_onlineStatePlc2 = RedundancyState.Unknown;

			try
			{
				if (!SetActivePath(bInteractive, guidGateway, stIdentifier, trackingMode, stVolatileNodeName, out Exception exception))
				{
					_onlineStateGw2 = GatewayOnlineState.DontKnow;
					_onlineStatePlc2 = RedundancyState.Unknown;

					return false;
				}

				IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);
				if (deviceObject != null)
				{
					CreatePlcData(deviceObject);

					_onlineStateGw2 = GatewayOnlineState.DontKnow;
					_onlineStatePlc2 = RedundancyState.Unknown;
				}

				((RedundancyEditor)_editorFrame).TriggerActivePathChanged();

				return true;
			}
			finally
			{
				UpdateControlStatesGw2();
				UpdateControlStatesPlc2();

				UpdateInfoLabelPlc2();
			}
		}

		/// <summary>
		/// Stops PLC 2 polling and drops its connection before the command writes the new path, so
		/// no read runs against the old device meanwhile. An exception from the command is returned
		/// through the out parameter with false and does not propagate. The finally restarts the
		/// timer on every outcome; its tick still returns early while refresh is off.
		/// </summary>
		internal bool SetActivePath(bool bInteractive, Guid guidGateway, string stIdentifier, DeviceTrackingMode trackingMode, string stVolatileNodeName, out Exception exception)
		{
			exception = null;

			_updateTimerPlc2.Stop();
			DisconnectOnlineDevice2();

			try
			{
                IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);

				// Reading AllowScanInfoUpdate here also subscribes, on first use, to project
				// switches.
				if (!SetActivePathPlc2Command.SetActivePath((RedundancyEditor)_editorFrame, bInteractive, AllowScanInfoUpdate, deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid, guidGateway, stIdentifier, trackingMode, stVolatileNodeName, out exception))
				{
					return false;
				}
			}
			catch (Exception theExc)
			{
				exception = theExc;
				return false;
			}
			finally
			{
				_updateTimerPlc2.Start();
			}

			return true;
		}
		#endregion Communication

		#region Event handlers
		/// <summary>
		/// Each command handler first makes sure a shared connection to its PLC exists, then acts
		/// only if the last polled state still allows the command, so a click that lands after the
		/// state changed does nothing.
		/// </summary>
		private void OnSwitchoverPlc1ButtonClick(object sender, EventArgs e)
		{
			if (!ConnectOnlineDevice1())
			{
				return;
			}

			if (_onlineStatePlc1 == RedundancyState.Active)
			{
				SwitchActiveToPassiveCommand.SwitchActiveToPassive(_onlineDevicePlc1);
			}
		}

		/// <summary>
		/// Synchronize is sent only from the listed startup, error, simulation and standalone
		/// states.
		/// </summary>
		private void OnSynchronizePlc1ButtonClick(object sender, EventArgs e)
		{
			if (!ConnectOnlineDevice1())
			{
				return;
			}

			if (_onlineStatePlc1 == RedundancyState.Startup
			    || _onlineStatePlc1 == RedundancyState.BootupError
			    || _onlineStatePlc1 == RedundancyState.CycleError
			    || _onlineStatePlc1 == RedundancyState.SimulationPassive
			    || _onlineStatePlc1 == RedundancyState.SimulationActive
			    || _onlineStatePlc1 == RedundancyState.Standalone
			    || _onlineStatePlc1 == RedundancyState.StartSyncError)
			{
				SynchronizeCommand.Synchronize(_onlineDevicePlc1);
			}
		}

		/// <summary>
		/// One button with two meanings: from simulation-passive it switches to active, and from
		/// simulation-active it switches to standalone.
		/// </summary>
		private void OnActivatePlc1ButtonClick(object sender, EventArgs e)
		{
			if (!ConnectOnlineDevice1())
			{
				return;
			}

			if (_onlineStatePlc1 == RedundancyState.SimulationPassive)
			{
				SwitchSimulationToActiveCommand.SwitchSimulationToActive(_onlineDevicePlc1);
			}
			else if (_onlineStatePlc1 == RedundancyState.SimulationActive)
			{
				SwitchSimulationToStandaloneCommand.SwitchSimulationToStandalone(_onlineDevicePlc1);
			}
		}

		/// <summary>
		/// Simulation mode can be entered only from Passive.
		/// </summary>
		private void OnSimulationModePlc1ButtonClick(object sender, EventArgs e)
		{
			if (!ConnectOnlineDevice1())
			{
				return;
			}

			if (_onlineStatePlc1 == RedundancyState.Passive)
			{
				SwitchPassiveToSimulationCommand.SwitchPassiveToSimulation(_onlineDevicePlc1);
			}
		}

		/// <summary>
		/// Switchover for PLC 2, sent only while it is Active.
		/// </summary>
		private void OnSwitchoverPlc2ButtonClick(object sender, EventArgs e)
		{
			if (!ConnectOnlineDevice2())
			{
				return;
			}

			if (_onlineStatePlc2 == RedundancyState.Active)
			{
				SwitchActiveToPassiveCommand.SwitchActiveToPassive(_onlineDevicePlc2);
			}
		}

		/// <summary>
		/// Synchronize for PLC 2, from the same list of states as for PLC 1.
		/// </summary>
		private void OnSynchronizePlc2ButtonClick(object sender, EventArgs e)
		{
			if (!ConnectOnlineDevice2())
			{
				return;
			}

			if (_onlineStatePlc2 == RedundancyState.Startup
			    || _onlineStatePlc2 == RedundancyState.BootupError
			    || _onlineStatePlc2 == RedundancyState.CycleError
			    || _onlineStatePlc2 == RedundancyState.SimulationPassive
			    || _onlineStatePlc2 == RedundancyState.SimulationActive
			    || _onlineStatePlc2 == RedundancyState.Standalone
			    || _onlineStatePlc2 == RedundancyState.StartSyncError)
			{
				SynchronizeCommand.Synchronize(_onlineDevicePlc2);
			}
		}

		/// <summary>
		/// Activate for PLC 2, with the same two meanings as for PLC 1.
		/// </summary>
		private void OnActivatePlc2ButtonClick(object sender, EventArgs e)
		{
			if (!ConnectOnlineDevice2())
			{
				return;
			}

			if (_onlineStatePlc2 == RedundancyState.SimulationPassive)
			{
				SwitchSimulationToActiveCommand.SwitchSimulationToActive(_onlineDevicePlc2);
			}
			else if (_onlineStatePlc2 == RedundancyState.SimulationActive)
			{
				SwitchSimulationToStandaloneCommand.SwitchSimulationToStandalone(_onlineDevicePlc2);
			}
		}

		/// <summary>
		/// Simulation mode for PLC 2, entered only from Passive.
		/// </summary>
		private void OnSimulationModePlc2ButtonClick(object sender, EventArgs e)
		{
			if (!ConnectOnlineDevice2())
			{
				return;
			}

			if (_onlineStatePlc2 == RedundancyState.Passive)
			{
				SwitchPassiveToSimulationCommand.SwitchPassiveToSimulation(_onlineDevicePlc2);
			}
		}

		/// <summary>
		/// Opens PLC 1's own editor and brings its communication page to the front. The button is
		/// disabled while this runs and enabled again in finally, also after the early return once
		/// the tab is selected. Errors while searching the pages are swallowed, so an editor
		/// without such a page simply stays on its current tab.
		/// </summary>
		private void OnSelectDevicePlc1ButtonClick(object sender, EventArgs e)
		{
			try
			{
				_btSelectPlc1.Enabled = false;
				IMetaObject mo = _editorFrame.GetMetaObject(false);
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, _guidPlc1);
				if (metaObjectStub != null)
				{
					IEditorView view = APEnvironment.Engine.Frame.OpenEditorView(metaObjectStub, Guid.Empty, "");
					try
					{
						if (view != null && view.Editor != null && view.Editor is IEditorTabManager)
						{
							foreach (IBaseDeviceEditor baseEditor in (view.Editor as IDeviceEditorFrame2).BaseDeviceEditors)
							{
								foreach (IEditorPage page in baseEditor.Pages)
								{
									if (page is IDeviceCommunicationEditor)
									{
										(view.Editor as IEditorTabManager).SelectEditorTab(page.PageName);
										return;
									}
								}
							}
						}
					}
					catch
					{
					}
				}
			}
			finally
			{
				_btSelectPlc1.Enabled = true;
			}
		}

		/// <summary>
		/// Lets the user pick a device for PLC 2. It uses the custom provider when that returns an
		/// ISelectDeviceService2, and otherwise the environment's select-device service. Gateway,
		/// address and device all null counts as cancel. The first online gateway whose name
		/// matches sets the active path, with the bracketed address as identifier. No match does
		/// nothing; a failed path or any exception shows the set-path error.
		/// </summary>
		private void OnSelectDevicePlc2ButtonClick(object sender, EventArgs e)
		{
			try
			{
				_btSelectPlc2.Enabled = false;

                ISelectDeviceService2 selectDeviceService = SetActivePathPlc2Command.GetCustomSelectDeviceProvider() as ISelectDeviceService2 ?? APEnvironment.CreateSelectDeviceService();

				selectDeviceService.Invoke((UserControl)_editorFrame, out string stGateway, out IDeviceAddress address, out IDeviceIdentification deviceId);
				if (stGateway == null && address == null && deviceId == null)
				{
					return;
				}

                foreach (IGateway gateway in APEnvironment.OnlineMgr.GetGateways())
				{
					if (gateway.Name == stGateway)
					{
						Guid guidGateway = gateway.GatewayGuid;
						string stIdentifier = "[" + address.ToString() + "]";

						DeviceTrackingMode trackingMode = SetActivePathPlc2Command.DetermineAddDeviceMode(stIdentifier);

						string stVolatileNodeName = string.Empty;
						// The volatile node name is passed only when the address type supports one
						// and has it; otherwise an empty string is passed.
						if (address is IDeviceAddress2 && ((IDeviceAddress2)address).VolatileNodeName != null)
						{
							stVolatileNodeName = ((IDeviceAddress2)address).VolatileNodeName;
						}

						if (!TriggerActivePath(true, guidGateway, stIdentifier, trackingMode, stVolatileNodeName))
						{
							APEnvironment.Engine.MessageService.Error(Resources.ErrorSetActivePathPlc2Failed);
						}

						break;
					}
				}
			}
			catch
			{
				APEnvironment.Engine.MessageService.Error(Resources.ErrorSetActivePathPlc2Failed);
			}
			finally
			{
				_btSelectPlc2.Enabled = true;
			}
		}

		/// <summary>
		/// Checking refresh starts polling only while the page is visible; otherwise, and whenever
		/// refresh is turned off, polling stops and connections are released. Turning it off also
		/// resets and paints all four states as unknown. The callbacks still store late results but
		/// do not repaint them while refresh is off.
		/// </summary>
		private void OnRefreshButtonCheckedChanged(object sender, EventArgs e)
		{
			if (_refreshButton.Checked)
			{
				if (Visible)
				{
					_updateTimerPlc1.Start();
					_updateTimerPlc2.Start();
				}
				else
				{
					_updateTimerPlc1.Stop();
					_updateTimerPlc2.Stop();

					DisconnectOnlineDevice1();
					DisconnectOnlineDevice2();
				}
			}
			else
			{
				_updateTimerPlc1.Stop();
				_updateTimerPlc2.Stop();

				DisconnectOnlineDevice1();
				DisconnectOnlineDevice2();

				_onlineStateGw1 = GatewayOnlineState.DontKnow;
				_onlineStateGw2 = GatewayOnlineState.DontKnow;

				_onlineStatePlc1 = RedundancyState.Unknown;
				_onlineStatePlc2 = RedundancyState.Unknown;

				UpdateControlStatesGw1();
				UpdateControlStatesGw2();

				UpdateControlStatesPlc1();
				UpdateControlStatesPlc2();
			}
		}

		/// <summary>
		/// Runs the swap command for PLC 1's GUID only when the command exists, PLC 1 was found and
		/// the command reports itself enabled. The button is disabled only for the duration of the
		/// call.
		/// </summary>
		private void OnSwapActivePathsClick(object sender, System.EventArgs e)
		{
			try
			{
				_btSwapActivePaths.Enabled = false;

				if (_swapActivePathsCommand != null && 
				    _guidPlc1 != Guid.Empty &&
				    _swapActivePathsCommand.Enabled)
				{
					_swapActivePathsCommand.ExecuteBatch(new string[] { _guidPlc1.ToString() });
				}
			}
			finally
			{
				_btSwapActivePaths.Enabled = true;
			}
		}

		#endregion

		#region DLLImports
		/// <summary>
		/// Used only with WM_SETREDRAW, to suspend and resume painting while the gateway layout
		/// changes.
		/// </summary>
		[DllImport("user32", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);
		#endregion

		#region Cleanup
		/// <summary>
		/// The designer container owns the four timers and two tooltips created with it, so
		/// disposing it disposes them.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Designer layout. All four timers are created enabled, with a 50 ms poll and a 500 ms
		/// control-state interval, and the constructor stops them again. The starting layout
		/// includes the gateway row. The background picture is added last, so it sits behind every
		/// other control.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RedundancyCommunicationPage));
			this._imageConnection = new System.Windows.Forms.PictureBox();
			this._pbPlc2 = new System.Windows.Forms.PictureBox();
			this._pbPlc1 = new System.Windows.Forms.PictureBox();
			this._updateTimerPlc1 = new System.Windows.Forms.Timer(this.components);
			this._pbLaptop = new System.Windows.Forms.PictureBox();
			this._synchronizePlc2Button = new System.Windows.Forms.Button();
			this._synchronizePlc1Button = new System.Windows.Forms.Button();
			this._switchoverPlc1Button = new System.Windows.Forms.Button();
			this._imageUnderlayPlc1 = new System.Windows.Forms.PictureBox();
			this._imageUnderlayPlc2 = new System.Windows.Forms.PictureBox();
			this._imageOverlayPlc1 = new System.Windows.Forms.PictureBox();
			this._imageOverlayPlc2 = new System.Windows.Forms.PictureBox();
			this._simulationPlc2Button = new System.Windows.Forms.Button();
			this._simulationPlc1Button = new System.Windows.Forms.Button();
			this._switchoverPlc2Button = new System.Windows.Forms.Button();
			this._redundancyStatePlc1ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this._redundancyStatePlc2ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this._pbGw1 = new System.Windows.Forms.PictureBox();
			this._pbGw2 = new System.Windows.Forms.PictureBox();
			this._imageUnderlayGw1 = new System.Windows.Forms.PictureBox();
			this._imageUnderlayGw2 = new System.Windows.Forms.PictureBox();
			this._imageOverlayGw1 = new System.Windows.Forms.PictureBox();
			this._imageOverlayGw2 = new System.Windows.Forms.PictureBox();
			this._lbRedundancyStatePlc1 = new System.Windows.Forms.Label();
			this._lbRedundancyStatePlc2 = new System.Windows.Forms.Label();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btSelectPlc1 = new System.Windows.Forms.ToolStripButton();
			this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._btSelectPlc2 = new System.Windows.Forms.ToolStripButton();
			this._btSwapActivePaths = new System.Windows.Forms.ToolStripButton();
			this._toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this._refreshButton = new System.Windows.Forms.ToolStripButton();
			this._lbPlc1 = new System.Windows.Forms.Label();
			this._lbPlc2 = new System.Windows.Forms.Label();
			this._lbInfoPlc1 = new System.Windows.Forms.Label();
			this._lbInfoPlc2 = new System.Windows.Forms.Label();
			this._updateTimerControlStatesPlc1 = new System.Windows.Forms.Timer(this.components);
			this._updateTimerControlStatesPlc2 = new System.Windows.Forms.Timer(this.components);
			this._updateTimerPlc2 = new System.Windows.Forms.Timer(this.components);
			this._activatePlc2Button = new System.Windows.Forms.Button();
			this._activatePlc1Button = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this._imageConnection)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pbPlc2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pbPlc1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pbLaptop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imageUnderlayPlc1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imageUnderlayPlc2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imageOverlayPlc1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imageOverlayPlc2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pbGw1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pbGw2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imageUnderlayGw1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imageUnderlayGw2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imageOverlayGw1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imageOverlayGw2)).BeginInit();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _imageConnection
			// 
			this._imageConnection.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this._imageConnection, "_imageConnection");
			this._imageConnection.Image = Resources.ImageBackgroundWithGw;
			this._imageConnection.Name = "_imageConnection";
			this._imageConnection.TabStop = false;
			// 
			// _pbPlc2
			// 
			this._pbPlc2.BackColor = System.Drawing.Color.Transparent;
			this._pbPlc2.Image = Resources.ImagePlc;
			resources.ApplyResources(this._pbPlc2, "_pbPlc2");
			this._pbPlc2.Name = "_pbPlc2";
			this._pbPlc2.TabStop = false;
			// 
			// _pbPlc1
			// 
			this._pbPlc1.BackColor = System.Drawing.Color.Transparent;
			this._pbPlc1.Image = Resources.ImagePlc;
			resources.ApplyResources(this._pbPlc1, "_pbPlc1");
			this._pbPlc1.Name = "_pbPlc1";
			this._pbPlc1.TabStop = false;
			// 
			// _updateTimerPlc1
			// 
			this._updateTimerPlc1.Enabled = true;
			this._updateTimerPlc1.Interval = 50;
			// 
			// _pbLaptop
			// 
			this._pbLaptop.BackColor = System.Drawing.Color.Transparent;
			this._pbLaptop.Image = Resources.ImageLaptop;
			resources.ApplyResources(this._pbLaptop, "_pbLaptop");
			this._pbLaptop.Name = "_pbLaptop";
			this._pbLaptop.TabStop = false;
			// 
			// _synchronizePlc2Button
			// 
			this._synchronizePlc2Button.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._synchronizePlc2Button, "_synchronizePlc2Button");
			this._synchronizePlc2Button.Name = "_synchronizePlc2Button";
			this._synchronizePlc2Button.UseVisualStyleBackColor = false;
			this._synchronizePlc2Button.Click += new System.EventHandler(this.OnSynchronizePlc2ButtonClick);
			// 
			// _synchronizePlc1Button
			// 
			this._synchronizePlc1Button.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._synchronizePlc1Button, "_synchronizePlc1Button");
			this._synchronizePlc1Button.Name = "_synchronizePlc1Button";
			this._synchronizePlc1Button.UseVisualStyleBackColor = false;
			this._synchronizePlc1Button.Click += new System.EventHandler(this.OnSynchronizePlc1ButtonClick);
			// 
			// _switchoverPlc1Button
			// 
			this._switchoverPlc1Button.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._switchoverPlc1Button, "_switchoverPlc1Button");
			this._switchoverPlc1Button.Name = "_switchoverPlc1Button";
			this._switchoverPlc1Button.UseVisualStyleBackColor = false;
			this._switchoverPlc1Button.Click += new System.EventHandler(this.OnSwitchoverPlc1ButtonClick);
			// 
			// _imageUnderlayPlc1
			// 
			this._imageUnderlayPlc1.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._imageUnderlayPlc1, "_imageUnderlayPlc1");
			this._imageUnderlayPlc1.Name = "_imageUnderlayPlc1";
			this._imageUnderlayPlc1.TabStop = false;
			// 
			// _imageUnderlayPlc2
			// 
			this._imageUnderlayPlc2.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._imageUnderlayPlc2, "_imageUnderlayPlc2");
			this._imageUnderlayPlc2.Name = "_imageUnderlayPlc2";
			this._imageUnderlayPlc2.TabStop = false;
			// 
			// _imageOverlayPlc1
			// 
			this._imageOverlayPlc1.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._imageOverlayPlc1, "_imageOverlayPlc1");
			this._imageOverlayPlc1.Name = "_imageOverlayPlc1";
			this._imageOverlayPlc1.TabStop = false;
			// 
			// _imageOverlayPlc2
			// 
			this._imageOverlayPlc2.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._imageOverlayPlc2, "_imageOverlayPlc2");
			this._imageOverlayPlc2.Name = "_imageOverlayPlc2";
			this._imageOverlayPlc2.TabStop = false;
			// 
			// _simulationPlc2Button
			// 
			this._simulationPlc2Button.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._simulationPlc2Button, "_simulationPlc2Button");
			this._simulationPlc2Button.Name = "_simulationPlc2Button";
			this._simulationPlc2Button.UseVisualStyleBackColor = false;
			this._simulationPlc2Button.Click += new System.EventHandler(this.OnSimulationModePlc2ButtonClick);
			// 
			// _simulationPlc1Button
			// 
			this._simulationPlc1Button.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._simulationPlc1Button, "_simulationPlc1Button");
			this._simulationPlc1Button.Name = "_simulationPlc1Button";
			this._simulationPlc1Button.UseVisualStyleBackColor = false;
			this._simulationPlc1Button.Click += new System.EventHandler(this.OnSimulationModePlc1ButtonClick);
			// 
			// _switchoverPlc2Button
			// 
			this._switchoverPlc2Button.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._switchoverPlc2Button, "_switchoverPlc2Button");
			this._switchoverPlc2Button.Name = "_switchoverPlc2Button";
			this._switchoverPlc2Button.UseVisualStyleBackColor = false;
			this._switchoverPlc2Button.Click += new System.EventHandler(this.OnSwitchoverPlc2ButtonClick);
			// 
			// _pbGw1
			// 
			this._pbGw1.BackColor = System.Drawing.Color.Transparent;
			this._pbGw1.Image = Resources.ImageGateway;
			resources.ApplyResources(this._pbGw1, "_pbGw1");
			this._pbGw1.Name = "_pbGw1";
			this._pbGw1.TabStop = false;
			// 
			// _pbGw2
			// 
			this._pbGw2.BackColor = System.Drawing.Color.Transparent;
			this._pbGw2.Image = Resources.ImageGateway;
			resources.ApplyResources(this._pbGw2, "_pbGw2");
			this._pbGw2.Name = "_pbGw2";
			this._pbGw2.TabStop = false;
			// 
			// _imageUnderlayGw1
			// 
			this._imageUnderlayGw1.BackColor = System.Drawing.Color.Transparent;
			this._imageUnderlayGw1.Image = Resources.GatewayStateUnknown;
			this._imageUnderlayGw1.InitialImage = Resources.GatewayStateUnknown;
			resources.ApplyResources(this._imageUnderlayGw1, "_imageUnderlayGw1");
			this._imageUnderlayGw1.Name = "_imageUnderlayGw1";
			this._imageUnderlayGw1.TabStop = false;
			// 
			// _imageUnderlayGw2
			// 
			this._imageUnderlayGw2.BackColor = System.Drawing.Color.Transparent;
			this._imageUnderlayGw2.Image = Resources.GatewayStateUnknown;
			this._imageUnderlayGw2.InitialImage = Resources.GatewayStateUnknown;
			resources.ApplyResources(this._imageUnderlayGw2, "_imageUnderlayGw2");
			this._imageUnderlayGw2.Name = "_imageUnderlayGw2";
			this._imageUnderlayGw2.TabStop = false;
			// 
			// _imageOverlayGw1
			// 
			this._imageOverlayGw1.BackColor = System.Drawing.Color.Transparent;
			this._imageOverlayGw1.Image = Resources.GatewayStateUnknown;
			this._imageOverlayGw1.InitialImage = Resources.GatewayStateUnknown;
			resources.ApplyResources(this._imageOverlayGw1, "_imageOverlayGw1");
			this._imageOverlayGw1.Name = "_imageOverlayGw1";
			this._imageOverlayGw1.TabStop = false;
			// 
			// _imageOverlayGw2
			// 
			this._imageOverlayGw2.BackColor = System.Drawing.Color.Transparent;
			this._imageOverlayGw2.Image = Resources.GatewayStateUnknown;
			this._imageOverlayGw2.InitialImage = Resources.GatewayStateUnknown;
			resources.ApplyResources(this._imageOverlayGw2, "_imageOverlayGw2");
			this._imageOverlayGw2.Name = "_imageOverlayGw2";
			this._imageOverlayGw2.TabStop = false;
			// 
			// _lbRedundancyStatePlc1
			// 
			resources.ApplyResources(this._lbRedundancyStatePlc1, "_lbRedundancyStatePlc1");
			this._lbRedundancyStatePlc1.Name = "_lbRedundancyStatePlc1";
			// 
			// _lbRedundancyStatePlc2
			// 
			resources.ApplyResources(this._lbRedundancyStatePlc2, "_lbRedundancyStatePlc2");
			this._lbRedundancyStatePlc2.Name = "_lbRedundancyStatePlc2";
			// 
			// _toolStrip
			// 
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._btSelectPlc1,
				this._toolStripSeparator1,
				this._btSelectPlc2,
				this._btSwapActivePaths,
				this._toolStripSeparator2,
				this._refreshButton});
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.Name = "_toolStrip";
			// 
			// _btSelectPlc1
			// 
			this._btSelectPlc1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this._btSelectPlc1, "_btSelectPlc1");
			this._btSelectPlc1.Name = "_btSelectPlc1";
			this._btSelectPlc1.Click += new System.EventHandler(this.OnSelectDevicePlc1ButtonClick);
			// 
			// _toolStripSeparator1
			// 
			this._toolStripSeparator1.Name = "_toolStripSeparator1";
			resources.ApplyResources(this._toolStripSeparator1, "_toolStripSeparator1");
			// 
			// _btSelectPlc2
			// 
			this._btSelectPlc2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this._btSelectPlc2, "_btSelectPlc2");
			this._btSelectPlc2.Name = "_btSelectPlc2";
			this._btSelectPlc2.Click += new System.EventHandler(this.OnSelectDevicePlc2ButtonClick);
			// 
			// _btSwapActivePaths
			// 
			this._btSwapActivePaths.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this._btSwapActivePaths, "_btSwapActivePaths");
			this._btSwapActivePaths.Name = "_btSwapActivePaths";
			this._btSwapActivePaths.Click += new System.EventHandler(this.OnSwapActivePathsClick);
			// 
			// _toolStripSeparator2
			// 
			this._toolStripSeparator2.Name = "_toolStripSeparator2";
			resources.ApplyResources(this._toolStripSeparator2, "_toolStripSeparator2");
			// 
			// _refreshButton
			// 
			this._refreshButton.CheckOnClick = true;
			this._refreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._refreshButton.Image = Resources.RefreshSmall;
			resources.ApplyResources(this._refreshButton, "_refreshButton");
			this._refreshButton.Name = "_refreshButton";
			this._refreshButton.CheckedChanged += new System.EventHandler(this.OnRefreshButtonCheckedChanged);
			// 
			// _lbPlc1
			// 
			resources.ApplyResources(this._lbPlc1, "_lbPlc1");
			this._lbPlc1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this._lbPlc1.Name = "_lbPlc1";
			// 
			// _lbPlc2
			// 
			resources.ApplyResources(this._lbPlc2, "_lbPlc2");
			this._lbPlc2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this._lbPlc2.Name = "_lbPlc2";
			// 
			// _lbInfoPlc1
			// 
			resources.ApplyResources(this._lbInfoPlc1, "_lbInfoPlc1");
			this._lbInfoPlc1.Name = "_lbInfoPlc1";
			// 
			// _lbInfoPlc2
			// 
			resources.ApplyResources(this._lbInfoPlc2, "_lbInfoPlc2");
			this._lbInfoPlc2.Name = "_lbInfoPlc2";
			// 
			// _updateTimerControlStatesPlc1
			// 
			this._updateTimerControlStatesPlc1.Enabled = true;
			this._updateTimerControlStatesPlc1.Interval = 500;
			// 
			// _updateTimerControlStatesPlc2
			// 
			this._updateTimerControlStatesPlc2.Enabled = true;
			this._updateTimerControlStatesPlc2.Interval = 500;
			// 
			// _updateTimerPlc2
			// 
			this._updateTimerPlc2.Enabled = true;
			this._updateTimerPlc2.Interval = 50;
			// 
			// _activatePlc2Button
			// 
			this._activatePlc2Button.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._activatePlc2Button, "_activatePlc2Button");
			this._activatePlc2Button.Name = "_activatePlc2Button";
			this._activatePlc2Button.UseVisualStyleBackColor = false;
			this._activatePlc2Button.Click += new System.EventHandler(this.OnActivatePlc2ButtonClick);
			// 
			// _activatePlc1Button
			// 
			this._activatePlc1Button.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this._activatePlc1Button, "_activatePlc1Button");
			this._activatePlc1Button.Name = "_activatePlc1Button";
			this._activatePlc1Button.UseVisualStyleBackColor = false;
			this._activatePlc1Button.Click += new System.EventHandler(this.OnActivatePlc1ButtonClick);
			// 
			// RedundancyCommunicationPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this._activatePlc1Button);
			this.Controls.Add(this._activatePlc2Button);
			this.Controls.Add(this._lbInfoPlc2);
			this.Controls.Add(this._lbInfoPlc1);
			this.Controls.Add(this._lbPlc2);
			this.Controls.Add(this._lbPlc1);
			this.Controls.Add(this._toolStrip);
			this.Controls.Add(this._lbRedundancyStatePlc2);
			this.Controls.Add(this._lbRedundancyStatePlc1);
			this.Controls.Add(this._imageOverlayGw2);
			this.Controls.Add(this._imageOverlayGw1);
			this.Controls.Add(this._imageUnderlayGw2);
			this.Controls.Add(this._imageUnderlayGw1);
			this.Controls.Add(this._pbGw2);
			this.Controls.Add(this._pbGw1);
			this.Controls.Add(this._switchoverPlc2Button);
			this.Controls.Add(this._simulationPlc1Button);
			this.Controls.Add(this._simulationPlc2Button);
			this.Controls.Add(this._imageOverlayPlc2);
			this.Controls.Add(this._imageOverlayPlc1);
			this.Controls.Add(this._imageUnderlayPlc2);
			this.Controls.Add(this._imageUnderlayPlc1);
			this.Controls.Add(this._synchronizePlc1Button);
			this.Controls.Add(this._switchoverPlc1Button);
			this.Controls.Add(this._synchronizePlc2Button);
			this.Controls.Add(this._pbLaptop);
			this.Controls.Add(this._pbPlc1);
			this.Controls.Add(this._pbPlc2);
			this.Controls.Add(this._imageConnection);
			this.Name = "RedundancyCommunicationPage";
			((System.ComponentModel.ISupportInitialize)(this._imageConnection)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pbPlc2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pbPlc1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pbLaptop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imageUnderlayPlc1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imageUnderlayPlc2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imageOverlayPlc1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imageOverlayPlc2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pbGw1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pbGw2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imageUnderlayGw1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imageUnderlayGw2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imageOverlayGw1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imageOverlayGw2)).EndInit();
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox _imageConnection;
		private System.Windows.Forms.PictureBox _pbPlc2;
		private System.Windows.Forms.PictureBox _pbPlc1;
		private System.Windows.Forms.Timer _updateTimerPlc1;
		private System.Windows.Forms.PictureBox _pbLaptop;
		private System.Windows.Forms.Button _synchronizePlc2Button;
		private System.Windows.Forms.Button _synchronizePlc1Button;
		private System.Windows.Forms.Button _switchoverPlc1Button;
		private System.Windows.Forms.PictureBox _imageUnderlayPlc1;
		private System.Windows.Forms.PictureBox _imageUnderlayPlc2;
		private System.Windows.Forms.PictureBox _imageOverlayPlc1;
		private System.Windows.Forms.PictureBox _imageOverlayPlc2;
		private System.Windows.Forms.Button _simulationPlc2Button;
		private System.Windows.Forms.Button _simulationPlc1Button;
		private System.Windows.Forms.Button _switchoverPlc2Button;
		private System.Windows.Forms.ToolTip _redundancyStatePlc1ToolTip;
		private System.Windows.Forms.ToolTip _redundancyStatePlc2ToolTip;
		private System.Windows.Forms.PictureBox _pbGw1;
		private System.Windows.Forms.PictureBox _pbGw2;
		private System.Windows.Forms.PictureBox _imageUnderlayGw1;
		private System.Windows.Forms.PictureBox _imageUnderlayGw2;
		private System.Windows.Forms.PictureBox _imageOverlayGw1;
		private System.Windows.Forms.PictureBox _imageOverlayGw2;
		private System.Windows.Forms.Label _lbRedundancyStatePlc1;
		private System.Windows.Forms.Label _lbRedundancyStatePlc2;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _btSelectPlc2;
		private System.Windows.Forms.Label _lbPlc1;
		private System.Windows.Forms.Label _lbPlc2;
		private System.Windows.Forms.Label _lbInfoPlc1;
		private System.Windows.Forms.Label _lbInfoPlc2;
		private System.Windows.Forms.ToolStripButton _btSelectPlc1;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator2;
		private System.Windows.Forms.Timer _updateTimerControlStatesPlc1;
		private System.Windows.Forms.Timer _updateTimerControlStatesPlc2;
		private System.Windows.Forms.ToolStripButton _refreshButton;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator1;
		private System.Windows.Forms.Timer _updateTimerPlc2;
		private System.Windows.Forms.Button _activatePlc2Button;
		private System.Windows.Forms.Button _activatePlc1Button;
		private System.Windows.Forms.ToolStripButton _btSwapActivePaths;

		#endregion

		#region Fields
		/// <summary>
		/// Static, so the project-switch subscription in AllowScanInfoUpdate happens once per
		/// process, not once per page.
		/// </summary>
		internal static bool _bIsInitialized = false;
		/// <summary>
		/// Shared by all pages and reset to true on every primary project switch.
		/// </summary>
		private static bool _bUpdateScanInfo = true;

		/// <summary>
		/// Starts hidden, so polling begins only when IsHidden is first set to false.
		/// </summary>
		private bool _bTabIsHidden = true;

		private IRedundancyEditorFrame _editorFrame;

		/// <summary>
		/// Set by the constructor's walk up the tree; stays Guid.Empty when no PLC-logic ancestor
		/// is found, and then the swap button does nothing.
		/// </summary>
		private Guid _guidPlc1 = Guid.Empty;
		/// <summary>
		/// Snapshots from CreatePlcData; null means no usable configuration for that PLC.
		/// </summary>
		private PlcData _dataPlc1;
		private PlcData _dataPlc2;

		/// <summary>
		/// Written by the gateway checks and their callbacks, and read by UpdateControlStatesGw1
		/// and UpdateControlStatesGw2.
		/// </summary>
		private GatewayOnlineState _onlineStateGw1;
		private GatewayOnlineState _onlineStateGw2;

		private RedundancyState _onlineStatePlc1 = RedundancyState.Unknown;
		private RedundancyState _onlineStatePlc2 = RedundancyState.Unknown;

		/// <summary>
		/// Set by the connect helpers and always cleared by the disconnect helpers, even when the
		/// release throws.
		/// </summary>
		private IOnlineDevice8 _onlineDevicePlc1;
		private IOnlineDevice8 _onlineDevicePlc2;

		/// <summary>
		/// Pending read or test connect for each target. A non-null value blocks starting another
		/// one, and the matching callback clears it.
		/// </summary>
		private IAsyncResult _asyncResultPlc1;
		private IAsyncResult _asyncResultPlc2;
		private IAsyncResult _asyncResultGw1;
		private IAsyncResult _asyncResultGw2;

		/// <summary>
		/// Start time of the pending PLC read; after 1 s the service status is checked.
		/// </summary>
		private DateTime _dtLastBeginReadStatePlc1 = DateTime.Now;
		private DateTime _dtLastBeginReadStatePlc2 = DateTime.Now;

		/// <summary>
		/// Completion time of the last PLC read; the next read starts 1 s later. Both start at
		/// construction time, so the first read waits about 1 s.
		/// </summary>
		private DateTime _dtLastStatusUpdatePlc1 = DateTime.Now;
		private DateTime _dtLastStatusUpdatePlc2 = DateTime.Now;

		/// <summary>
		/// DateTime(0) lies in year 1, so MinPingInterval never delays the first gateway test.
		/// </summary>
		private DateTime _dtLastConnectGw1 = new DateTime(0);
		private DateTime _dtLastConnectGw2 = new DateTime(0);

		/// <summary>
		/// Reentrancy guards for the two poll ticks, set and cleared inside the lock.
		/// </summary>
		private bool _bInOnUpdateTimerTickPlc1 = false;
		private bool _bInOnUpdateTimerTickPlc2 = false;

		/// <summary>
		/// Starts false because the designer layout includes the gateway row; HideGateways and
		/// ShowGateways rely on it to shift only once.
		/// </summary>
		private bool _bGatwaysHidden = false;

		private int _nDiffLocation = -1;

		/// <summary>
		/// Win32 message that switches a window's redraw off (wParam 0) or on (wParam 1).
		/// </summary>
		private const int WM_SETREDRAW = 0xB;

		internal static readonly string PAGE_IDENTIFIER = "RedundancyCommunicationPage";

		/// <summary>
		/// Lock shared by the object-modified handler and both poll ticks.
		/// </summary>
		private readonly object _sema = new object();

		/// <summary>
		/// Assigned once in the constructor; may be null.
		/// </summary>
		private readonly IStandardCommand _swapActivePathsCommand;
		#endregion
	}
}
