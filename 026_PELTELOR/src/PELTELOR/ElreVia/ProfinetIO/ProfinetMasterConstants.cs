namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// provides internal constants for PNIO Master (interface 17-20, 64-67)
    /// </summary>
    public abstract class ProfinetMasterConstants
    {
        /// <summary>constant for reading/writing support of IOxS</summary>
        public static readonly int SupportedIOXS = 17;
        /// <summary>constant for manual and automatic mode</summary>
        public static readonly int ControllerOptions = 18;

        /** constant for communication path selection of dialog for parameters (read), via getDeviceParameter */
        public static readonly int PARAMETERSYSTEMFLAGS = 64;
        /** constant for communication path selection of dialog for parameters (read), via getDeviceParameter */
        public static readonly int PARAMETERIPFLAGS = 65;
        /** constant indicating whether scan tool supports module and submodule names or only module and submodule identifiers ("Scan PnIdent nr supported" feature) */
        public static readonly int ScanModuleIdentNrSupported = 66;
        /** internally used constant to control the service flow for online scan and compare */
        public static readonly int OnlineServiceVersion = 67;
        /** internally to create swapping info hash, should not be used by external sources*/
        public static readonly int CreateSwappingInfo = 68;

        /** parameter for PNIO device's or PNIO master's vendor id*/
        public static readonly int PARAMETERVENDORID = 128;
        /** parameter for PNIO device's or PNIO master's device id*/
        public static readonly int PARAMETERDEVICEID = 129;
        /** parameter for PNIO device's or PNIO master's station name*/
        public static readonly int PARAMETERSTATIONNAME = 130;
        public static readonly int StationNameR = 131;

        /** parameter for PNIO master's IP address*/
        public static readonly int PARAMETERIPADDRESS = 256;
        /** parameter for PNIO master's subnet mask*/
        public static readonly int PARAMETERNETMASK = 257;
        /** parameter for PNIO master's gateway*/
        public static readonly int PARAMETERGATEWAY = 258;

        /** parameter for PNIO master's watchdog flag and its timeout value*/
        public static readonly int PARAMETERWATCHDOG = 512;

        /** parameter for PNIO master's first IP address*/
        public static readonly int PARAMETERFIRSTIPADDRESS = 384;
        /** parameter for PNIO master's last IP address*/
        public static readonly int PARAMETERLASTIPADDRESS = 385;
        /** parameter for PNIO master's default subnet mask*/
        public static readonly int PARAMETERDEFAULTNETMASK = 386;
        /** parameter for PNIO master's default gateway*/
        public static readonly int PARAMETERDEFAULTGATEWAY = 387;

        /// <summary>
        /// Like the other members, this is static readonly rather than const. Other assemblies
        /// therefore read the value at runtime and pick up a change without being recompiled. The
        /// class is abstract, so members are used only through the class name.
        /// </summary>
        public static readonly int SLAVE_FB = 0x040001;
    }
}
