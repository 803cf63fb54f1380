/*
 * Tree row for a device-reported metric that has no project-side metric behind it. The base node
 * is built with a null metric, and the application name, product code and value come from the
 * DeviceLicenseMetricAndApplication record. The row shows the application name with a
 * disabled-application icon, leaves the project size blank and shows the recorded device value in
 * column 3.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using ELREVIA.LicensedSoftwareMetrics.Model;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LicenseManagement;

namespace ELREVIA.LicensedSoftwareMetrics
{
    [DebuggerDisplay("UnknownLicensedSoftwareMetricNode: ProductCode = {_dlm.ProductCode}: MetricValue = {_dlm.MetricValue}")]
    internal class UnknownLicensedSoftwareMetricNode : LicensedSoftwareMetricNode
    {
        private readonly DeviceLicenseMetricAndApplication _dlm;

        /// <summary>
        /// With a null metric, the base constructor receives null sub-metrics and a null metric
        /// icon. The image it builds is replaced by the disabled-application icon set below.
        /// </summary>
        internal UnknownLicensedSoftwareMetricNode(LicensedSoftwareMetricsTreeTableModel model, ILicensedSoftwareMetricProvider lsmProvider, DeviceLicenseMetricAndApplication dlm, ITreeTableNode parent)
            : base(model, lsmProvider, null, parent)
        {
            _dlm = dlm;
            this.MetricSizeOnDevice = dlm.MetricValue;
            Icon icon = Utils.GetIcon("ApplicationDisabledSmall");
            _image = Bitmap.FromHicon(icon.Handle);
        }

        /// <summary>
        /// Columns 2 and 4 fall through to the base, which returns an empty string for both. Any
        /// index other than 0 to 4 throws ArgumentOutOfRangeException there.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return new IconLabelTreeTableViewCellData(_image, _dlm.ApplicationName);

                case 1:
                    //Hide in this case the size of the license metric in the plugin
                    return string.Empty;

                case 3:
                    return CombineSizeWithUnit((long)_dlm.MetricValue, LicensedSoftwareMetricProvider.Unit);

                default:
                    return base.GetValue(nColumnIndex);
            }
        }

        internal override string AffectedApplication
        {
            get
            {
                return _dlm.ApplicationName;
            }
        }

        /// <summary>
        /// Because this always returns true, the renderers never gray this row on the up-to-date
        /// check; they gray it through their type check instead.
        /// </summary>
        internal override bool IsUpToDate(int nColumnIndex)
        {
            //return always true so that this value will not be view as disabled
            return true;
        }

        /// <summary>
        /// Matches first by application name, then by product code. If either match is missing,
        /// MetricSizeOnDevice keeps its previous value and no change is raised. The base class
        /// instead clears the value when the application is missing.
        /// </summary>
        internal override void ApplyConsumedLicenseMetrics(IEnumerable<ApplicationDeviceLicenseMetric> metricsOnPlc)
        {
            //Determine metric of this application on the device
            ApplicationDeviceLicenseMetric applicationDlm = metricsOnPlc.FirstOrDefault((appDlm) => { return appDlm.ApplicationName == _dlm.ApplicationName; });
            if (applicationDlm != null)
            {
                DeviceLicenseMetric dlmOfPlc = applicationDlm.Metrics.FirstOrDefault((dlm) => { return dlm.ProductCode == _dlm.ProductCode; });
                if (dlmOfPlc != null)
                {
                    this.MetricSizeOnDevice = dlmOfPlc.MetricValue;
                    //The consumption and limit size values may have changed -> update GUI
                    _model.RaiseChanged(this.Parent, this);
                }
            }
        }
    }
}
