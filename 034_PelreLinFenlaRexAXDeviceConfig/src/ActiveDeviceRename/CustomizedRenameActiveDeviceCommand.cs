/*
 * Replaces the platform's rename-active-device command with a wrapper that checks the new name
 * before passing it on. CreateBatchArguments keeps asking the original command for a name and
 * validates it through IsValidDeviceName, which runs the host-name format, ASCII-only and length
 * checks in turn. A rejected name brings up a Yes/No prompt, and answering No ends the loop with
 * an empty name. Every other member that receives originalCommand forwards to it unchanged.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.ActiveDeviceRename
{
    [TypeGuid("{992F669A-2235-4D16-ACB7-15DE0549E685}")]
    class CustomizedRenameActiveDeviceCommand : ICustomizedStandardCommand
    {
        /// <summary>
        /// Names of 49 characters pass and 50 fail; the same number appears in the error message's
        /// length suggestion.
        /// </summary>
        private const int HOST_NAME_MAX_LENGTH = 49;

        public Guid OriginalCommandGuid => TypeGuidConstants.GUID_ELREVIA_RENAME_ACTIVE_DEVICE_CMD_GUID;

        public void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            bool bResult = false;
            PromptResult promptResult = PromptResult.Yes;
            string newName = String.Empty;
            // The loop repeats until a name passes or the user answers No; any other answer asks
            // the original command for a name again.
            while (!bResult && (promptResult != PromptResult.No))
            {
                var arguments = originalCommand.CreateBatchArguments();
                // When the original returns any other number of arguments, newName keeps its
                // previous value, which on the first pass is empty and is therefore accepted.
                if (arguments.Length == 1)
                {
                    newName = arguments[0];
                }

                if (IsValidDeviceName(newName, out string message))
                {
                    bResult = true;
                }
                else
                {                  
                    promptResult = MessageBoxService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes, Resources.Resource.ERROR_MSG_KEY);
                }
            }

            // This is reached only after a No answer, and returns a single empty argument instead
            // of the rejected name.
            if (!bResult)
            {
                return new string[] { String.Empty };
            }          
            
            return new string[] { newName };
        }

        private bool IsValidDeviceName(string newName, out string msg)
        {
            msg = String.Empty;
            // Empty or whitespace names count as valid here, so they leave the loop and are
            // returned as they are.
            if (String.IsNullOrWhiteSpace(newName))
            {
                return true;
            }
            else if (!IsValidURIFormat(newName))
            {
                msg = GetInvalidDeviceNameErrorMsg(newName);
                return false;
            }
            else if (ContainsDoubleByteChar(newName))
            {
                msg = GetInvalidDeviceNameErrorMsg(newName);
                return false;
            }
            else if (!IsValidHostName(newName))
            {
                msg = GetInvalidDeviceNameErrorMsg(newName);
                return false;
            }

            return true;
        }

        private string GetInvalidDeviceNameErrorMsg(string newName)
        {
            string maxLengthMsg = String.Format(Resources.Resource.DEVICE_NAME_MAX_LENGTH_SUGGESTION, HOST_NAME_MAX_LENGTH);
            // The current culture goes in as the fourth format argument, after the name, the
            // naming suggestion and the length message.
            return String.Format(Resources.Resource.ERROR_MSG_INVALID_DEVICE_NAME, newName, Resources.Resource.DEVICE_NAME_SUGGESTION, maxLengthMsg, Thread.CurrentThread.CurrentCulture);
        }

        private bool IsValidHostName(string newName)
        {
            return newName.Length <= HOST_NAME_MAX_LENGTH;
        }

        private bool ContainsDoubleByteChar(string newName)
        {
            // Each UTF-16 unit is measured on its own, so any character outside ASCII fails: 'é'
            // takes two UTF-8 bytes, and neither half of a surrogate pair counts as one byte.
            for (int i = 0; i < newName.Length; i++)
            {
                string realChar = newName.Substring(i, 1);
                if (System.Text.Encoding.UTF8.GetByteCount(realChar) != 1)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsValidURIFormat(string newName)
        {
            return Uri.CheckHostName(newName) != UriHostNameType.Unknown;
        }


        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
        }

        public string [] GetBatchCommand(ICommand originalCommand)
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

        public Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        public string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }
       
        public Icon GetSmallIcon(ICommand originalCommand)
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
        /// This property is virtual, so a subclass can supply a different message service for the
        /// prompts.
        /// </summary>
        protected virtual IMessageServiceWithKeys MessageBoxService => APEnvironment.MessageService;
    }
}
