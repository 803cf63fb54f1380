/*
 * Tracks which device DTMs are held open and, when the user option restricts the count, caps how
 * many may be held at once. Callers lock an object with one or more reason flags through
 * LockDtmInstance and release them through UnlockDtmInstance. An entry leaves the shared static
 * list once all its flags are cleared. When the list is full, a new lock evicts an entry held only
 * by command and disposes its running DTM through the frame project; if nothing can be evicted, it
 * prompts the user. Most entry points first call Initialize, which rereads the limit, the
 * restriction switch and the memory floor from the options store.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OEMFDTContainer.Runtime;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Views;
using System.Runtime;

#endregion

namespace PELTELOR.ElreVia.FdtIntegration
{
	internal static class DtmInstanceController
	{
		#region Properties
		/// <summary>
		/// Setting the switch forgets all tracked entries without disposing their DTMs. It also
		/// resets the warning guid to Empty, which turns the lock-failure prompt off until
		/// ActivateWarning or another guid is stored.
		/// </summary>
		internal static bool RestrictDtmInstanceCount
		{
			get
			{
				return _bRestrictDtmInstanceCount;
			}
			set
			{
				_bRestrictDtmInstanceCount = value;
				_guidWarningHasBeenIssued = Guid.Empty;
				ClearAllDtmInstances();
			}
		}
		#endregion Properties

		#region Properties
		internal static List<DtmInstance> LockedInstances
		{
			get
			{
				Initialize();
				return _dtmInstanceList;
			}
		}

		internal static int NumberOfDtmInstancesAllowed
		{
			get
			{
				Initialize();
				return _nDtmInstancesAllowed;
			}
			set
			{
				_nDtmInstancesAllowed = value;
				_guidWarningHasBeenIssued = Guid.Empty;
				ClearAllDtmInstances();
			}
		}

		internal static int MaxNumberOfDtmInstancesConfigurable
		{
			get
			{
				Initialize();
				return _nMaxDtmInstancesConfigurable;
			}
			set
			{
				_nMaxDtmInstancesConfigurable = value;
			}
		}

		internal static int MinimumFreeMemory
		{
			get
			{
				Initialize();
				return _nMinMemory;
			}
			set
			{
				_nMinMemory = value;
			}
		}

		internal static bool IsDisposing
		{
			get
			{
				return _bIsDisposing;
			}
			set
			{
				_bIsDisposing = value;
			}
		}
		#endregion Properties

		#region public Methods
		/// <summary>
		/// Returns an empty string when another DTM could still be locked, and an error text
		/// otherwise. Entries locked only by command do not count as permanent, since that flag is
		/// not checked. Example with a limit of 3: three entries that all have editors open yield
		/// the too-many-DTMs text. If one of them is only command-locked, the result is empty,
		/// because LockDtmInstance could evict it.
		/// </summary>
		internal static string AllInstancesLockedPermanently()
		{
			Initialize();

			if (_bRestrictDtmInstanceCount)
			{
				// check if there is enough memory to work with the number of dtm instances that is currently set
				 if (!CheckMinimumFreeMemory())
					return String.Format(Strings.ErrorNotEnoughMemory, Strings.CommandCheckDtmInstances_Name);

				if (_dtmInstanceList.Count < _nDtmInstancesAllowed)
					return string.Empty;

				// look for a DTMs that isn't locked permanently
				foreach (DtmInstance instance in _dtmInstanceList)
				{
					if (!instance.IsEditorOpenedByUser &&
						!instance.IsLockedImplicitly &&
						!instance.IsOnlineByUser &&
						!instance.IsOpenedByTreeInteraction)
						return string.Empty;
				}

				//no such DTM found ->inform the user about it
				return String.Format(Strings.ErrorTooManyOpenDtms, Strings.CommandCheckDtmInstances_Name);
			}
			else
			{
				return string.Empty;
			}
		}

		//used for warning if a DTM shall be created for the very first time within a project
		internal static bool CheckRunningDtmLimit(IFrameProject project, string stDtmID, Guid objectGuid)
		{
			Initialize();

			if (_bRestrictDtmInstanceCount)
			{
				// DTM instance count restricted by user: check if we are re-using a running DTM
				if (IsDtmLocked(objectGuid))
				{
					_nNumberOfProxies++;
					return true;
				}
				else
				{
					// check if there is enough room for a new DTM
					if (_dtmInstanceList.Count == _nDtmInstancesAllowed)
						return false;
					else
					{
						// get all running DTMs (from the FDT frame)
						ReadOnlyCollection<OEMFDTContainer.Runtime.IDTMListItem> collRunningDtms = project.DTMs.GetRunningItems();
						System.Diagnostics.Debug.Assert(collRunningDtms != null, "Project.DTMs.GetRunningItems() must not be null!");

						// check if there is enough room for a new DTM	
						if (collRunningDtms.Count < _nDtmInstancesAllowed)
						{
							_nNumberOfProxies++;
							return true;
						}
						else
						{
							// check if the requested DTM is already running	
							foreach (IDTMListItem dtmItem in collRunningDtms)
							{
								if (dtmItem.DTMID == stDtmID)
								{
									_nNumberOfProxies++;
									return true;
								}
							}
							return false;
						}
					}
				}
			}
			else
			{
				// DTM instance count is not restricted by the user
				return true;
			}
		}

		// used to protect against limiting physiscal Ram
		internal static bool CheckMinimumFreeMemory()
		{
			
			if(_nMinMemory == 0)
				return true;

			//we need to check the minimum memory limit, because
			//the CLR only checks if memory is available to expand the heap
			//(important for Windows95/98/Me)
			int chunks = _nMinMemory / MEMORY_CHUNK_SIZE;

			List<MemoryFailPoint> listMemoryLimits = new List<MemoryFailPoint>();
			bool bReturn = true;

			for (int i=0; i<chunks; i++)
			{
				try 
				{
					MemoryFailPoint m = new MemoryFailPoint(MEMORY_CHUNK_SIZE);
					listMemoryLimits.Add(m);
				}
				catch (InsufficientMemoryException e)
				{
					System.Diagnostics.Debug.WriteLine(e.Message);
					bReturn = false;
					break;
				}
			}

			foreach(MemoryFailPoint mem in listMemoryLimits)
			{
				if(mem != null)
					mem.Dispose();
			}

			return bReturn;
		}

		/// <summary>
		/// Lock a DTM by setting the 'locked by command' flag.
		/// </summary>
		internal static bool LockDtmInstanceForCommand(Guid objectGuid)
		{
			return LockDtmInstance(objectGuid, false, false, false, true, false);
		}

		/// <summary>
		/// Returns true when the object ends up tracked or when the count is not restricted. An
		/// existing entry only gains the flags passed as true; no flag is cleared here. A new entry
		/// needs the memory check to pass and then either a free slot or an evictable entry. If
		/// both fail, the method may prompt and returns false.
		/// </summary>
		internal static bool LockDtmInstance(Guid objectGuid, bool bIsSetOnlineByUser, bool bIsEditorOpenedByUser, bool bIsOpenedByTreeInteraction, bool bIsLockedByCommand, bool bIsLockedImplicitly)
		{
			Initialize();

			if (_bRestrictDtmInstanceCount)
			{
				// DTM instance count restricted by user: check if lock list or give message
				foreach (DtmInstance instance in _dtmInstanceList)
				{
					if (instance.ObjectGuid == objectGuid)
					{
						if (bIsSetOnlineByUser)
							instance.IsOnlineByUser = true;

						if (bIsEditorOpenedByUser)
							instance.IsEditorOpenedByUser = true;

						if(bIsOpenedByTreeInteraction)
							instance.IsOpenedByTreeInteraction = true;

						if (bIsLockedImplicitly)
							instance.IsLockedImplicitly = true;

						if (bIsLockedByCommand)
							instance.IsLockedByCommand = true;

						return true;
					}
				}

				// Memory is checked only for objects not yet tracked. The result also picks the
				// prompt text below.
				bool bIsEnoughRamAvailable = CheckMinimumFreeMemory();

				if (bIsEnoughRamAvailable)
				{
					// add new instance as long as the number of DTM instances isn't exceeded
					if (_dtmInstanceList.Count < _nDtmInstancesAllowed)
					{
						_dtmInstanceList.Add(new DtmInstance(objectGuid, bIsSetOnlineByUser, bIsEditorOpenedByUser, bIsOpenedByTreeInteraction, bIsLockedByCommand, bIsLockedImplicitly));
						return true;
					}
					else
					{
						// look for a DTMs that isn't locked permanently
						foreach (DtmInstance lockedInstance in new List<DtmInstance>(_dtmInstanceList))
						{
							if (!lockedInstance.IsEditorOpenedByUser && 
								!lockedInstance.IsLockedImplicitly &&
								!lockedInstance.IsOnlineByUser &&
								!lockedInstance.IsOpenedByTreeInteraction)
							{
								// Clearing all five flags removes the entry from the list, so
								// DisposeDtmInstance below no longer sees it as locked and
								// actually disposes the running DTM.
								UnlockDtmInstance(lockedInstance.ObjectGuid,
												  true,
												  true,
												  true,
												  true,
												  true);

								try
								{
									if (APEnvironment.ObjectMgr.ExistsObject(FdtHelper.GetFdtProjectHandle(), lockedInstance.ObjectGuid))
									{
										// On a false result, DisposeDtmInstance has already
										// tracked the evicted object again with the command and
										// implicit flags, and the loop tries the next candidate.
										if (DisposeDtmInstance(FdtIntegration.Singleton.GetDtmIDFromMetaObject(FdtHelper.GetFdtProjectHandle(), lockedInstance.ObjectGuid), lockedInstance.ObjectGuid))
										{
											_dtmInstanceList.Add(new DtmInstance(objectGuid, bIsSetOnlineByUser, bIsEditorOpenedByUser, bIsOpenedByTreeInteraction, bIsLockedByCommand, bIsLockedImplicitly));
											return true;
										}
									}
									else
									{
										// object does not exist any more
										// in that case we can lock the new instance too
										_dtmInstanceList.Remove(lockedInstance);
										_dtmInstanceList.Add(new DtmInstance(objectGuid, bIsSetOnlineByUser, bIsEditorOpenedByUser, bIsOpenedByTreeInteraction, bIsLockedByCommand, bIsLockedImplicitly));
										return true;
									}
								}
								catch
								{
									_dtmInstanceList.Add(new DtmInstance(objectGuid, bIsSetOnlineByUser, bIsEditorOpenedByUser, bIsOpenedByTreeInteraction, bIsLockedByCommand, bIsLockedImplicitly));
									return true;
								}
							}
						}
					}
				}

				// message handling
				if (!IsDisposing && _guidWarningHasBeenIssued != Guid.Empty && _guidWarningHasBeenIssued != objectGuid)
				{
					string message = string.Empty;

					if (bIsEnoughRamAvailable)
					{
						// no more DTMs can be locked because the maximum allowed amout is reached
						if (_dtmInstanceList.Count > 0)
						{
							message = String.Format(Strings.WarningPromptTooManyOpenDtms, _nDtmInstancesAllowed, Strings.CommandCheckDtmInstances_Name);
						}
						else
						{
							//there are no open DTMs, but the user did not allow any instance of a DTM
							APEnvironment.MessageService.Warning(Strings.ErrorNotEnoughMemory, "ErrorNotEnoughMemory");
							_guidWarningHasBeenIssued = objectGuid;
							return false;
						}
					}
					else
					{
						// no more DTMs can be locked because less than the minimum of free memory would be available
						message = String.Format(Strings.WarningPromptNotEnoughMemory, _nMinMemory, Strings.CommandCheckDtmInstances_Name);
					}

					// Answering Yes runs CheckDtmInstancesCommand with no arguments. Either answer
					// records this object, so its next failed attempt does not prompt again.
					if (APEnvironment.MessageService.Prompt(message, PELTELOR.ElreVia.Core.PromptChoice.YesNo, PELTELOR.ElreVia.Core.PromptResult.Yes, "WarningPromptNotEnoughMemory") == PELTELOR.ElreVia.Core.PromptResult.Yes)
					{
						CheckDtmInstancesCommand command = new CheckDtmInstancesCommand();
						command.ExecuteBatch(new string[0]);
					}
				
					_guidWarningHasBeenIssued = objectGuid;
                }
				return false;
			}

			// DTM instance count is not restricted by the user
			return true;
		}

		/// <summary>
		/// A failed lock of this object then produces no prompt, while other objects still can
		/// prompt.
		/// </summary>
		internal static void SuppressWarningForDtm(Guid objectGuid)
		{
			_guidWarningHasBeenIssued = objectGuid;
		}

		/// <summary>
		/// Empty disables the lock-failure prompt for all objects until a non-empty guid is stored.
		/// </summary>
		internal static void ResetWarning()
		{
			_guidWarningHasBeenIssued = Guid.Empty;
		}

		/// <summary>
		/// Stores a fixed non-empty guid, which arms the prompt for every object whose guid differs
		/// from it.
		/// </summary>
		internal static void ActivateWarning()
		{
			_guidWarningHasBeenIssued = new Guid("{E689F0F9-1C02-403d-8378-7C0437269A7F}");
		}

		internal static void UnlockDtmInstance(string stDtmID, bool bIsSetOfflineByUser, bool bIsEditorClosedByUser, bool bIsClosedAfterTreeTransaction, bool bIsUnlockedByCommand, bool bIsUnlockedImplicitly)
		{
			Guid objectGuid = FdtIntegration.Singleton.GetDeviceObjectGuid(stDtmID);
			UnlockDtmInstance(objectGuid, bIsSetOfflineByUser, bIsEditorClosedByUser, bIsClosedAfterTreeTransaction, bIsUnlockedByCommand, bIsUnlockedImplicitly);
		}

		/// <summary>
		/// Clears only the flags passed as true and removes the entry once all five are false.
		/// Unlike LockDtmInstance, it works whether or not the count is restricted. The break after
		/// Remove is required, because continuing a foreach over a modified List throws
		/// InvalidOperationException.
		/// </summary>
		internal static void UnlockDtmInstance(Guid objectGuid, bool bIsSetOfflineByUser, bool bIsEditorClosedByUser, bool bIsClosedAfterTreeTransaction, bool bIsUnlockedByCommand, bool bIsUnlockedImplicitly)
		{
			Initialize();

			foreach (DtmInstance instance in _dtmInstanceList)
			{
				if (instance.ObjectGuid == objectGuid)
				{
					if (bIsSetOfflineByUser)
						instance.IsOnlineByUser = false;

					if (bIsEditorClosedByUser)
						instance.IsEditorOpenedByUser = false;

					if (bIsClosedAfterTreeTransaction)
						instance.IsOpenedByTreeInteraction = false;

					if (bIsUnlockedByCommand)
						instance.IsLockedByCommand = false;

					if (bIsUnlockedImplicitly)
						instance.IsLockedImplicitly = false;

					// remove unneeded instance
					if (!instance.IsEditorOpenedByUser && 
						!instance.IsOnlineByUser && 
						!instance.IsOpenedByTreeInteraction && 
						!instance.IsLockedByCommand && 
						!instance.IsLockedImplicitly)
					{
						_dtmInstanceList.Remove(instance);
						break;
					}
				}
			}
		}

		internal static void ClearDtmInstance(Guid objectGuid)
		{
			foreach (DtmInstance instance in _dtmInstanceList)
			{
				if (instance.ObjectGuid == objectGuid)
				{
					_dtmInstanceList.Remove(instance);
					break;
				}
			}
		}

		/// <summary>
		/// Walks the list backwards because ClearDtmInstance removes the current entry, which keeps
		/// lower indexes valid. For each entry it disposes the running DTM, closes its editor views
		/// and forgets it. A null frame stops the loop and leaves the remaining entries in place.
		/// An exception skips only that entry, which then stays tracked.
		/// </summary>
		internal static void DisposeAllDtmInstances()
		{
			Initialize();

			for (int index = _dtmInstanceList.Count - 1; index >= 0; index--)
			{
				try
				{
					FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Information, "DtmInstanceController", FdtIntegration.Singleton.GetDtmDeviceTreeName(_dtmInstanceList[index].ObjectGuid, true) + Strings.DisposingDtmInProgress);
					// close open dtm editors
					string dtmID = FdtIntegration.Singleton.GetDtmIDFromMetaObject(FdtHelper.GetFdtProjectHandle(), _dtmInstanceList[index].ObjectGuid);
					IFrameProject fdtProject = FdtHelper.GetFrameProject(dtmID);

					if (fdtProject != null)
					{
						fdtProject.DTMs.DisposeDTM(dtmID, true, true);
					}

					if (APEnvironment.Engine.Frame == null)
						break;
					IEditorView[] views = APEnvironment.Engine.Frame.GetEditorViews(FdtIntegration.Singleton.FdtProjectHandle, _dtmInstanceList[index].ObjectGuid);
					if ((views != null) && (views.Length > 0))
					{
						foreach (IEditorView view in views)
							APEnvironment.Engine.Frame.CloseView(view);
					}
					ClearDtmInstance(_dtmInstanceList[index].ObjectGuid);
				}
				catch {}
			}
		}

		internal static void ClearAllDtmInstances()
		{
			_dtmInstanceList.Clear();
		}
		#endregion public Methods

		#region internal Methods
		/// <summary>
		/// Unlock and (if required) dispose a DTM instance.
		/// </summary>
		internal static bool DisposeDtmInstance(string stDtmID)
		{
			Initialize();

			Guid objectGuid = FdtIntegration.Singleton.GetDeviceObjectGuid(stDtmID);
			return DisposeDtmInstance(stDtmID, objectGuid);
		}

		/// <summary>
		/// If the device object no longer exists, its entry is simply dropped. Every path except
		/// the delegated one returns true, including when a lookup throws.
		/// </summary>
		internal static bool DisposeDtmInstance(Guid objectGuid)
		{
			Initialize();
			try
			{
				if (APEnvironment.ObjectMgr.ExistsObject(FdtIntegration.Singleton.FdtProjectHandle, objectGuid))
				{
					string stDtmID = FdtIntegration.Singleton.GetDtmIDFromMetaObject(FdtIntegration.Singleton.FdtProjectHandle, objectGuid);
					return DisposeDtmInstance(stDtmID, objectGuid);
				}
				else
				{
					foreach (DtmInstance instance in _dtmInstanceList)
					{
						if (instance.ObjectGuid == objectGuid)
						{
							_dtmInstanceList.Remove(instance);
							break;
						}
					}
				}
			}
			catch { }

			return true;
		}

		/// <summary>
		/// Clears every lock flag whether or not the count is restricted. It then disposes the DTM
		/// if the frame project lists it as running, and closes its editor views. Returns false
		/// only when disposing or closing views throws; a missing project or frame returns true.
		/// </summary>
		internal static bool ForceDisposalOfDtmInstance(Guid objectGuid, bool bPrepareToRelease)
		{
			Initialize();
			try
			{
				string stDtmID = FdtIntegration.Singleton.GetDtmIDFromMetaObject(FdtHelper.GetFdtProjectHandle(), objectGuid);
				IFrameProject fdtProject = FdtHelper.GetFrameProject(stDtmID);
				IEditorView[] views = null;

				UnlockDtmInstance(objectGuid, true, true, true, true, true);

				if (fdtProject == null)
					return true;

				foreach (IDTMListItem dtmItem in fdtProject.DTMs.GetRunningItems())
				{
					if (dtmItem.DTMID == stDtmID)
					{
						try
						{
							// close open dtm editors
							fdtProject.DTMs.DisposeDTM(stDtmID, true, bPrepareToRelease);

							if (APEnvironment.Engine.Frame == null)// for instance while closing ElreVia
								return true;

							views = APEnvironment.Engine.Frame.GetEditorViews(FdtIntegration.Singleton.FdtProjectHandle, objectGuid);

							if ((views != null) && (views.Length > 0))
							{
								foreach (IEditorView view in views)
									APEnvironment.Engine.Frame.CloseView(view);
							}
							return true;
						}
						catch
						{
							return false;
						}
					}
				}

				if (APEnvironment.Engine.Frame != null)
				{
					views = APEnvironment.Engine.Frame.GetEditorViews(FdtIntegration.Singleton.FdtProjectHandle, objectGuid);

					if ((views != null) && (views.Length > 0))
					{
						foreach (IEditorView view in views)
							APEnvironment.Engine.Frame.CloseView(view);
					}
					return true;
				}

			}
			catch
			{ }

			return true;
		}


		/// <summary>
		/// Acts only when the count is restricted and the object is no longer tracked, so callers
		/// must unlock first. Views are closed before disposal. If disposal fails with both
		/// argument pairs, the object is re-locked by command and implicitly, so it stays counted
		/// against the limit, and false is returned.
		/// </summary>
		internal static bool DisposeDtmInstance(string stDtmID, Guid objectGuid)
		{
			Initialize();

			if (_bRestrictDtmInstanceCount && !IsDtmLocked(objectGuid))
			{
				try
				{
					IFrameProject project = FdtHelper.GetFrameProject(stDtmID);
					IEditorView[] views = null;

					if (project == null)
						return true;

					foreach (OEMFDTContainer.Runtime.IDTMListItem listItem in project.DTMs.GetRunningItems())
					{
						if (listItem.DTMID == stDtmID)
						{
							try
							{
								if (APEnvironment.Engine.Frame != null)// for instance while closing ElreVia
								{
									// close open dtm editors
									views = APEnvironment.Engine.Frame.GetEditorViews(FdtIntegration.Singleton.FdtProjectHandle, objectGuid);
									if ((views != null) && (views.Length > 0))
									{
										foreach (IEditorView view in views)
											APEnvironment.Engine.Frame.CloseView(view);
									}
								}

								// dispose the DTM
								project.DTMs.DisposeDTM(stDtmID, false, true);
								
								return true;
							}
							catch
							{
								try
								{
									// try again
									project.DTMs.DisposeDTM(stDtmID, true, false);
									return true;
								}
								catch
								{
									LockDtmInstance(objectGuid, false, false, false, true, true);
									return false;
								}
							}
						}
					}

					if (APEnvironment.Engine.Frame != null)
					{
						views = APEnvironment.Engine.Frame.GetEditorViews(FdtIntegration.Singleton.FdtProjectHandle, objectGuid);

						if ((views != null) && (views.Length > 0))
						{
						    foreach (IEditorView view in views)
							    APEnvironment.Engine.Frame.CloseView(view);
						}
						return true;
					}
				}
				catch
				{}
			}

			return true;
		}

		/// <summary>
		/// The proxy is disposed even when restriction is off. With restriction on, the running DTM
		/// is disposed too, unless the object is still tracked. A failed disposal re-locks the
		/// object implicitly and warns the user.
		/// </summary>
		internal static void DisposeDtmProxyAndInstance(IDTMProxy proxy, Guid objectGuid)
		{
			Initialize();

			if (proxy != null)
			{
				string stDtmID = proxy.DTMID;
				proxy.Dispose();

				if (_bRestrictDtmInstanceCount)
				{
					_nNumberOfProxies--;

					if (!IsDtmLocked(objectGuid))
					{
						IFrameProject project = FdtHelper.GetFrameProject(stDtmID);

						if (project == null)
							return;

						try
						{
							project.DTMs.DisposeDTM(stDtmID, false, true);
						}
						catch
						{
							LockDtmInstance(objectGuid, false, false, false, false, true);
							APEnvironment.MessageService.Warning(FdtIntegration.Singleton.GetDtmDeviceTreeName(objectGuid, true) + String.Format(Strings.ErrorDisposingDtm, Strings.CommandCheckDtmInstances_Name), "ErrorDisposingDtm");
						}
					}
				}
			}
		}
		#endregion internal Methods

		#region Private Methods
		/// <summary>
		/// Reloads the limit, the restriction switch and the memory floor each time, so these
		/// fields mirror the stored options rather than their initial values. For example,
		/// _nMinMemory starts at 300 but becomes 256 when no option is stored.
		/// </summary>
		private static void Initialize()
		{
			_nDtmInstancesAllowed = FdtOptionHelper.MaxNumberOfDtms;
			_bRestrictDtmInstanceCount = FdtOptionHelper.RestrictDtmInstanceCount;
			_nMinMemory = FdtOptionHelper.MinMemory;
		}

		/// <summary>
		/// An object counts as locked when any entry has its guid, whichever flags are set.
		/// </summary>
		private static bool IsDtmLocked(Guid objectGuid)
		{
			foreach (DtmInstance instance in _dtmInstanceList)
			{
				if (instance.ObjectGuid == objectGuid)
				{
					return true;
				}
			}
			return false;
		}
		#endregion Private Methods


		#region Members
		private static List<DtmInstance> _dtmInstanceList = new List<DtmInstance>();
		private static bool _bIsDisposing = false;
		private static int _nDtmInstancesAllowed = 0;
		private static int _nMinMemory = 300;						// in MByte
		private static int _nMaxDtmInstancesConfigurable = 10;
		private static int _nNumberOfProxies = 0;
		private static bool _bRestrictDtmInstanceCount = false;								// user setting
		/// <summary>
		/// Empty means prompts are off; any other value is the one guid that will not trigger a
		/// prompt.
		/// </summary>
		private static System.Guid _guidWarningHasBeenIssued = System.Guid.Empty;
		private static readonly int	MEMORY_CHUNK_SIZE = 64	;	// in MByte
		#endregion Members
	}
}
