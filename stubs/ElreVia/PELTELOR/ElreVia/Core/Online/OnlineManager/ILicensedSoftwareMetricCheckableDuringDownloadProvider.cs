// Stand-in of the host (IDE core) type ILicensedSoftwareMetricCheckableDuringDownloadProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online.OnlineManager
{
    /// <summary>A plug-in the online manager asks, before a download, for a figure of the application.</summary>
    public interface ILicensedSoftwareMetricCheckableDuringDownloadProvider
    {
        ILicensedSoftwareMetricCheckableDuringDownload GetMetricForApplication(int iProjectHandle, Guid gdApp);
    }
}
