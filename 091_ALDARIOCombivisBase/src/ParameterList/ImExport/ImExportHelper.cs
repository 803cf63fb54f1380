using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Combivis.Base.ParameterList.ImExport.CVXPL;
using ALDARIO.Combivis.Base.ParameterList.ImExport.Formatter;
using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.DW5;
using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.WR5;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Combivis.Controls.Dialogs;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;

namespace ALDARIO.Combivis.Base.ParameterList.ImExport
{
    /// <summary>
    /// Contains helper methods for Import/Export operations
    /// </summary>
    public static class ImExportHelper
    {
        /// <summary>
        /// Opens file dialog for selecting wr5 or dw5 file, opens corresponding
        /// selection dialog and imports parameters
        /// </summary>
        /// <param name="parameterListObject">Parameters are applied to this </param>
        /// <returns></returns>
        public static bool ImportLegacyFile(IPelteVia parameterListObject)
        {
            string filePath;
            if (Select_WR5_DW5_FilePath(out filePath) != DialogResult.OK)
            {
                return false;
            }

            // The extension check ignores case; any other ending throws, although the dialog only
            // offers these two types.
            if (filePath.ToLower().EndsWith(".wr5"))
            {
                return ImportWR5File(filePath, parameterListObject);
            }

            if (filePath.ToLower().EndsWith(".dw5"))
            {
                return ImportDW5File(filePath, parameterListObject);
            }

            throw new InvalidOperationException("Invalid filetype: " + filePath);
        }

        /// <summary>
        /// Opends a file selection dialog. and gets the selected file path.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static DialogResult Select_WR5_DW5_FilePath(out string filePath)
        {
            // let the user select (ask for) the import file
            OpenFileDialog fDialog = new OpenFileDialog();

            fDialog.Filter = Resources.rsAllSupportedFiles + "|*.wr5;*.dw5|"
                + Resources.rsCV5Downloadlist + "|*.dw5|"
                + Resources.rsCV5Worklist + "|*.wr5";

            fDialog.FilterIndex = 1;
            fDialog.Title = Resources.rsWorkListXMLOpenFileTitle;
            fDialog.CheckFileExists = true;

            // The dialog reopens in the last-used state, which is shared with the CVXPL import
            // under the same key.
            FileDialogStates.RestoreState(fDialog, CVXPLFile.GUID_Import_FileDialogState);

            if (fDialog.ShowDialog() != DialogResult.OK)
            {
                filePath = string.Empty;
                return DialogResult.Cancel;
            }

            // State is saved only after a confirmed choice, so cancelling keeps the previous
            // folder.
            FileDialogStates.SaveState(fDialog, CVXPLFile.GUID_Import_FileDialogState);

            filePath = fDialog.FileName;

            return DialogResult.OK;
        }

        /// <summary>
        /// Imports the contents of a DW5 file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="parameterListObject"></param>
        /// <returns></returns>
        public static bool ImportDW5File(string fileName, IPelteVia parameterListObject)
        {
            DW5File importFile = DW5File.FromFile(fileName);

            ushort deviceReference;
            if (SelectDeviceReferenceForDW5Import(parameterListObject, importFile, out deviceReference) != DialogResult.OK)
            {
                return false;
            }

            importFile.ApplyContentsToListObject(parameterListObject, deviceReference, true);
            return true;
        }

        public static ushort GetPreferredDW5ImportDeviceReference(IPelteVia parameterListObject, DW5File importFile)
        {

            // now select a device reference (parameterized device)
            int defaultInverterConfigId = importFile.GetInverterConfigId();
            int defaultOperatorConfigId = importFile.GetOperatorConfigId();

            // The -1 defaults are sentinels meaning no parent device; they also make the parent
            // branch below fail its test.
            int parentCfgId = -1;
            int parentOperatorCfgId = -1;
            int parentDevRef = -1;

            int defaultDevRef = 0;

            // if inside a device object determine the device reference and go on
            if (parameterListObject.MetaObject.ParentObjectGuid != Guid.Empty)
            {
                IDeviceObject parentDevObj = ObjectAndDeviceTreeHelper.GetParentALDARIODeviceObject(parameterListObject);
                parentDevRef = ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(parentDevObj);
                parentCfgId = ObjectAndDeviceTreeHelper.GetConfigIDForDeviceObject(parentDevObj);
                parentOperatorCfgId = ObjectAndDeviceTreeHelper.GetOperatorCfgIDForDeviceObject(parentDevObj);
            }

            // The parent device is chosen if its configuration matches the file's inverter, or,
            // when the file has no inverter configuration, if their operator configurations match.
            if (((parentDevRef > 0) && (parentCfgId >= 0) && (parentCfgId == defaultInverterConfigId)) ||
                ((defaultInverterConfigId <= 0) && (parentOperatorCfgId >= 0) && (defaultOperatorConfigId == parentOperatorCfgId)))
            {
                defaultDevRef = parentDevRef;
            }
            else
            {
                // Otherwise the first device in the project with the file's inverter configuration
                // wins; if none is found the result stays 0.
                foreach (IDeviceObject deviceObject in ObjectAndDeviceTreeHelper.GetAllALDARIODeviceObjects(parameterListObject.MetaObject != null ? parameterListObject.MetaObject.ProjectHandle : -1))
                {
                    int deviceConfigId = ObjectAndDeviceTreeHelper.GetConfigIDForDeviceObject(deviceObject);
                    if (deviceConfigId == defaultInverterConfigId)
                    {
                        try
                        {
                            //theoretically this cannot get invalid as we filter out all device objects with invalid
                            // device references already in <see cref="ObjectAndDeviceTreeHelper.GetAllALDARIODeviceObjects"/>
                            defaultDevRef = ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(deviceObject);
                        }
                        catch (Exception)
                        {
                            // A device whose reference cannot be read is skipped and the search
                            // carries on with the next match.
                            continue;
                        }
                        break;
                    }
                }
            }

            //default to 0 if devRef is -1
            return (ushort)Math.Max(0, defaultDevRef);
        }

        public static DialogResult SelectDeviceReferenceForDW5Import(IPelteVia parameterListObject, DW5File importFile, out ushort devRef)
        {
            ushort defaultDevRef = GetPreferredDW5ImportDeviceReference(parameterListObject, importFile);

            // open dialog
            NumberBox dlg = new NumberBox();
            dlg.Description = Resources.rsSelectDevRefForDW5Import;

            dlg.StringReplacements = ObjectAndDeviceTreeHelper.GetKnownDevicesForUpDownControl(parameterListObject.MetaObject != null ? parameterListObject.MetaObject.ProjectHandle : -1);

            dlg.MinValue = 0;
            // The range matches a ushort, so the cast below cannot overflow.
            dlg.MaxValue = 65535;
            dlg.Text = string.Empty;
            dlg.Number = defaultDevRef;
            dlg.ShowIcon = false;
            dlg.StartPosition = FormStartPosition.CenterParent;

            DialogResult res = dlg.ShowDialog(SystemInstances.FrameForm);
            if (res != DialogResult.OK)
            {
                // 65535 is only a placeholder for the out parameter; callers must check the
                // result.
                devRef = 65535;
                return DialogResult.Cancel;
            }
            devRef = (ushort)dlg.Number;

            return DialogResult.OK;
        }

        public static bool ImportWR5File(string fileName, IPelteVia parameterListObject)
        {
            WR5File importFile = WR5File.FromFile(fileName);
            ushort preferredDeviceReference = GetPreferredWR5ImportDeviceReference(parameterListObject);
            Dictionary<int, ImExportMappingInformation> importInformation = GetMappingForWR5ImportFile(importFile, preferredDeviceReference);

            if (importInformation == null)
            {
                return false;
            }

            importFile.ApplyContentsToListObject(parameterListObject, importInformation, true);
            return true;
        }

        public static ushort GetPreferredWR5ImportDeviceReference(IPelteVia parameterListObject)
        {
            try
            {
                if (parameterListObject.MetaObject != null && parameterListObject.MetaObject.ParentObjectGuid != Guid.Empty)
                {
                    // The parent device's reference is narrowed to ushort; if anything fails, the
                    // catch below returns 0.
                    return ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(
                        ObjectAndDeviceTreeHelper.GetParentALDARIODeviceObject(parameterListObject));
                }
                else
                {
                    foreach (IDefaultParameterListEntry entry in parameterListObject.GetViewModel().Entries.OfType<IDefaultParameterListEntry>())
                    {
                        // Without a parent device, the first default entry's device reference is
                        // used.
                        return (ushort)entry.DeviceReference;
                    }
                    return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Get mapping dictionary [NodeAddress, DeviceReference] from ImExport mapper for current wr5File and 
        /// preferred defice reference
        /// </summary>
        /// <param name="wr5File"></param>
        /// <param name="preferredDeviceReference"></param>
        /// <returns></returns>
        public static Dictionary<int, ImExportMappingInformation> GetMappingForWR5ImportFile(WR5File wr5File, ushort preferredDeviceReference)
        {
            var importer = new ImExportMapper();
            var defaultMapping = GetDefaultMappingForWR5ImportFile(wr5File, preferredDeviceReference);
            if (importer.ShowWR5ImportDialog(defaultMapping) != DialogResult.OK)
            {
                // Null means the user cancelled; callers treat it as "import nothing".
                return null;
            }
            return importer.GetUserDefinedImExportMapping();
        }

        /// <summary>
        /// Get default mapping dictionary [NodeAddress, DeviceReference] for current WR5 file and preferred device reference
        /// </summary>
        /// <param name="wr5File"></param>
        /// <param name="preferredDeviceReference"></param>
        /// <returns></returns>
        public static Dictionary<int, int> GetDefaultMappingForWR5ImportFile(WR5File wr5File, ushort preferredDeviceReference)
        {
            //there are no further user parameters requested for the WR5, so we can safely get all parameters 
            //from the import file at this point
            List<int> nodeAddresses = wr5File.GetAllNodeAddresses();

            Dictionary<int, int> mapping = new Dictionary<int, int>();
            foreach (int nodeAdress in nodeAddresses)
            {
                //default device reference (also of the parameter has no device reference)
                // this is selected then
                ushort deviceReference = preferredDeviceReference;

                // Device references are looked up by node address alone; -1 is passed as the
                // second argument.
                List<ushort> matchedDevRefs = ObjectAndDeviceTreeHelper.GetAllDeviceReferencesWithNodeAdress(nodeAdress, -1).ToList();

                //check whether the preferred device reference matches
                if (matchedDevRefs.Contains(preferredDeviceReference))
                {
                    deviceReference = preferredDeviceReference;
                }
                // if not, then pick the first device reference
                else if (matchedDevRefs != null && matchedDevRefs.Count > 0)
                {
                    deviceReference = matchedDevRefs[0];
                }

                // Add throws if GetAllNodeAddresses returns the same node address twice.
                mapping.Add(nodeAdress, deviceReference);
            }
            return mapping;
        }
    }
}
