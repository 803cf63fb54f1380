/*
 * Wraps an existing list command so that some of its subcommands can be hidden. Most members pass
 * straight through to the original command. The subcommand names, icons and batch arguments
 * instead drop every name found in the hide list supplied by the application environment.
 * GetSubcommands refreshes that cached list, and CreateBatchArguments and GetSubcommandIcons reuse
 * it, so they follow the state from the last GetSubcommands call. Indexes that the UI passes in
 * count positions in the filtered list and are mapped back to positions in the original list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
	/// Replace DeviceEditor package command "AddObject" for "Add device" and "Add Module",
	/// which is in context menu of device/module node in device tree.
	/// </summary>
    [TypeGuid("{0968557C-C849-4B8C-997C-63EC187C9AC6}")]
    public class CustomizedAddObjectCommand : ICustomizedListCommand3
    {
        /// <summary>
        /// A new Guid is built from the literal on each read; it names the command this class
        /// stands in for.
        /// </summary>
        public Guid OriginalCommandGuid
        {
            //replace comment command "Add device and modules"
            get { return new Guid("{A960311A-5FD0-4db6-8368-BD1CAF82E967}"); }
        }

        /// <summary>
        /// From here to RemovedFromUI, each member forwards unchanged to the original command; only
        /// the subcommand members below change behaviour.
        /// </summary>
        public void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
        }

        public string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        public string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        public bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        public System.Drawing.Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        public string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        public System.Drawing.Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        public string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        public bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }

        /// <summary>
        /// Starts empty, so until GetSubcommands runs, the other members behave as if nothing is
        /// hidden.
        /// </summary>
        private IList<string> _hideSubCommandList = new List<string>(); // 暂存hide的SubCommand

        private IHideSubCommandHandler HideSubCommandHandler
        {
            get { return APEnvironment.HideSubCommandHandler; }
        }

        public string[] GetSubcommands(IListCommand originalCommand)
        {
            // Fetched again on every call, so the hidden set can change between menu openings.
            _hideSubCommandList = HideSubCommandHandler.GetHideSubCommandList(); // 取的新值
            if (!_hideSubCommandList.Any()) return originalCommand.Subcommands; // 若没有需要隐藏的，返回原始列表。
            List<string> listShow = new List<string>();
            foreach (string item in originalCommand.Subcommands) // 排除掉需要hide的
            {
                // Each occurrence of a hidden name is dropped, and the remaining names keep their
                // original order.
                if (-1 == _hideSubCommandList.IndexOf(item)) listShow.Add(item);
            }
            return listShow.ToArray();
        }

        public string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu, IListCommand originalCommand)
        {
            if (!_hideSubCommandList.Any())
                return (originalCommand as IListCommand2).CreateBatchArguments(nIndex, bInvokedByContextMenu);
            // Maps a filtered index back to an original position. For example, with subcommands A,
            // B, C, D, B hidden and nIndex 1, the loop collects 0 and then 2 and stops, so
            // listShow[1] is 2 and C's arguments are built.
            List<int> listShow = new List<int>(originalCommand.Subcommands.Length);
            for (int nSub = 0; nSub < originalCommand.Subcommands.Length; ++nSub)
            {
                if (-1 == _hideSubCommandList.IndexOf(originalCommand.Subcommands[nSub]))
                {
                    listShow.Add(nSub);
                    // Once nIndex + 1 visible positions are collected, the one needed is known, so
                    // the scan ends early.
                    if (listShow.Count > nIndex) break;
                }
            }
            // nIndex must be below the number of visible subcommands, or the list lookup throws.
            return (originalCommand as IListCommand2).CreateBatchArguments(listShow[nIndex], bInvokedByContextMenu);
        }

        public int GetDefaultIndex(IListCommand4 originalCommand)
        {
            return originalCommand.DefaultIndex;
        }

        public System.Drawing.Icon[] GetSubcommandIcons(IListCommand2 originalCommand)
        {
            IListCommand3 cmd3 = originalCommand as IListCommand3;
            System.Drawing.Icon[] iconArray = cmd3.SubcommandIcons;
            // With nothing hidden, the original icon array is returned as is.
            if (!_hideSubCommandList.Any()) return iconArray;
            List<System.Drawing.Icon> iconList = new List<System.Drawing.Icon>();
            // Icons are matched to subcommands by position, and the loop stops at the shorter of
            // the two arrays so both indexes stay in range.
            for (int i = 0; i < iconArray.Length && i < originalCommand.Subcommands.Length; i++)
            {
                if (-1 == _hideSubCommandList.IndexOf(originalCommand.Subcommands[i])) iconList.Add(iconArray[i]);
            }
            return iconList.ToArray();
        }
    }
}
