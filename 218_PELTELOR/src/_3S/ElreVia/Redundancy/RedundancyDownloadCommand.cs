/*
 * Batch command that starts a redundancy download and then logs in. ExecuteBatch first tells
 * EventListener.Singleton to start the redundancy download. It then looks up the online login
 * command by its GUID and runs it with no arguments, skipping the login if that command is not
 * registered. The static helpers read the project's current selection and act only when exactly
 * one node is selected. They resolve that node either to the device that owns a redundant PLC or
 * to the redundancy object itself, and return Guid.Empty otherwise.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.Redundancy
{
    [TypeGuid("{9DFAF4B7-579A-4AE1-8C98-2965FD911FC9}")]
   [AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_edt_redundancy_settings_visualization.htm")]
    public class RedundancyDownloadCommand : IStandardCommand
    {
        /// <summary>
        /// Command GUID used to look up the online login command in the engine's command manager.
        /// </summary>
        public static readonly Guid ONLINE_LOGIN_CMD = new Guid("{C7A2DCEA-D175-45b1-A85B-4D589BCDBCBE}");

        /// <summary>
        /// Converts the selected device GUID to its string form; with no usable selection the
        /// result is the string form of Guid.Empty.
        /// </summary>
        public virtual string[] CreateBatchArguments()
        {
            return new string[] { GetSelectedRedundancyDevice().ToString() };
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        
        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return RedundancyCommandCategory.TypeGuid; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return true;
        }

        /// <summary>
        /// The arguments array is not read. The download is started on the listener before the
        /// login command is looked up and run.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            EventListener.Singleton.StartRedundancyDownload();

            ICommand login = APEnvironment.Engine.CommandManager.GetCommand(ONLINE_LOGIN_CMD);
            if (login != null)
            {
                login.ExecuteBatch(new string[0]);
            }
        }

        public string Name
        {
            get { return "Redundancy download with immediate switchover"; }
        }

        public string Description
        {
            get { return "Redundancy download with immediate switchover"; }
        }

        public string[] BatchCommand { get; }

        public virtual void Execute(Guid guidObject)
        {
            
        }


        /// <summary>
        /// Accepts two kinds of single selection. A device node counts only if one of its direct
        /// children is a PLC logic object, and then the device's own GUID is returned. A redundancy
        /// object node is opened for reading, and its DeviceObjectGuid is returned only if that
        /// object exists in the same project. Anything else, including zero or several selected
        /// nodes, gives Guid.Empty.
        /// </summary>
        protected static Guid GetSelectedRedundancyDevice()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes != null && APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes.Length == 1)
            {
                if (typeof(IDeviceObject).IsAssignableFrom(APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].ObjectType))
                {
                    // Only direct children are inspected, not deeper descendants; the first PLC
                    // logic child ends the search.
                    foreach(ISVNode obj in APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].Children)
                    {
                        if (typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).IsAssignableFrom(obj.ObjectType))
                        {
                            //redudancydevice selected
                            return APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].ObjectGuid;
                        }
                    }
                }
                else if (typeof(IRedundancyObject).IsAssignableFrom(APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].ObjectType))
                {//fetch plcLogic from redundancyObj

                    IMetaObject redundancyObj = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].GetObjectToRead();
                    IRedundancyObject obj = redundancyObj.Object as IRedundancyObject;
                    // The existence check keeps a reference to a device that is not in the project
                    // from being returned.
                    if (APEnvironment.ObjectMgr.ExistsObject(redundancyObj.ProjectHandle, obj.DeviceObjectGuid))
                    {
                        return obj.DeviceObjectGuid;
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Unlike GetSelectedRedundancyDevice, this returns the redundancy object's own GUID and
        /// ignores device selections.
        /// </summary>
        protected static Guid GetSelectedRedundancyObject()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes != null && APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes.Length == 1)
            {
                if (typeof(IRedundancyObject).IsAssignableFrom(APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].ObjectType))
                {
                    return APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].ObjectGuid;
                }
            }
            return Guid.Empty;
        }
    }
}
