/*
 * Keeps CompileInfo files in step with online applications. At the start of a compound login, each
 * application is registered, its login handler is attached and its boot project transfer mode is
 * set to a default. After a download, the transfer mode is recorded. When a boot application is
 * judged to exist, the CompileInfo is downloaded to the device. After login, the CompileInfo is
 * uploaded from the device only when the device's code and data ids differ from the project's. A
 * marker set by clear-all, or by a code change without a compile context, blocks that upload until
 * the next download clears it.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Linq;

namespace PelreLin.FenlaRex.CompileInfoReload
{
	/// <summary>
	/// A class, that handles all tasks related to both CompileInfo files
	/// </summary>
	public class DownloadEventHandler
	{
		#region Fields
		/// <summary>
		/// list for saving "logon" equipment applications
		/// </summary>
		protected LDictionary<Guid, IOnlineApplication> _onlineApplications = new LDictionary<Guid, IOnlineApplication>();
		#endregion

		#region Properties
		/// <summary>
		/// a list of saving "logged on" online applications
		/// </summary>
		public LDictionary<Guid, IOnlineApplication> OnlineApplications => _onlineApplications;
		#endregion

		#region Methods

		#region Event handlers
		/// <summary>
		/// After app downloading
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
		{
			// The marker is cleared before the option check, so every download resets it even when
			// compile-info reload is off, and later logins may upload again.
			if (CleanAndCleanAllIndicator.Instance.Enable)
			{
				CleanAndCleanAllIndicator.Instance.Enable = false;
			}



			if (!OptionsHelper.EnableCompileInfoReload)
			{
				return;
			}
			//as the app has been downloaded, remember its boot project transfer mode
			OnlineDownloadEventArgs4 onlineDownloadArgs4 = e as OnlineDownloadEventArgs4;
			// A mode is stored only for applications registered by OnCompoundLoginStarted;
			// OnAfterApplicationDownload2 reads it to decide whether a boot application exists.
			if (onlineDownloadArgs4 != null && _bootProjectTransferModes.ContainsKey(e.GuidObject))
			{
				_bootProjectTransferModes[e.GuidObject] = onlineDownloadArgs4.TransferMode;
			}
		}


		public LDictionary<Guid, BootProjectTransferMode> BootProjectTransferModes => _bootProjectTransferModes;


		/// <summary>
		/// Keyed by application guid. It is filled with CreateWithoutSourceCode when a compound
		/// login starts, overwritten after a download and emptied when the login is aborted or
		/// finished.
		/// </summary>
		protected LDictionary<Guid, BootProjectTransferMode> _bootProjectTransferModes = new LDictionary<Guid, BootProjectTransferMode>();
		/// <summary>
		///
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnAfterApplicationDownload2(object sender, OnlineEventArgs e)
		{
			if (!OptionsHelper.EnableCompileInfoReload)
			{
				return;
			}
			//Downlod implement
			OnlineDownloadEventArgs onlineDownloadEventArgs = e as OnlineDownloadEventArgs;
			// Events that are not download events are ignored, as are failed downloads, which are
			// marked by a DownloadException on the second event-args version.
			if (onlineDownloadEventArgs == null || (e as OnlineDownloadEventArgs2)?.DownloadException != null)
			{
				return;
			}
			IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
			// Resolves the device stub that hosts the application; that device's object is read
			// next to test its simulation mode.
			IMetaObjectStub hostApp = ObjectsHelper.GetHostStub(prj.Handle, e.GuidObject);
			//skip simulated application
			if (((IDeviceObject4)APEnvironment.ObjectMgr.GetObjectToRead(hostApp.ProjectHandle, hostApp.ObjectGuid).Object).SimulationMode)
			{
				return;
			}

			// A login always counts as creating a boot application. A download counts when the
			// mode is CreateWithoutSourceCode, which is also the default when no mode was
			// recorded. With LetController it follows the application's
			// CreateBootApplicationOnDownload setting, and is true if the object lacks that
			// interface. Any other download kind or mode leaves it false.
			bool bootAppCreated = false;
			if (onlineDownloadEventArgs.KindOf == KindOfDownloadCommand.Login)
			{
				bootAppCreated = true;
			}
			else if (onlineDownloadEventArgs.KindOf == KindOfDownloadCommand.Download)
			{
				BootProjectTransferMode bootProjectTransferMode = BootProjectTransferMode.CreateWithoutSourceCode;
				if (_bootProjectTransferModes.ContainsKey(e.GuidObject))
				{
					bootProjectTransferMode = _bootProjectTransferModes[e.GuidObject];
				}

				if (bootProjectTransferMode == BootProjectTransferMode.CreateWithoutSourceCode)
				{
					bootAppCreated = true;
				}
				else if (bootProjectTransferMode == BootProjectTransferMode.LetController)
				{
					IOnlineApplicationObject5 appObject = APEnvironment.ObjectMgr.GetObjectToRead(prj.Handle, e.GuidObject).Object as IOnlineApplicationObject5;
					if (appObject != null)
					{
						bootAppCreated = appObject.BootApplicationSettings.CreateBootApplicationOnDownload;
					}
					else
					{
						bootAppCreated = true;
					}
				}
			}

			if (bootAppCreated)
			{
				ILMCommandService3 languageModelCmdSvc = (ILMCommandService3)APEnvironment.LMServiceProvider.CommandService;
				//avoid creating the Boot Project before the language model has been fully loaded
				if (languageModelCmdSvc.IsAsyncUpdateDownloadInfoInProgress(e.GuidObject))
				{
					languageModelCmdSvc.WaitForAsyncUpdateDownloadInfoCompleted(e.GuidObject);
				}
				//do the actual download
				try
				{
					// Every exception from the transfer is swallowed, so the event handler itself
					// does not fail.
					FileHelper.DownloadCompileInfoToDevice(e.GuidObject);
				}
				catch { }
			}
		}

		/// <summary>
		/// After login
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		//login success
		public void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
		{
			if (!OptionsHelper.EnableCompileInfoReload)
			{
				return;
			}
			// Only applications registered at compound-login start are handled. The handler
			// detaches itself and drops the entry, so it runs once per application per login.
			if (_onlineApplications.ContainsKey(e.GuidObject))
			{
				IOnlineApplication online = _onlineApplications[e.GuidObject];
				online.AfterApplicationLogin -= OnAfterApplicationLogin;
				//remove from list of logged in applications
				_onlineApplications.Remove(e.GuidObject);
				// These ids are the ones the online application reports for what the device holds.
				Guid codeId = online.CodeId;
				Guid dataId = online.DataId;
				//ensure that the language model job is done
				APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
				//获取预编译数据(download online codeId dataId)
				APEnvironment.LanguageModelMgr.GetDownloadIds(e.GuidObject, out Guid downloadCodeId, out Guid downloadDataId);
				// Two id pairs are fetched from the language model to compare with the device's
				// ids: the download ids and the last download ids.
				APEnvironment.LanguageModelMgr.GetLastDownloadIds(e.GuidObject, out Guid lastDownloadCodeId, out Guid lastDownloadDataId);

				bool ge_V35340 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40);
				bool isDownloadUpToDate = false; bool current_downloadIsDownloadable;
				if (ge_V35340)
				{
					//比较当前和最后下载的CodeId和DataId!!
					isDownloadUpToDate = codeId == lastDownloadCodeId && dataId == lastDownloadDataId && IsUpToDate(e.GuidObject, out current_downloadIsDownloadable);
				}
				//使用CodeId DataId判断目标资源
				bool haveDifferCompileInfoOfLogin = codeId == downloadCodeId && dataId == downloadDataId;

				//in case it is logged in, codeId != guid.empty and dataId != guid.empty, try to upload the CompileInfo file
				if (codeId != Guid.Empty && dataId != Guid.Empty && !haveDifferCompileInfoOfLogin && !isDownloadUpToDate && !CleanAndCleanAllIndicator.Instance.Enable)
				{
					//upload the CompileInfo file
					try
					{
						// Example: device ids (A,B), download ids (A,C), not up to date and marker
						// clear, so the upload runs. If the download ids were (A,B), or a
						// clear-all had set the marker, nothing would be uploaded. Failures are
						// swallowed.
						FileHelper.UploadCompileInfoFromDevice(e.GuidObject, codeId, dataId);
					}
					catch { }
				}
			}
		}

		private static bool IsUpToDate(Guid applicationGuid, out bool onlineChangePossible)
		{
			// Walks up the parent-application chain. The application itself must be up to date,
			// and so must each parent whose precompile context is non-null and non-empty.
			if (!APEnvironment.LanguageModelMgr.IsUpToDate(applicationGuid, out onlineChangePossible))
			{
				return false;
			}

			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(
			  APEnvironment.Engine.Projects.PrimaryProject.Handle, applicationGuid);
			Guid parentAppGuid = Guid.Empty;
			if (metaObject.Object is IOnlineApplicationObject onlineObj)
			{
				parentAppGuid = onlineObj.ParentApplicationGuid;
			}

			if (parentAppGuid == Guid.Empty)
			{
				return true;
			}

			IPreCompileContext parentAppCtxt =
			  APEnvironment.LanguageModelMgr.GetPrecompileContext(parentAppGuid);
			// A null or empty parent context ends the walk with true. onlineChangePossible holds
			// the value from the last IsUpToDate check made.
			return parentAppCtxt == null || parentAppCtxt.IsEmpty() ||
			  IsUpToDate(parentAppGuid, out onlineChangePossible);
		}

		/// <summary>
		/// On code changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnCodeChanged(object sender, CompileEventArgs e)
		{
			// Only a code change without a compile context sets the marker; once set, it stays
			// until the next download clears it.
			if (e is CodeChangeEventArgs ccEventArgs && ccEventArgs.CompileContext == null && !CleanAndCleanAllIndicator.Instance.Enable)
			{
				CleanAndCleanAllIndicator.Instance.Enable = true;
			}
		}
		/// <summary>
		/// After clear all
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnAfterClearAll(object sender, EventArgs e)
		{
			// Every clear-all leaves the marker set, which blocks the upload at the next login.
			if (!CleanAndCleanAllIndicator.Instance.Enable)
			{
				CleanAndCleanAllIndicator.Instance.Enable = true;
			}
		}
		#endregion

		#endregion
	}

	/// <summary>
	/// A class, that handles all tasks related to both CompileInfo files
	/// </summary>
	[TypeGuid("{E427FA16-F081-4066-AE80-49BB1EC5E17B}")]
	[SystemInterface("PelreLin.FenlaRex.CompileInfoReload.ICompileInfoHandler")]
	public class CompileInfoHandler : DownloadEventHandler, ISystemInstanceRequiresInitialization
	{
		#region Methods
		/// <summary>
		/// Connects the login-service, online-manager and language-model events to the handlers of
		/// this class and its base.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			// hook up events
			ILoginService3 loginService = APEnvironment.CreateLoginServiceWrapper();

			loginService.CompoundLoginStarted += OnCompoundLoginStarted;
			loginService.CompoundLoginAborted += OnCompoundLoginAbortedOrFinished;
			loginService.CompoundLoginFinished += OnCompoundLoginAbortedOrFinished;

			APEnvironment.OnlineMgr.AfterApplicationDownload += OnAfterApplicationDownload;
			APEnvironment.OnlineMgr.AfterApplicationDownload2 += OnAfterApplicationDownload2;

			APEnvironment.LanguageModelMgr.CodeChanged += OnCodeChanged;
			APEnvironment.LanguageModelMgr.AfterClearAll += OnAfterClearAll;
		}

		private void OnCompoundLoginStarted(object sender, LoginServiceEventArgs e)
		{
			if (!OptionsHelper.EnableCompileInfoReload)
			{
				return;
			}

			// Each application in the compound login gets the login handler attached and its
			// transfer mode reset to CreateWithoutSourceCode. Assigning through the indexer
			// overwrites any stale entry for the same guid.
			foreach (Guid objectGuid in e.ApplicationObjectGuids)
			{
				IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(objectGuid);
				onlineApplication.AfterApplicationLogin += OnAfterApplicationLogin;
				_onlineApplications[objectGuid] = onlineApplication;
				_bootProjectTransferModes[objectGuid] = BootProjectTransferMode.CreateWithoutSourceCode;
			}
		}

		private void OnCompoundLoginAbortedOrFinished(object sender, LoginServiceEventArgs e)
		{
			if (!OptionsHelper.EnableCompileInfoReload)
			{
				return;
			}

			// Aborted and finished logins share this cleanup. Applications the login handler has
			// not already removed are detached and dropped, and then their recorded transfer modes
			// are discarded.
			foreach (Guid objectGuid in e.ApplicationObjectGuids.Where(
			  x => _onlineApplications.ContainsKey(x)))
			{
				_onlineApplications[objectGuid].AfterApplicationLogin -= OnAfterApplicationLogin;
				_onlineApplications.Remove(objectGuid);
			}

			foreach (Guid objectGuid in e.ApplicationObjectGuids.Where(
			  x => _bootProjectTransferModes.ContainsKey(x)))
			{
				_bootProjectTransferModes.Remove(objectGuid);
			}
		}
		#endregion
	}
}
