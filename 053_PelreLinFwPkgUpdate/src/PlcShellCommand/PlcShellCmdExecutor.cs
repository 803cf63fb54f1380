/*
 * Sends one PLC shell command to an online device and returns the parsed reply. Execute checks the
 * command and connection, opens a shell service handler and starts the command asynchronously. It
 * then pumps the Windows Forms message loop until the command completes or the progress callback
 * asks to abort, ends the call and lets the command parse the text. The access code keeper is
 * notified when a command begins and, from the async callback, when it ends. Any failure after the
 * checks is logged and produces an empty result.
 */
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;


namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    public class PlcShellCmdExecutor: IPlcShellCmdExecutor, IShellCmdExecutor
    {
        #region Member Variables

        private static readonly log4net.ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private IAccessCodeKeeper _accessCodeKeeper;
        protected IProgressCallback _progressCallback;
        #endregion

        /****************************************************************************/

        #region Constructors

        public PlcShellCmdExecutor(IOnlineDevice16 onlineDevice, IProgressCallback progressCallback)
        {
            _progressCallback = progressCallback;
            this.OnlineDevice = onlineDevice;
        }
        #endregion

        /****************************************************************************/

        #region Plc Shell Command Executor Operations

        public IOnlineDevice16 OnlineDevice { get; private set; }

        public IDictionary<string,string> Execute(IPlcShellCmd cmd)
        {
            var defaultResult = new Dictionary<string, string>();
            // PreCheck runs outside the try, so its exceptions reach the caller;
            // ExecutePlcShellCmd in FirmwareUpdateService catches the two device exceptions and
            // maps them to status codes.
            PreCheck(cmd);

            try
            {
                bool isAbort = false;
                // Create service handle
                var serviceHandler = OnlineDevice.CreatePLCShellServiceHandler();
                if (_progressCallback != null)
                {
                    // Progress is reported as a one-step task, set to 0 here and to 1 on normal
                    // completion.
                    _progressCallback.NextTask("Execute command", 1, "");
                    _progressCallback.TaskProgress("", 0);
                }

                log.DebugFormat(System.Globalization.CultureInfo.CurrentCulture, 
                    "OnBeginExecuteShellCommand, cmd ={0}", cmd.ToString());
                // Tells the keeper before the command starts; the matching end notification is
                // made from the completion callback.
                OnBeginExecuteShellCommand(cmd.ToString());
                // The execution of the plc shell command is performed in
                // an a-synchronous manner in the case of this service.
                // Note: conversion to ASCII code is performed and
                //       a terminator character is added.
                //       Do NOT call this method more than once
                //       before calling EndExecuteShelLCommand!
                IAsyncResult result = serviceHandler.BeginExecuteShellCommand(
                                                        (IAsyncResult result2) =>
                                                        {
                                                            OnEndExecuteShellCommand(cmd.ToString(), result2);
                                                            log.DebugFormat(System.Globalization.CultureInfo.CurrentCulture,
                                                                 "OnEndExecuteShellCommand, cmd ={0}", cmd.ToString());
                                                        },
                                                        serviceHandler,
                                                        cmd.ToString());

                // Polls without blocking: each pass checks for an abort request and calls
                // DoEvents, so the UI keeps processing messages while the command runs.
                while (!(result.IsCompleted) && !(isAbort))
                {
                    if (_progressCallback != null && _progressCallback.Aborting)
                    {
                        // Cancellation was requested
                        isAbort = true;
                        // On abort the progress shows a cancel task and CancelCommand is issued
                        // once, since isAbort ends the loop.
                        _progressCallback.NextTask("Cancel command", 1, "");
                        _progressCallback.TaskProgress("", 0);
                        // Cancel the shell command (will break out of loop)
                        serviceHandler.CancelCommand(result);
                    }
                    // Give other ascynchronous operations the chance
                    // to run before running the update loop again.
                    // Wait(result) would also work, but DoEvents is used
                    // to avoid blocking behaviour
                    Application.DoEvents();
                }
                // Completion progress is skipped after an abort.
                if (!isAbort)
                    _progressCallback?.TaskProgress("", 1);

                // EndExecuteShellCommand is called even after a cancel; if it throws, the catch
                // below logs it and an empty result is returned.
                string strResult = serviceHandler.EndExecuteShellCommand(result);
                // The command parses the raw reply, for example into a "StatusCode" entry for
                // PlcShellCmdBase.
                return cmd.GetResults(strResult);
            }
            catch (System.Exception e)
            {
                log.ErrorFormat(System.Globalization.CultureInfo.CurrentCulture, 
                    "Failed to execute PlcShellCommand {0}: {1}", cmd.Command, e.Message);
            }
            finally
            {
                // Finish runs on success, abort and failure alike.
                _progressCallback?.Finish();
            }

            // An empty dictionary, which PlcShellCmdBase.GetStatusCode maps to CommunicationError.
            return defaultResult;
        }

        private void PreCheck(IPlcShellCmd cmd)
        {
            if(cmd == null)
            {
                log.ErrorFormat(System.Globalization.CultureInfo.CurrentCulture, "cmd is null");
                throw new ArgumentNullException("cmd");
            }

            if(OnlineDevice == null)
            {
                log.ErrorFormat(System.Globalization.CultureInfo.CurrentCulture, "OnlineDevice object is null");
                throw new InvalidOnlineConfigException("OnlineDevice object is not initialized");
            }

            if(!OnlineDevice.IsConnected)
            {
                log.ErrorFormat(System.Globalization.CultureInfo.CurrentCulture, "Online device is disconnected");
                // A disconnected device raises DeviceNotConnectedException carrying the device's
                // string form.
                throw new DeviceNotConnectedException(OnlineDevice.ToString());
            }
        }

        private void OnBeginExecuteShellCommand(string sCmd)
        {
            AccessCodeKeeper?.OnBeginExecuteShellCommand(this, sCmd);
        }
        
        private void OnEndExecuteShellCommand(string sCmd, IAsyncResult result)
        {
            AccessCodeKeeper?.OnEndExecuteShellCommand(sCmd, result);
        }

         #endregion

         /****************************************************************************/

        #region Protected Methods

        protected virtual IAccessCodeKeeper AccessCodeKeeper
        {
            get
            {
                // Refetched from the environment whenever the cached keeper is missing or
                // disposed.
                if (_accessCodeKeeper == null || _accessCodeKeeper.Disposed)
                {
                    //extension will do the release.
                    _accessCodeKeeper = APEnvironment.AccessCodeKeeper;
                }

                return _accessCodeKeeper;
            }
        }
        #endregion   
    }
} // namespace
