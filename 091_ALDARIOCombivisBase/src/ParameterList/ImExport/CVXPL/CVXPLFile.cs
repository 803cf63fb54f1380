/*
 * Reads and writes parameter lists as XML files, with this class as the serialized root. To
 * export, SetParameterList copies a list view model into the class's properties and converts each
 * entry to a CVXPL entry. ExportXML then serializes the object to a path chosen in a save dialog.
 * To import, a file is deserialized into a second instance, and its fields are written back into
 * the list given earlier. Every entry is rebuilt, and device references can optionally be
 * remapped. That list must be set, through the constructor or SetParameterList, before either
 * ImportXML overload is called.
 */
namespace ALDARIO.Combivis.Base.ParameterList.ImExport.CVXPL
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using ALDARIO.Combivis.Base.ParameterList.StorageModel;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;

    [TypeGuid("{356E2125-3942-435F-853B-E2C35A1FA7B6}")]
    [Serializable]
    [XmlRoot("CVXPL")]
    public class CVXPLFile : IXmlParameterListImExporter
    {
        /// <summary>
        /// Key for the save dialog's remembered state when ExportXML gets no key of its own. Import
        /// uses GUID_Import_FileDialogState, so the two dialogs keep separate states.
        /// </summary>
        private static readonly Guid _defaultSaveFileGuid = new Guid("{9487E98D-7730-4A7A-9E26-D463C8C85499}");
        public static readonly Guid GUID_Import_FileDialogState = new Guid("{6C64AED7-1B75-40AA-B98F-DE9FFF8ACDA9}");

        [XmlElement("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Entries are written as repeated Parameter elements whose concrete class is
        /// ALDARIOListParameter or SpecialListParameter.
        /// </summary>
        [XmlElement("Parameter")]
        public List<CVXPLEntryBase> Parameters { get; set; }

        /// <summary>
        /// Target of both import paths and source of the import dialog's suggested name. Being
        /// private, it is not serialized.
        /// </summary>
        private IParameterList _parameterListObject;

        private string _comment;

        [XmlElement("Comment")]
        public string Comment
        {
            get
            {
                return _comment;
            }

            set
            {
                _comment = value;
            }
        }

        [XmlElement("DestCfgIDs")]
        public List<int> DestCfgIds { get; set; }

        [XmlElement("ColumnWidths")]
        public List<int> ColumnWidths { get; set; }

        [XmlElement("WatchOnScreenParameters")]
        public bool WatchOnScreenParameters { get; set; }

        [XmlElement("WatchSelectedParameters")]
        public bool WatchSelectedParameters { get; set; }

        /// <summary>
        /// The parameterless constructor runs first, so Name stays "Parameterlist" when the list
        /// has no name.
        /// </summary>
        public CVXPLFile(IParameterList parameterListObject) : this()
        {
            SetParameterList(parameterListObject);
        }

        public CVXPLFile()
        {
            Name = "Parameterlist";
        }

        public static CVXPLFile LoadXML(string filePath)
        {
            // The two derived entry types are passed as extra types so Parameter elements of
            // either kind can be read; ExportXML passes the same pair. FileShare.ReadWrite lets
            // the file be read while another process has it open for writing.
            var importSerializer = new XmlSerializer(typeof(CVXPLFile), new Type[] { typeof(ALDARIOListParameter), typeof(SpecialListParameter) });
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return importSerializer.Deserialize(fs) as CVXPLFile;
            }
        }

        public void SetParameters(IEnumerable<IParameterListEntry> entries)
        {
            // Replaces earlier entries rather than appending. Each entry is converted by its Type,
            // and an unexpected type throws out of this loop.
            Parameters = new List<CVXPLEntryBase>();
            foreach (var entry in entries)
            {
                Parameters.Add(CVXPLEntryBase.GenerateCVXPLEntryFromParameterListEntry(entry));
            }
        }

        public void SetParameterList(IParameterList parameterListViewModel)
        {
            _parameterListObject = parameterListViewModel;
            // A null or empty list name keeps the current Name, such as the "Parameterlist"
            // default.
            if (_parameterListObject != null && !string.IsNullOrEmpty(_parameterListObject.Name))
            {
                Name = _parameterListObject.Name;
            }

            ColumnWidths = parameterListViewModel.ColumnWidths;
            Comment = parameterListViewModel.Comment;
            DestCfgIds = parameterListViewModel.ValidDestinationConfigIDs;

            SetParameters(parameterListViewModel.Entries);

            WatchOnScreenParameters = parameterListViewModel.MonitorVisibleParameters;
            WatchSelectedParameters = parameterListViewModel.MonitorSelectedParams;
        }

        /// <summary>
        /// Imports the given xml-file-path and writes the elements into _parameterListObject
        /// </summary>
        /// <param name="filePath">the path of the xml-file to right back</param>
        public void ImportXML(string filePath, Dictionary<ushort, ushort> deviceAssignment)
        {
            try
            {
                // Loading into a separate instance leaves this object's own serialized properties
                // untouched; only the target list changes.
                CVXPLFile cvxpl = LoadXML(filePath);

                _parameterListObject.ColumnWidths = cvxpl.ColumnWidths;
                _parameterListObject.Comment = cvxpl.Comment;

                // The destination IDs are cleared and refilled in place rather than replaced with
                // the file's list.
                _parameterListObject.ValidDestinationConfigIDs.Clear();
                _parameterListObject.ValidDestinationConfigIDs.AddRange(cvxpl.DestCfgIds);

                // All existing entries are dropped, then the file's entries are added in file
                // order. If one fails to convert, the catch reports it, and the list keeps only
                // the entries added before it.
                _parameterListObject.Entries.Clear();
                foreach (var cvxplEntryParameter in cvxpl.Parameters)
                {
                    // With a null deviceAssignment each entry keeps its stored device reference.
                    // Otherwise the map must contain every stored reference, because
                    // ALDARIOListParameter indexes it directly.
                    IParameterListEntry entry = cvxplEntryParameter.GenerateParameterListEntry(deviceAssignment);
                    _parameterListObject.Entries.Add(entry);
                }

                _parameterListObject.MonitorVisibleParameters = cvxpl.WatchOnScreenParameters;
                _parameterListObject.MonitorSelectedParams = cvxpl.WatchSelectedParameters;
            }
            catch (Exception ex)
            {
                // show error message on complete read error
                PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Show the FileDialog to import a COMBIVIS Parameterlist
        /// </summary>
        public void ImportXML()
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            // Suggests the target list's name inside the user's documents folder.
            openDialog.FileName =  System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), _parameterListObject.Name);
            openDialog.Filter = ALDARIO.Combivis.Base.Properties.Resources.rsParameterlist + "|*.cvxpl";
            openDialog.FilterIndex = 1;
            openDialog.DefaultExt = "cvxpl";
            openDialog.Title = ALDARIO.Combivis.Base.Properties.Resources.rsWorkListXMLOpenFileTitle;
            openDialog.CheckFileExists = true;

            // The import dialog's state is restored before showing and saved only after OK, so
            // cancelling leaves the stored state unchanged.
            ALDARIO.Combivis.Utilities.ALDARIOUtilities.FileDialogStates.RestoreState(openDialog, GUID_Import_FileDialogState);

            if (openDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            ALDARIO.Combivis.Utilities.ALDARIOUtilities.FileDialogStates.SaveState(openDialog, GUID_Import_FileDialogState);

            // Imports started from the dialog never remap device references, because no assignment
            // is passed.
            ImportXML(openDialog.FileName, null);
        }

        /// <summary>
        /// Exports a CVXPL-File with the default guid to store state if SaveFileDialog.
        /// </summary>
        /// <returns>
        /// True if the export was completed succesfully
        /// </returns>
        public bool ExportXML()
        {
            return ExportXML(_defaultSaveFileGuid);
        }

        /// <summary>
        /// Exports a CVXPL-File
        /// </summary>
        /// <param name="saveFileDialogGuid">To store the state of a SaveFileDialog</param>
        /// <returns>
        /// True if the export was completed succesfully
        /// </returns>
        public bool ExportXML(Guid saveFileDialogGuid)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            // Suggests Name, which SetParameterList took from the list or left at "Parameterlist".
            saveDialog.FileName = this.Name;
            saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            saveDialog.Filter = ALDARIO.Combivis.Base.Properties.Resources.rsParameterlist +  " (*.cvxpl)|*.cvxpl";
            saveDialog.FilterIndex = 1;
            saveDialog.DefaultExt = "cvxpl";
            saveDialog.Title = ALDARIO.Combivis.Base.Properties.Resources.rsWorkListXMLSaveFileTitle;
            ALDARIO.Combivis.Utilities.ALDARIOUtilities.FileDialogStates.RestoreState(saveDialog, saveFileDialogGuid);

            // The dialog is owned by the main frame window. Cancelling returns false before any
            // state is saved or file written.
            if (saveDialog.ShowDialog(PELTELOR.ElreVia.Core.SystemInstances.FrameForm) != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }
            ALDARIO.Combivis.Utilities.ALDARIOUtilities.FileDialogStates.SaveState(saveDialog, saveFileDialogGuid);

            try
            {
                // Entitize writes line breaks inside text, such as multi-line comments, as
                // character references so they survive reading back.
                var settings = new XmlWriterSettings
                {
                    Indent = true,
                    IndentChars = "  ",
                    NewLineHandling = NewLineHandling.Entitize
                };

                var serializer = new XmlSerializer(typeof(CVXPLFile), new Type[] { typeof(ALDARIOListParameter), typeof(SpecialListParameter) });
                using (XmlWriter writer = XmlWriter.Create(saveDialog.FileName, settings))
                {
                    serializer.Serialize(writer, this);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Serialization and file errors are shown as a fatal-error message box and
                // reported as false instead of being thrown.
                ALDARIO.Combivis.Utilities.ALDARIOUtilities.MessageHandler.MessageBox(ex.Message, Severity.FatalError);
                return false;
            }
        }

        public List<CVXPLDeviceInfo> GetDeviceInfos()
        {
            // Keyed by device reference, so all parameters of one device merge into one info. Both
            // config IDs start at -1, which CVXPLDeviceInfo treats as absent.
            var devs = new Dictionary<int, CVXPLDeviceInfo>();
            // Special entries carry no device and are skipped.
            foreach (ALDARIOListParameter param in this.Parameters.OfType<ALDARIOListParameter>())
            {
                if (!devs.ContainsKey(param.DeviceReference))
                {
                    devs.Add(param.DeviceReference, new CVXPLDeviceInfo(-1, -1, (ushort)param.DeviceReference));
                }

                // ALDARIOListParameter writes 1 for device parameters and 2 for operator
                // parameters. A later entry of the same kind overwrites the ID set by an earlier
                // one.
                if (param.DeviceComponent == 1)
                {
                    devs[param.DeviceReference].DeviceConfigID = param.ConfigId;
                }
                else if (param.DeviceComponent == 2)
                {
                    devs[param.DeviceReference].OperatorConfigID = param.ConfigId;
                }
                else
                {
                    // old format, not clear what to do..
                    if (ALDARIO.Combivis.ParameterModel.Utilities.ParameterModelUtilities.GetDeviceInfo(param.ConfigId).IsOperator)
                    {
                        // Reached for any other component value, such as 0 when the element is
                        // missing from the file. The configuration's own IsOperator then decides
                        // which slot it fills.
                        devs[param.DeviceReference].OperatorConfigID = param.ConfigId;
                    }
                    else
                    {
                        devs[param.DeviceReference].DeviceConfigID = param.ConfigId;
                    }
                }
            }

            // Returns one info per distinct device reference found among the list parameters.
            return new List<CVXPLDeviceInfo>(devs.Values);
        }
    }
}
