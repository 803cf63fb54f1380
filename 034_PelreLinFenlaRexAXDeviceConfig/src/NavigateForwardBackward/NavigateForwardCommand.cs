/*
 * Plain command that moves the shared Navigator one step forward each time it runs. It takes no
 * arguments, is enabled only when the Navigator reports a forward step, and is hidden in context
 * menus, like its backward counterpart.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.NavigateForwardBackward
{
    [TypeGuid("{11E60358-4E33-4291-83A1-51D10FA321D1}")]
    public class NavigateForwardCommand : IStandardCommand
    {
        private Icon _smallIcon;

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments() => new string[0];

        public void ExecuteBatch(string[] arguments)
        {
            try
            {
                // There is no list or count here: each run makes exactly one call, passing false
                // as the second argument.
                Navigator.Instance.SelectPositon(true, false);
            }
            catch (Exception ex)
                when (ex != null)
            {
                // The failure is logged under this type's full name and swallowed, so the
                // exception never reaches the caller.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), "Navigate forward failed\n" + ex.Message, null);
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public void RemovedFromUI()
        {
        }

        public string[] BatchCommand => new string[0];
        public Guid Category => NavigateCommandCategory.NAVIGATE_CATEGORY;
        public string Description => Resource.NAVIGATE_FORWARD;
        public bool Enabled => Navigator.Instance.IsForwardBtnEnable();
        public Icon LargeIcon => SmallIcon;
        public string Name => Resource.NAVIGATE_FORWARD;

        /// <summary>
        /// Loaded from resources once and cached; LargeIcon shares it.
        /// </summary>
        public Icon SmallIcon => _smallIcon ?? (_smallIcon = Resource.Forwards);
        
        public string ToolTipText => Name;
    }
}
