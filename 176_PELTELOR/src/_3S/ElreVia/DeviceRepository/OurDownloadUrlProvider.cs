/*
 * Builds candidate download URLs for a device, one per configured server. Each Uri is wrapped in
 * DevicesDownloadInfo, which only holds that URL.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceRepository
{
    [TypeGuid("{E37BA526-A5BD-471F-A259-622870774F6C}")]
    public class OurDownloadUrlProvider : IDeviceDownloadUrlProvider
    {
        public IDevicesDownloadInfo[] GetDownloadUrls(IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo)
        {
            LList<IDevicesDownloadInfo> urls = new LList<IDevicesDownloadInfo>();
            ArrayList servers = OptionsHelper.DevicesDownloadServers;
            for (int i = 0; i < servers.Count; i++)
            {
                string server = servers[i] as string;
                if (!String.IsNullOrWhiteSpace(server))
                {
                    string url = String.Format("{0}/{1}/{2}/{3}", server.TrimEnd('\\', '/'), deviceIdentification.Type, deviceIdentification.Id, deviceIdentification.Version);
                    try
                    {
                        // A string that is not a valid absolute URI makes the constructor throw,
                        // and that server is skipped.
                        Uri uri = new Uri(url);
                        if (uri != null)
                        {
                            urls.Add(new DevicesDownloadInfo(uri));
                        }
                    }
                    catch
                    {

                    }
                }
            }
            // Servers that differ only in trailing slashes produce the same URL and end up as one
            // entry.
            return urls.Distinct(new DeviceDownloadInfoComparer()).ToArray();
        }
    }

    class DevicesDownloadInfo : IDevicesDownloadInfo
    {
        public DevicesDownloadInfo(Uri downloadUrl)
        {
            _downloadUrl = downloadUrl;
        }

        System.Uri _downloadUrl;
        public Uri DownloadUrl
        {
            get { return _downloadUrl; }
        }
    }
}
