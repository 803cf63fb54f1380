/*
 * Supplies the download check with an application's user code size, paired with a product code.
 * The provider asks the shared size storage for the size. Any failure, such as an application with
 * no stored entry, yields the invalid product code together with the largest possible size. The
 * metric object is an immutable carrier of those two values plus a megabyte conversion factor.
 */
using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online.OnlineManager;

namespace ELREVIA.LicensedSoftwareMetrics
{
    [TypeGuid("{2EC3CB5C-3313-4EDC-85FB-A6FB6B4599DD}")]
    public class ApplicationCodesizeCheckableDuringDownloadProvider : ILicensedSoftwareMetricCheckableDuringDownloadProvider
    {
        internal const int c_WibuProductCode = 5001;
        internal const int c_InvalidProductCode = -1;
        /// <summary>
        /// 1024 * 1024 = 1,048,576 bytes per megabyte.
        /// </summary>
        internal const int c_ConversionFactorMB = 1024 * 1024;

        public ILicensedSoftwareMetricCheckableDuringDownload GetMetricForApplication(int iProjectHandle, Guid gdApp)
        {
            try
            {
                // The storage returns an int, which is widened to long here.
                long size = UserCodesizeMetricStorage.Instance.SizeOfApplication(gdApp);
                return new ApplicationCodesizeCheckableDuringDownload(c_WibuProductCode, size);
            }
            catch
            {
                // Any exception is mapped to product code -1 and Int64.MaxValue, the largest value
                // a long can hold, so the caller gets a value rather than an exception.
                return new ApplicationCodesizeCheckableDuringDownload(c_InvalidProductCode, Int64.MaxValue);
            }
        }
    }

    public class ApplicationCodesizeCheckableDuringDownload : ILicensedSoftwareMetricCheckableDuringDownload
    {
        #region c'ctor
        public ApplicationCodesizeCheckableDuringDownload(int productCode, long codeSize)
        {
            this.ProductCode = productCode;
            this.Value = codeSize;
        }
        #endregion

        #region ILicensedSoftwareMetricCheckableDuringDownload implementation
        public int ProductCode { get; }

        public long Value { get; }

        public uint ConversionFactor
        {
            get { return ApplicationCodesizeCheckableDuringDownloadProvider.c_ConversionFactorMB; }
        }
        #endregion
    }
}
