/*
 * Routes messages from the ElreVia core to the ALDARIO dialogs and to the environment's message
 * storage. MessageBox shows a dialog on the frame form's thread. LogMessage builds an entry with
 * ALDARIOUtilities.CreateALDARIOMessage and adds it to MessageStorage on the primary thread.
 * DefaultMessage does both, but shows the dialog only when the option for that severity is
 * checked. The many overloads fill in defaults and funnel into one full version of each method.
 * The class holds no state of its own, and the option checks read OptionAccess.BaseOptions on
 * every call.
 */
namespace ALDARIO.Combivis.Utilities
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using ALDARIO.Combivis.Controls.Dialogs;
    using ALDARIO.Combivis.Options;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    /// <summary>
    /// Both switches in this class handle five Severity values. Any other value shows no dialog in
    /// MessageBox and makes IsMessageBoxEnabled return false.
    /// </summary>
    [TypeGuid("{15E9DF11-AC7B-450A-BCCD-151BC4E216EA}")]
    [SuppressMessage("ReSharper", "SwitchStatementMissingSomeEnumCasesNoDefault")]
    public class ALDARIOMessageHandler : IKEBMessageHandler
    {
        /// <summary>
        /// Matches the two-argument MessageBox, so that method can be handed to
        /// InvokeInPrimaryThread with the text and severity packed in an object array.
        /// </summary>
        private delegate void MessageBoxDlgt(string t, Severity s);

        public void MessageBox(string text, Severity severity)
        {
            // Called off the UI thread, this re-enters the same method on the primary thread and
            // returns at once. The dialog code below therefore runs only where InvokeRequired is
            // false.
            if (APEnvironment.FrameForm.InvokeRequired)
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new MessageBoxDlgt(MessageBox), new object[] { text, severity }, false);
                return;
            }

            // Error and FatalError show the same error image, and Text shows a dialog with no
            // image at all.
            switch (severity)
            {
                case Severity.Error:
                    ALDARIODialogs.Show(APEnvironment.FrameForm, image: ALDARIODialogImage.Error, text: text);
                    break;
                case Severity.FatalError:
                    ALDARIODialogs.Show(APEnvironment.FrameForm, image: ALDARIODialogImage.Error, text: text);
                    break;
                case Severity.Information:
                    ALDARIODialogs.Show(APEnvironment.FrameForm, image: ALDARIODialogImage.Info, text: text);
                    break;
                case Severity.Text:
                    ALDARIODialogs.Show(APEnvironment.FrameForm, text: text);
                    break;
                case Severity.Warning:
                    ALDARIODialogs.Show(APEnvironment.FrameForm, image: ALDARIODialogImage.Warning, text: text);
                    break;
            }
        }

        public void MessageBox(string text)
        {
            MessageBox(text, Severity.Text);
        }

        public void LogMessage(string text, Severity severity)
        {
            // For example, LogMessage("Done", Severity.Information) ends as an entry with project
            // -1, Guid.Empty, position 0 and a timestamp.
            LogMessage(text, severity, -1, Guid.Empty);
        }

        public void LogMessage(string text, Severity severity, MessageDetailsHandler detailsHandler)
        {
            LogMessage(text, severity, -1, Guid.Empty, detailsHandler);
        }

        public void LogMessage(string text, Severity severity, IMessageCategory category, int projectHandle, Guid objectGuid, long positionID, bool insertTimestamp)
        {
            // Passes a null details handler so this signature reaches the same full overload as
            // the others.
            LogMessage(text, severity, category, projectHandle, objectGuid, positionID, insertTimestamp, null);
        }

        public void LogMessage(string text, Severity severity, int projectHandle, Guid objectGuid)
        {
            // Overloads without a category use the ALDARIO category, position 0 and a timestamp.
            LogMessage(text, severity, ALDARIOUtilities.ALDARIOMessageCategory, projectHandle, objectGuid, 0, true, null);
        }

        public void LogMessage(string text, Severity severity, int projectHandle, Guid objectGuid, long positionId)
        {
            LogMessage(text, severity, ALDARIOUtilities.ALDARIOMessageCategory, projectHandle, objectGuid, positionId, true, null);
        }

        public void LogMessage(string text, Severity severity, IMessageCategory category, int projectHandle, Guid objectGuid, long positionID, bool insertTimestamp, MessageDetailsHandler detailsHandler)
        {
            // Every LogMessage overload ends here. The message is built and stored inside the
            // lambda on the primary thread, whichever thread called. The empty array is the
            // argument list for the parameterless MethodInvoker.
            APEnvironment.Engine.InvokeInPrimaryThread(new MethodInvoker(() => { APEnvironment.MessageStorage.AddMessage(category, ALDARIOUtilities.CreateALDARIOMessage(projectHandle, objectGuid, positionID, severity, text, insertTimestamp, detailsHandler)); }), new object[0], true);
        }

        public void LogMessage(string text, Severity severity, int projectHandle, Guid objectGuid, MessageDetailsHandler detailsHandler)
        {
            LogMessage(text, severity, ALDARIOUtilities.ALDARIOMessageCategory, projectHandle, objectGuid, 0, true, detailsHandler);
        }

        public void LogMessage(string text, Severity severity, int projectHandle, Guid objectGuid, long positionId, MessageDetailsHandler detailsHandler)
        {
            LogMessage(text, severity, ALDARIOUtilities.ALDARIOMessageCategory, projectHandle, objectGuid, positionId, true, detailsHandler);
        }

        public void DefaultMessage(string text, Severity severity, IMessageCategory category, int projectHandle, Guid objectGuid, long positionId, bool insertTimestamp)
        {
            // The dialog is optional per severity, but the log entry below is always written,
            // after the dialog call returns or is marshalled.
            if (IsMessageBoxEnabled(severity))
            {
                MessageBox(text, severity);
            }

            // For example, DefaultMessage("x", Severity.Warning) with the Warning checkbox cleared
            // only logs, using the ALDARIO category, project -1, Guid.Empty, position 0 and a
            // timestamp.
            LogMessage(text, severity, category, projectHandle, objectGuid, positionId, insertTimestamp);
        }

        public void DefaultMessage(string text, Severity severity)
        {
            // Default form: ALDARIO category, no project (-1, empty Guid), position 0, with
            // timestamp.
            DefaultMessage(text, severity, ALDARIOUtilities.ALDARIOMessageCategory, -1, Guid.Empty, 0, true);
        }

        public void DefaultMessage(string text, Severity severity, bool insertTimestamp)
        {
            // Same defaults as the two-argument form, except that the caller chooses whether the
            // entry gets a timestamp.
            DefaultMessage(text, severity, ALDARIOUtilities.ALDARIOMessageCategory, -1, Guid.Empty, 0, insertTimestamp);
        }

        public void DefaultMessage(string text, Severity severity, int projectHandle, Guid objectGuid)
        {
            DefaultMessage(text, severity, ALDARIOUtilities.ALDARIOMessageCategory, projectHandle, objectGuid, 0, true);
        }

        public void DefaultMessage(string text, Severity severity, int projectHandle, Guid objectGuid, long positionId)
        {
            DefaultMessage(text, severity, ALDARIOUtilities.ALDARIOMessageCategory, projectHandle, objectGuid, positionId, true);
        }

        public void DefaultMessage(string text, Severity severity, int projectHandle, Guid objectGuid, bool insertTimestamp)
        {
            DefaultMessage(text, severity, ALDARIOUtilities.ALDARIOMessageCategory, projectHandle, objectGuid, 0, insertTimestamp);
        }

        public void DefaultMessage(string text, Severity severity, int projectHandle, Guid objectGuid, long positionId, bool insertTimestamp)
        {
            DefaultMessage(text, severity, ALDARIOUtilities.ALDARIOMessageCategory, projectHandle, objectGuid, positionId, insertTimestamp);
        }

        /// <summary>
        /// Maps a severity to its checkbox in the base options. Severity.Text reads the Information
        /// checkbox, so both share one setting.
        /// </summary>
        private bool IsMessageBoxEnabled(Severity severity)
        {
            switch (severity)
            {
                case Severity.Error:
                    return OptionAccess.BaseOptions.CheckBoxMessSevErrorChecked;
                case Severity.FatalError:
                    return OptionAccess.BaseOptions.CheckBoxMessSevFatalErrorChecked;
                case Severity.Information:
                    return OptionAccess.BaseOptions.CheckBoxMessSevInformationChecked;
                case Severity.Text:
                    return OptionAccess.BaseOptions.CheckBoxMessSevInformationChecked;
                case Severity.Warning:
                    return OptionAccess.BaseOptions.CheckBoxMessSevWarningChecked;
                default:
                    return false;
            }
        }
    }
}
