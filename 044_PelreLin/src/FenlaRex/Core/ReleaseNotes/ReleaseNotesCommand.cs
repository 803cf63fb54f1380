/*
 * A menu command that opens the release-notes PDF from the installation root folder. ExecuteBatch
 * prefers the Chinese copy when the online-help culture name contains "zh-" and that file exists.
 * Otherwise it opens the English copy if that exists, and does nothing when neither is present.
 * The command is always enabled, has no icons or batch arguments, and is shown only outside
 * context menus.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using PelreLin.FenlaRex.Core.OptionSetting;
using PelreLin.FenlaRex.Core.Resources;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.ReleaseNotes
{
    [TypeGuid("{26A1F607-9E0E-41BF-A45C-E42679171D0F}")]
    internal class ReleaseNotesCommand : IStandardCommand
    {
        public Guid Category
        {
            get
            {
                return new Guid("{AB91AD5B-A221-457b-B0A7-04DEC62342CB}");
            }
        }

        public string Name
        {
            get
            {
                return Resource.RELEASE_NOTES_NAME;
            }
        }

        public string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public string ToolTipText
        {
            get
            {
                return string.Empty;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Mirrors SmallIcon, so both icons are null.
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return new string[0];
            }
        }

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Example: a culture of "zh-CN" picks the zh-CHS file if it exists; "en-US", or the
            // neutral "zh" without a hyphen, falls through to the English file.
            if (OptionsHelper.OnlineHelpCulture.ToString().Contains("zh-") && File.Exists(Path.Combine(ComponentManager.Singleton.RootFolder, @"ReleaseNotes\zh-CHS\PELRELIN-OSW_DIADesigner-AX_Release_Notes.pdf")))
            {
                Process.Start(Path.Combine(ComponentManager.Singleton.RootFolder, @"ReleaseNotes\zh-CHS\PELRELIN-OSW_DIADesigner-AX_Release_Notes.pdf"));
            }
            else if (File.Exists(Path.Combine(ComponentManager.Singleton.RootFolder, @"ReleaseNotes\en\PELRELIN-OSW_DIADesigner-AX_Release_Notes.pdf")))
            {
                Process.Start(Path.Combine(ComponentManager.Singleton.RootFolder, @"ReleaseNotes\en\PELRELIN-OSW_DIADesigner-AX_Release_Notes.pdf"));
            }
        }

        /// <summary>
        /// Hidden when asked for a context menu and visible everywhere else.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public void RemovedFromUI()
        {
        }
    }
}
