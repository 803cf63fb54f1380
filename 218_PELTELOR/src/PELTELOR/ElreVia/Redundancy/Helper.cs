/*
 * Static helpers for the redundancy tools: finding devices by climbing the project tree, opening
 * an adapter picker for one of the two PLCs, getting, connecting and disconnecting the online
 * devices of both PLCs, and finding the redundancy certificate scenario. GetDevices, ConnectDevice
 * and DisconnectDevices are meant to be used in that order: each device found is connected with
 * its own fresh token object, and the same devices and tokens are handed back to disconnect.
 * GetDevices and ConnectDevice return true on error and false on success, with the reason in
 * errorTxt.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Class Helper for Online access
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Scenario for communication certificates
        /// </summary>
        public const string SCENARIO_ENCRYPTED_COMMUNICATION = "CmpSecureChannel";
        /// <summary>
        /// Scenario for application signature certificate
        /// </summary>
        public const string SCENARIO_ENCRYPTED_APPLICATION = "CmpApp";
        /// <summary>
        /// Scenario for opcua server certificate
        /// </summary>
        public const string SCENARIO_OPCUA_SERVER = "CmpOPCUAServer";
        /// <summary>
        /// Scenario for web server certificates
        /// </summary>
        public const string SCENARIO_WEB_SERVER = "CmpWebServer";
        /// <summary>
        /// Scenario for teilnehmer identification
        /// </summary>
        public const string SCENARIO_REDUNDANCY = "Redundancy";


        /// <summary>
        /// Create IP edit control for adapter settings of selected redundancy device
        /// </summary>
        /// <param name="bPlc1"></param>
        /// <param name="settingsPage"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public static IAdapterInfo GetAdapterInfo(bool bPlc1, IRedundancySettingsPage settingsPage, UserControl owner)
        {
            // For plc1 the target is the device above the PLC logic object found by climbing from
            // the settings page's object; for plc2 it is the device object the settings page
            // returns. If nothing is found, gdDevice stays Guid.Empty and is still passed to the
            // adapter factory.
            IMetaObject moDev = settingsPage.GetMetaObject(false);
            IMetaObject moTmp = null;
            Guid gdDevice = Guid.Empty;
            IAdapterInfo ai = null;
            try
            {
                if (bPlc1)
                {
                    //only for plc1 find plc
                    IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(moDev.ProjectHandle, moDev.ObjectGuid);
                    // Stops at the first PLC logic ancestor and reads that object's parent, not
                    // the PLC logic object itself; reaching the root without one leaves moTmp
                    // null.
                    while (moStub.ParentObjectGuid != Guid.Empty)
                    {
                        moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(moDev.ProjectHandle, moStub.ParentObjectGuid);
                        if (typeof(IPlcLogicObject).IsAssignableFrom(moStub.ObjectType))
                        {
                            moTmp = APEnvironment.ObjectMgr.GetObjectToRead(moDev.ProjectHandle, moStub.ParentObjectGuid);
                            break;
                        }
                    }
                }
                else
                {
                    //for plc2 get device
                    moTmp = settingsPage.GetDeviceObject(false).MetaObject;
                }
                if (moTmp != null)
                {
                    gdDevice = moTmp.ObjectGuid;
                }

                DialogResult dr;
                INetworkAdapterFactory naf = APEnvironment.CreateNetworkAdapterFactory();
                // The picker is set to show only the IP address; the adapter it returns becomes
                // the result.
                naf.DisplayIPAddress = true;
                naf.DisplayDefaultGateway = false;
                naf.DisplaySubnetMask = false;
                naf.DisplayMAC = false;
                ai = naf.GetAdapter(gdDevice, "", owner, out dr);

            }
            catch
            {
            }
            // Any exception from the lookup or the dialog is swallowed, and the caller then
            // receives null.
            return ai;
        }

        /// <summary>
        /// get parent device of object
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public static Guid FindParentDeviceGuid(int projectHandle, Guid objectGuid)
        {
            // Climbs parents until a device object is met. Example: for an application under a PLC
            // logic object under a device, the device GUID is returned. It also stops at a root
            // with no device above and returns that root's GUID; Guid.Empty comes back only when a
            // stub lookup yields null.
            IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            while (moStub != null && moStub.ParentObjectGuid != Guid.Empty && !typeof(IDeviceObject).IsAssignableFrom(moStub.ObjectType))
            {
                moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(moStub.ProjectHandle, moStub.ParentObjectGuid);
            }

            if(moStub== null)
            {
                return Guid.Empty;
            }
            return moStub.ObjectGuid;
        }

        /// <summary>
        /// Get the online device objects of both devices (plc1, plc2)
        /// </summary>
        /// <param name="onlineDevicePlc1"></param>
        /// <param name="onlineDevicePlc2"></param>
        /// <param name="errorTxt"></param>
        /// <returns></returns>
        public static bool GetDevices(out IOnlineDevice23 onlineDevicePlc1, out IOnlineDevice23 onlineDevicePlc2, out string errorTxt)
        {
            // Starts as true, so the method returns false only when both online devices were
            // found. With no primary project it returns true with an empty errorTxt; with no
            // active application it returns true with ErrorGettingDevObj.
            bool error = true;
            onlineDevicePlc1 = null;
            onlineDevicePlc2 = null;
            errorTxt = String.Empty;
            Guid gdApplication;
            IProject primaryProj = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProj != null)
            {
                gdApplication = primaryProj.ActiveApplication;
                if (gdApplication != Guid.Empty)
                {
                    IMetaObject moApplication = APEnvironment.ObjectMgr.GetObjectToRead(primaryProj.Handle, gdApplication);
                    IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProj.Handle, moApplication.ObjectGuid);
                    // PLC1 is the device above the first PLC logic ancestor of the active
                    // application.
                    while (moStub.ParentObjectGuid != Guid.Empty)
                    {
                        moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProj.Handle, moStub.ParentObjectGuid);
                        if (typeof(IPlcLogicObject).IsAssignableFrom(moStub.ObjectType))
                        {
                            IDeviceObject6 devObjPlc = APEnvironment.ObjectMgr.GetObjectToRead(primaryProj.Handle, moStub.ParentObjectGuid)?.Object as IDeviceObject6;
                            if (devObjPlc != null)
                            {
                                onlineDevicePlc1 = APEnvironment.OnlineMgr.GetOnlineDevice(devObjPlc.MetaObject.ObjectGuid) as IOnlineDevice23;
                            }
                            break;
                        }
                    }
                    // PLC2 is the device named by a redundancy object directly under the
                    // application; if several match, the last one whose device object can be read
                    // sets the result.
                    foreach (Guid redundancyGuid in moApplication.SubObjectGuids)
                    {
                        moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProj.Handle, redundancyGuid);
                        if (typeof(IRedundancyObject).IsAssignableFrom(moStub.ObjectType))
                        {
                            IMetaObject moReF = APEnvironment.ObjectMgr.GetObjectToRead(primaryProj.Handle, moStub.ObjectGuid);
                            if (moReF != null)
                            {
                                IRedundancyObject redObj = moReF.Object as IRedundancyObject;
                                IDeviceObject6 devObjPlc2 = APEnvironment.ObjectMgr.GetObjectToRead(primaryProj.Handle, redObj.DeviceObjectGuid)?.Object as IDeviceObject6;
                                if (devObjPlc2 != null)
                                {
                                    onlineDevicePlc2 = APEnvironment.OnlineMgr.GetOnlineDevice(devObjPlc2.MetaObject.ObjectGuid) as IOnlineDevice23;
                                }
                            }
                        }
                    }
                }
                if (onlineDevicePlc1 != null && onlineDevicePlc2 != null)
                {
                    error = false;
                }
                else
                {
                    errorTxt = Properties.Resources.ErrorGettingDevObj;
                }
            }
            return error;
        }
        /// <summary>
        /// connect device
        /// </summary>
        /// <param name="onlineDevicePlc"></param>
        /// <param name="plc"></param>
        /// <param name="connectObjectPlc"></param>
        /// <param name="errorTxt"></param>
        /// <returns></returns>
        public static bool ConnectDevice(IOnlineDevice23 onlineDevicePlc, int plc, out object connectObjectPlc, out string errorTxt)
        {
            // Connects through SharedConnect with a new object as the connection token, which the
            // caller keeps for DisconnectDevices. Returns false only if the device reports
            // IsConnected afterwards.
            bool error = true;
            connectObjectPlc = null;
            errorTxt = String.Empty;
            if (onlineDevicePlc != null)
            {
                string addToError = string.Empty;
                try
                {
                    connectObjectPlc = new object();
                    onlineDevicePlc.SharedConnect(connectObjectPlc);
                }
                catch (Exception ex2)
                {
                    addToError = ex2.Message;
                }
                // The connection state is checked even after an exception, and the exception text
                // is appended on a new line. Example: plc 2 not connected after an exception gives
                // ErrorPlcNotConnected formatted with 2, a line break, then the exception text. If
                // the device connected despite an exception, errorTxt starts with the line break
                // while the method still returns false.
                if (onlineDevicePlc.IsConnected)
                {
                    error = false;
                }
                else
                {
                    errorTxt = String.Format(Properties.Resources.ErrorPlcNotConnected, plc);
                }
                if (addToError.Length > 0)
                {
                    errorTxt = String.Format("{0}{1}{2}", errorTxt, Environment.NewLine, addToError);
                }
            }
            else
            {
                errorTxt = Properties.Resources.ErrorGettingDevObj;
            }
            return error;
        }

        /// <summary>
        /// disconnct devices
        /// </summary>
        /// <param name="onlineDevicePlc1"></param>
        /// <param name="onlineDevicePlc2"></param>
        /// <param name="connectObjectPlc1"></param>
        /// <param name="connectObjectPlc2"></param>
        public static void DisconnectDevices(IOnlineDevice23 onlineDevicePlc1, IOnlineDevice23 onlineDevicePlc2, object connectObjectPlc1, object connectObjectPlc2)
        {
            // Each device is disconnected with its own token only when present and connected;
            // failures are ignored, so the second device is still handled after a failure on the
            // first.
            if (onlineDevicePlc1 != null)
            {
                if (onlineDevicePlc1.IsConnected)
                {
                    try
                    {
                        onlineDevicePlc1.SharedDisconnect(connectObjectPlc1);
                    }
                    catch
                    {
                    }
                }
            }
            if (onlineDevicePlc2 != null)
            {
                if (onlineDevicePlc2.IsConnected)
                {
                    try
                    {
                        onlineDevicePlc2.SharedDisconnect(connectObjectPlc2);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Find the certificate scenario of the redundancy component
        /// </summary>
        /// <param name="agent"></param>
        /// <returns>the scenario matching corresondence</returns>
        public static IOnlineX509Scenario GetScenario(IOnlineX509CertificateAgent agent)
        {
            // Returns the first scenario whose component equals SCENARIO_REDUNDANCY, or null when
            // none matches or the agent lists no scenarios.
            System.Collections.Generic.IList<IOnlineX509Scenario> scenarios = agent.ListScenarios();
            if (scenarios != null)
            {
                foreach (IOnlineX509Scenario scenario in scenarios)
                {
                    if (scenario.Component == SCENARIO_REDUNDANCY)
                    {
                        return scenario;
                    }
                }
            }
            return null;
        }
    }
}
