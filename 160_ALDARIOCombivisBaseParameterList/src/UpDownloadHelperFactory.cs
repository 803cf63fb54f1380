/*
 * Builds upload/download helpers by asking the shared component manager for the IUpDownloadHelper
 * implementation registered under one fixed GUID.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.ParameterList.UpDownload
{
    public class UpDownloadHelperFactory
    {
        /// <summary>
        /// This key selects which registered component the manager instantiates.
        /// </summary>
        private static readonly Guid GUID_UpDownloadHelper = new Guid("{FA4DA890-17ED-40A3-A1F5-9EB7F8CD213D}");

        public static IUpDownloadHelper CreateUpDownloadHelper()
        {
            return ComponentManager.Singleton.CreateInstance<IUpDownloadHelper>(GUID_UpDownloadHelper);
        }
    }
}
