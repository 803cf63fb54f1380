using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using ALDARIO.Combivis.Base.ParameterList.Editor;
using ALDARIO.Combivis.Base.ParameterList.ImExport.CVXPL;
using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.DW5;
using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.WR5;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using static ALDARIO.Combivis.Options.OptionAccess; using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.Utilities;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities; using ALDARIO.Combivis.Utilities;


namespace ALDARIO.Combivis.Base.ParameterList.ImExport
{
    /// <summary>
    /// Importer class for parameter lists from the outside
    /// </summary>
    [TypeGuid("{FB78F84B-97DB-44F3-BBDD-C7F69A6B464C}")]
    public class InstantImporter : IInstantImporter
    {

        #region private fields
        /// <summary>
        /// Keys are lowercase extensions with the dot, matching the lowercased result of
        /// Path.GetExtension.
        /// </summary>
        private static readonly Dictionary<string, ParameterListFileTypes> _PARAMETERLIST_FILE_TYPE_ASSIGNMENTS = new Dictionary<string, ParameterListFileTypes>()
        {
            {".cvxpl", ParameterListFileTypes.CVXPL},
            {".dw5", ParameterListFileTypes.DW5},
            {".wr5", ParameterListFileTypes.WR5},
        };
        #endregion

        #region IInstantImporter implementation

        /// <summary>
        /// Creates and opends a new .cvxpl parameter list file based on the view model
        /// </summary>
        /// <param name="filePath"></param>
        public IEditorView CreateAndOpenCVXPLFile(string filePath)
        {
            return createAndOpenParameterlistFile(filePath, ParameterListFileTypes.CVXPL);
        }

        /// <summary>
        /// Creates and opends a new .dw5 parameter list file based on the view model
        /// </summary>
        /// <param name="filePath"></param>
        public IEditorView CreateAndOpenDW5File(string filePath)
        {
            return createAndOpenParameterlistFile(filePath, ParameterListFileTypes.DW5);
        }

        /// <summary>
        /// Creates and opends a new .wr5 parameter list file based on the view model
        /// </summary>
        /// <param name="filePath"></param>
        public IEditorView CreateAndOpenWR5File(string filePath)
        {
            return createAndOpenParameterlistFile(filePath, ParameterListFileTypes.WR5);
        }

        /// <summary>
        /// Gets the <see cref="ParameterListFileTypes"/> bere for the given file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public ParameterListFileTypes GetFileType(string filename)
        {
            // A null extension becomes empty and maps to Invalid, so a missing or unknown
            // extension never throws here.
            string ext = (Path.GetExtension(filename) ?? String.Empty).ToLower();

            ParameterListFileTypes fileType;
            if (!_PARAMETERLIST_FILE_TYPE_ASSIGNMENTS.TryGetValue(ext, out fileType))
            {
                fileType = ParameterListFileTypes.Invalid;
            }

            return fileType;
        }

        /// <summary>
        /// Creates and open a new parameter list file for the given path
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public IEditorView CreateAndOpenParameterListFile(string filename)
        {
            ParameterListFileTypes fileType = GetFileType(filename);

            switch (fileType)
            {
                case ParameterListFileTypes.CVXPL:
                case ParameterListFileTypes.DW5:
                case ParameterListFileTypes.WR5:
                    return createAndOpenParameterlistFile(filename, fileType);
                case ParameterListFileTypes.Invalid:
                default:
                    // An Invalid type is rejected before any temporary project is created.
                    throw new ArgumentException(String.Format("Invalid parmaeter list file: '{0}'", filename));
            }
        }

        /// <summary>
        /// Creates and opens a temporary project for the import file and shows in the open editors view.
        /// </summary>
        /// <param name="parameterListFileType"></param>
        private IEditorView createAndOpenParameterlistFile(string filePath, ParameterListFileTypes parameterListFileType)
        {
            String projectName = parameterListFileType + "_" + "Project";
            // Every import gets its own temporary project, named after the file type, e.g.
            // "DW5_Project".
            IProject6 importProject = ALDARIOUtilities.ProjectHelper.CreateNewTemporaryProject(projectName, ALDARIOUtilities.ProjectHelper.GetDefaultProjectDirectory(), "EmptyProject.template", true, false);

            // obtain a new parameter list object
            IPelteVia newPL = ParameterListUtilities.CreateParameterListObject() as IPelteVia;

            // read import file and store it to the parameterlist
            if (parameterListFileType == ParameterListFileTypes.CVXPL)
            {
                var deviceInfosFromFile = CVXPLFile.LoadXML(filePath).GetDeviceInfos();

                // Device references stored in the file are mapped to those of the newly created
                // devices; a reference repeated in the file makes Add throw.
                Dictionary<ushort, ushort> importFileDeviceRefsToNewProjectDeviceRefsMapping = new Dictionary<ushort, ushort>();

                foreach (var deviceInfo in deviceInfosFromFile)
                {
                    string deviceName = ObjectAndDeviceTreeHelper.GetNewDeviceName(importProject.Handle, deviceInfo.DeviceConfigID, false, 0);
                    // One device is created per device entry in the file, with that entry's device
                    // and operator configuration.
                    ushort projectDeviceReference = addDevice(importProject.Handle, deviceInfo.DeviceConfigID, deviceInfo.OperatorConfigID, deviceName);

                    importFileDeviceRefsToNewProjectDeviceRefsMapping.Add(deviceInfo.DeviceReference, projectDeviceReference);
                }

                CVXPLFile importFile = new CVXPLFile(newPL.GetViewModel());
                // The file is read twice: first for its device list, then for the entries, which
                // get rewritten through the mapping.
                importFile.ImportXML(filePath, importFileDeviceRefsToNewProjectDeviceRefsMapping);
            }
            else if(parameterListFileType == ParameterListFileTypes.DW5)
            {
                DW5File importFile = DW5File.FromFile(filePath);

                string deviceName = ObjectAndDeviceTreeHelper.GetNewDeviceName(importProject.Handle, importFile.GetInverterConfigId(), false, 0);
                var devRef = addDevice(importProject.Handle, importFile.GetInverterConfigId(), importFile.GetOperatorConfigId(), deviceName);
                // A DW5 file describes a single inverter, so exactly one device is created and
                // every entry is bound to it.
                importFile.ApplyContentsToListObject(newPL, devRef, true);
            }
            else
            {
                WR5File importFile = WR5File.FromFile(filePath);
                // Here the list object has no parent, so the preferred reference comes from its
                // entries or falls back to 0.
                ushort preferredDeviceRef = ImExportHelper.GetPreferredWR5ImportDeviceReference(newPL);
                var preferredMapping = ImExportHelper.GetDefaultMappingForWR5ImportFile(importFile, preferredDeviceRef);
                // The default mapping is used without asking the user; every node is imported,
                // each to its default device.
                var mapping = preferredMapping.ToDictionary(kvp => kvp.Key, kvp => new ImExportMappingInformation(true, kvp.Value));
                if (mapping != null)
                {
                    importFile.ApplyContentsToListObject(newPL, mapping, true);
                }
            }

            // write a new file with the contents of the parameter list
            String newDocName = getValidParameterListObjectName(filePath);
            // The list is added at the top level of the project and is named after the imported
            // file without its extension.
            Guid plOID = SystemInstances.ObjectMgr.AddObject(importProject.Handle, Guid.Empty, Guid.NewGuid(), newPL, newDocName, -1);
            importProject.Save();
            // The project is saved before it is marked read-only, so the imported contents are on
            // disk before editing is blocked.
            importProject.SetReadOnlyAttribute();

            //open the the new file
            IMetaObjectStub metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(importProject.Handle, plOID);

            IEditorView openedView = SystemInstances.Engine.Frame.OpenEditorView(metaObject, TypeGuidAttribute.FromType(typeof(ALDARIOParameterListEditorViewFactory)).Guid, string.Empty);

            // Called after the editor is opened.
            FrameworkOptionsHelper.DisableAutomaticStartUpHandling(true);

            return openedView;
        }

        #endregion


        #region private methods

        /// <summary>
        /// get a name for a new parameter list for this Project.
        /// </summary>
        /// <returns>  </returns>
        private static string getValidParameterListObjectName(string fileName)
        {
            return System.IO.Path.GetFileNameWithoutExtension(fileName);
        }

        private static ushort addDevice(int projectHandle, int deviceCfgId, int operatorCfgId, string name)
        {
            // Create new ALDARIO device object
            return ObjectAndDeviceTreeHelper.AddNewParameterizableDevice(projectHandle, deviceCfgId, operatorCfgId, name, false, 0, ALDARIOCommProtocol.UDP, String.Empty, "0.0.0.0",
                8000, false);
        }
        #endregion

    }
}
