/*
 * Writes a redundancy object's settings to its two paired controllers and reports the result for
 * each one. Execute finds the first controller through the ancestor chain and the second through
 * the device reference held by the redundancy object, then passes both to WriteSettings, which
 * also accepts an optional settings page as the source of the object. WriteSettings opens a shared
 * connection to each controller and writes the redundancy settings to them one after the other,
 * keeping the UI responsive while it waits. It then writes the visualization redundancy parameters
 * where the runtime supports them, stamps each controller's identity number and posts errors. A
 * final pass flags questionable visualization values, and a finally block releases the
 * connections, the progress dialog and the wait cursor however the write ended.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Redundancy.VisuRedundancy;
using System;
using PELTELOR.ElreVia.RedundancyObject;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Command that writes redundancy settings to both controllers; it can be run from the UI
    /// through Execute or from a batch with the two words in BATCH_CMD.
    /// </summary>
    [TypeGuid("{98F771A1-2F58-4923-AFCB-F385AD179726}")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_edt_redundancy_settings_common.htm")]
    public class WriteSettingsCommand : AbstractRedundancySettingsCommand, IStandardCommand2, IStandardCommand, ICommand
    {
        public override string Name
        {
            get { return Properties.Resources.WriteSettingsCommandName; }
        }

        public override string Description
        {
            get { return Properties.Resources.WriteSettingsCommandDescription; }
        }
        /// <summary>
        /// Batch command tokens, in order, under which this command is registered for scripted use.
        /// </summary>
        private static readonly string[] BATCH_CMD = new string[]
        {
            "redundancy",
            "writesettings"
        };

        public override string[] BatchCommand
        {
            get { return BATCH_CMD; }
        }
        /// <summary>
        /// Resolves both online devices for the redundancy object with the given guid and delegates
        /// all connecting, writing and reporting to WriteSettings. Either device may stay null;
        /// WriteSettings reports a null device as a connection error for that controller.
        /// </summary>
        public override void Execute(Guid guidObject)
        {
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject metaRedundancyObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject);
            IRedundancyObject robj = (metaRedundancyObject.Object as IRedundancyObject);

            IApplicationObject parentObject = (APEnvironment.ObjectMgr.GetObjectToRead(metaRedundancyObject.ProjectHandle, metaRedundancyObject.ParentObjectGuid).Object as IApplicationObject);


            IOnlineDevice8 onlineDevicePlc1 = null;
            IOnlineDevice8 onlineDevicePlc2 = null;

            //get parent plc logic object
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(metaRedundancyObject.ProjectHandle, metaRedundancyObject.ObjectGuid);
            // Walks up the object tree from the redundancy object toward the root and stops at the
            // first PLC logic ancestor. The controller device is that logic object's parent. If no
            // such ancestor exists, the loop ends at the root and onlineDevicePlc1 stays null.
            while (mos.ParentObjectGuid != Guid.Empty)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(metaRedundancyObject.ProjectHandle, mos.ParentObjectGuid);
                if (typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
                {
                    IDeviceObject6 devObj = APEnvironment.ObjectMgr.GetObjectToRead(metaRedundancyObject.ProjectHandle, mos.ParentObjectGuid).Object as IDeviceObject6;
                    // The logic object's parent is not a device, so PLC 1 is left unresolved and
                    // the search stops instead of looking higher up.
                    if (devObj == null)
                    {
                        break;
                    }
                    onlineDevicePlc1 = APEnvironment.OnlineMgr.GetOnlineDevice(devObj.MetaObject.ObjectGuid) as IOnlineDevice8;
                    break;
                }
            }


            // PLC 2 is the device the redundancy object points to. The existence check keeps a
            // stale or deleted reference from being read; in that case PLC 2 stays null.
            if (APEnvironment.ObjectMgr.ExistsObject(metaRedundancyObject.ProjectHandle, robj.DeviceObjectGuid))
            {
                IDeviceObject6 devObj = APEnvironment.ObjectMgr.GetObjectToRead(metaRedundancyObject.ProjectHandle, robj.DeviceObjectGuid).Object as IDeviceObject6;
                if (devObj != null)
                {
                    onlineDevicePlc2 = APEnvironment.OnlineMgr.GetOnlineDevice(devObj.MetaObject.ObjectGuid) as IOnlineDevice8;
                }
            }

            WriteSettings(null, onlineDevicePlc1, onlineDevicePlc2, guidObject);
        }

        /// <summary>
        /// Connects to both controllers, writes the settings and reports every failure through the
        /// message service. Pass a page to read the redundancy object through that page, or null to
        /// read it from the object manager by guid. If both devices are null, it returns at once
        /// and posts no messages, so the previous configuration messages are kept.
        /// </summary>
        internal static void WriteSettings(RedundancySettingsPage page, IOnlineDevice8 onlineDevicePlc1, IOnlineDevice8 onlineDevicePlc2, Guid guidRedundancyObject)
        {
            if (onlineDevicePlc1 == null && onlineDevicePlc2 == null)
            {
                return;
            }

            // Clears the redundancy configuration messages from earlier runs, so the messages
            // CheckVisuParams adds at the end describe only this write.
            APEnvironment.MessageStorage.ClearMessages(new RedundancyConfigMessageCategory());

            IMetaObject metaRedundancyObject;

            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (page != null)
            {
                metaRedundancyObject = page.GetMetaObject(false);
            }
            else
            {
                metaRedundancyObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidRedundancyObject);
            }
            IRedundancyObject robj = (metaRedundancyObject.Object as IRedundancyObject);

            IMetaObject metaParentObject = APEnvironment.ObjectMgr.GetObjectToRead(metaRedundancyObject.ProjectHandle, metaRedundancyObject.ParentObjectGuid);
            IApplicationObject4 parentObject = (metaParentObject.Object as IApplicationObject4);
            // The lock timeout is read from the settings for the parent application and is passed
            // to both writes.
            uint lockTimeout = robj.Settings.GetLockTimeout(metaParentObject.ProjectHandle, metaParentObject.ObjectGuid);

            IProgressCallback progressCback = null;
            // Fresh objects serve as tokens for SharedConnect. The same token is passed to
            // SharedDisconnect in the finally block, so these are declared outside the try.
            object entryID1 = null;
            object entryID2 = null;
            try
            {

                Cursor.Current = Cursors.WaitCursor;

                bool error1 = false;
                string exceptionMessage1 = string.Empty;
                bool error2 = false;
                string exceptionMessage2 = string.Empty;
                // Connection phase: each controller gets its own error flag and message. A thrown
                // exception stores its message. A call that returns without connecting stores the
                // not-connected text. A null device sets the flag with no message, which leads to
                // the generic error text later.
                if (onlineDevicePlc1 != null)
                {
                    try
                    {
                        entryID1 = new object();
                        onlineDevicePlc1.SharedConnect(entryID1);
                    }
                    catch (Exception ex)
                    {
                        error1 = true;
                        exceptionMessage1 = ex.Message;
                    }

                    if (!onlineDevicePlc1.IsConnected && !error1)
                    {
                        error1 = true;
                        exceptionMessage1 = Properties.Resources.ErrorNotConnected;
                    }

                }
                else
                {
                    error1 = true;
                }

                if (onlineDevicePlc2 != null)
                {
                    try
                    {
                        entryID2 = new object();
                        onlineDevicePlc2.SharedConnect(entryID2);
                    }
                    catch (Exception ex)
                    {
                        error2 = true;
                        exceptionMessage2 = ex.Message;
                    }

                    if (!onlineDevicePlc2.IsConnected && !error2)
                    {
                        error2 = true;
                        exceptionMessage2 = Properties.Resources.ErrorNotConnected;
                    }
                }
                else
                {
                    error2 = true;
                }

                RedundancyServiceHandler rsh1 = null;
                IAsyncResult iar1 = null;
                RedundancyServiceHandler rsh2 = null;
                IAsyncResult iar2 = null;
                bool error1write = false;
                string exceptionMessage1write = string.Empty;
                bool error2write = false;
                string exceptionMessage2write = string.Empty;
                // The write phase runs if at least one controller is connected. If both failed, it
                // is skipped and only the connection errors are reported below.
                if (!error1 || !error2)
                {
                    string thumbprint1 = string.Empty;
                    string thumbprint2 = string.Empty;
                    progressCback = APEnvironment.Engine.StartLengthyOperation();
                    // The progress dialog cannot be aborted because the asynchronous writes below
                    // are never cancelled.
                    progressCback.Abortable = false;
                    progressCback.NextTask(Properties.Resources.StateWriteSettingsText, 3, string.Empty);

                    IRedundancySettings6 settings6 = robj.Settings as IRedundancySettings6;
                    // Certificate thumbprints are needed only when the visualization link uses
                    // TLS. They are fetched only for connected controllers, so a failed controller
                    // leaves its thumbprint empty.
                    if (settings6 != null && settings6.VisuSettings?.TCPSettings != null && settings6.VisuSettings.TCPSettings.UseTLS)
                    {
                        if (!error1)
                            thumbprint1 = GetThumbprint(onlineDevicePlc1 as IOnlineDevice23);

                        if (!error2)
                            thumbprint2 = GetThumbprint(onlineDevicePlc2 as IOnlineDevice23);
                    }

                    if (!error1)
                    {
                        rsh1 = new RedundancyServiceHandler(onlineDevicePlc1);
                        // The trailing true marks this write as the one for PLC 1; the PLC 2 write
                        // below passes false with otherwise identical arguments.
                        iar1 = rsh1.BeginWriteSettings(null, null, robj.Settings, parentObject.ApplicationName, lockTimeout, true);
                    }

                    // If PLC 1 was not written, iar1 is null, which counts as finished and still
                    // advances the progress by one step. The loop then checks completion every 100
                    // ms and calls Application.DoEvents, so the UI thread keeps handling messages
                    // while the write runs.
                    bool finished = false;
                    if (iar1 == null)
                    {
                        finished = true;
                    }
                    else
                    {
                        finished = iar1.IsCompleted;
                    }
                    if (finished)
                    {
                        progressCback.TaskProgress(string.Empty);
                    }
                    while (!finished)
                    {
                        if (iar1 != null)
                        {
                            finished = iar1.IsCompleted;
                        }
                        if (finished)
                        {
                            progressCback.TaskProgress(string.Empty);
                        }
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(100);
                    }


                    if (rsh1 != null)
                    {
                        try
                        {
                            // A false result from EndWriteSettings marks the write as failed with
                            // no message, so the generic PLC 1 error is shown. An exception
                            // supplies its own message.
                            if (!rsh1.EndWriteSettings(iar1))
                            {
                                error1write = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            error1write = true;
                            exceptionMessage1write = ex.Message;
                        }
                    }

                    if (!error1 && !error1write)
                    {
                        IOnlineDevice23 onlineDev = onlineDevicePlc1 as IOnlineDevice23;
                        if (onlineDev?.RuntimeSystemVersion >= new Version(3, 5, 17, 0))
                        {
                            settings6 = robj.Settings as IRedundancySettings6;
                            // The whole visualization step, including the standard parameters, is
                            // skipped when there are no TCP settings.
                            if (settings6?.VisuSettings?.TCPSettings != null)
                            {
                                VisuRedundancyServiceHandler vrsh = new VisuRedundancyServiceHandler(onlineDev);
                                if (vrsh.WriteStandardParams(settings6.VisuSettings) != VisuRedundancyReply.StandardParamsOk)
                                {
                                    error1write = true;
                                    exceptionMessage1write = Properties.Resources.ErrorWriteSettingsVisu;
                                }

                                // The TCP parameters are written only for a TCP/IP line and only
                                // if the standard parameters were accepted.
                                if (settings6.VisuSettings.LineType == EVisuRedundancyLine.TCPIP && !error1write)
                                {
                                    if (settings6.VisuSettings.TCPSettings.UseTLS)
                                    {
                                        // With TLS, both thumbprints must be present. The local
                                        // one, PLC 1's, is checked first. For example, if PLC 2
                                        // failed to connect, thumbprint2 is empty and PLC 1
                                        // reports the missing peer certificate even though its own
                                        // certificate is available.
                                        if (string.IsNullOrEmpty(thumbprint1))
                                        {
                                            error1write = true;
                                            exceptionMessage1write = Properties.Resources.ErrorWriteSettingsVisuNoCertLoc;
                                        }
                                        else if (string.IsNullOrEmpty(thumbprint2))
                                        {
                                            error1write = true;
                                            exceptionMessage1write = Properties.Resources.ErrorWriteSettingsVisuNoCertPeer;
                                        }
                                    }

                                    // The thumbprints are always passed in PLC 1, PLC 2 order. The
                                    // trailing true tells the handler that this is PLC 1.
                                    if (!error1write && vrsh.WriteTCPParams(settings6.VisuSettings.TCPSettings, thumbprint1, thumbprint2, true) != VisuRedundancyReply.TCPParamsOk)
                                    {
                                        error1write = true;
                                        exceptionMessage1write = Properties.Resources.ErrorWriteSettingsVisuTCP;
                                    }
                                }

                            }
                        }
                    }

                    // PLC 2 is written only after PLC 1's write and visualization steps have
                    // finished. The waiting and error handling below mirror PLC 1.
                    if (!error2)
                    {
                        rsh2 = new RedundancyServiceHandler(onlineDevicePlc2);
                        iar2 = rsh2.BeginWriteSettings(null, null, robj.Settings, parentObject.ApplicationName, lockTimeout, false);
                    }

                    finished = false;
                    if (iar2 == null)
                    {
                        finished = true;
                    }
                    else
                    {
                        finished = iar2.IsCompleted;
                    }
                    if (finished)
                    {
                        progressCback.TaskProgress(string.Empty);
                    }
                    while (!finished)
                    {
                        if (iar2 != null)
                        {
                            finished = iar2.IsCompleted;
                        }
                        if (finished)
                        {
                            progressCback.TaskProgress(string.Empty);
                        }
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(100);
                    }


                    if (rsh2 != null)
                    {
                        try
                        {
                            if (!rsh2.EndWriteSettings(iar2))
                            {
                                error2write = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            error2write = true;
                            exceptionMessage2write = ex.Message;
                        }
                    }

                    if (!error2 && !error2write)
                    {
                        // Same version gate as PLC 1, but reached through the IOnlineDevice17
                        // interface.
                        IOnlineDevice17 onlineDev = onlineDevicePlc2 as IOnlineDevice17;
                        if (onlineDev?.RuntimeSystemVersion >= new Version(3, 5, 17, 0))
                        {
                            settings6 = robj.Settings as IRedundancySettings6;
                            if (settings6?.VisuSettings?.TCPSettings != null)
                            {
                                VisuRedundancyServiceHandler vrsh = new VisuRedundancyServiceHandler(onlineDev);
                                if (vrsh.WriteStandardParams(settings6.VisuSettings) != VisuRedundancyReply.StandardParamsOk)
                                {
                                    error2write = true;
                                    exceptionMessage2write = Properties.Resources.ErrorWriteSettingsVisu;
                                }

                                if (settings6.VisuSettings.LineType == EVisuRedundancyLine.TCPIP && !error2write)
                                {
                                    if (settings6.VisuSettings.TCPSettings.UseTLS)
                                    {
                                        // From PLC 2's view, thumbprint2 is the local certificate
                                        // and thumbprint1 the peer, so the order of the checks is
                                        // reversed compared with PLC 1.
                                        if (string.IsNullOrEmpty(thumbprint2))
                                        {
                                            error2write = true;
                                            exceptionMessage2write = Properties.Resources.ErrorWriteSettingsVisuNoCertLoc;
                                        }
                                        else if (string.IsNullOrEmpty(thumbprint1))
                                        {
                                            error2write = true;
                                            exceptionMessage2write = Properties.Resources.ErrorWriteSettingsVisuNoCertPeer;
                                        }
                                    }

                                    // The thumbprint arguments keep the PLC 1, PLC 2 order. Only
                                    // the trailing false tells the handler that this is PLC 2.
                                    if (!error2write && vrsh.WriteTCPParams(settings6.VisuSettings.TCPSettings, thumbprint1, thumbprint2, false) != VisuRedundancyReply.TCPParamsOk)
                                    {
                                        error2write = true;
                                        exceptionMessage2write = Properties.Resources.ErrorWriteSettingsVisuTCP;
                                    }
                                }

                            }
                        }
                    }
                }


                // Reporting phase. A connection failure is shown with a colon and a space before
                // its message. A write failure puts the message on a new line. Each uses the same
                // per-controller message key.
                if (error1)
                {
                    if (string.IsNullOrWhiteSpace(exceptionMessage1))
                    {
                        APEnvironment.MessageService.Error(Properties.Resources.ErrorWriteSettingsPlc1, "ErrorWriteSettingsPlc1");
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(string.Format("{0}: {1}", Properties.Resources.ErrorWriteSettingsPlc1, exceptionMessage1), "ErrorWriteSettingsPlc1");
                    }
                }
                else
                {
                    if (!error1write)
                    {
                        // The identity number is stamped only after every earlier write succeeded:
                        // 1 for PLC 1 and 2 for PLC 2. If it fails, the controller is reported
                        // with the generic error text, since no message is set.
                        error1write = !WriteSettingIntValue(onlineDevicePlc1, CMP_REDUNDANCY, KEY_PLCIDENT, 1);
                    }

                    if (error1write)
                    {
                        if (string.IsNullOrWhiteSpace(exceptionMessage1write))
                        {
                            APEnvironment.MessageService.Error(Properties.Resources.ErrorWriteSettingsPlc1, "ErrorWriteSettingsPlc1");
                        }
                        else
                        {
                            APEnvironment.MessageService.Error(string.Format("{0}:{1}{2}", Properties.Resources.ErrorWriteSettingsPlc1, Environment.NewLine, exceptionMessage1write), "ErrorWriteSettingsPlc1");
                        }
                    }
                }

                if (error2)
                {
                    if (string.IsNullOrWhiteSpace(exceptionMessage2))
                    {
                        APEnvironment.MessageService.Error(Properties.Resources.ErrorWriteSettingsPlc2, "ErrorWriteSettingsPlc2");
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(string.Format("{0}: {1}", Properties.Resources.ErrorWriteSettingsPlc2, exceptionMessage2), "ErrorWriteSettingsPlc2");
                    }
                }
                else
                {
                    if (!error2write)
                    {
                        error2write = !WriteSettingIntValue(onlineDevicePlc2, CMP_REDUNDANCY, KEY_PLCIDENT, 2);
                    }

                    if (error2write)
                    {
                        if (string.IsNullOrWhiteSpace(exceptionMessage2write))
                        {
                            APEnvironment.MessageService.Error(Properties.Resources.ErrorWriteSettingsPlc2, "ErrorWriteSettingsPlc2");
                        }
                        else
                        {
                            APEnvironment.MessageService.Error(string.Format("{0}:{1}{2}", Properties.Resources.ErrorWriteSettingsPlc2, Environment.NewLine, exceptionMessage2write), "ErrorWriteSettingsPlc2");
                        }
                    }
                }


                // Runs only when no exception escaped above, even if one or both controllers
                // reported errors. Its findings go to the message category cleared at the start.
                CheckVisuParams(robj.Settings as IRedundancySettings6);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(string.Format(Properties.Resources.ErrorWriteSettings, ex.Message), "ErrorWriteSettings");
                return;
            }
            finally
            {
                // Disconnects only devices that report a connection, using the same token that was
                // passed to SharedConnect. Exceptions here are swallowed so that the other device,
                // the progress dialog and the cursor are still cleaned up.
                if (onlineDevicePlc1 != null && onlineDevicePlc1.IsConnected)
                {
                    try
                    {
                        onlineDevicePlc1.SharedDisconnect(entryID1);
                    }
                    catch
                    { }
                }
                if (onlineDevicePlc2 != null && onlineDevicePlc2.IsConnected)
                {
                    try
                    {
                        onlineDevicePlc2.SharedDisconnect(entryID2);
                    }
                    catch
                    { }
                }
                if (progressCback != null)
                {
                    progressCback.Finish();
                }
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Identifiers for the tagged online service that sets an integer configuration value, used
        /// only by WriteSettingIntValue. TAG_SET_INT_VALUE_RESPONSE is the response tag it looks
        /// for, and SET_INT_VALUE_REPLY_OK is the reply value it treats as success.
        /// </summary>
        private const ushort SG_SETTINGS = 0x06;
        private const ushort SRV_SET_INT_VALUE = 2;
        private const ushort TAG_SET_INT_VALUE = 0x81;
        private const ushort TAG_COMPONENT = 0x10;
        private const ushort TAG_KEY = 0x11;
        private const ushort TAG_INT_VALUE = 0x12;

        private const ushort TAG_SET_INT_VALUE_RESPONSE = 0x01;

        private const ushort SET_INT_VALUE_REPLY_OK = 0x0000;

        /// <summary>
        /// Component and key under which each controller's identity number, 1 or 2, is stored.
        /// </summary>
        private const string CMP_REDUNDANCY = "CmpRedundancy";
        private const string KEY_PLCIDENT = "PlcIdent";

        /// <summary>
        /// Sets one integer configuration value on the device and returns true only if a response
        /// tag with the expected id carries the OK reply. It returns false if no such tag comes
        /// back or if anything throws, including a null device. The request is one complex tag
        /// holding the component name, the key and the value. The two names are written as ASCII
        /// and padded with zero bytes to the required alignment.
        /// </summary>
        private static bool WriteSettingIntValue(IOnlineDevice5 onlinedevice, string component, string key, int value)
        {
            try
            {
                ITaggedServiceWriter request = onlinedevice.CreateService(SG_SETTINGS, SRV_SET_INT_VALUE);
                IComplexNodeWriter cnw = request.AddComplexTag(TAG_SET_INT_VALUE);

                IDataNodeWriter dataComponent = cnw.AddDataTag(TAG_COMPONENT, ContentAlignment.Align42);
                dataComponent.Write(component, System.Text.Encoding.ASCII);
                dataComponent.AlignWithFillByte(0);
                IDataNodeWriter dataKey = cnw.AddDataTag(TAG_KEY, ContentAlignment.Align42);
                dataKey.Write(key, System.Text.Encoding.ASCII);
                dataKey.AlignWithFillByte(0);

                cnw.AddDataTag(TAG_INT_VALUE, ContentAlignment.Align40).Write(value);

                // Only the first response tag with the matching id is read. Any other tags in the
                // response are skipped.
                foreach (IServiceTagReader response in onlinedevice.ExecuteService(request))
                {
                    if (response.TagId == TAG_SET_INT_VALUE_RESPONSE)
                    {
                        return response.ReadUShort() == SET_INT_VALUE_REPLY_OK;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Returns the controller's certificate thumbprint from its X.509 scenario, or an empty
        /// string in any of these cases: the device is null, it has no certificate agent, there is
        /// no scenario, or the thumbprint is empty. An empty result is what later triggers the
        /// missing-certificate errors.
        /// </summary>
        private static string GetThumbprint(IOnlineDevice23 onlineDev)
        {
            string thumbprint = string.Empty;

            IOnlineX509CertificateAgent x509Agent = onlineDev as IOnlineX509CertificateAgent;
            if (x509Agent != null)
            {
                IOnlineX509Scenario scenario = Helper.GetScenario(x509Agent);
                if (scenario != null)
                {
                    if (!string.IsNullOrEmpty(scenario.PlcThumbprint))
                    {
                        thumbprint = scenario.PlcThumbprint;
                    }
                }
            }

            return thumbprint;
        }

        /// <summary>
        /// Adds informational or warning messages for visualization redundancy values that look
        /// questionable. It does nothing when the settings or their visualization part are null, or
        /// when visualization redundancy is disabled. It never blocks or undoes a write that
        /// already happened.
        /// </summary>
        private static void CheckVisuParams(IRedundancySettings6 settings)
        {
            IVisuRedundancySettings visuSettings = settings?.VisuSettings;
            if (visuSettings != null && visuSettings.Enabled)
            {
                string msg;

                // Repeat counts above 10 are flagged as information only. For example, 11 gets a
                // message and 10 does not.
                if (visuSettings.CmdRepeat > 10)
                {
                    APEnvironment.MessageStorage.AddMessage(new RedundancyConfigMessageCategory(),
                                                            new RedundancyConfigMessage(Severity.Information,
                                                                                        Properties.Resources.WarningRepeat));
                }

                // Each timeout above 60000 gets the same "long time" message, with the name of the
                // affected timeout filled in.
                if (visuSettings.TrsTimeout > 60000u)
                {
                    msg = string.Format(Properties.Resources.WarningLongTime,
                                        Properties.Resources.WarningTrsTimeout);
                    APEnvironment.MessageStorage.AddMessage(new RedundancyConfigMessageCategory(),
                                                            new RedundancyConfigMessage(Severity.Information, msg));
                }

                if (visuSettings.RcvTimeout > 60000u)
                {
                    msg = string.Format(Properties.Resources.WarningLongTime, Properties.Resources.WarningRecTimeout);
                    APEnvironment.MessageStorage.AddMessage(new RedundancyConfigMessageCategory(),
                                                            new RedundancyConfigMessage(Severity.Information, msg));
                }

                // Flags a receive timeout longer than the transmit timeout. For example, a receive
                // timeout of 5000 with a transmit timeout of 3000 adds the "greater than" message
                // naming both.
                if (visuSettings.RcvTimeout > visuSettings.TrsTimeout)
                {
                    msg = string.Format(Properties.Resources.WarningGreat, Properties.Resources.WarningTrsTimeout,
                                        Properties.Resources.WarningRecTimeout);
                    APEnvironment.MessageStorage.AddMessage(new RedundancyConfigMessageCategory(),
                                                            new RedundancyConfigMessage(Severity.Information, msg));
                }

                if (visuSettings.HeartBeatTime > 60000u)
                {
                    msg = string.Format(Properties.Resources.WarningLongTime, Properties.Resources.WarningHeart);
                    APEnvironment.MessageStorage.AddMessage(new RedundancyConfigMessageCategory(),
                                                            new RedundancyConfigMessage(Severity.Information, msg));
                }

                if (visuSettings.WebVisuCmdTimeout > 60000u)
                {
                    msg = string.Format(Properties.Resources.WarningLongTime, Properties.Resources.WarningWebVisu);
                    APEnvironment.MessageStorage.AddMessage(new RedundancyConfigMessageCategory(),
                                                            new RedundancyConfigMessage(Severity.Information, msg));
                }

                // With no TCP settings, the null-conditional produces a null value, the lifted
                // comparison is false, and no message is added. The same holds for the next two
                // checks.
                if (visuSettings.TCPSettings?.ConnActiveTimeout > 60000u)
                {
                    msg = string.Format(Properties.Resources.WarningLongTime,
                                        Properties.Resources.WarningClientConn);
                    APEnvironment.MessageStorage.AddMessage(new RedundancyConfigMessageCategory(),
                                                            new RedundancyConfigMessage(Severity.Information, msg));
                }

                if (visuSettings.TCPSettings?.ConnLineBreakTimeout > 60000u)
                {
                    msg = string.Format(Properties.Resources.WarningLongTime,
                                        Properties.Resources.WarningLineBreak);
                    APEnvironment.MessageStorage.AddMessage(new RedundancyConfigMessageCategory(),
                                                            new RedundancyConfigMessage(Severity.Information, msg));
                }

                // These last two checks use Warning severity instead of Information. They fire
                // when the client connection timeout or the web visualization command timeout is
                // not greater than the standby wait time. For example, a timeout of 2000 with a
                // standby wait time of 2000 is flagged.
                if (visuSettings.TCPSettings?.ConnActiveTimeout <= settings.StandbyWaitTime)
                {
                    msg = string.Format(Properties.Resources.WarningGreat,
                                        Properties.Resources.WarningClientConn,
                                        Properties.Resources.WarningRedundTimeout);
                    APEnvironment.MessageStorage.AddMessage(new RedundancyConfigMessageCategory(),
                                                            new RedundancyConfigMessage(Severity.Warning, msg));
                }

                if (visuSettings.WebVisuCmdTimeout <= settings.StandbyWaitTime)
                {
                    msg = string.Format(Properties.Resources.WarningGreat,
                                        Properties.Resources.WarningWebVisu,
                                        Properties.Resources.WarningRedundTimeout);
                    APEnvironment.MessageStorage.AddMessage(new RedundancyConfigMessageCategory(),
                                                            new RedundancyConfigMessage(Severity.Warning, msg));
                }
            }
        }
    }
}
