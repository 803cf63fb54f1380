/*
 * Lets the user pick project devices, reads their device and operator parameters from the devices
 * through an upload helper, and then saves the values as a parameter list file or attaches them to
 * the project. The device list is built once in the constructor, and each device's property
 * changes recompute IsAnyDeviceSelected. StartUploadCommand builds the entry list, both per device
 * and merged, and starts the helper. The helper's state events drive the progress properties and,
 * on completion, show a choice dialog on the primary thread. Saving or attaching sets Close to
 * true, while AbortCommand stops a running upload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using ALDARIO.Combivis.Base.ALDARIO_Extensions.ParametersBackUp.Enums;
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.ParameterList.UpDownload;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.Base.ParametersBackUp;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.Combivis.Utilities.ALDARIOUtilities.SystemCheckUtils;
using Aldario.Common.BaseTypeExtensions;
using Aldario.Common.NotifyPropertyChanged;
using ALDARIO.WPFLibrary.Utils;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Base.ALDARIO_Extensions.ParametersBackUp
{
    public class ParametersBackupViewModel : NPCBase
    {
        #region Fields

        private FileSavingOptions _fileOptions;
        private bool _isAnyDeviceSelected;
        private bool _isUploadRunning;
        private SimpleCommand _startUploadCommand;
        private int _currentProgress;
        private bool? _close;
        /// <summary>
        /// Replaced by a fresh helper on each start, so the instance created here only receives
        /// Abort if AbortCommand runs before any upload has started.
        /// </summary>
        private IUpDownloadHelper _uploadHelper = APEnvironment.CreateUpDownloadHelper();
        private SimpleCommand _abortCommand;
        private string _progressText;
        /// <summary>
        /// Starts at 100 until the first progress event replaces it with the parameter count.
        /// </summary>
        private int _maxProgress = 100;

        /// <summary>
        /// Fixed id handed to ExportXML with every exported file.
        /// </summary>
        private static readonly Guid _exportFileDialogGuid = new Guid("{5AF062AE-CE2E-48C6-BF55-4DA5B84903EC}");
        #endregion

        public ParametersBackupViewModel()
        {
            // getDevices hooks each device's PropertyChanged while filling the collection, so
            // selection changes start updating IsAnyDeviceSelected right away.
            Devices = getDevices();
        }

        #region Properties

        public ObservableCollection<DeviceModel> Devices { get; set; }

        /// <summary>
        /// Holds one entry list per selected device from the last getSelectionList call; the
        /// SeparatedFiles branches save or attach each of these lists on its own.
        /// </summary>
        private List<List<IParameterListEntry>> ListOfParametersList { get; set; }

        public FileSavingOptions FileOptions
        {
            get { return _fileOptions; }
            set { SetProperty(ref _fileOptions, value); }
        }

        /// <summary>
        /// True only while a selected device has device or operator parameters to read.
        /// </summary>
        public bool IsAnyDeviceSelected
        {
            get { return _isAnyDeviceSelected; }
            set { SetProperty(ref _isAnyDeviceSelected, value); }
        }

        public bool IsUploadRunning
        {
            get { return _isUploadRunning; }
            set { SetProperty(ref _isUploadRunning, value); }
        }

        public SimpleCommand StartUploadCommand
        {
            get { return _startUploadCommand ?? (_startUploadCommand = new SimpleCommand(startUploadingParameters)); }
        }

        public int MaxProgress
        {
            get { return _maxProgress; }
            set { SetProperty(ref _maxProgress, value); }
        }

        public int CurrentProgress
        {
            get { return _currentProgress; }
            set { SetProperty(ref _currentProgress, value); }
        }

        /// <summary>
        /// Stays null until a save or attach finishes, and is then set to true.
        /// </summary>
        public bool? Close
        {
            get { return _close; }
            set { SetProperty(ref _close, value); }
        }

        public SimpleCommand AbortCommand
        {
            get { return _abortCommand ?? (_abortCommand = new SimpleCommand(abortUpload)); }
        }

        public string ProgressText
        {
            get { return _progressText; }
            set
            {
                SetProperty(ref _progressText, value);
            }
        }
        #endregion

        #region Events

        #region EventHandlers

        /// <summary>
        /// Keeps the PropertyChanged subscriptions in step with the collection: removed items are
        /// unhooked and added items are hooked, so selection changes on any listed device reach
        /// devicePropertyChanged.
        /// </summary>
        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged -= devicePropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged += devicePropertyChanged;
                }
            }
        }

        private void devicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Recomputed on every property change of any device, whatever the property is; a
            // selected device with neither parameter kind required does not count.
            IsAnyDeviceSelected = Devices.Any(x => x.IsDeviceSelected && (x.DeviceParametersRequired || x.OperatorParametersRequired));
        }
        #endregion

        #region Uploading

        /// <summary>
        /// Handles the helper's events: Progress feeds the bar, Completed offers save or attach,
        /// and every other state resets the bar and clears IsUploadRunning.
        /// </summary>
        private void _uploadHelper_StateOrProgressChanged(object sender, UpDownloadStateEventArgs e)
        {
            switch (e.UpDownloadState)
            {
                case UpDownloadState.Progress:
                    MaxProgress = e.ParaCount;
                    CurrentProgress = e.CurrentIndex;
                    // Formats with up to two decimals and drops trailing zeros, so 42.5 gives
                    // "42.5" and 33.333 gives "33.33".
                    ProgressText = string.Format("{0:0.##}", e.PercentageCompleted);
                    break;
                case UpDownloadState.Completed:
                    CurrentProgress = 0;
                    IsUploadRunning = false;
                    ProgressText = string.Empty;
                    //UploadCompleted is called in the context of an arbitrary thread. Show MessageBox in elrevia primary thread:
                    APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
                    {
                        // Save as file maps to OK and attach maps to Cancel; the attach button is
                        // also the accept button, so Enter attaches.
                        var choiceBox = new GenericMultiButtonDialog(false);
                        var saveButton = new Button() { Text = Properties.Resources.rsSaveAsFile };
                        var attachButton = new Button() { Text = Properties.Resources.rsAttachToProject };
                        choiceBox.AddButton(saveButton, (int)DialogResult.OK, true);
                        choiceBox.AddButton(attachButton, (int)DialogResult.Cancel, true);
                        choiceBox.Question = Properties.Resources.rsParameterSavingCompletedPrompt;
                        choiceBox.AcceptButton = attachButton;
                        choiceBox.ShowDialog(APEnvironment.FrameForm);

                        // A result code other than these two does nothing, and the uploaded
                        // entries are neither saved nor attached.
                        switch (choiceBox.ResultCode)
                        {
                            case (int)DialogResult.OK:

                                switch (FileOptions)
                                {
                                    case FileSavingOptions.SeparatedFiles:
                                        foreach (var parameter in ListOfParametersList)
                                        {
                                            // The first entry with a device reference of zero or
                                            // more supplies the config id; if that entry is not a
                                            // default entry, the device's list is skipped.
                                            IDefaultParameterListEntry firstEntry = parameter.FirstOrDefault(x => x.DeviceReference >= 0) as IDefaultParameterListEntry;
                                            if (firstEntry != null)
                                            {
                                                saveList(parameter.ToList(), new List<int> { firstEntry.ListParameter.XML_Parameter.Device.ConfigID });
                                            }
                                        }
                                        break;
                                    case FileSavingOptions.MergedFile:
                                        // The merged file holds the whole upload in one list and
                                        // is tagged with every distinct config id found in it.
                                        saveList(_uploadHelper.Entries, getAllConfigIds());
                                        break;
                                }
                                break;

                            case (int)DialogResult.Cancel:
                                switch (FileOptions)
                                {
                                    case FileSavingOptions.SeparatedFiles:
                                        foreach (var parameter in ListOfParametersList)
                                        {
                                            IDefaultParameterListEntry firstEntry = parameter.FirstOrDefault(x => x.DeviceReference >= 0) as IDefaultParameterListEntry;
                                            if (firstEntry != null)
                                            {
                                                attachToProject(parameter.ToList(), new List<int> { firstEntry.ListParameter.XML_Parameter.Device.ConfigID });
                                            }
                                        }
                                        break;
                                    case FileSavingOptions.MergedFile:
                                        attachToProject(_uploadHelper.Entries, getAllConfigIds());
                                        break;
                                }
                                IsUploadRunning = false;
                                break;
                        }
                        return;
                    }), null, false);
                    
                    break;
                default:
                    CurrentProgress = 0;
                    IsUploadRunning = false;
                    break;
            }
        }

        /// <summary>
        /// Runs each upload on a new helper, hooked to the state handler before the entries are
        /// set; building the entry list also refreshes ListOfParametersList.
        /// </summary>
        private void startUploadingParameters(object obj)
        {
            try
            {
                _uploadHelper = APEnvironment.CreateUpDownloadHelper();
                _uploadHelper.StateOrProgressChanged += _uploadHelper_StateOrProgressChanged;
                _uploadHelper.Entries = getSelectionList().ToList();
                //Check if WA is selected, if so, ask if this paraemters should be really uploaded:
                if(_uploadHelper.Entries.OfType<IDefaultParameterListEntry>().Any(p=> p.AccessMode == AccessMode.WriteAtAllTimes)) 
                {
                    ALDARIODialogResult mark = ALDARIODialogs.Show(ALDARIODialogType.OkCancel, Properties.Resources.rsParameterListUploadListConfirmationCaption, Properties.Resources.rsParameterlistContainsWAParametersUploadWarning + "\n\r\n\r" + Properties.Resources.rsParameterListUploadListConfirmationCaption, ALDARIODialogImage.Question);
                    // The upload goes on only on Ok; any other answer returns before
                    // IsUploadRunning is set.
                    if (mark != ALDARIODialogResult.Ok) return;
                }
                                                
                // Set before StartUpload so the UI shows the running state before any helper event
                // can arrive.
                IsUploadRunning = true;
                _uploadHelper.StartUpload(OptionAccess.BaseOptions.LockChannelsDuringUpDownload);

            }

            catch (Exception ex)
            {
                // Any exception while building the list or starting the upload is shown as a fatal
                // error message, and IsUploadRunning keeps the value it had at that point.
                ALDARIOUtilities.MessageHandler.MessageBox(ex.GetFullMessage(" "), Severity.FatalError);
            }

        }
        #endregion

        /// <summary>
        /// Builds one block for each required parameter kind of every selected device: a header
        /// line with the device name, an empty line, then the complete parameter list for that
        /// config id in the device's Sorting order. Returns all blocks in one list and keeps each
        /// device's blocks as a separate list in ListOfParametersList.
        /// </summary>
        private IEnumerable<IParameterListEntry> getSelectionList()
        {
            List<IParameterListEntry> parameterListEntries = new List<IParameterListEntry>();
            List<List<IParameterListEntry>> parameters = new List<List<IParameterListEntry>>();
            foreach (DeviceModel device in Devices.Where(x=> x.IsDeviceSelected))
            {
                List<IParameterListEntry> singleDeviceParameterBackupEntries = new List<IParameterListEntry>();
                
                if (device.DeviceParametersRequired)
                {
                    List<IParameterListEntry> deviceParameterEntries = APEnvironment.CompleteListHelper.CreateCompleteListParameters(device.Sorting, device.ConfigId, (ushort)device.DeviceReference, true);
                    // Both inserts go to index 0, so the final order is header, empty line, then
                    // the parameters.
                    deviceParameterEntries.Insert(0, ParameterListUtilities.CreateEmptyLineEntry(""));

                    IEmptyLineParameterListEntry deviceParametersHeader = ParameterListUtilities.CreateEmptyLineEntry(Properties.Resources.rsDeviceParameters +" ("+device.DeviceName+")");
                    deviceParameterEntries.Insert(0, deviceParametersHeader);

                    parameterListEntries.AddRange(deviceParameterEntries);
                    singleDeviceParameterBackupEntries.AddRange(deviceParameterEntries);
                }
                if (device.OperatorParametersRequired)
                {
                    // Built like the device block, but from the operator config id.
                    List<IParameterListEntry> opParameterEntries = APEnvironment.CompleteListHelper.CreateCompleteListParameters(device.Sorting, device.OperatorConfigId, (ushort)device.DeviceReference, true);
                    opParameterEntries.Insert(0, ParameterListUtilities.CreateEmptyLineEntry(""));

                    IEmptyLineParameterListEntry opParametersHeader = ParameterListUtilities.CreateEmptyLineEntry(Properties.Resources.rsOperatorParameters + " (" + device.DeviceName + ")");
                    opParameterEntries.Insert(0, opParametersHeader);

                    parameterListEntries.AddRange(opParameterEntries);
                    singleDeviceParameterBackupEntries.AddRange(opParameterEntries);

                }
                parameters.Add(singleDeviceParameterBackupEntries);
                // With no device selected the loop body never runs, and the property keeps its
                // earlier value.
                ListOfParametersList = parameters;
            }

            return parameterListEntries;
        }

        /// <summary>
        /// Adds the entries to the primary project as a new parameter list on the primary thread,
        /// named from the config ids, and then requests the dialog to close.
        /// </summary>
        private void attachToProject(List<IParameterListEntry> parameters, List<int> configIds)
        {
            try
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
                {
                    // Each attached list gets the given config ids, which the name uses as well.
                    ParameterListUtilities.AddNewParameterListToProject(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty, getProposalFileName(configIds), parameters, configIds, String.Empty, true);
                    Close = true;
                }), null, false);

            }
            catch (Exception ex)
            {
                ALDARIODialogs.ShowMessage(APEnvironment.FrameForm, ex.GetFullMessage(" "), ALDARIODialogImage.Error);
            }
        }

        /// <summary>
        /// Builds the parameter list file before switching threads, with the config ids as its
        /// targets, watch-on-screen set and column widths taken from the options, then exports it
        /// on the primary thread; Close is set only when ExportXML returns true.
        /// </summary>
        private void saveList(List<IParameterListEntry> parameters, List<int> configIds)
        {
            try
            {
                var xml = APEnvironment.CreateNewCVXPLFile();
                xml.DestCfgIds = configIds;
                xml.WatchOnScreenParameters = true;
                xml.SetParameters(parameters);
                xml.Name = getProposalFileName(configIds);
                xml.ColumnWidths = ParameterListUtilities.GetColumnWidthsFromOptions();

                APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
                {
                    if (xml.ExportXML(_exportFileDialogGuid))
                    {
                        Close = true;
                    }
                    return;
                }), null, false);

            }
            catch (Exception ex)
            {
                ALDARIODialogs.ShowMessage(APEnvironment.FrameForm, ex.GetFullMessage(" "), ALDARIODialogImage.Error);
            }
        }

        /// <summary>
        /// Builds year_month_day_project_ids_Backup from today's date, the primary project's file
        /// name and the config ids. For Plant.project and ids 12 and 34 the result is
        /// &lt;year&gt;_&lt;month&gt;_&lt;day&gt;_Plant_12_34_Backup, with month and day padded to
        /// two digits.
        /// </summary>
        private string getProposalFileName(List<int> configIds)
        {
            var projectName = new System.IO.FileInfo(APEnvironment.Engine.Projects.PrimaryProject.Path).Name;
            // The check is case-sensitive while the cut is not, so only names containing
            // ".project" in lower case lose that suffix and everything after it.
            if (projectName.Contains(".project"))
            {
                projectName = projectName.Substring(0, projectName.LastIndexOf(".project", StringComparison.OrdinalIgnoreCase));
            }
            return DateTime.Now.Year.ToString("0000") + "_" + DateTime.Now.Month.ToString("00") + "_" + DateTime.Now.Day.ToString("00") + "_" +
               projectName + "_" + string.Join("_", configIds.Select(x => x.ToString())) + "_Backup";
        }

        /// <summary>
        /// Wraps the device objects as DeviceModel entries sorted by ascending device reference. A
        /// parameter kind is required only when its config id is greater than zero, and names read
        /// "[3] Name" for reference 3. Sorting is set to numbers.
        /// </summary>
        private ObservableCollection<DeviceModel> getDevices()
        {
            List<IDeviceObject> deviceList = new List<IDeviceObject>(ObjectAndDeviceTreeHelper.GetAllALDARIODeviceObjects(-1));
            deviceList.Sort((d1, d2) => Comparer<int>.Default.Compare(ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(d1), ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(d2)));
            ObservableCollection<DeviceModel> devices = new ObservableCollection<DeviceModel>();
            // Hooked before the adds so Devices_CollectionChanged subscribes to every device added
            // below.
            devices.CollectionChanged += Devices_CollectionChanged;

            foreach (IDeviceObject d in deviceList)
            {
                var deviceReference = ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(d);
                var configId = ObjectAndDeviceTreeHelper.GetConfigIDForDeviceObject(d);
                var operatorConfigId = ObjectAndDeviceTreeHelper.GetOperatorCfgIDForDeviceObject(d);

                DeviceModel device = new DeviceModel
                {
                    DeviceReference = deviceReference,
                    ConfigId = configId,
                    OperatorConfigId = operatorConfigId,
                    DeviceName = string.Format("[{0}] {1}", deviceReference, d.MetaObject.Name),
                    DeviceParametersRequired = configId > 0,
                    OperatorParametersRequired = operatorConfigId > 0,
                    Sorting = CompleteListSortMode.Numbers
                };

                devices.Add(device);
            }

            return devices;
        }

        /// <summary>
        /// Collects the distinct config ids of the default entries in the current upload, in
        /// first-seen order; config ids 5, 7, 5 give 5 and 7.
        /// </summary>
        private List<int> getAllConfigIds()
        {
            var configIds = new List<int>();
            foreach (var parameter in _uploadHelper.Entries)
            {
                IDefaultParameterListEntry listEntry = parameter as IDefaultParameterListEntry;
                if (listEntry != null)
                {
                    if (!configIds.Contains(listEntry.ListParameter.XML_Parameter.Device.ConfigID))
                    {
                        configIds.Add(listEntry.ListParameter.XML_Parameter.Device.ConfigID);
                    }
                }
            }
            return configIds;
        }

        /// <summary>
        /// Resets the progress state before asking the helper to abort, so the UI leaves the
        /// running state at once without waiting for a helper event.
        /// </summary>
        private void abortUpload(object obj)
        {
            CurrentProgress = 0;
            IsUploadRunning = false;
            _uploadHelper.Abort();
        }
        #endregion
    }
}
