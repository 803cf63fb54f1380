/*
 * Implements the online object that scripts use to create online application and device handles,
 * store login credentials and register certificate trust callbacks. Nested script executions are
 * tracked on a stack fed by the executor's Executing and Executed events, and its top entry
 * identifies the current execution. That entry keys the handles and the per-execution trust
 * interceptors. Setting any credential or the fallback modes registers this object as the online
 * manager's temporary login credentials context, and that registration is dropped when the
 * outermost execution ends. The online manager then calls QueryForCredentials, which prefers
 * device-specific credentials over the default ones.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
	internal class ScriptOnline : IScriptOnline5, ITemporaryLoginCredentialsContext
	{
		/// <summary>
		/// Fixed marker strings handed to scripts through the UNFORCE and UNFORCE_RESTORE
		/// properties.
		/// </summary>
		internal const string UNFORCE_STR = "<Unforce>";
		internal const string UNFORCE_RESTORE_STR = "<Unforce and restore>";

		private readonly IScriptExecutor _executor;

		/// <summary>
		/// Holds one entry per running execution, with nested executions pushed on top. Members
		/// that call Peek must run while a script is executing, because Peek on an empty stack
		/// throws InvalidOperationException.
		/// </summary>
		private readonly Stack<ScriptExecutionEventArgs> _executionStack = new Stack<ScriptExecutionEventArgs>();
		/// <summary>
		/// Holds the handle returned by SetTemporaryLoginCredentialsContext, and is non-null while
		/// this object is registered as the credentials context.
		/// </summary>
		private IDisposable _onlineManagerSubscription;
		private UserPasswordCredentials _defaultCredentials;
		/// <summary>
		/// Stores credentials per device, keyed by project handle and device object guid, the same
		/// pair ResolveAuthTarget builds and a device credential request carries.
		/// </summary>
		private Dictionary<Tuple<int, Guid>, UserPasswordCredentials> _specificCredentials;
		/// <summary>
		/// Holds the trust interceptors of each execution, and an execution's entry is removed when
		/// it finishes.
		/// </summary>
		private Dictionary<ScriptExecutionEventArgs, ScriptOnlineDisposableData> _disposableData;
		/// <summary>
		/// Casting -1 sets every bit, so all credential source kinds are permitted for fallback
		/// until a script assigns auth_fallback_modes.
		/// </summary>
		private CredentialSourceKind _authFallbackModes = unchecked((CredentialSourceKind)(-1));

		internal ScriptOnline(IScriptExecutor executor)
		{
			_executor = executor;
			executor.Executing += ExecutorExecuting;
			executor.Executed += ExecutorExecuted;
		}

		private void ExecutorExecuting(object sender, ScriptExecutionEventArgs args)
		{
			lock(_executionStack)
				_executionStack.Push(args);
		}

		/// <summary>
		/// Pops the finished execution. When the stack becomes empty, the credentials context
		/// registration is disposed, but stored credentials remain for later runs. The execution's
		/// disposable data leaves the map, and everything registered for it in
		/// OnlineInstanceRegister is disposed.
		/// </summary>
		private void ExecutorExecuted(object sender, ScriptExecutionEventArgs args)
		{
			lock (_executionStack)
			{
				_executionStack.Pop();
				if (_executionStack.Count == 0 && _onlineManagerSubscription != null)
				{
					_onlineManagerSubscription.Dispose();
					_onlineManagerSubscription = null;
				}
				if (_disposableData != null)
					_disposableData.Remove(args);
				OnlineInstanceRegister.DisposeAll(args);
			}
		}

		/// <summary>
		/// Runs before any credential state is stored so that the online manager asks this object
		/// for credentials; repeated calls keep the one existing registration.
		/// </summary>
		private void EnsureObjectManagerSubscription()
		{
			if(_onlineManagerSubscription == null)
				_onlineManagerSubscription = APEnvironment.OnlineMgr.SetTemporaryLoginCredentialsContext(this);
		}

		public IScriptOnlineApplication create_online_application(IExtendedObject<IScriptObject> application)
		{
			// When no application is given, the active application of the primary project is used,
			// and a missing project or a missing active application throws
			// InvalidOperationException.
			if (application == null)
			{
				IExtendedObject<IScriptProject> primaryProject = APEnvironment.ScriptDriverProjects.PrimaryScriptProject;
				if (primaryProject == null)
					throw new InvalidOperationException(Resources.NoPrimaryProjectLoaded);
				IExtendedObject<IScriptObject> activeApp = primaryProject.BaseObject.active_application;
				if (activeApp == null)
					throw new InvalidOperationException(Resources.NoApplicationIsCurrentlyActive);
				application = activeApp;
			}
			// Binds the new handle to the current execution's args.
			var execArgs = _executionStack.Peek();
			return new OnlineApplication(application, execArgs);
		}

		public string UNFORCE
		{
			get { return UNFORCE_STR; }
		}

		public string UNFORCE_RESTORE
		{
			get { return UNFORCE_RESTORE_STR; }
		}

		public IScriptOnlineDevice create_online_device(IExtendedObject<IScriptObject> device = null)
		{
			// When no device is given, returns the device of the active application, reached
			// through its online application handle.
			if (device == null)
				return ((IScriptOnlineApplication2)create_online_application(null)).online_device;
			var execArgs = _executionStack.Peek();
			return new ScriptOnlineDevice(device, execArgs);
		}

		#region Credentials
		public void set_default_credentials(string username, string password = null)
		{
			// A null user name clears the default credentials, but only when no password is given.
			// An empty user name is rejected, and a null password is stored as an empty string.
			if (username == null)
			{
				if (!string.IsNullOrEmpty(password))
					throw new ArgumentException("Cannot set password without username!");
				_defaultCredentials = null;
			}
			else
			{
				if (username == "")
					throw new ArgumentException("Cannot set empty user name!");
				EnsureObjectManagerSubscription();
				_defaultCredentials = new UserPasswordCredentials
				{
					Username = username,
					Password = password ?? ""
				};
			}
		}

		public void set_specific_credentials(object target, string username, string password = null)
		{
			// The target is resolved first, so a target that cannot be resolved throws even when
			// the call only clears credentials.
			Tuple<int, Guid> key = ResolveAuthTarget(target);
			if (username == null)
			{
				if (!string.IsNullOrEmpty(password))
					throw new ArgumentException("Cannot set password without username!");
				// Clearing a key that was never set changes nothing.
				if (_specificCredentials != null)
					_specificCredentials.Remove(key);
			}
			else
			{
				if (username == "")
					throw new ArgumentException("Cannot set empty user name!");
				EnsureObjectManagerSubscription();
				if (_specificCredentials == null)
					_specificCredentials = new Dictionary<Tuple<int, Guid>, UserPasswordCredentials>();
				_specificCredentials[key] = new UserPasswordCredentials
				{
					Username = username,
					Password = password ?? ""
				};
			}
		}

		/// <summary>
		/// Maps a script-side object to a (project handle, device guid) key. Wrapped objects and
		/// online applications are first unwrapped to their script object. A device object yields
		/// its own guid, and an application walks up its parent chain until it reaches a device; an
		/// application below a folder below device D yields D's guid with the application's handle.
		/// An online device yields its device's handle and guid, and any other target throws.
		/// </summary>
		private Tuple<int, Guid> ResolveAuthTarget(object target)
		{
			if (target is IExtendedObject<IScriptObject>)
				target = ((IExtendedObject<IScriptObject>)target).BaseObject;
			if (target is OnlineApplication)
				target = ((OnlineApplication)target).application.BaseObject;
			if (target is IScriptObject)
			{
				IScriptObject scrObj = target as IScriptObject;
				// The first extension that is a device or an application decides the result. A
				// script object with neither extension falls through to the online device check
				// and then to the throw.
				foreach (var ext in scrObj.Extender.Extensions)
				{
					if (ext is IScriptDeviceObject)
						return Tuple.Create(scrObj.handle, scrObj.guid);
					if (ext is IScriptApplication)
					{
						int handle = scrObj.handle;
						IMetaObjectStub deviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, scrObj.guid);
						while (!typeof(IDeviceObject).IsAssignableFrom(deviceStub.ObjectType))
						{
							Guid parentGuid = deviceStub.ParentObjectGuid;
							deviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, parentGuid);
						}
						return Tuple.Create(handle, deviceStub.ObjectGuid);
					}
				}
			}
			if (target is IScriptOnlineDevice)
			{
				IScriptOnlineDevice onlineDevice = target as IScriptOnlineDevice;
				return Tuple.Create(onlineDevice.device.BaseObject.handle, onlineDevice.device.BaseObject.guid);
			}
			throw new InvalidOperationException(string.Format("Cannot find corresponding device for {0}", target));
		}

		public CredentialSourceKind auth_fallback_modes
		{
			get { return _authFallbackModes; }
			set
			{
				// Assigning the fallback modes also registers this object, because the online
				// manager reads PermittedSourceKindsForFallback through the credentials context.
				EnsureObjectManagerSubscription();
				_authFallbackModes = value;
			}
		}

		/// <summary>
		/// Answers only device credential requests whose supported types include Device. A stored
		/// entry matching the request's handle and guid wins; otherwise the default credentials are
		/// used. Returning false means no credentials were supplied.
		/// </summary>
		public bool QueryForCredentials(object sender, IProvideCredentialsArgs args)
		{
			IProvideDeviceCredentialsArgs deviceArgs = args as IProvideDeviceCredentialsArgs;
			if (deviceArgs != null && (args.SupportedCredentialTypes & CredentialsType.Device) != 0)
			{
				UserPasswordCredentials specific;
				if (_specificCredentials != null && _specificCredentials.TryGetValue(Tuple.Create(deviceArgs.DeviceObjectProjectHandle, deviceArgs.DeviceObjectGuid), out specific))
				{
					args.Credentials = specific;
					return true;
				}
				else if (_defaultCredentials != null)
				{
					args.Credentials = _defaultCredentials;
					return true;
				}
			}
			return false;
		}

		public CredentialSourceKind PermittedSourceKindsForFallback
		{
			get { return _authFallbackModes; }
		}

		/// <summary>
		/// Clears only the stored credentials; the context registration and the fallback modes stay
		/// until the outermost execution ends.
		/// </summary>
		public void clear_all_credentials()
		{
			_defaultCredentials = null;
			_specificCredentials = null;
		}
		#endregion

		#region Gateways
		/// <summary>
		/// Returns a shared instance that is not tied to the current execution.
		/// </summary>
		public IScriptGateways gateways
		{
			get { return ScriptGateways.INSTANCE; }
		}

		public IScriptGatewayDrivers gateway_drivers
		{
			get { return ScriptGatewayDrivers.Instance; }
		}
        #endregion

        #region CertificateTrustHandler
        public void register_trusts_certificate(
			IExtendedObject<IScriptObject> device_object,
			TrustsCertificateCallback callback,
			string current_node_name = null)
		{
			if (device_object == null)
				throw new ArgumentNullException("device_object");
			if (callback == null)
				throw new ArgumentNullException("callback");

			// The key is checked and built before the interceptor is created, so an invalid device
			// or a missing node name throws before anything is registered.
			TrustCertInterceptorKey key;
			var communicationValidator = CheckDeviceObjectAndGetTlsCommValidator3(device_object,
				current_node_name, out key);
			TlsCommunicationTrustInterceptor interceptor =
				new TlsCommunicationTrustInterceptor(callback);
			communicationValidator.RegisterTrustInterceptor(interceptor);
			// The interceptor is tracked per execution so that the cleanup at the end of the
			// execution can dispose it.
			DisposableData.AddTrustCertInterceptor(key, interceptor);
		}

		public void unregister_trusts_certificate(
			IExtendedObject<IScriptObject> device_object,
			string current_node_name = null)
		{
			if (device_object == null)
				throw new ArgumentNullException("device_object");

			TrustCertInterceptorKey key;
			// Called here only to rebuild the same key; the returned validator is not needed,
			// because disposing the stored interceptor performs the unregistration.
			CheckDeviceObjectAndGetTlsCommValidator3(device_object,
				current_node_name, out key);
			DisposableData.RemoveTrustCertInterceptor(key);
		}

		/// <summary>
		/// Affects only the interceptors registered during the current execution.
		/// </summary>
		public void unregister_all_trusts_certificate()
		{
			DisposableData.RemoveAllTrustCertInterceptors();
		}

		/// <summary>
		/// Checks that the object is a device whose read object implements IDeviceObject2, and
		/// fills a missing node name from the scanned device name in the communication settings. It
		/// then builds the key from node name, device identification and object guid, and fetches
		/// the TLS validator for that key. Each failed check throws InvalidOperationException.
		/// </summary>
		private ITlsCommunicationValidator3 CheckDeviceObjectAndGetTlsCommValidator3(
			IExtendedObject<IScriptObject> device_object,
			string current_node_name,
			out TrustCertInterceptorKey key)
		{
			IScriptObject scriptObject2 = device_object.BaseObject;

			IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
				scriptObject2.handle, scriptObject2.guid);
			if (!typeof(IDeviceObject).IsAssignableFrom(objectStub.ObjectType))
				throw new InvalidOperationException(Resources.Error_TrustCertParamDeviceObjectIsNotDeviceObject);

			IReadObject2 readObject = APEnvironment.ObjectMgr.GetObjectToRead(
				scriptObject2.handle, scriptObject2.guid);
			IDeviceObject2 device = readObject.Object as IDeviceObject2;
			if (device == null)
				throw new InvalidOperationException(Resources.Error_TrustCertDeviceObjectDoesNotImplementIDeviceObject2);

			if (string.IsNullOrEmpty(current_node_name))
			{
				ICommunicationSettings5 commSettings = device.CommunicationSettings as ICommunicationSettings5;
				if (commSettings == null || commSettings.ScanInformation == null || string.IsNullOrEmpty(commSettings.ScanInformation.DeviceName))
					throw new InvalidOperationException(Resources.Error_TrustCertMissingNodeName);
				current_node_name = commSettings.ScanInformation.DeviceName;
			}
			key = new TrustCertInterceptorKey(current_node_name, device.DeviceIdentification, scriptObject2.guid);

			ITlsCommunicationValidator3 communicationValidator = APEnvironment.SecurityManager.GetTlsCommunicationValidator(
				key.NodeName, key.DeviceId, key.ObjectGuid) as ITlsCommunicationValidator3;
			if (communicationValidator == null)
				throw new InvalidOperationException(Resources.Error_TrustCertTlsCommValidatorDoesNotSupportITlsCommunicationValidator3);
			return communicationValidator;
		}

		/// <summary>
		/// Returns the holder for the current execution, creating it on first use. A new holder is
		/// registered with OnlineInstanceRegister under the same args that ExecutorExecuted later
		/// passes to DisposeAll.
		/// </summary>
		private ScriptOnlineDisposableData DisposableData
		{
			get
			{
				lock (_executionStack)
				{
					var execArgs = _executionStack.Peek();
					if (_disposableData == null)
					{
						_disposableData = new Dictionary<ScriptExecutionEventArgs, ScriptOnlineDisposableData>();
					}
					ScriptOnlineDisposableData disposableData;
					if (!_disposableData.TryGetValue(execArgs, out disposableData))
					{
						disposableData = new ScriptOnlineDisposableData();

						OnlineInstanceRegister.Register(execArgs, disposableData);

						_disposableData.Add(execArgs, disposableData);
					}
					return disposableData;
				}
			}
		}

		/// <summary>
		/// Owns the trust interceptors registered during one execution.
		/// </summary>
		private class ScriptOnlineDisposableData : IDisposable
		{
			private Dictionary<TrustCertInterceptorKey, TlsCommunicationTrustInterceptor> _trustCertInterceptors;

			internal void AddTrustCertInterceptor(TrustCertInterceptorKey key, TlsCommunicationTrustInterceptor interceptor)
			{
				if (_trustCertInterceptors == null)
					_trustCertInterceptors = new Dictionary<TrustCertInterceptorKey, TlsCommunicationTrustInterceptor>();
				// Dictionary.Add throws ArgumentException if this key is already registered in the
				// same execution.
				_trustCertInterceptors.Add(key, interceptor);
			}

			internal void RemoveTrustCertInterceptor(TrustCertInterceptorKey key)
			{
				TlsCommunicationTrustInterceptor interceptor;
				if (_trustCertInterceptors != null && _trustCertInterceptors.TryGetValue(key, out interceptor))
				{
					// The interceptor is disposed before removal so that it unregisters from its
					// validator, if it has one.
					interceptor.Dispose();
					_trustCertInterceptors.Remove(key);
				}
			}

			internal void RemoveAllTrustCertInterceptors()
			{
				if (_trustCertInterceptors != null)
				{
					foreach (TlsCommunicationTrustInterceptor interceptor in _trustCertInterceptors.Values)
						interceptor.Dispose();
					_trustCertInterceptors.Clear();
					// Setting the map to null lets the next Add create a new one.
					_trustCertInterceptors = null;
				}
			}

			#region IDisposable Support

			private bool disposedValue = false; // To detect redundant calls

			/// <summary>
			/// Only the first call with disposing set to true removes the interceptors; later calls
			/// do nothing.
			/// </summary>
			protected virtual void Dispose(bool disposing)
			{
				if (!disposedValue)
				{
					if (disposing)
					{
						RemoveAllTrustCertInterceptors();
					}

					disposedValue = true;
				}
			}

			public void Dispose()
			{
				Dispose(true);
			}
			#endregion
		}
        
        #endregion
	}
}
