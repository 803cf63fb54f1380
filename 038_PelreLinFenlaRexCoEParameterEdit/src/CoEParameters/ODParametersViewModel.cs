/*
 * A view model for one connector's grid of CoE object dictionary parameters, holding the full
 * parameter list and a separate user selection. Selection changes are broadcast over the MvvmLight
 * messenger on a token built from the device object's GUID. Upload, download and compare first
 * check the module status, then pass a per-item lambda to SynchronizeWithOnlineDevice, which runs
 * it inside a modal progress window; afterwards the view is refreshed and a summary message is
 * posted. Item edits set a dirty flag so that Save writes through the OD manager only when
 * something changed, and Dispose removes the selection handler that the constructor attached.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    #region using

    using PelreLin.FenlaRex.Core.Interface.Message;
    using PelreLin.FenlaRex.CoEParameterEditor.Resources;
    using GalaSoft.MvvmLight.Messaging;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.ControlLib;
    using GalaSoft.MvvmLight.Command;
    using System.Windows.Interop;
    using System.Windows;
    using PelreLin.FenlaRex.CoEParameterEditor.Itf;
    using Constants = PelreLin.FenlaRex.CoEParameterEditor.Constants;

    #endregion using

    /// <summary>
    /// Most members are virtual, so derived view models can replace how the grid is filled
    /// (Refresh) and how device synchronization runs.
    /// </summary>
    internal class ODParametersViewModel: ValidatableObservableObject, IDisposable
    {
        protected readonly IODManager _odManager;
        protected readonly IConnectorEditorFrame _connectorEditorFrame;
        protected readonly int _connectorId;
        /// <summary>
        /// Stays null until a derived class assigns Parameters through the protected setter.
        /// </summary>
        protected ObservableCollection<ConfigGridItem> _parameters;
        /// <summary>
        /// Every add, remove or reset on this collection runs SelectedNodesCollectionChanged, which
        /// rebroadcasts the whole selection.
        /// </summary>
        public ObservableCollection <ConfigGridItem> SelectedParamters { get; set; } = new ObservableCollection<ConfigGridItem>();

        public ODParametersViewModel(IODManager odManager, IConnectorEditorFrame connectorEditorFrame, int connectorId)
        {
            this._odManager = odManager;
            this._connectorEditorFrame = connectorEditorFrame;
            this._connectorId = connectorId;

            // Dispose(true) removes this subscription again.
            this.SelectedParamters.CollectionChanged += SelectedNodesCollectionChanged;
        }

        public IConfigGridView View { get; set; }
        public bool IsOnline { get; set; }
        public ObservableCollection<ConfigGridItem> Parameters
        {
            get
            {
                return this._parameters;
            }
            protected set
            {
                Set(ref _parameters, value, "Parameters");
                // Set may already notify when the value differs; raising it again here means
                // listeners are told even when the same collection is reassigned.
                RaisePropertyChanged("Parameters");
            }
        }

        /// <summary>
        /// Empty hook: derived classes override it to load the parameters for the chosen category.
        /// </summary>
        public virtual void Refresh(CategoryTreeItem selectedItem)
        {
        }

        /// <summary>
        /// Sends a fresh List copy of the selection, cast to BaseConfigGridItem, on the token
        /// SELECTED_PARAMS_CHANGED plus the device GUID, so only receivers registered for this
        /// device get it. Sender and e are ignored, which is why AddParasToStartupClick can call it
        /// with nulls.
        /// </summary>
        public void SelectedNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Messenger.Default.Send<List<BaseConfigGridItem>>(this.SelectedParamters.Cast<BaseConfigGridItem>().ToList(), Constants.SELECTED_PARAMS_CHANGED + this._connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid.ToString());
        }

        /// <summary>
        /// Returns true only when the status can be read, ISLAVE, CYCLE, SUBBUS, RUNNING and
        /// OPERATIONAL are all set, and neither ERROR nor WARNING is set. A missing project or a
        /// failed status read returns false without a message; a bad status posts a warning first.
        /// </summary>
        protected virtual bool CheckEtherCATStatus()
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
                return false;

            int projectId = primaryProject.Handle;
            Guid guid = this._connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;
            ModuleStatus moduleStatus;
            if (!APEnvironment.DeviceController.GetModuleStatus(projectId, guid, this._connectorId, out moduleStatus))
                return false;
            // For example, a status with all five required bits plus WARNING still fails here,
            // because the WARNING check matches.
            if ((moduleStatus & ModuleStatus.ISLAVE) == ModuleStatus.ZERO || (moduleStatus & ModuleStatus.CYCLE) == ModuleStatus.ZERO || (moduleStatus & ModuleStatus.SUBBUS) == ModuleStatus.ZERO || (moduleStatus & ModuleStatus.RUNNING) == ModuleStatus.ZERO || (moduleStatus & ModuleStatus.OPERATIONAL) == ModuleStatus.ZERO || (moduleStatus & ModuleStatus.ERROR) == ModuleStatus.ERROR || (moduleStatus & ModuleStatus.WARNING) == ModuleStatus.WARNING)
            {
                IGeneralMessage message = APEnvironment.MessageFactory.Create(Severity.Warning, Resource.MODULE_NOT_WORK_WELL, guid);
                APEnvironment.MsgStorage.AddMessage(APEnvironment.EtherCATMessageCategory, message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// On a successful read, the device value becomes the current, object and grid value, so
        /// the offline configuration takes over what the device holds. On a failed read,
        /// CurrentValue is set to INVALID_VALUE, and a warning is posted only when the service
        /// returned error text.
        /// </summary>
        protected virtual void UploadfromDevice(ICoEOnlineService coeOnlineService, ObservableCollection<ConfigGridItem> parameters)
        {
            if (!this.CheckEtherCATStatus())
                return;

            Guid guid = this._connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;

            this.SynchronizeWithOnlineDevice(coeOnlineService, parameters, (onlineService, param, progressCallback) =>
            {
                // ODItemObject is passed by ref, so the read may replace the item object; the
                // lines below read the values from whatever object comes back.
                if (onlineService.TryReadOnlineValue(ref param.ODItemObject, progressCallback, out var strErrorMsg))
                {
                    param.CurrentValue = param.ODItemObject.CurrentValue;
                    param.ODItemObject.Value = param.ODItemObject.CurrentValue;
                    param.Value = param.ODItemObject.Value;
                }
                else
                {
                    param.CurrentValue = Constants.INVALID_VALUE;
                    if (!string.IsNullOrEmpty(strErrorMsg))
                    {
                        // Index and subindex are printed as uppercase hex without a prefix, so
                        // index 0x1018, subindex 2 appear as "1018" and "2".
                        string message = string.Format(CultureInfo.InvariantCulture, Resource.ONLINE_ERROR, param.ODItemObject.Item.Index.ToString("X", CultureInfo.InvariantCulture), param.ODItemObject.Item.SubIndex.ToString("X", CultureInfo.InvariantCulture), strErrorMsg);
                        APEnvironment.MsgStorage.AddMessage(APEnvironment.EtherCATMessageCategory, APEnvironment.MessageFactory.Create(Severity.Warning, message, guid));
                    }
                }
            });
            

            // ShowDialog blocks until the progress window closes, so the grid is refreshed only
            // after all items have been handled.
            this.View?.Refresh();

            IGeneralMessage message2 = APEnvironment.MessageFactory.Create(Severity.Information, Resource.UPLOAD_FINISHED, guid);
            APEnvironment.MsgStorage.AddMessage(APEnvironment.EtherCATMessageCategory, message2);
        }

        public virtual void UploadSelectedfromDevice(ICoEOnlineService coeOnlineService)
        {
            UploadfromDevice(coeOnlineService, this.SelectedParamters);
        }

        public virtual void UploadAllfromDevice(ICoEOnlineService coeOnlineService)
        {
            UploadfromDevice(coeOnlineService, this.Parameters);
        }

        /// <summary>
        /// Read-only items are skipped. On a successful write, CurrentValue takes the edited Value
        /// and the value is then validated, so a value that breaks the rules is still written but
        /// produces a warning. If a write fails without error text, CurrentValue is left unchanged.
        /// </summary>
        protected virtual void DownloadToDevice(ICoEOnlineService coeOnlineService, ObservableCollection<ConfigGridItem> parameters)
        {
            if (!this.CheckEtherCATStatus())
                return;

            CoEParametersValidator validator = new CoEParametersValidator();
            Guid guid = this._connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;

            this.SynchronizeWithOnlineDevice(coeOnlineService, parameters, (onlineService, param, progressCallback) =>
            {
                if (!param.ODItemObject.Item.IsWritable) return;

                if (onlineService.WriteOnlineValue(param.ODItemObject, progressCallback, out var strErrMsg))
                {
                    param.CurrentValue = param.Value;
                    if(!validator.TryValidateItemObjectValue(param.ODItemObject, out string errMsg, null))
                        APEnvironment.MsgStorage.AddMessage(APEnvironment.EtherCATMessageCategory, APEnvironment.MessageFactory.Create(Severity.Warning, errMsg, guid));
                }
                else if (!string.IsNullOrEmpty(strErrMsg))
                {
                    string message = string.Format(CultureInfo.InvariantCulture, Resource.ONLINE_ERROR, param.ODItemObject.Item.Index.ToString("X", CultureInfo.InvariantCulture), param.ODItemObject.Item.SubIndex.ToString("X", CultureInfo.InvariantCulture), strErrMsg);
                    APEnvironment.MsgStorage.AddMessage(APEnvironment.EtherCATMessageCategory, APEnvironment.MessageFactory.Create(Severity.Warning, message, guid));
                    // After a reported write failure, the device value is read back without a
                    // progress callback so the grid shows what the device actually holds; the
                    // read's own error text is dropped.
                    param.CurrentValue = onlineService.TryReadOnlineValue(ref param.ODItemObject, null, out var errorMsg) ? param.ODItemObject.CurrentValue : Constants.INVALID_VALUE;
                }
            });

            View?.Refresh();

            IGeneralMessage generalMessage = APEnvironment.MessageFactory.Create(Severity.Information, Resource.DOWNLOAD_FINISHED, guid);
            APEnvironment.MsgStorage.AddMessage(APEnvironment.EtherCATMessageCategory, generalMessage);
        }

        public virtual void DownloadSelectedtoDevice(ICoEOnlineService coeOnlineService)
        {
            DownloadToDevice(coeOnlineService, this.SelectedParamters);
        }

        public virtual void DownloadAlltoDevice(ICoEOnlineService coeOnlineService)
        {
            DownloadToDevice(coeOnlineService, this.Parameters);
        }

        /// <summary>
        /// Always reads every entry in Parameters, whatever is selected, and updates only
        /// CurrentValue, so Value keeps the offline setting and differences stay visible.
        /// </summary>
        public virtual void Compare(ICoEOnlineService coeOnlineService)
        {
            if (!this.CheckEtherCATStatus())
                return;

            Guid guid = this._connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;

            this.SynchronizeWithOnlineDevice(coeOnlineService, this.Parameters, (onlineService, param, progressCallback) =>
            {

                if (onlineService.TryReadOnlineValue(ref param.ODItemObject, progressCallback, out var strErrorMsg))
                {
                    param.CurrentValue = param.ODItemObject.CurrentValue;
                }
                else
                {
                    param.CurrentValue = Constants.INVALID_VALUE;
                    if (!string.IsNullOrEmpty(strErrorMsg))
                    {
                        string message = string.Format(CultureInfo.InvariantCulture, Resource.ONLINE_ERROR, param.ODItemObject.Item.Index.ToString("X", CultureInfo.InvariantCulture), param.ODItemObject.Item.SubIndex.ToString("X", CultureInfo.InvariantCulture), strErrorMsg);
                        APEnvironment.MsgStorage.AddMessage(APEnvironment.EtherCATMessageCategory, APEnvironment.MessageFactory.Create(Severity.Warning, message, guid));
                    }
                }
            });

            View?.Refresh();
            // Filters the grid to rows marked with the not-equal sign, then counts the items whose
            // Filter equals that same sign and puts that count into the COMPARE_FINISHED message.
            View?.SetFilterSelectedItems(Resource.COLUMN_NAME_FILTER, new List<string>(1) { "\u2260" });
            int num = Parameters.Count((ConfigGridItem param) => param.Filter == "\u2260");
            string message2 = string.Format(CultureInfo.InvariantCulture, Resource.COMPARE_FINISHED, num);
            IGeneralMessage message3 = APEnvironment.MessageFactory.Create(Severity.Information, message2, guid);
            APEnvironment.MsgStorage.AddMessage(APEnvironment.EtherCATMessageCategory, message3);
        }

        /// <summary>
        /// Does nothing for a null list. Otherwise it wraps the per-item action in the delegate
        /// that ProcessingWindowViewModel invokes with the service, the items and a progress
        /// callback, then shows the window modally.
        /// </summary>
        protected virtual void SynchronizeWithOnlineDevice(ICoEOnlineService coeOnlineService, ObservableCollection<ConfigGridItem> items, Action<ICoEOnlineService, ConfigGridItem, IProgressCallback2> action)
        {
            if (items == null)
                return;

            var processingWindow = new ProcessingWindow();
            var viewModel = new ProcessingWindowViewModel(processingWindow, coeOnlineService, items, (onlineService, parameters, progressCallback) =>
            {
                // Converter set to hexadecimal display, used only to format index and subindex in
                // the progress text.
                var converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
                int i = 1;
                foreach (var param in parameters)
                {
                    if (progressCallback != null)
                    {
                        // Abort is checked only before each item, so an item already in progress
                        // finishes first.
                        if (progressCallback.Abortable && progressCallback.Aborting)
                            return;

                        var index = converter.GetInteger(param.ODItemObject.Item.Index, TypeClass.Int);
                        var subIndex = converter.GetInteger(param.ODItemObject.Item.SubIndex, TypeClass.SInt);
                        // Multiplying before dividing keeps integer division from truncating to
                        // zero. If PROGRESS_TOTAL_ITEMS were 100 with 3 items, the steps would
                        // report 33, 66 and 100.
                        progressCallback.TaskProgressAbsolute(string.Format(CultureInfo.InvariantCulture, Resource.PROGRESS_STEP_CONTENT, index, subIndex), Constants.PROGRESS_TOTAL_ITEMS * i / parameters.Count);
                        i++;
                    }

                    // The action runs even when there is no progress callback; only the reporting
                    // is skipped.
                    action?.Invoke(onlineService, param, progressCallback);
                }

                if (progressCallback != null)
                    progressCallback.TaskProgressAbsolute(Resource.PROGRESS_FINISHED_CONTENT, Constants.PROGRESS_TOTAL_ITEMS);
            });

            // Making the main frame the owner keeps the dialog over it; ShowDialog then blocks
            // until the window closes.
            new WindowInteropHelper(processingWindow).Owner = SystemInstances.FrameForm.Handle;
            processingWindow.DataContext = viewModel;
            processingWindow.ShowDialog();
        }

        #region Add parameters to startup

        public RelayCommand AddParasToStartupCommand
        {
            get
            {
                // Each read of the property creates a new command bound to the same handler.
                return new RelayCommand(new Action(this.AddParasToStartupClick));
            }
        }

        private void AddParasToStartupClick()
        {
            // Sends the live selection collection itself, not a copy, on the ADDED_PARAMS token
            // for this device, then rebroadcasts the current selection on the selection channel.
            Messenger.Default.Send<ObservableCollection<ConfigGridItem>>(this.SelectedParamters, Constants.ADDED_PARAMS + this._connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid.ToString());
            SelectedNodesCollectionChanged(null, null);
        }

        #endregion

        protected bool IsProjectDirty { get; set; }
        /// <summary>
        /// Any item change marks the view model dirty, whichever item it was, after asking the
        /// frame for the device object with true.
        /// </summary>
        public void ItemChangedHandler(BaseConfigGridItem item)
        {
            this._connectorEditorFrame.GetAssociatedDeviceObject(true);
            IsProjectDirty = true;
        }

        /// <summary>
        /// Does nothing when there is no OD manager or nothing has changed. The flag is cleared
        /// only after _odManager.Save returns, so an exception leaves the data marked dirty for the
        /// next attempt.
        /// </summary>
        public void Save(IDeviceObject devObj)
        {
            if (this._odManager == null || !IsProjectDirty)
                return;
            this._odManager.Save(devObj, this._connectorId);
            this.IsProjectDirty = false;
        }

        /// <summary>
        /// The _disposed flag makes repeated calls no-ops; the event is unhooked only on the
        /// disposing path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                this.SelectedParamters.CollectionChanged -= SelectedNodesCollectionChanged;
            }
            _disposed = true;
        }

        private bool _disposed = false;

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the garbage collector not to run a finalizer for this instance, since cleanup
            // is already done.
            GC.SuppressFinalize(this);
        }
    }
}
