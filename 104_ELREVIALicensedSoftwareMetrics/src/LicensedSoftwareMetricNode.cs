using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using ELREVIA.LicensedSoftwareMetrics.Model;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LicenseManagement;

namespace ELREVIA.LicensedSoftwareMetrics
{
    /// <summary>
    /// Node for one metric of a provider. Column 0 holds the name, column 1 the project size,
    /// column 3 the value read from the device, and columns 2 and 4 are left blank here.
    /// </summary>
    [DebuggerDisplay("LicensedSoftwareMetricNode: {_lsm.Description}: Size = {_lsm.Size}")]
    internal class LicensedSoftwareMetricNode : AbstractLicensedSoftwareMetricNode, ITreeTableNode2, ITreeTableNode, IExpansionPreservableTreeTableNode
    {
        private readonly ILicensedSoftwareMetric _lsm;
        private readonly ILicensedSoftwareMetricProvider2 _lsmProvider2;
        //Specific SW metric image
        protected Image _image;
        
        private static readonly Image s_ImageEmpty = Bitmap.FromHicon(Utils.GetIcon("Empty").Handle);

        internal LicensedSoftwareMetricNode(LicensedSoftwareMetricsTreeTableModel model, ILicensedSoftwareMetricProvider lsmProvider, ILicensedSoftwareMetric lsm, ITreeTableNode parent)
            : base(model, lsmProvider)
        {
            _lsm = lsm;
            Parent = parent;
            _lsmProvider2 = lsmProvider as ILicensedSoftwareMetricProvider2;

            _childNodes = CreateChildNodes(model, lsmProvider, lsm?.SubMetrics, this);

            // icon for current license metric
            // determine the icon for the node itself first
            Icon icon = ((IDisplayableLicensedSoftwareMetricsItem)lsmProvider).Icon == null ? Utils.GetIcon("Empty") : lsm?.Icon;
            // non, then we use the symbol we have ==> it is the {Empty} symbol
            if (icon == null)
            {
                icon = Utils.GetIcon("Empty");
            }
            _image = Bitmap.FromHicon(icon.Handle);
        }

        internal virtual string AffectedApplication { get { return _lsm.Description; } }

        internal Guid ObjectGuid
        {
            get
            {
                return _lsm.ObjectGuid;
            }
        }

        // It may occur that we have not received the value from device. This happens normally for the first display after adding
        // images to application. To inform the user that we have not read this information, we will display in this case "Unknown" 
        // or "unbekannt" as a value for the device. For each view where we want to display the metric value from the device we need a own column.
        internal ulong? MetricSizeOnDevice { get; set; }
        
        #region ITreeTableNode2

        public virtual object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return new IconLabelTreeTableViewCellData(_image, _lsm.Description);
                case 1:
                    string metricSize = Strings.NotApplicable;
                    if (_lsm.Size != null)
                    {
                        // Casting to long reinterprets sizes above long.MaxValue as negative
                        // numbers.
                        metricSize = CombineSizeWithUnit((long) _lsm.Size.Value, _lsm.Unit);
                    }
                    return new IconLabelTreeTableViewCellData(s_ImageEmpty, metricSize);
                case 3:
                    
                    if (MetricSizeOnDevice != null)
                    {
                        return  CombineSizeWithUnit((long) MetricSizeOnDevice.Value, _lsm.Unit);
                    }
                    // Providers without ILicensedSoftwareMetricProvider2 cannot match a product
                    // code, so they show a not-supported text instead of a blank.
                    if (_lsmProvider2 == null)
                    {
                        return Strings.NotYetSupported;
                    }
                    break;
                case 4:
                    return string.Empty;
                case 2:
                    return string.Empty;
                default:
                    // Any column outside 0 to 4 throws.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }

            return string.Empty;
        }

        
        public string GetToolTipText(int nColumnIndex)
        {
            if (1 == nColumnIndex && _lsmProvider2 != null)
            {
                return _lsmProvider2.GetMetricSizeToolTipText(true);
            }
            if (3 == nColumnIndex && !IsSizeOnDeviceUpToDate)
            {
                return Strings.SizeOnDeviceNotUpToDateHint;
            }
            return string.Empty;
        }

        public bool Ready
        {
            get
            {
                return true;
            }
        }
        
        #endregion

        #region INotifyTreeTableNode

        public string NodeLabel
        {
            get { return _lsm.Description; }
        }
        
        #endregion

        internal override bool IsUpToDate(int nColumnIndex)
        {
            //REQUIRED - We only need to change the these columns: AffectedApplication and Size
            if (nColumnIndex != 0 && 1 != nColumnIndex)
            {
                return base.IsUpToDate(nColumnIndex);
            }

            //Determine, if the associated application is compiled
            ILMCompiledApplicationSet set = APEnvironment.LMServiceProvider.CompileService.CompiledApplicationSets.FirstOrDefault(
                (cas) => { return (cas != null && cas.ApplicationGuid == this.ObjectGuid); });
            //If application is not even compiled, then we want not to display it as outdated
            if (set == null)
            {
                return true;
            }

            //Determine, if this application is uptodate
            try
            {
                return APEnvironment.LMServiceProvider.CompileService.IsUpToDate(this.ObjectGuid);
            }
            catch (InvalidObjectGuidException)    //We ignore this error if the:
            {                                     //- the object is not yet installed or
                return false;                     //- lib repository is in error
            }
        }

        internal override void ApplyLicenseLimits(DeviceLicenseInfo deviceLicenseInfo)
        {
            //The device licenses are not applied directly at this level!
        }
        
        internal override void ApplyConsumedLicenseMetrics(IEnumerable<ApplicationDeviceLicenseMetric> metricsOnPlc)
        {
            // Matches by description against the application name the PLC reports, so a renamed
            // application matches only after the next read.
            ApplicationDeviceLicenseMetric apllicationDlm = metricsOnPlc.FirstOrDefault(
                (ApplicationDeviceLicenseMetric appDlm) => { return appDlm.ApplicationName == _lsm.Description; });
            
            ILicensedSoftwareMetricProvider2 licSwMetricProvider2 = LicensedSoftwareMetricProvider as ILicensedSoftwareMetricProvider2;

            // If the application is missing on the PLC, the value is cleared. If the provider
            // lacks version 2, the old value is left as it was.
            if (apllicationDlm == null)
            {
                this.MetricSizeOnDevice = null;
            }
            else if (licSwMetricProvider2 != null)
            {
                DeviceLicenseMetric dlm = apllicationDlm.Metrics.FirstOrDefault((DeviceLicenseMetric dlmLocal) => { return dlmLocal.ProductCode == licSwMetricProvider2.ProductCode; });
                MetricSizeOnDevice = (dlm != null) ? dlm.MetricValue : (ulong?)null;
            }


            //The consumption and limit size values may have changed -> update GUI
            _model.RaiseChanged(Parent, this);
        }
    }
}
