/*
 * Exports a DTM node to a zip archive and imports one back, and handles the project events that
 * keep the FDT state of the open project in step. Export stores the serialised DtmNode and its DTM
 * category as an FdtImportExportProperty2 on the object. It then writes the object as FILE_META
 * and FILE_OBJECT into a temp staging directory and zips that directory. Import unzips the same
 * two files, adds the object under a fresh GUID and copies back only the FDT property types.
 * GetCreateFrameProject caches one frame project per top-level device object in _frameProjects;
 * the closing and closed handlers dispose these projects and reset all per-project fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Extensions;
using PELTELOR.ElreVia.Core.HandlerStorage;
using PELTELOR.ElreVia.Core.ModulManagement;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Property;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtIntegration.Status;
using PELTELOR.ElreVia.Utilities;
using Fdt.Frame.ImportExport;
using Fdt.Interfaces.DeviceType;
using Fdt.Interfaces.EDDL;
using Fdt.Interfaces.Graphics;
using Fdt.Interfaces.User;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility;
using OEMFDTContainer.Runtime.DTMCatalogData;
using OEMFDTContainer.Runtime.Exceptions;
using DTMType = Fdt.Dtm.DtmCategory;

namespace PELTELOR.ElreVia.FdtIntegration {
	// **********************************************************************
	/// <summary>
	/// This class provides all the functions that are offered by the ElreVia to the FDT frame's
	/// environment servant. 
	/// </summary>
	// ----------------------------------------------------------------------
	public partial class FdtIntegration : IFdtIntegration7 {

		#region IFdtIntegration5 Members

        // **********************************************************************
        public bool DtmExport(int nProjectHandle, Guid objectGuid, bool bSilent, string stAbsoluteDirectoryPath, string stFileName, out string stError) {
			// Set to true only after the zip has been written and the staging files deleted; every
			// early return and the catch leave it false.
			bool bExported = false;
            stError = string.Empty;
            // Declared outside the try so the catch can finish the progress display and the
            // finally can release an object still open for modification.
            IProgressCallback lengthyOperation = null;
            IMetaObject metaObject = null;

            try {
                string stFullFileName;
                // Besides the DTM id, this yields the name used as the default file name in the
                // save dialog. With an empty id the lock and online checks below are skipped.
                string stDtmId = GetDtmIDFromMetaObject(nProjectHandle, objectGuid, out stFullFileName);
                string stTempPath;
                bool bHaveError = false;

                // It is only possible to export a DTM if the DTM is not edited by another user (online)
                // or the UI is open (either from by DTM or by another project).
                if (!string.IsNullOrEmpty(stDtmId)) {
                    // A failed lock leads to the else branch, which logs ErrorTooManyOpenDtms and
                    // returns false with stError still empty.
                    if (DtmInstanceController.LockDtmInstance(objectGuid, false, false, true, false, false)) {
                        IDTMProxy dtmProxy = GetDtmProxy(nProjectHandle, objectGuid);
                        if (dtmProxy != null) {
                            IMetaObjectStub deviceObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

                            // Any state other than idle blocks the export. This message is shown
                            // whatever bSilent says, unlike the later errors.
                            if (dtmProxy.DTMState != DTMStateEnum.idle) {
                                PELTELOR.ElreVia.Core.SystemInstances.MessageService.Error(Strings.ErrorExportingCopyingDtmOnline + " (" + deviceObject.Name + ")", "ErrorExportingDtmWhileOnline");
                                bHaveError = true;
                            } else if (APEnvironment.Engine.Frame != null) {
                                IEditorView[] dtmEditorViews = APEnvironment.Engine.Frame.GetEditorViews(nProjectHandle, objectGuid);
                                if (dtmEditorViews != null && dtmEditorViews.Length > 0) {
                                    PELTELOR.ElreVia.Core.SystemInstances.MessageService.Error(Strings.ErrorExportingOrCopyingDtmUIOpen + " (" + deviceObject.Name + ")", "ErrorExportingDtmWhileUiOpen");
                                    bHaveError = true;
                                }
                            }
                        }

                        // Unlock and dispose run whether or not a blocking condition was found, so
                        // the instance opened for the check is released before the error return.
                        DtmInstanceController.UnlockDtmInstance(objectGuid, false, false, true, false, false);
                        DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, objectGuid);

                        if (bHaveError)
                            return false;
                    } else {
                        string stError2 = string.Format(Strings.ErrorTooManyOpenDtms, Strings.CommandCheckDtmInstances_Name);
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, "NodesExportingNotAllowed", stError2);
                        return false;
                    }
                }

                if (APEnvironment.Engine.Frame != null) {
                    // This second editor check uses FdtProjectHandle, whereas the one above uses
                    // nProjectHandle. It honours bSilent and fills stError for the caller.
                    IEditorView[] dtmEditorViews = APEnvironment.Engine.Frame.GetEditorViews(FdtProjectHandle, objectGuid);
                    if (dtmEditorViews != null && dtmEditorViews.Length > 0) {
                        stError = Strings.ErrorExportingOrCopyingDtmUIOpen;
                        if (!bSilent) {
                            APEnvironment.MessageService.Warning(stError, "ErrorExportingDtmUIOpen");
                        }
                        LogEvent(LogEventTypeEnum.Warning, ToString(), stError);
                        return false; // UI open => No Export possible
                    }
                } else {
                    // silent export if UI not present
                    bSilent = true;
                }

                if (!bSilent) {
                    // Dialog for file selection
                    SaveFileDialog dialog = new SaveFileDialog();
                    dialog.Filter = Strings.DtmImportExportFile + " (*.zip)|*.zip";
                    dialog.Title = Strings.ExportDTM;
                    dialog.CheckFileExists = false;
                    // Both stAbsoluteDirectoryPath and stFileName are replaced by the dialog's
                    // choice. In silent mode stFileName is used exactly as passed, without ".zip"
                    // being appended.
                    dialog.FileName = stFullFileName + ".zip";
                    if (dialog.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
                        return false;
                    stAbsoluteDirectoryPath = Path.GetDirectoryName(dialog.FileName);
                    stFileName = Path.GetFileName(dialog.FileName);
                } else {
                    // create temp directory if not existent
                    if (!Directory.Exists(stAbsoluteDirectoryPath)) {
                        try {
                            // If the target directory can't be created, the archive goes into the
                            // temp directory under the caller's file name, and the switch is only
                            // logged.
                            Directory.CreateDirectory(stAbsoluteDirectoryPath);
                        } catch {
                            stTempPath = FdtHelper.GetTempDirectory();
                            string stError2 = string.Format(Strings.ErrorCreatingExportDirectory, stAbsoluteDirectoryPath, stTempPath);
                            LogEvent(LogEventTypeEnum.Error, ToString(), stError2);
                            stAbsoluteDirectoryPath = stTempPath;
                        }
                    }
                }

                // Explore sub directory FdtConstants.FILE_DEFAULT_DIR for export and create if necessary
                stTempPath = Path.Combine(FdtHelper.GetTempDirectory(), FdtConstants.FILE_DEFAULT_DIR);
                // DtmImport uses the same FILE_DEFAULT_DIR subdirectory of the temp directory as
                // its staging area.
                if (!Directory.Exists(stTempPath)) {
                    Directory.CreateDirectory(stTempPath);
                }

                // Start lengthy operation
                lengthyOperation = APEnvironment.Engine.StartLengthyOperation();
                lengthyOperation.NextTask(Strings.ExportDTM, -1, string.Empty);
                lengthyOperation.Abortable = false;
                lengthyOperation.TaskProgress(Strings.StateBusy + "...");

                // Save DTM node.
                IFrameProject frameProject = FdtHelper.GetFrameProject(stDtmId);
                // The DTM category name comes from Enum.GetName on DtmCategory. It is stored
                // beside the serialised node so both travel in the archive.
                DtmNode dtmNode = frameProject.DTMs.ExportDTM(stDtmId);
                TypeInfoProvider dtmTypeInfoProvider = frameProject.DTMs.GetTypeInfoProvider(dtmNode);
                string st = Enum.GetName(typeof(DTMType), dtmTypeInfoProvider.DTMType);
                FdtImportExportProperty2 fdtImportExportProperty2 = new FdtImportExportProperty2(SerialiseDtmNode(dtmNode), st);
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);
                metaObject.AddProperty(fdtImportExportProperty2);
                // The property is committed with SetObject before ExportObject runs, so the
                // exported archive already contains it. DtmImport copies FdtImportExportProperty2
                // back onto the new object.
                APEnvironment.ObjectMgr.SetObject(metaObject, true, null);

                // Save archived data.
                AuthFileStream metaStream = new AuthFileStream(Path.Combine(stTempPath, FdtConstants.FILE_META), FileMode.Create);
                AuthFileStream objectStream = new AuthFileStream(Path.Combine(stTempPath, FdtConstants.FILE_OBJECT), FileMode.Create);
                APEnvironment.ObjectMgr.ExportObject(nProjectHandle, objectGuid, metaStream, objectStream, FdtConstants.GUID_BINARYARCHIVEWRITER);
                // Both streams are flushed and closed before zipping so the zip reads complete
                // files.
                metaStream.Flush();
                metaStream.Close();
                objectStream.Flush();
                objectStream.Close();

                // Zip files and finalize.
                ZipUtil.ZipDirectory(stTempPath, Path.Combine(stAbsoluteDirectoryPath, stFileName), true);
                AuthFile.Delete(Path.Combine(stTempPath, FdtConstants.FILE_META));
                AuthFile.Delete(Path.Combine(stTempPath, FdtConstants.FILE_OBJECT));
                lengthyOperation.Finish();
                bExported = true;
            } catch (Exception e) {
                if (lengthyOperation != null)
                    lengthyOperation.Finish();
                // The exception message is appended to the generic export error. It is shown only
                // when not silent but always logged.
                stError = Strings.ErrorExportingDtm + " " + e.Message;
                if (!bSilent) {
                    APEnvironment.MessageService.Error(stError, "ErrorExportingDtm");
                }
                LogEvent(LogEventTypeEnum.Error, ToString(), stError);
            } finally {
                // Covers an exception thrown after GetObjectToModify, so the object isn't left
                // open for modification.
                if (metaObject != null && metaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(metaObject, false, null);
            }

			return bExported;
		}

        // **********************************************************************
        public bool DtmImport(int nProjectHandle, Guid parentObjectGuid, bool bSilent, string stAbsoluteFilePath, out Guid newObjectGuid, out string stError) {
			bool bImported = false;
			newObjectGuid = Guid.Empty;
   			stError = string.Empty; 
            // Declared outside the try so the finally can close them even when the import fails
            // partway.
            AuthFileStream metaStream = null;
            AuthFileStream objectStream = null;
            IProgressCallback lengthyOperation = null;
            IMetaObject metaDtmObject = null;

            // A user cancel returns false with stError empty. Without a frame the import is forced
            // silent, as in DtmExport.
            if (APEnvironment.Engine.Frame != null) {
                if (!bSilent) {
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.Filter = Strings.DtmImportExportFile + " (*.zip)|*.zip";
                    dialog.Title = Strings.ImportDTM;
                    dialog.Multiselect = false;
                    dialog.CheckPathExists = true;
                    if (dialog.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
                        return false;

                    stAbsoluteFilePath = dialog.FileName;
                }
            } else {
                // silent import if UI not present
                bSilent = true;
            }
            
            // A missing file is reported before any staging or progress work starts.
            if (!AuthFile.Exists(stAbsoluteFilePath)) {
                stError = Strings.ErrorImportingDtm + " " + string.Format(Strings.ErrorFileNotExisting, stAbsoluteFilePath);
				if (!bSilent) {
					APEnvironment.MessageService.Error(stError, "ErrorImportingDtm");
				}

                LogEvent(LogEventTypeEnum.Error, ToString(), stError);
				return false; 
			}
    		
			try {
				// Explore sub directory FdtConstants.FILE_DEFAULT_DIR and create if necessary.
				string stTempPath = Path.Combine(FdtHelper.GetTempDirectory(), FdtConstants.FILE_DEFAULT_DIR);
				if (!Directory.Exists(stTempPath)) {
					Directory.CreateDirectory(stTempPath);
				}

				// Unzip files.
				ZipUtil.Unzip(stAbsoluteFilePath, stTempPath);

				// Open data streams
				metaStream = new AuthFileStream(Path.Combine(stTempPath, FdtConstants.FILE_META), FileMode.Open, FileAccess.Read);
				objectStream = new AuthFileStream(Path.Combine(stTempPath, FdtConstants.FILE_OBJECT), FileMode.Open, FileAccess.Read);

				// initialize some objects needed by the object manager
				Guid factoryGuid = Guid.Empty;
				IObject objectInstance = null;
				string stOldName = string.Empty;
				IObjectProperty[] objectProps = null;

				// Start lengthy operation
				lengthyOperation = APEnvironment.Engine.StartLengthyOperation();
				lengthyOperation.NextTask(Strings.ImportDTM, -1, string.Empty);
				lengthyOperation.Abortable = false;
				lengthyOperation.TaskProgress(Strings.StateBusy + "...");

				// Import archived data. Do not create real object instances. e.g. P&P Plugin
				APEnvironment.ObjectMgr.ImportObject(metaStream, objectStream, FdtConstants.GUID_BINARYARCHIVEREADER,
					ref factoryGuid, ref newObjectGuid, ref objectInstance, ref stOldName, ref objectProps);

                // Delete temp files
                AuthFile.Delete(Path.Combine(stTempPath, FdtConstants.FILE_META));
                AuthFile.Delete(Path.Combine(stTempPath, FdtConstants.FILE_OBJECT));

				// Create a new GUID for DTM, which is not identical to the one of the exported file.
				newObjectGuid = Guid.NewGuid();

				// Create a unique node name
				stOldName = FdtHelper.CreateUniqueName(nProjectHandle, stOldName);

				// Insert DTM node without real object content.
				_bDtmImportIsInProgress = true;
				APEnvironment.ObjectMgr.AddObject(nProjectHandle, parentObjectGuid, newObjectGuid, objectInstance, stOldName, -1);
				_bDtmImportIsInProgress = false;

				metaDtmObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, newObjectGuid);

				// add previously loaded OBJECT_PROPERTIES
				foreach (IObjectProperty property in objectProps) {
					// only relevant properties
					if (property is FdtObjectProperty2 || property is FdtImportExportProperty2 || property is FdtDataProperty2) {
						metaDtmObject.AddProperty(property);
					}
				}

				// create physical DTM instance, set DTM state and save datas via IDTMProxy
                DtmInstanceController.LockDtmInstance(newObjectGuid, false, false, true, true, true);
				APEnvironment.ObjectMgr.SetObject(metaDtmObject, true, null);
                DtmInstanceController.UnlockDtmInstance(newObjectGuid, false, false, true, false, true);
                DtmInstanceController.DisposeDtmInstance(newObjectGuid);

				lengthyOperation.Finish();
				bImported = true;
			} catch (Exception e) {
				if (lengthyOperation != null)
					lengthyOperation.Finish();
				stError = Strings.ErrorImportingDtm + " " + e.Message;
				if (!bSilent) {
					APEnvironment.MessageService.Error(stError, "ErrorImportingDtm");
				}

                LogEvent(LogEventTypeEnum.Error, ToString(), stError);
			}
			finally {
                if (metaDtmObject != null && metaDtmObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(metaDtmObject, false, null);

                // Cleared again here because an exception between setting and clearing the flag
                // would skip the reset.
                _bDtmImportIsInProgress = false;
				if (metaStream != null) {
					metaStream.Close();
				}
				if (objectStream != null) {
					objectStream.Close();
				}
			}
			return bImported;
		}
		#endregion

        /// <summary>
        /// Inverse of SerialiseDtmNode. Both use FdtConstants.DtmTypes as known types, so derived
        /// types in the node graph round-trip. "as" yields null if the root is not a DtmNode.
        /// </summary>
        private DtmNode DeserialiseDtmNode(string stNodeData) {
            StringReader stringReader = new System.IO.StringReader(stNodeData);
            XmlReader projectNodeReader = XmlReader.Create(stringReader);
            DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(DtmNode), FdtConstants.DtmTypes);
            return dataContractSerializer.ReadObject(projectNodeReader) as DtmNode;
        }

        private string SerialiseDtmNode(DtmNode node) {
            DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(DtmNode), FdtConstants.DtmTypes);
            StringBuilder sb = new System.Text.StringBuilder();
            // XmlWriter over a StringBuilder produces UTF-16 XML text, which is stored as a string
            // in FdtImportExportProperty2.
            XmlWriter projectNodeWriter = XmlWriter.Create(sb);
            dataContractSerializer.WriteObject(projectNodeWriter, node);
            // Without the Flush, buffered output would be missing from the StringBuilder when it
            // is read.
            projectNodeWriter.Flush();
            return sb.ToString();
        }

        // Query all available DeviceType frame plug-ins.
        internal DeviceTypeInfoEntry[] QueryDeviceTypeInfo() {
            try {
                // Opens the catalog read-only and queries with two empty filter strings. Returns
                // null when there is no catalog or any call throws; the error is logged.
                IDTMCatalog dtmCatalog = _runtimeFrame.GetDTMCatalog(DataAccessModeEnum.ModeRead, this);
                if (dtmCatalog != null) {
                    DeviceTypeInfoEntry[] deviceTypeEntries = dtmCatalog.DeviceTypeQuery(string.Empty, string.Empty);
                    ((IDisposable)dtmCatalog).Dispose();
                    return deviceTypeEntries;
                }
            } catch (Exception e) {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, ToString(), Strings.ErrorGettingDtmCatalog + " " + e.ToString());
            }
            return null;
        }

        internal IFrameProject GetCreateFrameProject(int nProjectHandle, Guid objectGuid) {
            // Reuses a cached or existing project rather than forcing a new one.
            return GetCreateFrameProject(nProjectHandle, objectGuid, false);
        }

        /// <summary>
        /// Initialises the integration, records nProjectHandle as FdtProjectHandle and keys the
        /// cache by the top-level device object, so every object below one top-level device shares
        /// one frame project. An empty objectGuid, no top-level object, or failing open and create
        /// all give null. The top-level GUID string is the FDT project ID, which OnProjectClosing
        /// compares against.
        /// </summary>
        internal IFrameProject GetCreateFrameProject(int nProjectHandle, Guid objectGuid, bool bForceNewProject) {
            Initialize();
            IFrameProject frameProject = null;
            Guid topLevelDeviceObjectGuid = Guid.Empty;
            FdtProjectHandle = nProjectHandle;
            if (objectGuid != Guid.Empty) {
                topLevelDeviceObjectGuid = FdtHelper.GetTopLevelDeviceObjectGuid(nProjectHandle, objectGuid);
                if (topLevelDeviceObjectGuid != Guid.Empty) {
                    _frameProjects.TryGetValue(topLevelDeviceObjectGuid, out frameProject);
                    if (frameProject == null) {
                        bool bProjectExists = false;
                        IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, topLevelDeviceObjectGuid).Object as IDeviceObject;
                        // An FDT project is taken to exist only when the top-level device object
                        // carries the GUID_PROJECT_DATA_PROPERTY_2 property.
                        if (deviceObject != null && ((IObject)deviceObject).MetaObject.GetProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY_2) != null) {
                            bProjectExists = true;
                        }
                        try {
                            // Open is tried first, with create as the fallback. With
                            // bForceNewProject or no stored project data, a new project is created
                            // directly. Create failures in the fallback path are logged; others
                            // are swallowed.
                            if (bProjectExists && !bForceNewProject) {
                                try {
                                    // Try to open an existing project first.
                                    UserInformation[] users;
                                    frameProject = _runtimeFrame.OpenProject(topLevelDeviceObjectGuid.ToString(), this,
                                        DataAccessModeEnum.ModeReadWrite, out users, this);
                                } catch {
                                    // Project does not exist, create a new one.
                                    try {
                                        frameProject = _runtimeFrame.CreateProject(topLevelDeviceObjectGuid.ToString(), this, this);
                                    } catch {
                                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, ToString(), Strings.ErrorCreatingFdtProject);
                                    }
                                }
                            } else {
                                frameProject = _runtimeFrame.CreateProject(topLevelDeviceObjectGuid.ToString(), this, this);
                            }
                        } catch {
                        }
                        // Event subscriptions happen only when a project enters the cache, so
                        // cached projects are never subscribed twice. OnProjectClosing
                        // unsubscribes them.
                        if (frameProject != null) {
                            _frameProjects[topLevelDeviceObjectGuid] = frameProject;
                            SubscribeToDeviceStatusEvents(frameProject.DTMs);
                            SubscribeToTopologyEvents(frameProject.Topology);
                        }
                    }
                }
            }
            return frameProject;
        }

		#region private methods

        // ----------------------------------------------------------------------
        private void OnNodesPasting(object sender, SVNodesPastingEventArgs e) {
            // Acts only while an FDT project is open. The three lists are rebuilt for each paste.
            if (_nFdtProjectHandle >= 0) {
                _dtmGuidsToCopy.Clear();
                _dtmGuidsToPaste.Clear();
                _pastingDtmObjectGuids.Clear();

                // Iterates backwards so that RemoveAt(i) below does not shift entries not yet
                // visited.
                for (int i = e.ObjectsToPaste.Count - 1; i >= 0; i--) {
                    IPastedObject pastedObject = e.ObjectsToPaste[i] as IPastedObject;
                    if (pastedObject != null) {
                        // Copied DTMs are found through their old object, cut-and-pasted ones
                        // through export data in _movableDtmsStorage. For example, pasting a
                        // copied gateway with one child puts both GUIDs in _dtmGuidsToCopy but
                        // only the gateway in _pastingDtmObjectGuids.
                        if (IsObjectDtmEnabled(e.ProjectHandle, pastedObject.OldObjectGuid)) {
                            ///Only collect top node and ignore subnodes as they are managed by this one.
                            if (!_pastingDtmObjectGuids.Contains(pastedObject.ObjectGuid) && ((IDeviceObject)pastedObject.Object).Attributes["dtmType"] != null) {
                                if (((IDeviceObject)pastedObject.Object).Attributes["dtmType"] == "communication" || ((IDeviceObject)pastedObject.Object).Attributes["dtmType"] == "gateway") {
                                    _pastingDtmObjectGuids.Add(pastedObject.ObjectGuid);
                                }
                            }

                            // A copy must get a new GUID, or the copy and the original would share
                            // DTM data.
                            Debug.Assert(pastedObject.ObjectGuid != pastedObject.OldObjectGuid, @"COPY Action: Old object and new object have the same GUID.");
                            _dtmGuidsToCopy.Add(pastedObject.ObjectGuid);
                        } else if (_movableDtmsStorage.ContainsExportData(pastedObject.ObjectGuid)) {
                            ///Only collect top node and ignore subnodes as they are managed by this one.
                            if (!_pastingDtmObjectGuids.Contains(pastedObject.ObjectGuid) && ((IDeviceObject)pastedObject.Object).Attributes["dtmType"] != null) {
                                if (((IDeviceObject)pastedObject.Object).Attributes["dtmType"] == "communication" || ((IDeviceObject)pastedObject.Object).Attributes["dtmType"] == "gateway") {
                                    _pastingDtmObjectGuids.Add(pastedObject.ObjectGuid);
                                }
                            }
                            _dtmGuidsToPaste.Add(pastedObject.ObjectGuid);
                        } else if (pastedObject.Object is IDeviceObject && ((IDeviceObject)pastedObject.Object).Attributes["dtmName"] != null) {
                            // Import from ElreVia projects is not supported.
                            LogEvent(LogEventTypeEnum.Warning, ToString(), "[" + pastedObject.Name + "] " + Strings.WarningExportImportOfDtms);
                            e.ObjectsToPaste.RemoveAt(i);
                            throw new Exception("[" + pastedObject.Name + "] " + Strings.WarningExportImportOfDtms);
                        }
                    }
                }
            }
        }

        private void OnNodesRemoving(object sender, SVNodesRemovingEventArgs e) {
            _removingDtmObjectGuids.Clear();

            // It is necessary to store the GUIDs because at EventNodesRemoved the node are already deleted and so no 
            // access to the DeviceObject is possible any more.
            bool bHaveDtmObjects = false;
            // While the delete command runs with undo disabled for DTMs, nothing is stored.
            // _executingCommand stays set only when at least one deleted node is DTM-enabled.
            if (_executingCommand == FdtConstants.GUID_CMD_EDIT_DELETE && FdtOptionHelper.DisableUndoWhenDeletingDtms) {
                // Undo Action is performed when only one node is deleted.
                foreach (ISVNode svNode in e.SVNodesToDelete) {
                    if (IsObjectDtmEnabled(svNode.ProjectHandle, svNode.ObjectGuid)) {
                        bHaveDtmObjects = true;
                        break;
                    }
                }
                if (!bHaveDtmObjects) {
                    _executingCommand = Guid.Empty;
                }
                return;
            }
            _executingCommand = Guid.Empty;
            // Only remove DTM temporary objects if no cut&paste operation is in progress.
            if (_nFdtProjectHandle >= 0 && _topologyResolver == null) {
                foreach (ISVNode svNode in e.SVNodesToDelete) {
                    AddDtmToTempStorage(svNode.ProjectHandle, svNode.ObjectGuid);
                    // Descendants are walked level by level. For A with child B and grandchild C,
                    // A is stored first, then B, then C, and the loop ends when a level adds no
                    // children. Descendants are stored under _nFdtProjectHandle, the root under
                    // its own ProjectHandle.
                    if (svNode.ChildCount > 0) {
                        List<ISVNode> childObjects = new List<ISVNode>(svNode.Children);
                        bool newChildNodes = true;
                        while (newChildNodes) {
                            newChildNodes = false;
                            List<ISVNode> childObjects2 = new List<ISVNode>(childObjects);
                            childObjects.Clear();
                            foreach (ISVNode svNodeChild in childObjects2) {
                                AddDtmToTempStorage(_nFdtProjectHandle, svNodeChild.ObjectGuid);
                                foreach (ISVNode svNode2Child in svNodeChild.Children) {
                                    newChildNodes = true;
                                    childObjects.Add(svNode2Child);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void OnProjectSaving(object sender, ProjectSavingEventArgs e) {
            // #3948 Save of FDT project fails because during project closing the temp dir is already deleted.
            if (_bInProjectClosing) {
                return;
            }
            if (e.ProjectHandle == _nFdtProjectHandle) {
                foreach (IFrameProject frameProject in _frameProjects.Values) {
                    // Each cached frame project is saved before the editors are saved.
                    frameProject.SaveProject(true);
                }
                APEnvironment.Engine.EditorManager.SaveAllEditors(true);
            }
        }

        private void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e) {
            if (_nFdtProjectHandle >= 0 && e.ProjectHandle == _nFdtProjectHandle) {
                // Old-format projects are converted first; the pending GUIDs then get their frame
                // projects created. Both lists are cleared so a later load starts empty.
                foreach (Guid objectGuid in _pendingOldFrameProjectGuids) {
                    ConvertOldFrameProject(_nFdtProjectHandle, objectGuid);
                }
                foreach (Guid objectGuid in _pendingFrameProjectGuids) {
                    GetCreateFrameProject(_nFdtProjectHandle, objectGuid);
                }
                _pendingOldFrameProjectGuids.Clear();
                _pendingFrameProjectGuids.Clear();
                DtmInstanceController.ActivateWarning();
                _undoManager = APEnvironment.ObjectMgr.GetUndoManager(e.ProjectHandle) as IUndoManager4;
                if (_undoManager != null) {
                    // This subscription is paired with the removal in OnProjectClosed.
                    _undoManager.AfterEndCompoundAction2 += new EventHandler(AfterEndCompoundAction);
                }
                IEnumerable<IEditor> editors = APEnvironment.Engine.EditorManager.GetEditors();
                foreach (IEditor editor in editors) {
                    // Only the active page of each editor frame is checked, and only
                    // DtmMainEditorPage pages resubscribe to DTM list events.
                    if (editor is IEditorFrameBase) {
                        IEditorPage editorPage = ((IEditorFrameBase)editor).GetActiveEditorPage();
                        if (editorPage != null && typeof(DtmMainEditorPage).IsAssignableFrom(editorPage.GetType())) {
                            ((DtmMainEditorPage)editorPage).SubscribeToDtmListEvents();
                        }
                    }
                }
            }
        }

        private void OnProjectClosing(object sender, ProjectClosingEventArgs e) {
            // Skipped when closing carries an exception. The dirty flag is captured first so a
            // change caused by the shutdown can be detected.
            if (e.ProjectHandle == _nFdtProjectHandle && e.Exception == null) {

                bool savedDirtyStatus = _bIsDirtyProject;
                bool savedDtmInstanceCount = DtmInstanceController.RestrictDtmInstanceCount;
                // The instance-count restriction is switched off for the shutdown loop and
                // restored from the saved value afterwards.
                DtmInstanceController.RestrictDtmInstanceCount = false;
                foreach (IFrameProject frameProject in _frameProjects.Values) {
                    try {
                        Guid deviceObjectGuid = new Guid(frameProject.ProjectID);

                        // ProjectID was created from the top-level GUID's ToString, so this
                        // equality holds only while the device object is still the top-level one;
                        // other projects are not disposed here.
                        if (frameProject.ProjectID.Equals(FdtHelper.GetTopLevelDeviceObjectGuid(_nFdtProjectHandle, deviceObjectGuid).ToString())) {
                            UnsubscribeFromDeviceStatusEvents(frameProject.DTMs);
                            UnsubscribeFromTopologyEvents(frameProject.Topology);

                            // Terminate all running DTMInfos gracefully
                            IDTMListItem[] dtms = frameProject.DTMs.GetRunningItems();
                            foreach (IDTMListItem dtm in dtms) {
                                frameProject.DTMs.DisposeDTM(dtm.DTMID, true, true);
                            }

                            // Terminate FDT project.
                            frameProject.DisposeRequest(true);
                        }
                    } catch (DTMException) {
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, ToString(), Strings.ErrorClosingFdtProject);
                    } catch (DBAdapterRecordAccessException) {
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, ToString(), Strings.ErrorClosingFdtProject);
                    } catch {
                    }

                    // If disposing made a clean project dirty, the primary project is saved.
                    // _bInProjectClosing makes OnProjectSaving skip during that save.
                    if (!savedDirtyStatus && _bIsDirtyProject) {
                        _bInProjectClosing = true; // Avoid recursive calls.
                        APEnvironment.Engine.Projects.PrimaryProject.Save();
                    }
                }

                DtmInstanceController.RestrictDtmInstanceCount = savedDtmInstanceCount;

                // Reset here so saves after closing behave normally again.
                _bInProjectClosing = false;
            }
        }

        private void OnProjectClosed(object sender, ProjectClosedEventArgs e) {
            // Resets every per-project collection. Setting the handle to -1 deactivates the
            // handlers that check for an open FDT project.
            if (e.ProjectHandle == _nFdtProjectHandle) {
                _pendingDeviceObjectGuid = Guid.Empty;
                _pendingCommDtmObjectGuid = Guid.Empty;
                _dtmIdToObjectGuid.Clear();
                _dtmGuidsToPaste.Clear();
                _editedDtms.Clear();
                _dtmFunctionStorage.ClearStorage();
                _movableDtmsStorage.ClearStorage();
                _frameProjects.Clear();
                _projectRecords.Clear();
                _nFdtProjectHandle = -1;
                // Instance limits and memory threshold are reloaded from the options, which undoes
                // any runtime change before the next project opens.
                DtmInstanceController.RestrictDtmInstanceCount = FdtOptionHelper.RestrictDtmInstanceCount;
                DtmInstanceController.NumberOfDtmInstancesAllowed = FdtOptionHelper.MaxNumberOfDtms;
                DtmInstanceController.MinimumFreeMemory = FdtOptionHelper.MinMemory;
                DtmInstanceController.ResetWarning();
                if (_topologyResolver != null) {
                    _topologyResolver = null;
                }
                if (_undoManager != null) {
                    _undoManager.AfterEndCompoundAction2 -= AfterEndCompoundAction;
                    _undoManager = null;
                }
            }
        }
		#endregion
    }
}
