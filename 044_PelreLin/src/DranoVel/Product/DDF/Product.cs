namespace PelreLin.DranoVel.Product.DDF
{
    /// <summary>
    /// Numbers 1 to 12 are the product class codes. Unknown is 0.
    /// </summary>
    public enum ProductClassCode
    {
        Unknown = 0,

        /// <summary>
        /// Controller.
        /// </summary>
        Plc = 1,

        /// <summary>
        /// Temperature controller.
        /// </summary>
        Tc = 2,

        /// <summary>
        /// ASD, driver.
        /// </summary>
        Asd = 3,

        /// <summary>
        /// HMI  
        /// </summary>
        Hmi = 4,

        /// <summary>
        /// Text PANEL   
        /// </summary>
        Tp = 5,

        /// <summary>
        /// driver.
        /// </summary>
        Vfd = 6,

        /// <summary>
        /// power quality.
        /// </summary>
        Dpq = 7,

        /// <summary>
        /// IES , consumption.
        /// </summary>
        Ies = 8,

        /// <summary>
        /// Visual sensor.
        /// </summary>
        Dmv = 9,

        /// <summary>
        /// Gateway.
        /// </summary>
        Gmc = 10,

        /// <summary>
        /// Power meter
        /// </summary>
        Dpm = 11,

        /// <summary>
        /// Peripheral automation controller
        /// </summary>
        Pac = 12,
    }

    /// <summary>
    /// Product: product type.
    /// </summary>
    public enum ProductTypeCode
    {
        PLC = 1,

        // DOP 
        TemperatureController = 2,

        Driver = 3,
        HMI = 4,
        TP = 5,
        Inverter = 6,
        PowerQuality = 7,
        IES = 8,
        DMV = 9,
        Reserved = 10, // HMC
        PowerMeter = 11 //Power meter 
    }

    /// <summary>
    /// Numbered in declaration order from CPU = 0. Adding a value in the middle renumbers every
    /// value after it, including Unknown.
    /// </summary>
    public enum ProductFunction
    {
        CPU = 0,
        DIO,
        AIO,
        NIO,
        MIO,
        PIO,
        TIO,
        RIO,
        MBD,
        EBD,
        PMBD,
        PWR,
        MIO_CPU,
        Comm_Card,
        ACServoDrive,
        Inverter,

        Unknown,
    }
}
