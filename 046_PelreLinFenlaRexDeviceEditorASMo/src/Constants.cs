/*
 * Shared values for the module editors. The static class has no modifier, so it is internal to
 * this assembly.
 */
namespace PelreLin.FenlaRex.DeviceEditor.ASModules
{
    static class Constants
    {
        public const string LOCAL_BUS = "LocalBus";

        public const int NIO_MAX_SUPPORTED_COUNT = 4;

        public const string AS_F232 = "AS_F232";

        public const string AS_F422 = "AS_F422";

        public const string AS_F485 = "AS_F485";

        public const string AS_FCOPM = "AS_FCOPM";

        public const int CONNECTOR_ID = 2;

        /// <summary>
        /// It is long so it can be passed directly to IParameterService.ContainsParam(Int64).
        /// </summary>
        public const long PARAM_ID_DATA_EXCHANGE_ENABLE = 3;
    }
}
