/*
 * Reads and sends security settings for a device found by GUID through the online manager. Each
 * method looks up the device, shared-connects with the private _connection token, makes one
 * security call and then, in a finally block, shared-disconnects if the device reports it is
 * connected. Both methods use the same token, and errors from disconnecting are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.SecurityAgent
{
    class SecuritySettingsManager
    {
        /// <summary>
        /// Token object passed to both SharedConnect and SharedDisconnect, so each disconnect is
        /// made with the same object as its connect.
        /// </summary>
        private readonly object _connection = new object();
        /// <summary>
        /// Reads all trust items from target
        /// </summary>
        /// <param name="objectGuid">device object</param>
        /// <returns>trust items</returns>
        internal IList<ISecuritySetting> ReadSecuritySettings(Guid objectGuid)
        {
            IOnlineDevice3 onlineDevice = null;

            // Starts empty so the caller gets an empty list, not null, when the device is missing
            // or lacks the security interface.
            IList<ISecuritySetting> trustItems = new List<ISecuritySetting>();

            try
            {
                onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(objectGuid) as IOnlineDevice3;

                if (onlineDevice != null && onlineDevice is IOnlineDeviceSecurity)
                {
                    onlineDevice.SharedConnect(_connection);
                    trustItems = ((IOnlineDeviceSecurity)onlineDevice).ReadSecuritySettings();
                }
            }
            finally
            {
                // Runs even when reading throws; a disconnect error is swallowed so it does not
                // replace the original exception or the result.
                if (onlineDevice != null && onlineDevice.IsConnected)
                {
                    try
                    {
                        onlineDevice.SharedDisconnect(_connection);
                    }
                    catch
                    {
                    }
                }
            }

            return (trustItems);
        }

        internal void SendSecuritySettings(IList<ISecuritySetting> settings, Guid objectGuid)
        {
            IOnlineDevice3 onlineDevice = null;

            try
            {
                onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(objectGuid) as IOnlineDevice3;

                if (onlineDevice != null)
                {
                    IOnlineDeviceSecurity trustManager = onlineDevice as IOnlineDeviceSecurity;
                    // No connection is opened and nothing is sent when the device does not
                    // implement IOnlineDeviceSecurity.
                    if (trustManager != null)
                    {
                        onlineDevice.SharedConnect(_connection);
                        trustManager.SendSecuritySettings(settings, true);
                    }
                }
            }
            finally
            {
                if (onlineDevice != null && onlineDevice.IsConnected)
                {
                    try
                    {
                        onlineDevice.SharedDisconnect(_connection);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
