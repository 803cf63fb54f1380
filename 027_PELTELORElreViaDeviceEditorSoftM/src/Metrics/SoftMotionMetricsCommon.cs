/*
 * Shared constants and state for SoftMotion license metrics: the conversion factor, sort indexes,
 * product codes and the licensing switch. LicensingActive compares the current SoftMotion profile
 * version with MinFeatureVersion. Every icon property falls back to the error icon while it is
 * false. InvalidMetricCheckableDuringDownload is what the download check returns when nonzero
 * counts meet inactive licensing.
 */
using MESSAGE = PELTELOR.ElreVia.MessageService.Message;
using System;
using System.Drawing;
using LM = PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorSoftMotion.Properties;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.Metrics
{
    // The host's download licence check lives in Core.Online.OnlineManager; this alias keeps the name from
    // resolving to the OnlineManager plug-in's namespace (PELTELOR.ElreVia.OnlineManager) first.
    using OnlineManager = PELTELOR.ElreVia.Core.Online.OnlineManager;

    static class SoftMotionMetricsCommon
    {
        /// <summary>
        /// Below this profile version the metrics report null sizes and the tooltips show this
        /// version.
        /// </summary>
        internal static readonly Version MinFeatureVersion = new Version(4, 14, 0, 0);

        internal const int CONVERSION_FACTOR = 1;

        internal static class SortOrder
        {
            internal const int AXES_INDEX = 0;
            internal const int AXIS_GROUPS_INDEX = 1;
        }

        internal static class ProductCodes
        {
            internal const int AXES = 12295;
            internal const int AXIS_GROUPS = 12296;
            internal const int INVALID = -1;
        }

        /// <summary>
        /// Evaluated anew on each read, so a profile change takes effect at the next query.
        /// </summary>
        internal static bool LicensingActive
        {
            get => APEnvironment.SoftMotionProfileMgr.CurrentVersion >= MinFeatureVersion;
        }

        internal static Icon ApplicationIcon
        {
            get
            {
                return LicensingActive ? Resources.Application : Resources.Error;
            }
        }

        internal static Icon SoftMotionIcon
        {
            get
            {
                return LicensingActive ? Resources.SoftMotion : Resources.Error;
            }
        }

        internal static Icon AxisIcon
        {
            get
            {
                return LicensingActive ? Resources.SoftMotion : Resources.Error;
            }
        }

        internal static Icon AxisGroupIcon
        {
            get
            {
                return LicensingActive ? Resources.AxisGroupObject : Resources.Error;
            }
        }
    }

    class InvalidMetricCheckableDuringDownload : OnlineManager.ILicensedSoftwareMetricCheckableDuringDownload
    {
        public int ProductCode => SoftMotionMetricsCommon.ProductCodes.INVALID;
        /// <summary>
        /// The maximum long value under product code -1, used when counts exist but licensing is
        /// inactive.
        /// </summary>
        public long Value => long.MaxValue;
        public uint ConversionFactor => SoftMotionMetricsCommon.CONVERSION_FACTOR;
    }
}
