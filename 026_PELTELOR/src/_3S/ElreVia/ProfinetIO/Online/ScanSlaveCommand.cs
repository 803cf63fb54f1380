/*
 * Provides a context-menu command that opens the device-scan dialog for the one slave selected in
 * the primary project. The command is enabled, and visible in context menus, only when exactly one
 * node is selected and a slave configuration loads for it. Executing repeats that lookup, finds
 * the slave's master, and wires a ScanDialogController and a DeviceScanForm to each other before
 * showing the form modally over the main window. The batch arguments are ignored; the current
 * selection alone decides what is scanned.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Component;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// <code>{18E1EC9D-B571-4cfb-9E3D-D94DD05B3F7F}</code>
    /// Onlinecommand to open the device scan dialog.
    /// </summary>
    
    [TypeGuid("{18E1EC9D-B571-4cfb-9E3D-D94DD05B3F7F}")]
    [AssociatedOnlineHelpTopicAttribute("core_ProfinetIO_Configuration_Editor.chm::/_pnio_cmd_scan_devices.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_ProfinetIO_Configuration_Editor.chm::/ProfinetIO_scan_for_devices.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.devicescan.devices.chm::/scan_devices.htm")]
    public class ScanSlaveCommand : IStandardCommand
    {
        #region IStandardCommand Members

        /// <exclude/>
        public void ExecuteBatch(string[] arguments)
        {
            // Nothing happens without a primary project, when zero or several nodes are selected,
            // or when the selected node has no slave configuration.
            IProject activeProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (activeProject != null)
            {
                ISVNode[] selectedNodes = activeProject.SelectedSVNodes;
                if (selectedNodes != null && selectedNodes.Length == 1)
                {
                    Guid slaveGuid = selectedNodes[0].ObjectGuid;
                    IDeviceManagerInfo slaveInfo = APEnvironment.DeviceMgr.CreateInfo(selectedNodes[0].ProjectHandle, slaveGuid);

                    ConfigManager cfgMgr = APEnvironment.ConfigController.ConfigManager;

                    SlaveConfig slaveConfig = cfgMgr.LoadSlaveConfig(slaveInfo);
                    if (slaveConfig != null)
                    {
                        // The dialog's filter compares scanned devices against these IDs.
                        uint deviceID = slaveConfig.slaveParams.deviceID;
                        uint vendorID = slaveConfig.slaveParams.vendorID;
                        IDeviceManagerInfo masterInfo = cfgMgr.GetMasterForSlave(activeProject.Handle, slaveGuid);

                        // Order matters: Init loads the master configuration and existing slaves
                        // before the form exists, and both cross-references are set before
                        // ShowDialog, because the controller pushes scan results to the view.
                        ScanDialogController controller = new ScanDialogController(masterInfo);
                        controller.Init(slaveInfo, deviceID, vendorID);
                        DeviceScanForm view = new DeviceScanForm();
                        controller.ScanDialog = view;
                        view.Controller = controller;
                        view.ShowDialog(APEnvironment.FrameForm);
                    }
                }
            }
        }

        /// <summary>
        /// Gets, whether the command is enabled or disabled.
        /// </summary>
        public bool Enabled
        {
            // Recomputed on every query, which loads the slave configuration each time.
            get
            {
                IProject activeProject = APEnvironment.Engine.Projects.PrimaryProject;
                return this.GetSelectedSlaveConfig(activeProject) != null;
            }
        }

        /// <summary>
        /// Returns null when there is no project, the selection is not exactly one node, or no
        /// slave configuration loads for that node.
        /// </summary>
        private SlaveConfig GetSelectedSlaveConfig(IProject primaryProject)
        {
            if (primaryProject != null)
            {
                ISVNode[] selectedNodes = primaryProject.SelectedSVNodes;
                if (selectedNodes != null && selectedNodes.Length == 1)
                {
                    Guid slaveGuid = selectedNodes[0].ObjectGuid;
                    IDeviceManagerInfo slaveInfo = APEnvironment.DeviceMgr.CreateInfo(selectedNodes[0].ProjectHandle, slaveGuid);
                    ConfigManager cfgMgr = APEnvironment.ConfigController.ConfigManager;

                    SlaveConfig slaveConfig = cfgMgr.LoadSlaveConfig(slaveInfo);
                    return slaveConfig;
                }
            }
            return null;
        }

        /// <exclude/>
        public bool IsVisible(bool bContextMenu)
        {
            // The command appears only in context menus, and only while Enabled holds.
            return bContextMenu && this.Enabled;
        }

        /// <exclude/>
        public void AddedToUI()
        {
        }

        /// <exclude/>
        public void RemovedFromUI()
        {
        }

        #endregion

        #region ICommand Members

        /// <exclude/>
        public Guid Category
        {
            // Places the command in the shared device-command category given by the static field
            // below.
            get { return GUID_DEVICECMDCATEGORY; }
        }

        /// <exclude/>
        public string Name
        {
            // Name, description and tooltip come from the localized online-check texts.
            get { return Strings.CmdOnlineCheck_Name; }
        }

        /// <exclude/>
        public string Description
        {
            get { return Strings.CmdOnlineCheck_Desc; }
        }

        /// <exclude/>
        public string ToolTipText
        {
            get { return Strings.CmdOnlineCheck_Tooltip; }
        }

        /// <exclude/>
        public Icon SmallIcon
        {
            // No icons are provided for either size.
            get { return null; }
        }

        /// <exclude/>
        public Icon LargeIcon
        {
            get { return null; }
        }

        /// <exclude/>
        public string[] BatchCommand
        {
            // No batch command name is offered, and CreateBatchArguments returns an empty array,
            // which ExecuteBatch ignores anyway.
            get { return null; }
        }

        /// <exclude/>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        #endregion

        /// <exclude/>
        public static readonly Guid GUID_DEVICECMDCATEGORY = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");
    }
}
