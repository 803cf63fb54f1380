/*
 * Toolbar command with a drop-down list that moves the shared Navigator back through its history.
 * The list entries come from BackStackInfo. CreateBatchArguments writes a chosen entry index as an
 * invariant-culture string, and ExecuteBatch parses it back and steps back that many entries plus
 * one. Enabled state and text are read live, and the icon is loaded lazily.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.NavigateForwardBackward
{
    [TypeGuid("{8F4DD3DD-E867-4A6B-A69B-98B0A55913D3}")]
    public class NavigateBackwardCommand : IListCommand4
    {
        private Icon _smallIcon;

        public void AddedToUI()
        {
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                return;
            try
            {
                // An index n makes n + 1 calls. Index 0 makes one call passing false. Index 2
                // makes three calls: the first two pass true and only the last passes false. A
                // missing first element or unparsable text throws and is logged below instead of
                // propagating.
                for (var i = int.Parse(arguments[0], CultureInfo.InvariantCulture) + 1; i > 0; i--)
                    Navigator.Instance.SelectPositon(false, i > 1);
            }
            catch (Exception ex)
                when (ex != null)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), "Navigate backward failed\n" + ex.Message, null);
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Hidden whenever it is asked about a context menu, and shown otherwise.
            return !bContextMenu;
        }

        public void RemovedFromUI()
        {
        }

        public string[] CreateBatchArguments(int nIndex)
        {
            return new[] { nIndex.ToString(CultureInfo.InvariantCulture) };
        }

        public string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu)
        {
            return new[] { nIndex.ToString(CultureInfo.InvariantCulture) };
        }

        public string[] BatchCommand => new string[0];
        public Guid Category => NavigateCommandCategory.NAVIGATE_CATEGORY;
        public string Description => Resource.NAVIGATE_BACKWARD;
        public bool Enabled => Navigator.Instance.IsBackwardBtnEnable();
        public Icon LargeIcon => SmallIcon;
        public string Name => Resource.NAVIGATE_BACKWARD;

        /// <summary>
        /// Loaded from resources on first access and cached; LargeIcon returns the same icon.
        /// </summary>
        public Icon SmallIcon => _smallIcon ?? (_smallIcon = Resource.Backwards);
        public string ToolTipText => Name;

        public string[] Subcommands => Navigator.Instance.BackStackInfo;
        /// <summary>
        /// When index 0 is passed through to ExecuteBatch, the command moves back exactly one step.
        /// </summary>
        public int DefaultIndex => 0;
        public Icon[] SubcommandIcons => new Icon[0];
    }
}
