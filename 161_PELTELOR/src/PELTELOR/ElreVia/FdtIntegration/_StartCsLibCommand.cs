/*
 * Provides the project-tree commands that export and import a DTM, plus the category grouping FDT
 * commands in the customize dialog. Each command's Enabled getter writes the selected object's
 * project handle and GUID into instance fields, and ExecuteBatch later acts on those fields, so
 * execution relies on Enabled having been evaluated for the current selection. Export is
 * additionally enabled only when a temporary DTM proxy reports neither busy nor online. Both
 * commands call FdtIntegration with false and empty strings and ignore the returned error message.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// Export command; _nProjectHandle and _objectGuid hold the selection captured by the last
    /// Enabled evaluation.
    /// </summary>
    [SuppressMessage("AP.Patterns","Pat002", Justification = "No F1 help available")]
    [TypeGuidAttribute("{A5E16B1B-B0E9-4645-A084-EC17B9EEB69E}")]
    public class ExportDtmCommand : IStandardCommand
    {
        private int _nProjectHandle;
        private Guid _objectGuid;
        /// <summary>
        /// Batch words "fdt exportdtm"; CreateBatchArguments supplies no arguments, so ExecuteBatch
        /// uses only the captured fields.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "fdt", "exportdtm" };

        #region ICommand Members

        /// <summary>
        /// returns empty string array because this command can exist only on the UI
        /// </summary>
        /// <returns></returns>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// not used
        /// </summary>
        public void AddedToUI()
        {
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public Guid Category
        {
            get { return FdtConstants.GUID_FDTCOMMANDCATEGORY; }
        }
        public string Description
        {
            get { return Strings.CommandExportDtm_Name; }
        }

        /// <summary>
        /// only enabled if FDT operations are allowed in the scenario and the selected object in the project tree is a DTM which is not busy
        /// </summary>
        public bool Enabled
        {
            get 
            {
                // Evaluation short-circuits, so the DTM instance lock is requested only after the
                // project has loaded and the selection is an enabled DTM.
                if (FdtIntegration.Singleton.CheckProjectLoadFinished() &&
                    FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid) &&
                    DtmInstanceController.LockDtmInstanceForCommand(_objectGuid))
                {
                   // A proxy is created just to inspect its state; if none is returned, the
                   // command stays disabled.
                   OEMFDTContainer.Runtime.IDTMProxy dtmProxy = FdtIntegration.Singleton.GetDtmProxy(_nProjectHandle, _objectGuid);
                    // in case of problems we don't enable the command (just to be fool-proof)
                    if (dtmProxy != null)
                    {
                        // Export is enabled only while the DTM is neither busy nor online; the
                        // proxy and instance are disposed on both outcomes.
                        if (dtmProxy.IsBusy == false && dtmProxy.IsOnline == false)
                        {
                            DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, _objectGuid);
                            return true;
                        }
                        else
                        {
                            DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, _objectGuid);
                        }
                    }
                }
                return false;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            string stErrorMessage;
            // Uses the handle and GUID stored by Enabled; the error message output is discarded.
            FdtIntegration.Singleton.DtmExport(_nProjectHandle, _objectGuid, false, string.Empty, string.Empty, out stErrorMessage); 
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        public string Name
        {
            get { return Strings.CommandExportDtm_Name; }
        }

        public bool IsVisible(bool bContextMenu) { return true; }
        public void RemovedFromUI()
        {
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        public string ToolTipText
        {
            // The tooltip reuses the localized command name.
            get { return Name; }
        }

        #endregion
    }

    /// <summary>
    /// Import command; Enabled captures the selected host object, which must have a DTM tree
    /// directly below it, and no proxy state is checked.
    /// </summary>
    [TypeGuidAttribute("{90105DD8-2E8F-410a-9774-AFC90030B8EC}")]
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class ImportDtmCommand : IStandardCommand
    {
        private int _nProjectHandle;
        private Guid _objectGuid;
        static readonly string[] BATCH_COMMAND = new string[] { "fdt", "importdtm" };

        #region ICommand Members

        /// <summary>
        /// returns empty string array because this command can exist only on the UI
        /// </summary>
        /// <returns></returns>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// not used
        /// </summary>
        public void AddedToUI()
        {
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public Guid Category
        {
            get { return FdtConstants.GUID_FDTCOMMANDCATEGORY; }
        }
        public string Description
        {
            get { return Strings.CommandImportDtm_Name; }
        }

        /// <summary>
        /// only enabled if FDT operations are allowed in the scenario and the selected object in the project tree has a DTM tree directly below
        /// </summary>
        public bool Enabled
        {
            get 
            {
                if (FdtIntegration.Singleton.CheckProjectLoadFinished() &&
                    FdtIntegration.Singleton.IsSelectedObjectDtmHost(out _nProjectHandle, out _objectGuid))
                {
                    return true;
                }
                return false;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            Guid dtmGuid;
            string stErrorMessage;
            // The imported DTM's GUID and any error message are discarded.
            FdtIntegration.Singleton.DtmImport(_nProjectHandle, _objectGuid, false, string.Empty, out dtmGuid, out stErrorMessage); 
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        public string Name
        {
            get { return Strings.CommandImportDtm_Name; }
        }

        public bool IsVisible(bool bContextMenu) { return true; }
        public void RemovedFromUI()
        {
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        #endregion
    }

    /// <summary>
    /// definition of the FDT command category that is displayed in the customize dialog 
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{1260DD67-6E1D-4e7b-BB9F-351070E52587}")]
    public class FdtCommandCategory : PELTELOR.ElreVia.Core.Commands.ICommandCategory
    {
        #region ICommandCategory Members

        public String Description
        {
            get
            {
                return Strings.CommandFdtCategory;
            }
        }

        public String Text
        {
            get
            {
                return Strings.CommandFdtCategory;
            }
        }

        /// <summary>
        /// Reads the GUID declared in this class's own TypeGuidAttribute, so the value always
        /// matches the attribute above the class.
        /// </summary>
        public static Guid Guid
        {
            get
            {
                return ((TypeGuidAttribute)typeof(FdtCommandCategory).
                    GetCustomAttributes(typeof(TypeGuidAttribute),false)[0]).Guid;
            }
        }
        #endregion
    }
}
