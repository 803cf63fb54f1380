/*
 * Closes the main frame on its UI thread to shut the program down. For a restart, it first
 * prepares start info that launches the same executable with the current profile. The new process
 * is started only from the engine's Exiting handler, after the close has been requested, so the
 * static start info links the two steps.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using ALDARIO.Combivis.Controls.Dialogs;
using Aldario.Common.BaseTypeExtensions;

namespace ALDARIO.Combivis.Utilities.Utilities
{
    [TypeGuid("{B3E660F9-EF43-4E39-B1D7-6A0237AF86A3}")]
    public class ProgramController : IProgramController
    {
        #region private member
        /// <summary>
        /// Static, so it survives between the close request and the Exiting event. Null means a
        /// plain shutdown.
        /// </summary>
        private static ProcessStartInfo _processRestartInfo = null;
        #endregion

        #region interface implementation
        public bool RestartProgram()
        {
            return shutDownOrRestart(doRestart: true);
        }

        public bool ShutDownProgram()
        {
            return shutDownOrRestart(doRestart: false);
        }
        #endregion

        #region helpers
        private bool shutDownOrRestart(bool doRestart)
        {
            bool result = false;
            // Invoke runs the delegate synchronously on the frame's thread, so result is set
            // before it is returned.
            APEnvironment.FrameForm.Invoke((Action)(() =>
            {
                // restart info to null:
                _processRestartInfo = null;
                try
                {
                    string executablePath = Application.ExecutablePath;
                    if (doRestart)
                    {
                        _processRestartInfo = new ProcessStartInfo(executablePath);
                        _processRestartInfo.WindowStyle = ProcessWindowStyle.Normal;
                        // For example, profile Main gives the argument --profile="Main".
                        _processRestartInfo.Arguments = "--profile=\"" + APEnvironment.ProfileName + "\"";
                    }
                    // Removing then adding leaves exactly one subscription, even if this method is
                    // called more than once.
                    APEnvironment.Engine.Exiting -= Engine_Exiting;
                    APEnvironment.Engine.Exiting += Engine_Exiting;
                    APEnvironment.FrameForm.Close();
                    result = true;
                }
                catch (Exception e)
                {
                    // reset restart info (because closing ElreVia failed...
                    _processRestartInfo = null;
                    ALDARIODialogs.ShowMessage("Error", e.GetFullMessage(" "), ALDARIODialogImage.Error);
                    result = false;
                }
            }));
            return result;
        }

        /// <summary>
        /// Unsubscribes first so it runs only once. It starts the prepared process, if any, then
        /// clears the start info.
        /// </summary>
        private void Engine_Exiting()
        {
            APEnvironment.Engine.Exiting -= Engine_Exiting;
            if (_processRestartInfo != null)
            {
                Process.Start(_processRestartInfo);
                _processRestartInfo = null;
            }
        }
        #endregion
    }
}
