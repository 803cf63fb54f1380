/*
 * Provides a wizard page that creates a new PelteVia parameter list, either empty or filled from
 * an import file. The extension of the path in the import text box picks the route: .dw5 loads the
 * file into one device (an existing one or one added now), .wr5 uses a mapping from
 * ImExportHelper, and .cvxpl shows a grid where each device in the file is paired with a project
 * device or a new one. setImportFile, reached from the file button or PresetImportFile, fills the
 * option panels, Validate checks them, and Create reads the controls, runs the import and resets
 * the page. The parent object stored by AcceptsParentObject steers which device is preselected.
 * _cvxplImportFileDevices and _availableDevices are filled together by showCvxplImportOptions, and
 * the grid rows and combo items depend on their indexes staying in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Files;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
// (host namespace not in the stand-in; nothing of it is used) using PELTELOR.ElreVia.Core.SystemInstances.Engine;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Combivis.Base.Commands.AddDevice;
using ALDARIO.Combivis.Base.ParameterList.ImExport;
using ALDARIO.Combivis.Base.ParameterList.ImExport.CVXPL;
using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.DW5;
using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.WR5;
using ALDARIO.Combivis.Base.ParameterList.StorageModel;
using ALDARIO.Combivis.Controls.Others;
using ALDARIO.Combivis.Utilities;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.Combivis.ParameterModel.Utilities;
using ALDARIO.Utilities.Icons;
using DataGridViewComboBoxCell = System.Windows.Forms.DataGridViewComboBoxCell;

namespace ALDARIO.Combivis.Base.ParameterList.Model
{
    [TypeGuid("{E11AA95F-89E2-4756-9AC9-2D79B435BFD9}")]
    public partial class PelteViaFactory : UserControl, IParameterListFactoryControl
    {
        /// <summary>
        /// Match ranks compared with &lt; and &gt;. Both is 30, so adding Operator (10) to Device
        /// (20) gives Both, and None &lt; Operator &lt; Device &lt; Both.
        /// </summary>
        internal enum DeviceTypeMatch
        {
            None = 0,
            Operator = 10,
            Device = 20,
            Both = Operator + Device
        }

        /// <summary>
        /// Grid column indexes; they must match the order Column1..Column4 are added to
        /// dataGridViewCvxplAssignment in InitializeComponent.
        /// </summary>
        private const int DgvColumnIndex_DevRefFile = 0;
        private const int DgvColumnIndex_DeviceCfgIdFile = 1;
        private const int DgvColumnIndex_OperatorCfgIdFile = 2;
        private const int DgvColumnIndex_ProjDevice = 3;

        /// <summary>
        /// Devices read from the CVXPL file, one per grid row at the same index. Stays null until a
        /// CVXPL file has been shown.
        /// </summary>
        private List<CVXPLDeviceInfo> _cvxplImportFileDevices;
        /// <summary>
        /// Project devices sorted by device reference. Item i of each row's combo box is entry i
        /// here, and the item at index Count is the "new device" entry.
        /// </summary>
        private List<IAvailableDeviceInformation> _availableDevices;

        /// <summary>
        /// Set while the grid is being filled so that CellValueChanged events do not recolor rows
        /// that are only half written.
        /// </summary>
        private bool _supressUpdateColors;
        /// <summary>
        /// Parent passed to AcceptsParentObject; null when the list is created without a parent.
        /// </summary>
        private IObject _parentObject;

        public PelteViaFactory()
        {
            InitializeComponent();

            // Lets the page adjust its hosting form once it has been placed in one; see
            // PelteViaFactory_ParentChanged.
            ParentChanged += PelteViaFactory_ParentChanged;
            resetControls();
        }

        #region IObjectFactory Members

        string IObjectFactory.Name => Properties.Resources.PelteViaFactoryName;

        /// <summary>
        /// The parent is stored even when the method returns false. A null parent is accepted;
        /// otherwise only objects that ObjectAndDeviceTreeHelper reports as device objects are
        /// accepted.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            _parentObject = parentObject;

            if(parentObject == default(IObject))
            {
                return true;
            }
            if(!ALDARIOUtilities.ObjectAndDeviceTreeHelper.IsAldarioDeviceObject(parentObject))
            {
                return false;
            }
            return true;
        }

        public IObject Create(string[] batchArguments)
        {
            // The batch arguments are ignored; batch creation takes the same path as the wizard.
            return Create();
        }

        /// <summary>
        /// Without import an empty list is returned. With import, each file type fills the new list
        /// in its own way, and any path that is neither .dw5 nor .wr5 is treated as CVXPL. The
        /// controls are reset only after a successful import, so an exception leaves the page as
        /// the user set it.
        /// </summary>
        public IObject Create()
        {
            if(!checkBoxImport.Checked)
            {
                //Import checkbox was unchecked by user. Remove import file path as if nothing was selected before, prevent using of old data!
                textBoxImportFilePath.Text = string.Empty;
                return new PelteVia(true);
            }

            //Import is selected
            var newParameterListObject = new PelteVia(true);
            if(isDW5FileSelected())
            {
                var dw5File = DW5File.FromFile(textBoxImportFilePath.Text);
                int deviceReferenceId = -1;
                if(radioButtonAssignToDevice.Checked)
                {
                    // Validate has already required this value to be >= 0 for DW5 files.
                    deviceReferenceId = getSelectedDeviceReference();
                }
                else
                {
                    int deviceCfgIdOfFile = dw5File.GetInverterConfigId();
                    int operatorCfgIdOfFile = dw5File.GetOperatorConfigId();
                    // Adds a project device typed after the ids stored in the file; throws if the
                    // add is cancelled.
                    deviceReferenceId = addALDARIODevice(deviceCfgIdOfFile, operatorCfgIdOfFile);
                }

                dw5File.ApplyContentsToListObject(newParameterListObject, (ushort)deviceReferenceId, false);
            }
            else if(isWR5FileSelected())
            {
                //When having _parentObject, use the device ref of it. Otherwise, the import file shall contain exactly one device.
                ushort parentObjectRef = 0;
                // Without a device parent the reference stays 0, which is what is handed to
                // GetMappingForWR5ImportFile.
                if(_parentObject != null && ALDARIOUtilities.ObjectAndDeviceTreeHelper.IsAldarioDeviceObject(_parentObject))
                {
                    parentObjectRef = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(_parentObject as IDeviceObject);
                }
                var wr5File = WR5File.FromFile(textBoxImportFilePath.Text);

                var mapping = ImExportHelper.GetMappingForWR5ImportFile(wr5File, parentObjectRef);
                if(mapping == null)
                {
                    // A null mapping is turned into OperationCanceledException so the caller stops
                    // creating the object.
                    throw new OperationCanceledException();
                }

                wr5File.ApplyContentsToListObject(newParameterListObject, mapping, true);
            }
            else
            {
                //CVXPL file. Get the mapping betwenn the devices and their allocation.
                var deviceReferenceAssignment = getCvxplAssignment();
                // The CVXPLFile is built on the view model of the new list, so ImportXML writes
                // its data into that list.
                var loadedFile = new CVXPLFile(newParameterListObject.GetViewModel());
                //Import in the existing list object
                loadedFile.ImportXML(textBoxImportFilePath.Text, deviceReferenceAssignment);
            }
            //Finally clear all
            textBoxImportFilePath.Text = string.Empty; //Import
            // Unchecking raises checkBoxImport_CheckedChanged, which hides both option groups when
            // the value actually changes.
            checkBoxImport.Checked = false;
            groupBoxDW5ImportOptions.Visible = false;
            labelOperatorCfgIDSelected.Text = @"-"; //DW5 selected
            labelOperatorCfgIDFile.Text = @"-"; //Import
            labelDeviceCfgIDFile.Text = @"-"; //Import
            labelDeviceCfgIDSelected.Text = @"-"; //DW5 selected
            toolTip1.SetToolTip(labelOperatorCfgIDSelected, string.Empty); //DW5 selected
            toolTip1.SetToolTip(labelOperatorCfgIDFile, string.Empty); //Import
            toolTip1.SetToolTip(labelDeviceCfgIDFile, string.Empty); //Import
            toolTip1.SetToolTip(labelDeviceCfgIDSelected, string.Empty); //DW5 selected
            comboBoxAvailableDevices.Items.Clear(); //DW5 selected

            return newParameterListObject;
        }

        public string Description => Properties.Resources.rsParameterListObjectFactoryDescription;

        public Type[] EmbeddedObjectTypes => null;

        public Icon LargeIcon => IconList.ALDARIO_Parameterlist;

        public Guid Namespace => ALDARIOCommonConstants.GUID_NAMESPACE;

        public string ObjectBaseName => Properties.Resources.rsParameterListObjectFactoryObjectBaseName;

        /// <summary>
        /// Nothing needs doing after the object is created.
        /// </summary>
        public void ObjectCreated(int projectHandle, Guid guidObject)
        {
        }

        /// <summary>
        /// The wizard reads the object name from textBoxName, which setImportFile fills with the
        /// import file name.
        /// </summary>
        public Control ObjectNameControl => textBoxName;

        public Type ObjectType => typeof(PelteVia);

        public Icon SmallIcon => IconList.ALDARIO_Parameterlist_Small;

        public Control WizardPage => this;

        /// <summary>
        /// Passes when import is off, and for any non-DW5 file once a path is set. For DW5 the
        /// result depends on the combo box text alone, whichever radio button is checked.
        /// </summary>
        public bool Validate(ref string message, ref Control failedControl)
        {
            if(!checkBoxImport.Checked)
            {
                return true;
            }

            # region Validate iff import with DW5Import is selected
            var dw5FileSelected = isDW5FileSelected();

            // Checked before the file type because an empty path has no extension.
            if(string.IsNullOrEmpty(textBoxImportFilePath.Text))
            {
                message = Properties.Resources.rsNoImportFileSelected;
                failedControl = textBoxImportFilePath;
                return false;
            }
            if(!dw5FileSelected)
            {
                return true;
            }

            // message and failedControl are set in advance; the caller only reads them when false
            // is returned.
            message = Properties.Resources.rsOperationCancelled;
            failedControl = comboBoxAvailableDevices;
            // getSelectedDeviceReference returns 0 when the text cannot be parsed, so this fails
            // only for text that parses to a negative number.
            return getSelectedDeviceReference() >= 0;
            #endregion
        }
        #endregion

        /// <summary>
        /// Runs each time the parent changes. Once the page sits in a form, the form becomes
        /// resizable, the page fills it, and every control on the form except picture boxes is also
        /// anchored to the right so it stretches with the form.
        /// </summary>
        private void PelteViaFactory_ParentChanged(object sender, EventArgs e)
        {
            var form = FindForm();
            if(form == null)
            {
                return;
            }

            form.FormBorderStyle = FormBorderStyle.Sizable;
            Dock = DockStyle.Fill;
            foreach(Control control in form.Controls)
            {
                if(!(control is PictureBox))
                {
                    control.Anchor |= AnchorStyles.Right;
                }
            }
        }

        /// <summary>
        /// Checking shows the option group for the current file type and opens the file dialog
        /// right away when no path is set. Unchecking hides both groups but keeps the path; Create
        /// clears it.
        /// </summary>
        private void checkBoxImport_CheckedChanged(object sender, EventArgs e)
        {
            buttonSelectFile.Enabled = checkBoxImport.Checked;
            if(checkBoxImport.Checked)
            {
                groupBoxCVXPLImportOptions.Visible = isCVXPLFileSelected();
                groupBoxDW5ImportOptions.Visible = isDW5FileSelected();
                if(string.IsNullOrEmpty(textBoxImportFilePath.Text))
                {
                    buttonSelectFile.PerformClick();
                }
            }
            else
            {
                groupBoxCVXPLImportOptions.Visible = false;
                groupBoxDW5ImportOptions.Visible = false;
            }
        }

        /// <summary>
        /// Dialog state is restored and saved under the CVXPL GUID for every file type. Cancelling
        /// the dialog leaves the current file unchanged.
        /// </summary>
        private void buttonSelectFile_Click(object sender, EventArgs e)
        {
            ALDARIOUtilities.FileDialogStates.RestoreState(openFileDialog1, CVXPLFile.GUID_Import_FileDialogState);
            if(openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                ALDARIOUtilities.FileDialogStates.SaveState(openFileDialog1, CVXPLFile.GUID_Import_FileDialogState);
                setImportFile(openFileDialog1.FileName);
            }
        }

        /// <summary>
        /// Load errors are shown to the user and yield an empty list, so the grid ends up with zero
        /// rows instead of an exception.
        /// </summary>
        private List<CVXPLDeviceInfo> getCvxplDevices(string cvxplPath)
        {
            try
            {
                var cvxpl = CVXPLFile.LoadXML(cvxplPath);
                return cvxpl.GetDeviceInfos();
            }
            catch(Exception ex)
            {
                ALDARIOUtilities.MessageHandler.MessageBox(ex.Message, Severity.Error);
                return new List<CVXPLDeviceInfo>();
            }
        }

        /// <summary>
        /// Every row's combo box lists all project devices plus the "new device" entry at the end.
        /// projDevices is a copy that loses each device as it is auto-matched, so two file devices
        /// are not given the same device by default, while the combo boxes still offer every
        /// device.
        /// </summary>
        private void showCvxplImportOptions()
        {
            _supressUpdateColors = true;
            dataGridViewCvxplAssignment.SuspendLayout();
            _availableDevices = new List<IAvailableDeviceInformation>(ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetAvailableDevices());
            // Ascending by reference: references 3, 1, 2 give 1, 2, 3, which is also the order of
            // the combo items.
            _availableDevices.Sort((d1, d2) => d1.DeviceReference - d2.DeviceReference);
            var projDevices = new List<IAvailableDeviceInformation>(_availableDevices);

            // Fill in the import file information
            _cvxplImportFileDevices = getCvxplDevices(textBoxImportFilePath.Text);
            dataGridViewCvxplAssignment.RowCount = _cvxplImportFileDevices.Count;
            for(var iRow = 0; iRow < _cvxplImportFileDevices.Count; iRow++)
            {
                dataGridViewCvxplAssignment[DgvColumnIndex_DevRefFile, iRow].Value = _cvxplImportFileDevices[iRow].DeviceReference;
                dataGridViewCvxplAssignment[DgvColumnIndex_DeviceCfgIdFile, iRow].Value = _cvxplImportFileDevices[iRow].GetDeviceConfigIDDisplay();
                dataGridViewCvxplAssignment[DgvColumnIndex_OperatorCfgIdFile, iRow].Value = _cvxplImportFileDevices[iRow].GetOperatorConfigIDDisplay();
                var cmb = (DataGridViewComboBoxCell)dataGridViewCvxplAssignment[DgvColumnIndex_ProjDevice, iRow];
                cmb.Items.Clear();
                cmb.Items.AddRange(_availableDevices.Select(ad => ad.ToString()).ToArray());
                cmb.Items.Add(Properties.Resources.rsNewDevice);

                var bestMatch = getCvxplBestMatch(_cvxplImportFileDevices[iRow], projDevices);
                if(bestMatch == null)
                {
                    // No good match
                    cmb.Value = cmb.Items[_availableDevices.Count];
                }
                else
                {
                    //Good match found
                    projDevices.Remove(bestMatch);
                    // The position in _availableDevices is the item's position in the combo box.
                    cmb.Value = cmb.Items[_availableDevices.IndexOf(bestMatch)];
                }
            }

            // Colors are applied only after suppression ends and the group is visible, since
            // updateCvxplAssignmentColors returns early otherwise.
            _supressUpdateColors = false;
            dataGridViewCvxplAssignment.ResumeLayout();
            groupBoxDW5ImportOptions.Visible = false;
            groupBoxCVXPLImportOptions.Visible = true;
            updateCvxplAssignmentColors();
        }

        /// <summary>
        /// Searches in three stages and returns the first hit. Stage one needs the same reference
        /// and device config id, plus the same operator id when the file gives one above 0. Stage
        /// two, with a device parent whose ids fit the file (ids &lt;= 0 count as fitting), returns
        /// that parent's device from projDevices, or null if it was already taken, and then stage
        /// three does not run.
        /// </summary>
        private IAvailableDeviceInformation getCvxplBestMatch(CVXPLDeviceInfo importDevice, List<IAvailableDeviceInformation> projDevices)
        {
            var bestMatchLevel = DeviceTypeMatch.None;
            var bestMatchIdx = -1;

            // First look for an exact match
            for(var iProj = 0; iProj < projDevices.Count; iProj++)
            {
                var projDev = projDevices[iProj];
                if(projDev.DeviceReference != importDevice.DeviceReference ||
                    projDev.DeviceConfigID != importDevice.DeviceConfigID)
                {
                    continue;
                }

                if(importDevice.OperatorConfigID > 0 && projDev.OperatorConfigID != importDevice.OperatorConfigID)
                {
                    continue;
                }
                return projDev;
            }

            // Now inspect the currently selected device, if any
            // this could be useful when adding a CVXPL into the device parameters (c.f. CO-1445)
            if(_parentObject != default(IObject) && ALDARIOUtilities.ObjectAndDeviceTreeHelper.IsAldarioDeviceObject(_parentObject))
            {
                var parentDevCfgId = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetConfigIDForDeviceObject(_parentObject as IDeviceObject);
                var parentOpCfgId = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetOperatorCfgIDForDeviceObject(_parentObject as IDeviceObject);
                if(importDevice.DeviceConfigID <= 0 || parentDevCfgId == importDevice.DeviceConfigID)
                {
                    if(importDevice.OperatorConfigID <= 0 || parentOpCfgId == importDevice.OperatorConfigID)
                    {
                        return projDevices.Find(pd => pd.DeviceReference == ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(_parentObject as IDeviceObject));
                    }
                }
            }

            // Now inspect matching operator or device config ID
            for(var iProj = 0; iProj < projDevices.Count; iProj++)
            {
                var projDev = projDevices[iProj];
                if(projDev.DeviceConfigID == importDevice.DeviceConfigID && projDev.OperatorConfigID == importDevice.OperatorConfigID)
                {
                    bestMatchIdx = iProj;
                    bestMatchLevel = DeviceTypeMatch.Both;
                }

                // Once Device or Both is reached only the Both test above can change the result;
                // an Operator match can still be raised to Device.
                if(bestMatchLevel != DeviceTypeMatch.None && bestMatchLevel != DeviceTypeMatch.Operator)
                {
                    continue;
                }
                if(projDev.DeviceConfigID == importDevice.DeviceConfigID)
                {
                    // Matching device config IDs
                    bestMatchIdx = iProj;
                    bestMatchLevel = DeviceTypeMatch.Device;
                }
                else if(bestMatchLevel == DeviceTypeMatch.None &&
                    projDev.OperatorConfigID == importDevice.OperatorConfigID)
                {
                    // Matching operator config IDs
                    bestMatchIdx = iProj;
                    bestMatchLevel = DeviceTypeMatch.Operator;
                }
            }

            if(bestMatchLevel == DeviceTypeMatch.None)
            {
                return null;
            }
            return projDevices[bestMatchIdx];
        }

        private void dataGridViewCvxplAssignment_CurrentCellChanged(object sender, EventArgs e)
        {
            // Opens the combo cell for editing as soon as it becomes current, so the user does not
            // have to click it twice.
            if(dataGridViewCvxplAssignment.CurrentCell is DataGridViewComboBoxCell)
            {
                dataGridViewCvxplAssignment.BeginEdit(true);
            }
        }

        private void dataGridViewCvxplAssignment_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits every change at once, so CellValueChanged fires while the drop-down is still
            // open and not only when the cell is left.
            dataGridViewCvxplAssignment.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dataGridViewCvxplAssignment_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Negative indexes come from header cells and are ignored.
            if(e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            updateCvxplAssignmentColors();
        }

        /// <summary>
        /// For each row, colors the file's device and operator id cells against the chosen project
        /// device: green when they are equal, orange-red when they differ, grey when the file id is
        /// &lt;= 0 or the "new device" entry is chosen. EditedFormattedValue reads the selection
        /// even before it is committed.
        /// </summary>
        private void updateCvxplAssignmentColors()
        {
            if(_supressUpdateColors || !groupBoxCVXPLImportOptions.Visible)
            {
                return;
            }
            for(var iRow = 0; iRow < _cvxplImportFileDevices.Count; iRow++)
            {
                var cmb = (DataGridViewComboBoxCell)dataGridViewCvxplAssignment[DgvColumnIndex_ProjDevice, iRow];
                var idx = cmb.Items.IndexOf(cmb.EditedFormattedValue);
                var dcColor = SystemColors.ControlLight;
                var ocColor = SystemColors.ControlLight;
                if(idx != _availableDevices.Count)
                {
                    // Not a new device
                    if(_cvxplImportFileDevices[iRow].DeviceConfigID <= 0)
                    {
                        dcColor = SystemColors.ControlLight;
                    }
                    else if(_cvxplImportFileDevices[iRow].DeviceConfigID == _availableDevices[idx].DeviceConfigID)
                    {
                        dcColor = Color.LightGreen;
                    }
                    else
                    {
                        dcColor = Color.OrangeRed;
                    }

                    if(_cvxplImportFileDevices[iRow].OperatorConfigID <= 0)
                    {
                        ocColor = SystemColors.ControlLight;
                    }
                    else if(_cvxplImportFileDevices[iRow].OperatorConfigID == _availableDevices[idx].OperatorConfigID)
                    {
                        ocColor = Color.LightGreen;
                    }
                    else
                    {
                        ocColor = Color.OrangeRed;
                    }
                }

                // SelectionBackColor is set too, so a selected cell keeps its match color.
                dataGridViewCvxplAssignment[DgvColumnIndex_DeviceCfgIdFile, iRow].Style.BackColor = dcColor;
                dataGridViewCvxplAssignment[DgvColumnIndex_DeviceCfgIdFile, iRow].Style.SelectionBackColor = dcColor;
                dataGridViewCvxplAssignment[DgvColumnIndex_OperatorCfgIdFile, iRow].Style.BackColor = ocColor;
                dataGridViewCvxplAssignment[DgvColumnIndex_OperatorCfgIdFile, iRow].Style.SelectionBackColor = ocColor;
            }
        }

        /// <summary>
        /// Maps each file device reference to a project device reference. Rows set to "new device"
        /// add the device to the project at this point. Nothing prevents two rows from targeting
        /// the same project device, and a repeated file reference makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<ushort, ushort> getCvxplAssignment()
        {
            var result = new Dictionary<ushort, ushort>();
            for(var iRow = 0; iRow < _cvxplImportFileDevices.Count; iRow++)
            {
                var item = (DataGridViewComboBoxCell)dataGridViewCvxplAssignment[DgvColumnIndex_ProjDevice, iRow];
                // Value is current because CurrentCellDirtyStateChanged commits each edit.
                var idx = item.Items.IndexOf(item.Value);
                var importedRef = (ushort)dataGridViewCvxplAssignment[DgvColumnIndex_DevRefFile, iRow].Value;
                var targetRef = ushort.MaxValue;

                if(idx < _availableDevices.Count)
                {
                    targetRef = _availableDevices[idx].DeviceReference;
                }
                else
                {
                    targetRef = addALDARIODevice(_cvxplImportFileDevices[iRow].DeviceConfigID, _cvxplImportFileDevices[iRow].OperatorConfigID);
                }

                result.Add(importedRef, targetRef);
            }

            return result;
        }

        /// <summary>
        /// Fills the device combo box, shows the file's config ids as "id: type name" or "-", and
        /// preselects a device. With a parent object the parent's device is chosen and the file ids
        /// play no part. Otherwise each item scores Device (20) plus Operator (10), and the strict
        /// &gt; keeps the first of equal scores. Example: file (5, 7) against X (5, 0) and Y (5, 7)
        /// scores 20 and 30, so Y is chosen.
        /// </summary>
        private void showDw5ImportOptions()
        {
            groupBoxCVXPLImportOptions.Visible = false;
            groupBoxDW5ImportOptions.Visible = true;

            fillAvailableDeviceList();
            var dw5File = DW5File.FromFile(textBoxImportFilePath.Text);
            var deviceCfgIdOfFile = dw5File.GetInverterConfigId();
            var operatorCfgIdOfFile = dw5File.GetOperatorConfigId();

            //set and show the cfg ids
            if(deviceCfgIdOfFile > 0)
            {
                labelDeviceCfgIDFile.Text = deviceCfgIdOfFile + @": " + ParameterModelUtilities.GetDeviceInfo(deviceCfgIdOfFile).TypeName;
                toolTip1.SetToolTip(labelDeviceCfgIDFile, labelDeviceCfgIDFile.Text);
            }
            else
            {
                labelDeviceCfgIDFile.Text = @"-";
                toolTip1.SetToolTip(labelDeviceCfgIDFile, string.Empty);
            }
            if(operatorCfgIdOfFile > 0)
            {
                labelOperatorCfgIDFile.Text = operatorCfgIdOfFile + @": " + ParameterModelUtilities.GetDeviceInfo(operatorCfgIdOfFile).TypeName;
                toolTip1.SetToolTip(labelOperatorCfgIDFile, labelOperatorCfgIDFile.Text);
            }
            else
            {
                labelOperatorCfgIDFile.Text = @"-";
                toolTip1.SetToolTip(labelOperatorCfgIDFile, string.Empty);
            }

            // Now search if there is a device to be preselected

            // First: do we have a parent object assigned, which is also a ALDARIO device?
            // Then preselect the device.
            var bestMatch = 0;
            var matchLevel = DeviceTypeMatch.None;
            if(_parentObject != default(IObject))
            {
                try
                {
                    // if the object is a ALDARIO device, we preselect this
                    var parentDevRef = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(_parentObject as IDeviceObject);
                    for(var i = 0; i < comboBoxAvailableDevices.Items.Count; i++)
                    {
                        if(((IAvailableDeviceInformation)comboBoxAvailableDevices.Items[i]).DeviceReference == parentDevRef)
                        {
                            bestMatch = i;
                            break;
                        }
                    }
                }
                catch(Exception)
                {
                    // it is not a device object
                }
            }
            else if(deviceCfgIdOfFile > 0 || operatorCfgIdOfFile > 0)
            {
                for(var i = 0; i < comboBoxAvailableDevices.Items.Count; i++)
                {
                    var curMatchLevel = DeviceTypeMatch.None;
                    var currentInvInfo = (IAvailableDeviceInformation)comboBoxAvailableDevices.Items[i];
                    if(currentInvInfo.DeviceConfigID > 0 && currentInvInfo.DeviceConfigID == deviceCfgIdOfFile)
                    {
                        curMatchLevel = DeviceTypeMatch.Device;
                    }
                    if(currentInvInfo.OperatorConfigID > 0 && currentInvInfo.OperatorConfigID == operatorCfgIdOfFile)
                    {
                        curMatchLevel += (int)DeviceTypeMatch.Operator;
                    }
                    if(curMatchLevel != DeviceTypeMatch.None && curMatchLevel > matchLevel)
                    {
                        matchLevel = curMatchLevel;
                        bestMatch = i;
                    }
                }
            }
            //Finally apply
            if(comboBoxAvailableDevices.Items.Count > 0)
            {
                comboBoxAvailableDevices.SelectedIndex = bestMatch;
            }
            else
            {
                // Used when the project has no devices; fillAvailableDeviceList has then switched
                // to the add-new-device option.
                comboBoxAvailableDevices.Text = "0";
            }
        }

        /// <summary>
        /// Items are the device information objects themselves, shown through ToString and kept in
        /// the order GetAvailableDevices returns them, unlike the sorted CVXPL list. With no
        /// devices only adding a new device stays possible.
        /// </summary>
        private void fillAvailableDeviceList()
        {
            comboBoxAvailableDevices.Items.Clear();

            foreach(var availableDevice in ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetAvailableDevices())
            {
                comboBoxAvailableDevices.Items.Add(availableDevice);
            }

            if(comboBoxAvailableDevices.Items.Count == 0)
            {
                radioButtonAddNewDevice.Checked = true;
                radioButtonAssignToDevice.Enabled = false;
            }
            else
            {
                radioButtonAssignToDevice.Enabled = true;
            }
        }

        /// <summary>
        /// Parses the combo text up to the first ':' as a number, so "12: X" gives 12. int.TryParse
        /// writes 0 on failure, so empty or unparsable text returns 0, not -1.
        /// </summary>
        private int getSelectedDeviceReference()
        {
            var textToSplit = comboBoxAvailableDevices.Text;
            if(comboBoxAvailableDevices.Text.Contains(@":"))
            {
                var splitted = comboBoxAvailableDevices.Text.Split(':');
                textToSplit = splitted[0];
            }
            int selectedDeviceReference = -1;
            int.TryParse(textToSplit, out selectedDeviceReference);
            return selectedDeviceReference;
        }

        /// <summary>
        /// Adds an offline device with the given config ids to the primary project without opening
        /// an editor. A negative reference from AddDeviceToProject becomes an ArgumentException
        /// carrying the cancelled message.
        /// </summary>
        private ushort addALDARIODevice(int deviceCfgIdOfFile, int operatorCfgIdOfFile)
        {
            //add the device
            var vm = new AddDeviceViewModel
            {
                DeviceTypeSelection = { SelectedConfigID = deviceCfgIdOfFile },
                OperatorTypeSelection = { SelectedConfigID = operatorCfgIdOfFile },
                Online = false,
                OpenEditorAfterAddingDevice = false
            };
            int assignedDeviceReference = vm.AddDeviceToProject(PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle);
            if(assignedDeviceReference < 0)
            {
                throw new ArgumentException(Properties.Resources.rsOperationCancelled);
            }

            return (ushort)assignedDeviceReference;
        }

        /// <summary>
        /// Shows the selected device's config ids in the same "id: type name" or "-" form used for
        /// the file. Labels turn orange when their text differs from the file's label, so the
        /// comparison is on text, and two "-" labels count as a match.
        /// </summary>
        private void updateSelectedDeviceCfgIDs()
        {
            var selectedDeviceReference = getSelectedDeviceReference();
            if(selectedDeviceReference >= 0)
            {
                var ci = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference((ushort)selectedDeviceReference);
                var oci = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetOperatorCfgIdForDeviceReference((ushort)selectedDeviceReference);

                if(ci > 0)
                {
                    labelDeviceCfgIDSelected.Text = ci + @": " + ParameterModelUtilities.GetDeviceInfo(ci).TypeName;
                    toolTip1.SetToolTip(labelDeviceCfgIDSelected, labelDeviceCfgIDSelected.Text);
                }
                else
                {
                    labelDeviceCfgIDSelected.Text = @"-";
                    toolTip1.SetToolTip(labelDeviceCfgIDSelected, string.Empty);
                }
                if(oci > 0)
                {
                    labelOperatorCfgIDSelected.Text = oci + @": " + ParameterModelUtilities.GetDeviceInfo(oci).TypeName;
                    toolTip1.SetToolTip(labelOperatorCfgIDSelected, labelOperatorCfgIDSelected.Text);
                }
                else
                {
                    labelOperatorCfgIDSelected.Text = @"-";
                    toolTip1.SetToolTip(labelOperatorCfgIDSelected, string.Empty);
                }
            }
            else
            {
                labelDeviceCfgIDSelected.Text = @"-";
                labelOperatorCfgIDSelected.Text = @"-";
                toolTip1.SetToolTip(labelDeviceCfgIDSelected, string.Empty);
                toolTip1.SetToolTip(labelOperatorCfgIDSelected, string.Empty);
            }

            labelDeviceCfgIDSelected.ForeColor = (labelDeviceCfgIDSelected.Text == labelDeviceCfgIDFile.Text)
                ? SystemColors.ControlText
                : Color.Orange;
            labelOperatorCfgIDSelected.ForeColor = (labelOperatorCfgIDSelected.Text == labelOperatorCfgIDFile.Text)
                ? SystemColors.ControlText
                : Color.Orange;
        }

        /// <summary>
        /// Hooked to both SelectedIndexChanged and TextUpdate, so the labels follow list picks as
        /// well as typed text.
        /// </summary>
        private void comboBoxAvailableDevices_TextChanged(object sender, EventArgs e)
        {
            updateSelectedDeviceCfgIDs();
        }

        private void radioButtonAssignToDevice_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by both radio buttons; the device choice is enabled only in assign mode.
            panelAssignOptions.Enabled = radioButtonAssignToDevice.Checked;
        }

        /// <summary>
        /// This method can be called by the wizard to preset the import file.
        /// </summary>
        /// <param name="importFilePath">The selected import file.</param>
        public void PresetImportFile(string importFilePath)
        {
            // The file is loaded and the panels filled before the checkbox changes, so checking it
            // below finds a path and does not open the dialog.
            setImportFile(importFilePath);
            if(string.IsNullOrEmpty(importFilePath))
            {
                checkBoxImport.Checked = false;
            }
            else
            {
                checkBoxImport.Checked = true;
                checkBoxImport.Enabled = false;
                // Must come after checking the box, because checkBoxImport_CheckedChanged enables
                // the button again.
                buttonSelectFile.Enabled = false;
            }
        }

        /// <summary>
        /// Also fills the object name with the file name without its extension. Errors while
        /// reading the file are shown as a message and leave the option panels as far as they got.
        /// </summary>
        private void setImportFile(string importFilePath)
        {
            textBoxImportFilePath.Text = importFilePath;
            textBoxName.Text = Path.GetFileNameWithoutExtension(importFilePath);

            try
            {
                if(isDW5FileSelected())
                {
                    showDw5ImportOptions();
                }
                else if(isCVXPLFileSelected())
                {
                    showCvxplImportOptions();
                }
                else
                {
                    groupBoxCVXPLImportOptions.Visible = false;
                    groupBoxDW5ImportOptions.Visible = false;
                }
            }
            catch(Exception ex)
            {
                ALDARIOUtilities.MessageHandler.MessageBox(ex.Message, Severity.Error);
            }
        }
        private bool isDW5FileSelected()
        {
            // Extension comparisons ignore case, so .DW5 counts as well.
            return getImportFileExtension().Equals(".dw5", StringComparison.OrdinalIgnoreCase);
        }

        private bool isWR5FileSelected()
        {
            return getImportFileExtension().Equals(".wr5", StringComparison.OrdinalIgnoreCase);
        }

        private bool isCVXPLFileSelected()
        {
            return getImportFileExtension().Equals(".cvxpl", StringComparison.OrdinalIgnoreCase);
        }

        private string getImportFileExtension()
        {
            // Path.GetExtension returns null for a null path; the fallback keeps the Equals calls
            // above from throwing.
            return Path.GetExtension(textBoxImportFilePath.Text) ?? string.Empty;
        }

        private void resetControls()
        {
            textBoxImportFilePath.Text = string.Empty;
            checkBoxImport.Checked = false;
            // Clears the grid left from a previously chosen CVXPL file.
            dataGridViewCvxplAssignment.RowCount = 0;
        }
    }
}
