using System;

namespace PelreLin.DranoVel.Product.DDF
{
    /// <summary>
    /// Describes one product from its description file. It is disposable, so callers must dispose
    /// it.
    /// </summary>
    public interface IDeviceDescription : IDisposable
    {
        ProductCategory ProductCategory { get; }

        /// <summary>
        /// Get the class of product, such as PLC, or HMI.
        /// </summary>
        string ProductClass { get; }

        /// <summary>
        /// Get the product's series.
        /// </summary>
        string ProductSeries { get; }

        /// <summary>
        /// Get the product series suffix; such as PLC and TPs.
        /// </summary>
        string ProductSubseries { get; }

        /// <summary>
        /// Get the QIP Code.
        /// </summary>
        string QIPCode { get; }

        /// <summary>
        /// Get the product code. 
        /// </summary>
        string ProductCode { get; }

        /// <summary>
        /// Determines the product's type.
        /// </summary>
        string ProductType { get; }

        /// <summary>
        /// Version Name of firmware.
        /// </summary>
        string CurrentVersion { get; }

        /// <summary>
        /// Free-text description of the product.
        /// </summary>
        string ProductDescription { get; }
    }

    /// <summary>
    /// The broad kind of product, which is separate from ProductClassCode.
    /// </summary>
    public enum ProductCategory
    {
        Unknown = 0,
        Controller = 1,
        DriveActiveFrontEnd = 2,
        HMI = 3,
        SensorInstrumentDevice = 4,
        ServoDevice = 5
    }
}
