using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// IDiaSharedDeviceProperty
    /// </summary>   
    public interface IDiaSharedDeviceProperty
    {
        /// <summary>
        /// Product Series
        /// </summary>
        string Series { get; }

        /// <summary>
        /// Device Category
        /// </summary>
        ProductType ProductType { get; }

        /// <summary>
        /// Product Series2
        /// </summary>
        string ProdSeries { get; }

        /// <summary>
        /// Product Configuration Type
        /// </summary>
        ProductConfigType ConfigType { get; }

        /// <summary>
        /// RackPosition
        /// </summary>
        RackPosition RackPosition { get; }

        /// <summary>
        /// RackType
        /// </summary>
        int RackType { get; }

        /// <summary>
        /// DynamicFormat
        /// </summary>
        bool DynamicFormat { get; }

        /// <summary>
        /// Category of the fieldbus protocol:
        /// * 4.6　協定共同規格
	    /// * 4.7　協定個別規格
	    /// * 4.8  産業應用產品      
        /// </summary>
        IDiaProductCategory Category { get; }

        /// <summary>
        /// Get port list.
        /// </summary>
        List<IPort> PortList { get; }

        /// <summary>
        /// Get fieldbus tpues user can modify
        /// </summary>
        /// <returns></returns>
        IList<FBusType> GetFieldbusTypeList();

        /// <summary>
        /// Check if it is supported fieldbus type
        /// </summary>
        /// <param name="fieldbusType"></param>
        /// <returns></returns>
        bool IsSupportedFieldbus(FBusType fieldbusType);

        /// <summary>
        /// Device Appearance Information
        /// </summary>
        IDiaDeviceAppearanceInfo AppearanceInfo { get; }

        /// <summary>
        /// Device Validate Information
        /// </summary>
        IDiaValidateInfo ValidateInfo { get; }

        /// <summary>
        /// Device support function cards 
        /// </summary>
        bool SupportFunctionCards { get; }

        /// <summary>
        /// Device functin card slot count 
        /// </summary>
        int FunctionCardSlotsCount { get; }

        /// <summary>
        /// Device node information
        /// </summary>
        IDiaDeviceNodeInfo NodeInfo { get; }
    }
}
