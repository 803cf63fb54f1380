/*
 * Describes a device by its identification, its settable port list, and three read-only text
 * values grouped for summary use.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface
{
    internal interface IDiaDeviceDescription
    {
        IDiaDeviceIdentification Id { get; }
        List<IPort> PortList 
        { 
            get;
            set;
        }
        #region//Summary使用項目
        /// <summary>
        /// Width and consumption values are exposed as strings, not numbers.
        /// </summary>
        string ModuleWidth
        {
            get;
        }
        string CurrentConsumption
        {
            get;
        }
        string ExtCurrentConsumption
        {
            get;
        }
        #endregion
    }
}
