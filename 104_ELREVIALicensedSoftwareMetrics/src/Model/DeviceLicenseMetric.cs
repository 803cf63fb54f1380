/*
 * Pairs a product code with a metric value; both are set in the constructor and cannot change
 * afterwards. The subclass adds the owning application's name, so a metric can be handled without
 * its ApplicationDeviceLicenseMetric container.
 */
using System.Diagnostics;

namespace ELREVIA.LicensedSoftwareMetrics.Model
{
	[DebuggerDisplay("ProductCode: {ProductCode}, MetricValue: {MetricValue}")]
	internal class DeviceLicenseMetric
	{
		internal DeviceLicenseMetric(uint uiProductCode, ulong ulMetricValue)
		{
			ProductCode = uiProductCode;
			MetricValue = ulMetricValue;
		}

		internal uint ProductCode { get; private set; }
		internal ulong MetricValue { get; private set; }
	}

	[DebuggerDisplay("ApplicationName: {ApplicationName}, ProductCode: {ProductCode}, MetricValue: {MetricValue}")]
	internal class DeviceLicenseMetricAndApplication : DeviceLicenseMetric
	{
		/// <summary>
		/// Copies the product code and value from an existing metric; the source object is not
		/// kept.
		/// </summary>
		internal DeviceLicenseMetricAndApplication(DeviceLicenseMetric deviceLicenseMetric, string stApplicationName) : base(deviceLicenseMetric.ProductCode, deviceLicenseMetric.MetricValue)
		{
			ApplicationName = stApplicationName;
		}

		internal string ApplicationName { get; private set; }
	}
}
