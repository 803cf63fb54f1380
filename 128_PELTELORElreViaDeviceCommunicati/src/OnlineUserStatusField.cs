using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region OnlineUserStatusFieldModel
	internal class OnlineUserStatusFieldModel : IDisposable
	{
		#region Fields
		private PELTELOR.ElreVia.Core.Online.IOnlineApplication _onlApp;

		private string _onlineUserName = String.Empty;
		private string _onlineDeviceName = String.Empty;
		private string _deviceName = String.Empty;
		private string _targetVendor = String.Empty;
		private string _targetNodeName = String.Empty;
		private string _targetNodeAddress = String.Empty;
		#endregion
		#region Methods
		/// <summary>
		/// Initialize a new instance of the <see cref="L:OnlineUserStatusFieldModel"/> class.
		/// </summary>
		internal OnlineUserStatusFieldModel()
		{
			// Login and logout share one handler; both simply re-read the active application's
			// online state.
			APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnApplicationLoginOrLogout);
			APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnApplicationLoginOrLogout);
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
		}

		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// The active-application handler follows the primary project, so only the current
			// primary project can trigger an update.
			if (oldProject != null) oldProject.ActiveApplicationChanged -= OnActiveApplicationChanged;
			if (newProject != null) newProject.ActiveApplicationChanged += OnActiveApplicationChanged;
		}

		private void OnActiveApplicationChanged(IProject project)
		{
			this.Update();
		}

		/// <summary>
		/// Detaches the model from the online manager and the primary project.
		/// </summary>
		public void Dispose()
		{
			// Removing a newly created delegate works because delegate equality compares the
			// target and method.
			APEnvironment.OnlineMgr.AfterApplicationLogin -= new AfterApplicationLoginEventHandler(OnApplicationLoginOrLogout);
			APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(OnApplicationLoginOrLogout);
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				APEnvironment.Engine.Projects.PrimaryProject.ActiveApplicationChanged -= new ActiveApplicationChangedEventHandler(OnActiveApplicationChanged);
			}
		}

		private void OnApplicationLoginOrLogout(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e)
		{
			this.Update();
		}

		private void OnActiveOnlineUserChanged(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e)
		{
			this.Update();
		}

		private void Update()
		{
			try
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				Guid app = project != null ? project.ActiveApplication : Guid.Empty;
				// The user-changed handler is removed from the previous online device before
				// _onlApp is replaced, so a device is never left holding a subscription to this
				// model.
				if (_onlApp != null && _onlApp.OnlineDevice is IOnlineDeviceSecurity2) ((IOnlineDeviceSecurity2)_onlApp.OnlineDevice).ActiveOnlineUserChanged -= OnActiveOnlineUserChanged;
				_onlApp = APEnvironment.OnlineMgr.GetApplication(app);
				if (IsOnline)
				{
					this.ResetTexts();
					// Only the user name, not the other texts, is resolved from the device; it
					// becomes null when the application equals Guid.Empty.
					_onlineUserName = _onlApp.Equals(Guid.Empty) ? null : UserManagementHelper.GetOnlineUserName(_onlApp.OnlineDevice);
					if (_onlApp.OnlineDevice is IOnlineDevice4)
					{
						PELTELOR.ElreVia.Core.Online.IDeviceAddress deviceAddress = (PELTELOR.ElreVia.Core.Online.IDeviceAddress)((IOnlineDevice4)_onlApp.OnlineDevice).GetDeviceAddressInUse();
						// The address is only read for devices that implement IOnlineDevice4;
						// otherwise the texts keep the empty values set by ResetTexts.
						_targetNodeAddress = deviceAddress.ToString();
					}
					if (_onlApp.OnlineDevice is IOnlineDevice10)
					{
						Guid deviceGuid = ((IOnlineDevice10)_onlApp.OnlineDevice).DeviceObjectGuid;
						// The stub is looked up in the primary project; a null stub leaves the
						// device name empty.
						IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, deviceGuid);
						_deviceName = mos != null ? mos.Name : String.Empty;
					}
					// The device name, target vendor and node name all come from one
					// GetTargetIdent call, written straight into the fields.
					if (_onlApp.OnlineDevice is IOnlineDevice11)
					{
						(_onlApp.OnlineDevice as IOnlineDevice11).GetTargetIdent(out _onlineDeviceName, out _targetVendor, out  _targetNodeName);
					}
					// Subscribing last means a failure in the earlier steps skips it, because the
					// empty catch below swallows every exception and leaves the model as filled so
					// far.
					if (_onlApp.OnlineDevice is IOnlineDeviceSecurity2) ((IOnlineDeviceSecurity2)_onlApp.OnlineDevice).ActiveOnlineUserChanged += OnActiveOnlineUserChanged;
				}
				else this.ResetTexts();
			}
			catch { }
		}

		private void ResetTexts()
		{
			// _deviceName is not cleared here, so it keeps the last resolved name while offline or
			// when the device lacks IOnlineDevice10.
			_onlineUserName = _onlineDeviceName = _targetVendor = _targetNodeName = _targetNodeAddress = String.Empty;
		}
		#endregion
		#region Properties
		/// <summary>
		/// Any exception from reading the online device counts as offline, so Text, ToolTipText and
		/// Visible never throw from here.
		/// </summary>
		internal bool IsOnline { get { try { return _onlApp != null && _onlApp.OnlineDevice != null; } catch { return false; } } }
		internal string OnlineUserName { get { return _onlineUserName; } }
		internal string OnlineDeviceName { get { return _onlineDeviceName; } }
		internal string DeviceName { get { return _deviceName; } }
		internal string TargetNodeName { get { return _targetNodeName; } }
		internal string TargetNodeAddress { get { return _targetNodeAddress; } }
		#endregion
	}
	#endregion

	/// <summary>
	/// A TextStatusField which displays the user name of the user who logged in into the current project. 
	/// </summary>
	[TypeGuid("{20A2C813-0253-495E-8EFC-E9D0076F999D}")]
	public class OnlineUserStatusField : Core.Views.ITextStatusField
	{
        #region Private Fields
        /// <summary>
		/// The Model of the displayed data.
		/// </summary>
        private OnlineUserStatusFieldModel _model;
		#endregion
		#region Methods
		/// <summary>
		/// Initialize a new instance of the <see cref="OnlineUserStatusField"/> class.
		/// </summary>
		public OnlineUserStatusField()
		{
			_model = new OnlineUserStatusFieldModel();
		}
		#endregion
		#region Public Properties

		/// <summary>
		/// Gets the status field's background color.
		/// </summary>
		/// <value>status fields background color.</value>
		public Color BackColor
		{
			get { return Color.Transparent; }
		}

		/// <summary>
		/// Gets the double click command.
		/// </summary>
		/// <value>The double click command.</value>
		public ICommand DoubleClickCommand
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the status field's foreground color.
		/// </summary>
		/// <value>status fields foreground color.</value>
		public Color ForeColor
		{
			get
			{ return Color.Black; }
		}

		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <value>The text.</value>
		public string Text
		{
			// While offline the field shows the anonymous text; online it shows the user name,
			// which may be null.
			get { return String.Format(Strings.OnlineUser, _model.IsOnline ? _model.OnlineUserName : Strings.Anonymous); }
		}

		/// <summary>
		/// Gets the tool tip text.
		/// </summary>
		public string ToolTipText
		{
			get
			{
				if (_model.IsOnline)
				{
					return String.Format(Strings.ToolTipOnlineUserStatusField, _model.DeviceName, _model.OnlineDeviceName, _model.TargetNodeName, _model.TargetNodeAddress);
				}
				else
				{
					return String.Empty;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the status field is visible.
		/// </summary>
		/// <value><see langword="true"/> if the status field is visible; otherwise, <see langword="false"/>.</value>
		public bool Visible
		{
			get { return _model.IsOnline; }
		}

		/// <summary>
		/// Gets the (preferred) width of the control.
		/// </summary>
		/// <value>The width of the field.</value>
		public int Width
		{
			get
			{
				return 200;
			}
		}
		#endregion
	}
}
