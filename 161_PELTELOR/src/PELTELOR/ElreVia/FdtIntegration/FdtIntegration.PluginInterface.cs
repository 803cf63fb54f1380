/*
 * Connects device objects in an ElreVia project to DTM instances held in FDT frame projects. It
 * raises events keyed by the FDT project handle and an object GUID, checks through the DTM catalog
 * whether an updated device can keep its DTM's data set format, and downloads parameters for one
 * DTM or a whole subtree. It also dispatches standard DTM commands by name and attaches or
 * detaches DTMs on demand. State shared across these methods includes _dtmIdToObjectGuid, which
 * maps DTM IDs to device object GUIDs, and _frameProjects. Batch work switches _bSuppressDialogs
 * and FdtHelper.EnableLoggingOfErrorsTemporarily on and back off. AddLazyDtm and RemoveLazyDtm
 * lock the object's DTM instance through DtmInstanceController before changing anything and
 * release it in their finally blocks.
 */
namespace PELTELOR.ElreVia.FdtIntegration
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Xml;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.DeviceEditor;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.FdtCommunicationManager;
	using PELTELOR.ElreVia.FdtOemFrameManager;
	using PELTELOR.ElreVia.OnlineUI;

	/// <summary>
	/// This is the <i>ElreVia FDT Integration</i> implementation. It is the starting point for
	/// handling call backs from the FDT Container ( <see cref="IEnvironment"/>, <see cref="IEnvironmentGui"/>,
	/// <see cref="IDBAdapter"/>, <see cref="ILogEventListener"/> and others) as well as triggering external
	/// functionality ( <see cref="IFdtIntegration"/>, <see cref="PELTELOR.ElreVia.FdtCommunicationManager.IFdtCommunicationManager"/>,
	/// <see cref="PELTELOR.ElreVia.FdtCommunicationManager.IFdtOemFrameManager"/>) through e.g. the FDT Container.
	/// </summary>
	/// <remarks>
	/// Implements the <i>ElreVia Device Plugin Interface</i>, various <i>FDT Integration Interfaces</i>,
	/// <i>ElreVia FDT Communication Manager</i> and the <i>ElreVia FDT OEM Frame Manager</i> Interfaces
	/// to be used by other plugins wanting to use FDT/DTM functionality.
	/// </remarks>
	/// <example>
	/// The following example shows how the <see cref="TriggerDtmParameterDownload"/> is used by implementation of the
	/// <see cref="IDeviceObjectFunctions"/> interface
	/// <code>
	/// public bool DownloadAll(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj)
	/// {
	///    return FdtIntegrationPlugin.IpInstance.TriggerDtmParameterDownload(devObj.ParentProject.Handle, devObj.ObjectGuid,
	///                                                                        true);
	/// }
	/// </code>
	/// </example>
	public partial class FdtIntegration : IFdtIntegration7, IFdtIntegration6, IFdtIntegration5, IFdtIntegration4, IFdtIntegration3,
		IFdtIntegration2, IFdtIntegration, OEMFDTContainer.Runtime.Callbacks.IEnvironment, OEMFDTContainer.Runtime.Callbacks.IEnvironmentGui,
		OEMFDTContainer.Runtime.Callbacks.ILogEventListener, OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDBAdapter,
		OEMFDTContainer.Runtime.Callbacks.IDBAdapter2, IDtmImportExport, Fdt.Frame.Ui.IProgressUi, IDisposable
	{
		/// <summary>
		/// Delegate for handling <see cref="OnDtmStateChanged"/> events.
		/// </summary>
		/// <param name="sender">The sender of the event, either the <see cref="IFdtIntegration"/> or an
		/// <see cref="IFdtService"/> instance.</param>
		/// <param name="dtmID">Specifies the DTM that caused the state change.</param>
		/// <param name="dtmState">The new state of the DTM.</param>
		/// <param name="error">Specifies a DTM communication error.</param>
		/// <seealso cref="OnDtmStateChanged"/>
		private delegate void OnDtmStateChangedDelegate(object sender, string dtmID, OEMFDTContainer.Runtime.DTMStateEnum dtmState,
														OEMFDTContainer.Runtime.CommunicationError error);

		#region IFdtIntegration

		/// <summary>
		/// Raises DtmEditorClosed with the FDT project handle, not a caller-supplied one; does
		/// nothing when no handler is attached.
		/// </summary>
		internal void TriggerDtmEditorClosed(Guid objectGuid)
		{
			if (DtmEditorClosed != null)
			{
				DtmEditorClosed(this, new FdtEventArgs(_nFdtProjectHandle, objectGuid));
			}
		}

		public event DtmParamChangedEventHandler DtmParamChanged;
		public event DtmEditorClosedEventHandler DtmEditorClosed;

		internal event AddingDtmFunctionEventHandler AddingNewDtmFunction;

		/// <summary>
		/// Raises DtmStateChanged in the same way, always tagged with _nFdtProjectHandle.
		/// </summary>
		internal void TriggerDtmStateChanged(Guid objectGuid)
		{
			if (DtmStateChanged != null)
			{
				DtmStateChanged(this, new FdtEventArgs(_nFdtProjectHandle, objectGuid));
			}
		}

		public event DtmStateChangedEventHandler DtmStateChanged;

		/// <summary>
		/// Maps the DTM ID back to its device object through _dtmIdToObjectGuid, so transfers of
		/// DTMs not in that map raise no event at all.
		/// </summary>
		private void TriggerParameterTransferFinished(string stDtmID, bool bSuccess)
		{
			if (DtmParameterTransferFinished != null)
			{
				if (_dtmIdToObjectGuid.ContainsKey(stDtmID))
				{
					Guid objectGuid = _dtmIdToObjectGuid[stDtmID];

					DtmParameterTransferFinished(this, new FdtResultEventArgs(_nFdtProjectHandle, objectGuid, bSuccess));
				}
			}
		}
		public event DtmParameterTransferEventHandler DtmParameterTransferFinished;

		/// <summary>
		/// Checks if a TopologyNode update requested by the <i>FDT Container</i> is possible.
		/// </summary>
		/// <param name="oldDeviceObject">The device object of the topology node to be updated.</param>
		/// <param name="newDeviceDescription">The device description of the updates available in the local catalog.</param>
		/// <remarks>
		/// The following cases has to be taken into account:
		/// <list type="">
		/// <item>old: devicedescription device object &lt;-&gt; new: devicedescription device object</item>
		/// <item>old: devicedescription device object &lt;-&gt; new: FDT device description device object</item>
		/// <item>old: FDT device description device object &lt;-&gt; new: devicedescription device object</item>
		/// </list>
		/// </remarks>
		public void CheckFdtUpdateDeviceConstraints(IDeviceObject oldDeviceObject, IDeviceDescription newDeviceDescription)
		{
			// The only outcome is a possible warning in the FDT log; every exception is swallowed
			// by the outer catch, so callers never see a failure.
			if ((oldDeviceObject != null) && (newDeviceDescription != null))
			{
				string stDtmProgIdOld = oldDeviceObject.Attributes["dtmProgID"];
				string stDtmProgIdNew = newDeviceDescription.Attributes["dtmProgID"];

				// A null "dtmProgID" on the old object means it is not DTM based, and nothing is
				// checked.
				if (stDtmProgIdOld != null)
				{
					OEMFDTContainer.Runtime.UserInformation userInfo = FdtHelper.CreateDefaultUserInfo();

					try
					{
						using (OEMFDTContainer.Runtime.IDTMCatalog dtmCatalog = _runtimeFrame.GetDTMCatalog(OEMFDTContainer.Runtime.DataAccessModeEnum.ReadOnly, userInfo, this))
						{
							// Only objects carrying the version 2 DTM object property have a
							// running DTM whose current data set format can be compared.
							if (oldDeviceObject.MetaObject.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) is FdtObjectProperty2 dtmProperty)
							{
								OEMFDTContainer.Runtime.IFrameProject frameProject = FdtHelper.GetFrameProject(dtmProperty.DtmID);

								if (frameProject != null)
								{
									try
									{
										OEMFDTContainer.Runtime.DTMCatalogData.DataSetFormatEntry[] dataSetFormats;
										// Reads the data set format the old DTM instance currently
										// uses; if the DTM is missing from the frame project, the
										// catch below handles it.
										Fdt.Dtm.DatasetFormat currentFormat = frameProject.DTMs[dtmProperty.DtmID].DTMTypeInfo.CurrentDataSetFormat;

										dataSetFormats = dtmCatalog.DataSetFormatQuery(string.Empty, string.Empty);

										if (dataSetFormats != null)
										{
											foreach (OEMFDTContainer.Runtime.DTMCatalogData.DataSetFormatEntry entryFormat in dataSetFormats)
											{
												// Example: the catalog lists formats A and B and the
												// old DTM uses B. Only entry B is examined, then
												// only device types whose DTM ProgID equals the new
												// ProgID. If such a device type supports B or
												// currently uses B, the method returns without any
												// warning.
												if (entryFormat.Id == currentFormat.Id)
												{
													foreach (OEMFDTContainer.Runtime.DTMCatalogData.DeviceTypeInfoEntry entryDevice in entryFormat.DeviceTypesUsingFormat)
													{
														if (entryDevice.DTM.ProgId == stDtmProgIdNew)
														{
															foreach (OEMFDTContainer.Runtime.DTMCatalogData.SupportedDataSetFormatEntry entrySupported in entryDevice.SupportedDataSetFormatInfos)
															{
																if (entrySupported.ID == currentFormat.Id)
																{
																	return;
																}
															}

															if (entryDevice.CurrentDataSetFormatInfo.Id == currentFormat.Id)
															{
																return;
															}
														}
													}
												}
											}
										}
									}
									catch
									{
										// When the format lookup throws, a warning is logged only
										// if both the ProgID and the device identification ID
										// differ. A change of just one of them is accepted
										// silently.
										if ((stDtmProgIdOld != stDtmProgIdNew) && (oldDeviceObject.DeviceIdentification.Id != newDeviceDescription.DeviceIdentification.Id))
										{
											FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Warning, ToString(),
												"[" + oldDeviceObject.MetaObject.Name + "] " + Strings.WarningIncompatibleDtmUsed);
										}

										return;
									}

									// Reached when no device type of the new DTM supports the old
									// format, so the update would change the data set format.
									FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Warning, ToString(),
										"[" + oldDeviceObject.MetaObject.Name + "] " + Strings.WarningIncompatibleDtmUsed);
								}
							}
						}
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// See <see cref="IFdtIntegration.InstalledDtms"/>.
		/// </summary>
		public List<string> InstalledDtms
		{
			// Exposes the list instance itself; SelectAndInstallDtms clears and refills it in
			// place, and the setter replaces it.
			get { return _installedDtms; }
			set { _installedDtms = value; }
		}

		/// <summary>
		/// Returns the same argument object, so values that handlers write into it reach the
		/// caller. Null arguments skip the event.
		/// </summary>
		internal FdtFoundDtmArgs RaiseDtmFoundDuringCatalogUpdate(FdtFoundDtmArgs e)
		{
			if ((DtmFoundDuringCatalogUpdate != null) && (e != null))
			{
				DtmFoundDuringCatalogUpdate(this, e);
			}
			return e;
		}

		private void RaiseInstalledDtmsChanged()
		{
			if (InstalledDtmsChanged != null)
			{
				InstalledDtmsChanged(this, new EventArgs());
			}
		}

		public event DtmFoundDuringCatalogUpdateEventHandler DtmFoundDuringCatalogUpdate;

		public event InstalledDtmsChangedEventHandler InstalledDtmsChanged;

		/// <summary>
		/// Initiates the download of all parameters of the specified DTM instance in the context of the specified project.
		/// <para>
		/// Parameters are the data in a DTM that relate to communication: this is evidenced by the scan function of the DTM
		/// using the communication parameters to find devices.
		/// </para>
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objectGuid">The device object GUID.</param>
		/// <param name="bDownloadChildren">Specifies if the parameters of the DTM's children should be downloaded too, if any.</param>
		/// <returns></returns>
		/// <seealso cref="PELTELOR.ElreVia.DeviceObject.IDeviceObjectFunctions.DownloadAll()"/>
		public bool TriggerDtmParameterDownload(int nProjectHandle, Guid objectGuid, bool bDownloadChildren)
		{
			// bSuccess starts true and drops to false only when a download fails or the tree walk
			// throws. Failures never stop the remaining downloads.
			bool bSuccess = true;
			bool bCommDtm = false;
			string stDtmID = GetDtmIDFromMetaObject(nProjectHandle, objectGuid);

			// An empty DTM ID means the GUID does not belong to a DTM-enabled object. It is then
			// treated as a communication channel ID, and the method first requires
			// CheckPlcAvailability to pass.
			if (stDtmID == string.Empty)
			{
				// Check if the guid is a comm channel guid
				bCommDtm = true;
				stDtmID = objectGuid.ToString();

				if (!CheckPlcAvailability(objectGuid))
				{
					return false;
				}
			}

			// From here on, dialogs are suppressed and errors logged for the batch. Each return
			// below resets both flags.
			FdtHelper.EnableLoggingOfErrorsTemporarily = true;

			OEMFDTContainer.Runtime.IFrameProject frameProject = FdtHelper.GetFrameProject(stDtmID);

			if (frameProject != null)
			{
				_bSuppressDialogs = true;

				// Only a device DTM downloads its own parameters first; for a channel GUID only
				// the children are handled.
				if ((stDtmID != string.Empty) && !bCommDtm)
				{
					bSuccess = ParameterDownloadSyncronously(nProjectHandle, objectGuid);
				}

				if (bDownloadChildren)
				{
					IProgressCallback progressCallback;

					// if a whole topology was selected
					foreach (OEMFDTContainer.Runtime.ITopologyNode RootNode in frameProject.Topology.RootNodes)
					{
						if ((RootNode is OEMFDTContainer.Runtime.ICommChannelNode) &&
							(((OEMFDTContainer.Runtime.ICommChannelNode)RootNode).ChannelID.ToLowerInvariant() == objectGuid.ToString().ToLowerInvariant()))
						{
							if (!DownloadAllChildren(nProjectHandle, RootNode))
							{
								bSuccess = false;
							}

							_bSuppressDialogs = false;
							FdtHelper.EnableLoggingOfErrorsTemporarily = false;
							return bSuccess;
						}
					}

					// if only a comm dtm was selected
					try
					{
						// If the node lookup or the subtree download throws, the empty catch
						// discards the error and control falls through to the device tree walk.
						OEMFDTContainer.Runtime.ITopologyNode topologyNode = frameProject.Topology.AllNodes[stDtmID];

						if (!DownloadAllChildren(nProjectHandle, topologyNode))
						{
							bSuccess = false;
						}

						_bSuppressDialogs = false;
						FdtHelper.EnableLoggingOfErrorsTemporarily = false;
						return bSuccess;
					}
					catch
					{
					}
					finally
					{
						// Clears the flag on every path out of the try, including the
						// fall-through; it is set again before the tree walk.
						_bSuppressDialogs = false;
					}

					// if a DTM which has child DTMs was selected
					progressCallback = APEnvironment.Engine.StartLengthyOperation();
					progressCallback.Abortable = true;

					try
					{
						_bSuppressDialogs = true;

						// Walks the selected device tree node level by level: each pass downloads
						// cNodes and collects the next level into childNodes. Example: if children
						// A and B exist and A has A1, pass one handles A and B, pass two handles
						// A1, and the loop stops because A1 has no children.
						ISVNode parentNode = GetSelectedDeviceTreeNode();
						if ((parentNode != null) && (parentNode.ChildCount > 0))
						{
							bool bContinue = true;
							List<ISVNode> childNodes = new List<ISVNode>(parentNode.Children);

							while (bContinue)
							{
								List<ISVNode> cNodes = new List<ISVNode>(childNodes);

								childNodes.Clear();
								bContinue = false;

								// Starts one progress task per level, sized to that level's node
								// count.
								progressCallback.NextTask(Strings.DownloadingParameters, cNodes.Count, Strings.UnitDevices);

								foreach (ISVNode sNode in cNodes)
								{
									if (IsObjectDtmEnabled(nProjectHandle, sNode.ObjectGuid))
									{
										progressCallback.TaskProgress(sNode.Name);
										if (!ParameterDownloadSyncronously(nProjectHandle, sNode.ObjectGuid))
										{
											bSuccess = false;
										}
									}
									else
									{
										// Nodes without a DTM still advance the progress with an
										// empty name, so the count stays consistent with the task
										// size.
										progressCallback.TaskProgress(string.Empty);
									}

									if (sNode.ChildCount > 0)
									{
										bContinue = true;
										foreach (ISVNode cNode in sNode.Children)
										{
											childNodes.Add(cNode);
										}
									}

									// An abort ends the current level and, by clearing bContinue,
									// stops deeper levels too.
									if (progressCallback.Aborting)
									{
										bContinue = false;
										break;
									}
								}
							}
						}
					}
					catch
					{
						// Any exception during the walk is reported as failure instead of
						// propagating.
						bSuccess = false;
					}
					finally
					{
						if (progressCallback != null)
						{
							progressCallback.Finish();
						}
					}
				}
			}

			FdtHelper.EnableLoggingOfErrorsTemporarily = false;
			_bSuppressDialogs = false;

			return bSuccess;
		}

		public IDeviceIdentification[] SelectAndInstallDtms(IWin32Window owner)
		{
			// Opens the catalog read-write for the install dialog. It returns the installed device
			// identifications after OK, and otherwise null unless an exception occurs after the
			// assignment.
			Initialize();

			IDeviceIdentification[] devDescs = null;
			OEMFDTContainer.Runtime.UserInformation userInfo = FdtHelper.CreateDefaultUserInfo();

			try
			{
				using (OEMFDTContainer.Runtime.IDTMCatalog dtmCatalog = _runtimeFrame.GetDTMCatalog(OEMFDTContainer.Runtime.DataAccessModeEnum.ReadWriteNoDependencies, userInfo, this))
				{
					InstallDtmDialog dlg = new InstallDtmDialog();
					dlg.Initialize(dtmCatalog, _bCreateTempDevdescFiles);

					if (dlg.ShowDialog(owner) == DialogResult.OK)
					{
						devDescs = dlg.InstalledDevices;
					}

					OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry[] dtmEntries;
					dtmEntries = dtmCatalog.DTMInfoQuery(string.Empty, string.Empty);

					// Rebuilds the ProgID list from the catalog even when the dialog was
					// cancelled; an empty or null query result leaves the previous list untouched.
					if ((dtmEntries != null) && (dtmEntries.Length > 0))
					{
						_installedDtms.Clear();

						foreach (OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry dtmEntry in dtmEntries)
						{
							_installedDtms.Add(dtmEntry.ProgId);
						}
					}
				}

				// Raised whenever the catalog was opened without error, whether or not anything
				// changed.
				RaiseInstalledDtmsChanged();
			}
			catch (Exception ex)
			{
				FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Error, ToString(), Strings.ErrorGettingDtmCatalog + " " + ex.ToString());
			}

			return devDescs;
		}

		public string GetFdtDirectory()
		{
			return FdtSystemInstance.FdtDirectory;
		}

		public bool IsObjectDtmEnabled(int nProjectHandle, Guid objectGuid)
		{
			// Returns true only for a non-negative handle, an existing object and a stub carrying
			// the version 2 DTM property; any exception yields false.
			try
			{
				if ((nProjectHandle > -1) && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
				{
					IMetaObjectStub dtmStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
					if (dtmStub != null)
					{
						if (dtmStub.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) != null)
						{
							return true;
						}
					}
				}
			}
			catch
			{
			}

			return false;
		}

		public void SetDtmOnline(int nProjectHandle, Guid objectGuid)
		{
			// An empty GUID is ignored, as in SetDtmOffline.
			if (objectGuid != Guid.Empty)
			{
				GoOnline(nProjectHandle, objectGuid);
			}
		}

		public void SetDtmOffline(int nProjectHandle, Guid objectGuid)
		{
			if (objectGuid != Guid.Empty)
			{
				GoOffline(nProjectHandle, objectGuid, true);
			}
		}

		public string GetDtmStateString(int nProjectHandle, Guid objectGuid)
		{
			if (objectGuid != Guid.Empty)
			{
				// Returns the state name in upper case; an empty GUID returns the destroyed state
				// text without querying.
				return FdtHelper.GetEnumNameForDtmState(GetDtmState(nProjectHandle, objectGuid)).ToString().ToUpperInvariant();
			}

			return Strings.StateDestroyed;
		}

		public string ExecuteStandardDtmCommand(int nProjectHandle, Guid objectGuid, StandardDtmCommands command, string stOptionalData)
		{
			// Returned for commands not handled in the switch.
			string support = string.Empty;

			try
			{
				switch (command)
				{
					case StandardDtmCommands.DtmParametersReadXML:
						// Results are strings. Literal branches return lowercase "true" or
						// "false", while bool.ToString() branches return "True" or "False".
						return GetDtmParameterXml(objectGuid).OuterXml;
				   
					case StandardDtmCommands.DtmParametersWriteXML:
						XmlDocument xmlDoc = new XmlDocument();
						// stOptionalData must be well-formed XML; a parse error reaches the catch
						// below and is rethrown as FdtException.
						xmlDoc.LoadXml(stOptionalData);

						if (SetDtmParameterXml(objectGuid, xmlDoc))
						{
							return "true";
						}
						else
						{
							return "false";
						}

					case StandardDtmCommands.DtmDownload:
						return ParameterDownload(nProjectHandle, objectGuid, false).ToString();

					case StandardDtmCommands.DtmUpload:
						return ParameterUpload(nProjectHandle, objectGuid, false).ToString();

					case StandardDtmCommands.DtmDeviceIdentification:
						ExecuteDtmFunction(nProjectHandle, objectGuid, OEMFDTContainer.Runtime.Xml.DTMFunctionBaseElement.ApplicationIDEnum.DeviceIdentification);
						return "true";

					case StandardDtmCommands.DtmRemoveInstance:
						// Empty data runs the DTM's RemoveInstance function, "FORCE_DISPOSAL"
						// forces disposal with false, and the "_PREPARE_TO_RELEASE" variant forces
						// it with true. Any other value, including null, returns "false".
						if (stOptionalData == string.Empty)
						{
							ExecuteDtmFunction(nProjectHandle, objectGuid, OEMFDTContainer.Runtime.Xml.DTMFunctionBaseElement.ApplicationIDEnum.RemoveInstance);
							return "true";
						}
						else
						{
							if (stOptionalData == "FORCE_DISPOSAL")
							{
								return DtmInstanceController.ForceDisposalOfDtmInstance(objectGuid, false).ToString();
							}
							else if (stOptionalData == "FORCE_DISPOSAL_PREPARE_TO_RELEASE")
							{
								return DtmInstanceController.ForceDisposalOfDtmInstance(objectGuid, true).ToString();
							}
						}
						return "false";

					case StandardDtmCommands.DtmScanNetwork:
						ExecuteDtmFunction(nProjectHandle, objectGuid, OEMFDTContainer.Runtime.Xml.DTMFunctionBaseElement.ApplicationIDEnum.ScanNetwork);
						return "true";

					case StandardDtmCommands.DtmTopologyScan:
						ExecuteDtmFunction(nProjectHandle, objectGuid, OEMFDTContainer.Runtime.Xml.DTMFunctionBaseElement.ApplicationIDEnum.Topologyscan);
						return "true";

					case StandardDtmCommands.DtmInstanceDataRead:
						return GetDtmInstanceData(nProjectHandle, objectGuid);

					case StandardDtmCommands.DtmInstanceDataWrite:
						return SetDtmInstanceData(nProjectHandle, objectGuid, stOptionalData);

					case StandardDtmCommands.DtmInstanceDataSave:
						return SaveDtmInstanceData(nProjectHandle, objectGuid);

					case StandardDtmCommands.DtmDownloadPartial:
						return ParameterDownload(nProjectHandle, objectGuid, true).ToString();

					case StandardDtmCommands.DtmUploadPartial:
						return ParameterUpload(nProjectHandle, objectGuid, true).ToString();

					case StandardDtmCommands.DtmDisposeInstance:
						bool bForceDisposal = true;
						// TryParse sets the out value to false on failure, so it is reset to true:
						// "False" disposes with false, while "" or null disposes with true.
						if (!bool.TryParse(stOptionalData, out bForceDisposal))
						{
							bForceDisposal = true;
						}
						return DtmInstanceController.ForceDisposalOfDtmInstance(objectGuid, bForceDisposal).ToString();
				}
			}
			catch (Exception ex)
			{
				// Every failure leaves as FdtException carrying only a prefix and the original
				// message, not the inner exception.
				string message = Strings.ErrorExecutingDtmFunction + ": " + ex.Message;
				throw new FdtException(message);
			}

			return support;
		}

		public void NotifySlotPlugged(int nProjectHandle, Guid objectGuid)
		{
			// Treats a plugged slot as a newly added object by reusing OnObjectAdded with a null
			// sender.
			ObjectEventArgs e = new ObjectEventArgs(nProjectHandle, objectGuid, -1);
			OnObjectAdded(null, e);
		}

		public bool ValidateSlotUnplugging(int nProjectHandle, Guid objectGuid)
		{
			ObjectCancelEventArgs ea = new ObjectCancelEventArgs(nProjectHandle, objectGuid, -1);
			// OnObjectRemoving reports a veto through ea.Exception instead of throwing. The
			// message box is shown only when an engine frame exists, but false is returned either
			// way.
			OnObjectRemoving(null, ea);

			if (ea.Exception != null)
			{
				if (APEnvironment.Engine.Frame != null)
				{
					APEnvironment.MessageService.Error(ea.Exception.Message, "ErrorValidatingSlotUnplugging");
				}

				return false;
			}
			else
			{
				return true;
			}
		}

		public void NotifySlotUnplugged(int nProjectHandle, Guid objectGuid)
		{
			// Only objects in the FDT project are handled. Removing the DTM property makes
			// IsObjectDtmEnabled report false for the object afterwards, and errors are discarded.
			if (nProjectHandle == _nFdtProjectHandle)
			{
				try
				{
					IMetaObjectStub dtmStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nFdtProjectHandle, objectGuid);
					if (dtmStub != null)
					{
						if (dtmStub.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) is FdtObjectProperty2)
						{
							IMetaObject dtmObject = APEnvironment.ObjectMgr.GetObjectToModify(_nFdtProjectHandle, objectGuid);
							if (dtmObject != null)
							{
								dtmObject.RemoveProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2);
								APEnvironment.ObjectMgr.SetObject(dtmObject, true);
							}
						}
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Checks if a feature is supported by the device object identified by objectGuid within the current project.
		/// </summary>
		public string CheckFdtFeatureSupport(FdtFeature feature, Guid objectGuid, bool bShowError, string[] arguments)
		{
			// Uses FdtProjectHandle rather than a passed handle. Export and import are refused
			// with "False" for DTM-enabled objects, and unknown features return an empty string.
			switch (feature)
			{
				case FdtFeature.ExportDeviceObject:
					if (IsObjectDtmEnabled(FdtProjectHandle, objectGuid))
					{
						if (bShowError)
						{
							// Logging is enabled only around this call so the refusal shows up
							// even outside a batch.
							FdtHelper.EnableLoggingOfErrorsTemporarily = true;
							LogEvent(OEMFDTContainer.Runtime.LogEventTypeEnum.Error, ToString(), GetDtmDeviceTreeName(objectGuid, true) + Strings.WarningExportImportOfDtms);
							FdtHelper.EnableLoggingOfErrorsTemporarily = false;
						}
						return bool.FalseString;
					}
					return bool.TrueString;

				case FdtFeature.ImportDeviceObject:
					if (IsObjectDtmEnabled(FdtProjectHandle, objectGuid))
					{
						if (bShowError)
						{
							FdtHelper.EnableLoggingOfErrorsTemporarily = true;
							LogEvent(OEMFDTContainer.Runtime.LogEventTypeEnum.Error, ToString(), GetDtmDeviceTreeName(objectGuid, true) + Strings.WarningExportImportOfDtms);
							FdtHelper.EnableLoggingOfErrorsTemporarily = false;
						}
						return bool.FalseString;
					}
					return bool.TrueString;
			}

			return string.Empty;
		}
		#endregion

		public void AddLazyDtm(int nProjectHandle, Guid objectGuid)
		{
			// An object can have at most one DTM, so an object already in the map is rejected
			// before anything is created.
			if (_dtmIdToObjectGuid.ContainsValue(objectGuid))
			{
				throw new ArgumentException("Wrong arguments: The device object already has a valid DTM attached!");
			}

			IMetaObjectStub deviceObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			// Only device objects can receive a DTM.
			if (!typeof(IDeviceObject).IsAssignableFrom(deviceObject.ObjectType))
			{
				throw new FdtException(Strings.ErrorFittingDtm);
			}

			// Stays set while the DTM is being created and is cleared in the finally block
			// whatever the outcome.
			_pendingDeviceObjectGuid = objectGuid;

			bool bUsesDeviceIdentification;

			OEMFDTContainer.Runtime.TypeInfoProvider typeInfoProvider = CreateTypeInfoProvider(nProjectHandle, objectGuid, true, out bUsesDeviceIdentification);
			if (typeInfoProvider == null)
			{
				throw new FdtException(Strings.ErrorFittingDtm);
			}

			OEMFDTContainer.Runtime.IFrameProject frameProject = null;

			string stDeviceAddress = string.Empty;
			Guid commObjectGuid = objectGuid;

			// A comm DTM gets a frame project for its own object. A device DTM joins the frame
			// project of its comm channel's device object, which is created if it is missing. An
			// empty comm GUID leaves frameProject null and fails below.
			if (typeInfoProvider.DTMType == Fdt.Dtm.DtmCategory.Comm)
			{
				frameProject = GetCreateFrameProject(nProjectHandle, objectGuid);
			}
			else
			{
				// We are working with a regular device DTM that possibly needs a comm DTM

				// Find out the comm DTM per device. Use it to create a frame project for the device if none exists.
				commObjectGuid = GetCommChannelDeviceObjectGuid(nProjectHandle, objectGuid, typeInfoProvider.Name, out stDeviceAddress);
				if (commObjectGuid != Guid.Empty)
				{
					frameProject = FdtHelper.GetFrameProject(GetDtmIDFromMetaObject(nProjectHandle, commObjectGuid));
					if (frameProject == null)
					{
						frameProject = GetCreateFrameProject(nProjectHandle, commObjectGuid);
					}
				}
			}

			if (frameProject == null)
			{
				throw new FdtException(Strings.ErrorFittingDtm);
			}

			try
			{
				OEMFDTContainer.Runtime.IDTMListItem dtmListItem = null;

				// Locks with creation and waiting enabled; a refused lock is reported as too many
				// open DTMs.
				if (DtmInstanceController.LockDtmInstance(objectGuid, false/*bVal*/, false/*bLoad*/, true/*bCreate*/, true/*bWaitCreationFinished*/, false/*bImmediatelyRelease*/))
				{
					dtmListItem = frameProject.DTMs.AddDtm(typeInfoProvider);
					_pendingDtmID = dtmListItem.DTMID;
				}
				else
				{
					throw new FdtException(string.Format(Strings.ErrorTooManyOpenDtms, Strings.CommandCheckDtmInstances_Name));
				}

				if (dtmListItem != null)
				{
					// After adding, the object property is written and the topology entry created,
					// then the instance is fully unlocked and disposed by DTM ID. The finally
					// block unlocks and disposes again by object GUID.
					UpdateDtmObjectProperty(nProjectHandle, objectGuid, commObjectGuid, frameProject.ProjectID);
					AddDtmToTopology(true, false, dtmListItem, frameProject, nProjectHandle, objectGuid, commObjectGuid, deviceObject.Name, stDeviceAddress);
					DtmInstanceController.UnlockDtmInstance(objectGuid, true/*bVal*/, true/*bLoad*/, true/*bCreate*/,
						true/*bReleaseDtmCreationFinished*/, true/*bImmediatelyRelease*/);
					DtmInstanceController.DisposeDtmInstance(dtmListItem.DTMID, objectGuid);
				}

				return;
			}
			catch (OEMFDTContainer.Runtime.Exceptions.DTMNotInstalledException)
			{
				throw new FdtException(Strings.ErrorDtmNotInstalled);
			}
			catch (Exception ex)
			{
				// Other failures clear the instance state; foreign exceptions are wrapped keeping
				// only the message, while FdtException is rethrown as is.
				DtmInstanceController.ClearDtmInstance(objectGuid);

				if (!(ex is FdtException))
				{
					throw new FdtException(ex.Message);
				}

				throw ex;
			}
			finally
			{
				DtmInstanceController.UnlockDtmInstance(objectGuid, false/*bVal*/, false/*bLoad*/, true/*bCreate*/,
					false/*bReleaseDtmCreationFinished*/, false/*bImmediatelyRelease*/);
				DtmInstanceController.DisposeDtmInstance(objectGuid);
				_pendingDeviceObjectGuid = Guid.Empty;
			}
		}

		public void RemoveLazyDtm(int nProjectHandle, Guid objectGuid, bool bValidate)
		{
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
			// Non-device objects make the call a no-op; device objects must have a DTM registered
			// in _dtmIdToObjectGuid.
			if (metaObject.Object is IDeviceObject)
			{
				string stDtmID = GetDtmIDFromMetaObject(nProjectHandle, objectGuid);

				if ((stDtmID == string.Empty) || !_dtmIdToObjectGuid.ContainsKey(stDtmID))
				{
					throw new ArgumentException("Wrong arguments: The device object does not have an attached DTM in the project!");
				}

				string stCommID = null;

				Guid rootObjectGuidPLC = FdtHelper.GetTopLevelDeviceObjectGuid(nProjectHandle, objectGuid);
				IOnlineDevice onlineDevicPLC = APEnvironment.OnlineMgr.GetOnlineDevice(rootObjectGuidPLC);
				// Removal is refused while the object's top-level device is connected online.
				if (onlineDevicPLC.IsConnected)
				{
					throw new FdtException(Strings.ErrorRemovingDtmWhileOnline);
				}

				if (!DtmInstanceController.LockDtmInstance(objectGuid, false/*bVal*/, false/*bLoad*/, true/*bCreate*/, false/*bWaitCreationFinished*/, false/*bImmediatelyRelease*/))
				{
					throw new FdtException(string.Format(Strings.ErrorTooManyOpenDtms, Strings.CommandCheckDtmInstances_Name));
				}

				try
				{

					// Prefers the channel recorded in the topology and falls back to a search by
					// object name.
					Guid commGuid = FdtHelper.GetCommChannelGuidFromMetaObject(nProjectHandle, objectGuid, true/*bTopologyLock*/);
					if (commGuid == Guid.Empty)
					{
						commGuid = GetCommChannelDeviceObjectGuid(nProjectHandle, objectGuid, metaObject.Name);
					}

					OEMFDTContainer.Runtime.IFrameProject frameProject = FdtHelper.GetFrameProject(stDtmID);
					if (frameProject == null)
					{
						throw new FdtException(string.Format(Strings.ErrorRemovingDTMfromProject, ((IDeviceObject)metaObject.Object).Attributes["dtmName"], metaObject.Name));
					}

					OEMFDTContainer.Runtime.IDTMListItem dtmListItem = frameProject.DTMs[stDtmID];
					OEMFDTContainer.Runtime.ICommChannelNode topologyParentNode = null;

					if (dtmListItem != null)
					{
						// For a device DTM, finds the root channel node whose ID matches,
						// case-insensitively. A comm DTM cannot be removed while its frame project
						// holds other DTMs.
						if (dtmListItem.DTMTypeInfo.DTMType != Fdt.Dtm.DtmCategory.Comm)
						{
							stCommID = GetDtmIDFromMetaObject(nProjectHandle, commGuid);
							if (stCommID == string.Empty)
							{
								stCommID = commGuid.ToString();
							}

							foreach (OEMFDTContainer.Runtime.ITopologyNode rootNode in frameProject.Topology.RootNodes)
							{
								if ((rootNode is OEMFDTContainer.Runtime.ICommChannelNode) &&
									(((OEMFDTContainer.Runtime.ICommChannelNode)rootNode).ChannelID.ToLowerInvariant() == stCommID.ToLowerInvariant()))
								{
									topologyParentNode = (OEMFDTContainer.Runtime.ICommChannelNode)rootNode;
								}
							}
						}
						else if (frameProject.DTMs.Count() > 1)
						{
							throw new FdtException(Strings.WarningCommDtmCannotBeRemoved);
						}
					}
					else if ((metaObject.SubObjectGuids.Length == 0) && (frameProject.Topology.AllNodes.Count() > 1))
					{
						DtmInstanceController.UnlockDtmInstance(objectGuid, false/*bVal*/, false/*bLoad*/, true/*bCreate*/, false/*bReleaseDtmCreationFinished*/, false/*bImmediatelyRelease*/);
						throw new FdtException(Strings.WarningCommDtmCannotBeRemoved);
					}

					// Cleanup happens only if the DTM was created. An online proxy aborts the
					// removal after disposal, and open GUIs are closed before the proxy is
					// disposed.
					if ((dtmListItem != null) && (dtmListItem.DTMState != OEMFDTContainer.Runtime.DTMStateEnum.NotCreated))
					{
						OEMFDTContainer.Runtime.IDTMProxy dtmProxy = GetDtmProxy(nProjectHandle, objectGuid);
						if (dtmProxy != null)
						{
							if (dtmProxy.IsOnline)
							{
								DtmInstanceController.UnlockDtmInstance(objectGuid, false/*bVal*/, false/*bLoad*/, true/*bCreate*/, false/*bReleaseDtmCreationFinished*/, false/*bImmediatelyRelease*/);
								DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, objectGuid);
								throw new FdtException(Strings.ErrorRemovingDtmWhileOnline);
							}
							else if (dtmProxy.IsGUIOpened)
							{
								dtmProxy.CloseAllGUIs();
							}

							DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, objectGuid);
						}

						// Removes the DTM from the topology, then from the DTM list, then deletes
						// its stored topology records.
						frameProject.Topology.RemoveDTM(stDtmID, stCommID, bValidate);
						frameProject.DTMs.RemoveDTM(stDtmID, true/*bForced*/);

						FdtHelper.RemoveAuxiliaryTopologyRecord(stDtmID, nProjectHandle, frameProject.ProjectID);
						FdtHelper.RemoveProjectTopologyRecord(stDtmID, objectGuid.ToString(), frameProject.ProjectID, nProjectHandle);

						if (topologyParentNode != null)
						{
							// When the channel node is the only node left, the channel and its
							// records are removed as well.
							if (frameProject.Topology.AllNodes.Count() == 1)
							{
								// Last DTM in topology; no other DTMs attached, no need to keep that comm DTM.
								frameProject.Topology.UnregisterCommChannel(topologyParentNode.ChannelID);

								FdtHelper.RemoveAuxiliaryTopologyRecord(topologyParentNode.ChannelID, nProjectHandle, frameProject.ProjectID);
								FdtHelper.RemoveProjectTopologyRecord(topologyParentNode.ChannelID, stCommID, frameProject.ProjectID, nProjectHandle);
							}
						}

						if (_dtmIdToObjectGuid.ContainsKey(stDtmID))
						{
							_dtmIdToObjectGuid.Remove(stDtmID);
						}

						// remove frame project, if all topology nodes have been removed
						if ((frameProject.Topology.AllNodes.Count() == 0) && (frameProject.ProjectName == frameProject.ProjectID))
						{
							// Delete frame project; no other DTMs attached
							_frameProjects.Remove(new Guid(frameProject.ProjectID));
						}
					}

					return;
				}
				catch (Exception ex)
				{
					if (!(ex is FdtException))
					{
						throw new FdtException(ex.Message);
					}

					throw ex;
				}
				finally
				{
					// Runs on every outcome, leaving no locked or live instance behind for the
					// object.
					DtmInstanceController.ClearDtmInstance(objectGuid);
					DtmInstanceController.DisposeDtmInstance(objectGuid);
				}
			}
		}
	}
}
