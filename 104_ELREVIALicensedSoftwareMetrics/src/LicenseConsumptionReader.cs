using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using ELREVIA.LicensedSoftwareMetrics.Model;

namespace ELREVIA.LicensedSoftwareMetrics
{
    /// <summary>
    /// This class exposes the methods to really read the the metric values from device
    /// </summary>
    internal class LicenseConsumptionReader
    {
        /// <summary>
        /// The service group for device license handling handling
        /// </summary>
        private const long SG_APPLICATION = 2;

        /// <summary>
        /// Reads the license metrics of the device
        /// </summary>
        private const int SRV_READ_LICENSE_METRICS = 66;

        /// <summary>
        /// The tag for the name of a application
        /// </summary>
        private const int TAG_APPL_APPLNAME = 16;

        /// <summary>
        /// Contains the metrics info for one applciation
        /// </summary>
        private const int TAG_APPL_LICENSE_METRICS_DESC = 162;

        /// <summary>
        /// Product code (the ID of the licensed software metric)
        /// </summary>
        private const int TAG_APPL_LICENSE_METRIC_PRODUCTCODE = 32;

        /// <summary>
        /// The actual value itself
        /// </summary>
        private const int TAG_APPL_LICENSE_METRIC_VALUE = 33;

        /// <summary>
        /// Contains the flags as a number that indicate the kind of license: FULL or BASIC
        /// </summary>
        private const int TAG_LICENSE_INFO_FLAGS = 35;

        /// <summary>
        /// Unknown command: The target does not know the service yet.
        /// </summary>
        private const int ERR_L7_UNKNOWNCMD = 0x302;

        /// <summary>
        /// The answers from the PLC contains nothing but this error message.
        /// </summary>
        private const ushort TAG_ERROR = 0xff7F;

        #region Methods

        internal LicenseConsumptionReader()
        {
        }

        /// <summary>
        /// Returns an empty list when the device is not online. When the PLC does not know the
        /// service, the list holds one ConsumedMetricValuesNotSupported entry. eKindOfLicense stays
        /// Undefined unless a flags tag arrives.
        /// </summary>
        internal IEnumerable<ApplicationDeviceLicenseMetric> ReadConsumedMetricValues(Guid gdDevice, out EKindOfLicense eKindOfLicense)
        {
            eKindOfLicense = EKindOfLicense.Undefined;

            List<ApplicationDeviceLicenseMetric> listResult = new List<ApplicationDeviceLicenseMetric>();

            IOnlineDevice3 onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(gdDevice) as IOnlineDevice3;
            if (onlineDevice == null)
            {
                return listResult;
            }

            ApplicationDeviceLicenseMetric appDlm = null;
            try
            {
                // Each shared connect here is paired with the disconnect in finally, so the device
                // connection is released even when the service fails.
                onlineDevice.SharedConnect(this);

                ITaggedServiceWriter sw = onlineDevice.CreateService(SG_APPLICATION, SRV_READ_LICENSE_METRICS);
                foreach (IServiceTagReader tag in onlineDevice.ExecuteService(sw))
                {
                    switch (tag.TagId)
                    {
                        case TAG_ERROR:
                            // The payload is read only to check for the unknown-command code. Any
                            // other error code is dropped without a report.
                            if (ERR_L7_UNKNOWNCMD == tag.ReadUShort())
                            {
                                //command for determination of licensed software metrics not known on PLC
                                listResult.Add(new ConsumedMetricValuesNotSupported());
                            }
                            break;

                        case TAG_APPL_APPLNAME:
                            // Metric description tags that follow are attached to this application
                            // until the next name tag arrives.
                            appDlm = new ApplicationDeviceLicenseMetric(tag.ReadString(Encoding.ASCII));
                            listResult.Add(appDlm);
                            break;

                        case TAG_APPL_LICENSE_METRICS_DESC:
                            // A description that arrives before any name tag is read with a null
                            // application, and its values are discarded.
                            ReadLicenseMetricsOfApplication(tag, appDlm);
                            break;

                        case TAG_LICENSE_INFO_FLAGS:
                            eKindOfLicense = ReadLicenseMetricsFlags(tag);
                            break;


                        default:
                            //Ignore unknown tags
                            break;
                    }
                }
            }
            catch (OnlineManagerException exc)
            {
                // Online failures are shown to the user instead of being rethrown, so the caller
                // receives whatever was collected before the failure.
                var messageService = APEnvironment.Engine.MessageService as PELTELOR.ElreVia.Core.IMessageService3;
                messageService?.Error(exc.Message, String.Empty);
            }
            finally
            {
                onlineDevice.SharedDisconnect(this);
            }

            return listResult;
        }


        private EKindOfLicense ReadLicenseMetricsFlags(IServiceTagReader tag)
        {
            // 0 means Full and 1 means Basic. Any other value maps to Undefined.
            switch (tag.ReadUInt())
            {
                case 0x00:
                    return EKindOfLicense.Full;

                case 0x01:
                    return EKindOfLicense.Basic;

                default:
                    return EKindOfLicense.Undefined;
            }
        }

        private void ReadLicenseMetricsOfApplication(IServiceTagReader tag, ApplicationDeviceLicenseMetric appDlm)
        {
            uint? productCode = null;
            ulong? consumedValue = null;

            // Product code and value may repeat as pairs. A pair is emitted as soon as both parts
            // have been read, then reset, so the sequence code, value, code, value gives two
            // metrics. A code without a value is dropped.
            foreach (IServiceTagReader subTag in tag)
            {
                switch (subTag.TagId)
                {
                    // We read the product code and the current consumption value.
                    // For PLCs with version < 3.5.13, this is one information tuple. Otherwise now multiple of these tuples.

                    case TAG_APPL_LICENSE_METRIC_PRODUCTCODE:
                        productCode = subTag.ReadUInt();
                        break;

                    case TAG_APPL_LICENSE_METRIC_VALUE:
                        consumedValue = subTag.ReadULong();
                        break;
                }

                //Gather the values and add to the application device license metrics
                if (productCode.HasValue && consumedValue.HasValue && appDlm != null)
                {
                    DeviceLicenseMetric dlm = new DeviceLicenseMetric(productCode.Value, consumedValue.Value);
                    appDlm.AddDeviceLicenseMetric(dlm);
                    productCode = null;
                    consumedValue = null;
                }
            }
        }
        #endregion

    }
}
