/*
 * Device-category command that opens the resource monitor view. It is offered outside context
 * menus only, and only when a primary project has a supported controller. Executing it asks the
 * engine frame to open the view registered under ResourceMonitorViewFactory.TypeGuid with no extra
 * argument.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ResourceMonitor.ConfigData;
using PelreLin.FenlaRex.ResourceMonitor.Resources;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    [TypeGuid("{1322EA61-EAD2-4E72-A733-60341BF42964}")]
    internal class ResourceMonitorCommand : IStandardCommand
    {
        private IFrame _frame;

        public Guid Category
        {
            get
            {
                return TypeGuidConstants.GUID_DEVICECMDCATEGORY;
            }
        }

        public string Name
        {
            get
            {
                return Resource.RESOURCE_MONITOR_NAME;
            }
        }

        public string Description
        {
            get
            {
                return Resource.RESOURCE_MONITOR_DESCRIPTION;
            }
        }

        public string ToolTipText
        {
            get
            {
                return null;
            }
        }
        public Icon SmallIcon
        {
            get
            {
                return Resource.resource_monitorcmd;
            }
        }

        public Icon LargeIcon => SmallIcon;

        public bool Enabled
        {
            get { return true; }
        }

        public string[] BatchCommand
        {
            get { return new[] { Resource.RESOURCE_MONITOR_NAME }; }
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The arguments are ignored; the factory's TypeGuid selects which view the frame
            // builds.
            Frame.OpenView(ResourceMonitorViewFactory.TypeGuid, null);
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && APEnvironment.Engine.Projects.PrimaryProject != null && ConfigData.Utilities.IsExistSupportedController(); // (this build: Utilities alone names the namespace PelreLin.FenlaRex.Utilities)
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
        private IFrame Frame
        {
            get
            {
                // The engine frame is looked up on first use and then cached for this command
                // instance.
                _frame = _frame ?? SystemInstances.Engine.Frame;
                return _frame;
            }
        }
    }
}
