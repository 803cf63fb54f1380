/*
 * Groups the metric values read from the device for one application, appended in arrival order and
 * exposed as an enumerable. The subclass carries an empty application name and no metrics, and
 * serves as a distinct type for consumption values the device does not support.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ELREVIA.LicensedSoftwareMetrics.Model
{
	[DebuggerDisplay("Application: {ApplicationName}")]
	internal class ApplicationDeviceLicenseMetric
	{
		internal ApplicationDeviceLicenseMetric(string stApplicationName)
		{
			ApplicationName = stApplicationName;
			_lstMetrics = new List<DeviceLicenseMetric>();
		}

		internal void AddDeviceLicenseMetric(DeviceLicenseMetric metric)
		{
			_lstMetrics.Add(metric);
		}

		internal string ApplicationName { get; private set; }

		internal IEnumerable<DeviceLicenseMetric> Metrics => _lstMetrics;

		private readonly List<DeviceLicenseMetric> _lstMetrics;
	}

	/// <summary>
	/// Callers can recognise this case by its type instead of by its empty name.
	/// </summary>
	internal class ConsumedMetricValuesNotSupported : ApplicationDeviceLicenseMetric
	{
		internal ConsumedMetricValuesNotSupported() : base(String.Empty)
		{
		}
	}
}
