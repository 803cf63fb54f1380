/*
 * Factory through which the FDT communication manager finds and creates the Profibus communication
 * service. It reports a bus category and the communication type "required", and declares a device
 * a match if it has a Profibus connector. CreateFdtService returns a new ProfibusFDTService for
 * the device.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    [TypeGuid("{EA361071-617D-4b2f-9A13-F539FAB9BDFE}")]
    public class ProfibusFdtServiceFactory : IFdtServiceFactory
    {
        /// <summary>
        /// Same GUID value as PROTOCOL_ID_DPV0 in ProfibusFdtHelper, held here as a separate field.
        /// </summary>
        private Guid _busCategory = new Guid("036D1499-387B-11D4-86E1-00E0987270B9");
        private string _communicationType = "required";
       
        #region IFdtServiceFactory Members

        /// <summary>
        /// Returns true if any connector has module type PROFIBUS; a null device, or one with no
        /// such connector, gives false. The loop checks every connector even after a match.
        /// </summary>
        public bool GetMatch(PELTELOR.ElreVia.DeviceObject.IDeviceObject device)
        {
            bool match = false;
            if (device != null)
            {
                foreach (IConnector connector in device.Connectors)
                {
                    if (connector.ModuleType == ModuleType.PROFIBUS)
                        match = true;
                }
            }
            return match;
        }

        public Guid GetBusCategory
        {
            get
            {
                return  _busCategory;
            }
        
        }

        public void GetSupportedProtocol(out Guid busCategory, out string busCategoryName, out string communicationType)
        {
            busCategory = _busCategory;
            busCategoryName = "Profibus"; 
            communicationType = _communicationType;
        }

        public IFdtComService CreateFdtService(PELTELOR.ElreVia.DeviceObject.IDeviceObject device)
        {
            // Passes true for DPV1, which affects only the namespace of error frames from
            // ShowFdtError; the schema of each request is still detected per frame.
            return new ProfibusFDTService(device, true);
        }

        #endregion
    }
}
