// Stand-in of the host (IDE core) type ILicensedSoftwareMetricCheckableDuringDownload: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online.OnlineManager
{
    /// <summary>A figure of an application that the download checks against the device's licences.</summary>
    public interface ILicensedSoftwareMetricCheckableDuringDownload
    {
        /// <summary>The licence's product code; -1 marks a figure that cannot be trusted.</summary>
        int ProductCode { get; }

        long Value { get; }

        uint ConversionFactor { get; }
    }
}
