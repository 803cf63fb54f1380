using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Shared constants used across the plug-in.
    /// </summary>
    public static class FenlaRexConst
    {
        /// <summary>
        /// Period separator.
        /// </summary>
        public const char PERIOD_SEPARATOR = '.';

        /// <summary>
        /// comma separator.
        /// </summary>
        public const char COMMA_SEPARATOR = ',';

        /// <summary>
        /// The default font size
        /// </summary>
        public const int DEFAULT_FONT_SIZE = 12;

        /// <summary>
        /// A smaller font size than DEFAULT_FONT_SIZE, 10 versus 12.
        /// </summary>
        public const int DEFAULT_FONT_DOWN_SIZE = 10;

        /// <summary>
        /// The Port default font size accepted characters
        /// </summary>
        public const int PORT_DEFAULT_FONT_SIZE_ACCEPTED_CHARACTERS = 2;

        /// <summary>
        /// GUID for the DIA Core plugin.
        /// </summary>
        public const string DIA_CORE_PLUGIN_GUID = "{2df3eb82-84bb-433f-9d8b-8eeccfa6304e}";



        /// <summary>
        /// ProductClassConst
        /// </summary>
        public static readonly string UNKOWN_DDF_PRODUCT_CLASS = "0000";

        /// <summary>
        /// 产品号 = "0x000000000000"
        /// </summary>
        public static readonly string UNKOWN_DDF_PRODUCT_CODE = "0x000000000000";

        /// <summary>
        /// 产品版本 = "01.00.00";
        /// </summary>
        public static readonly string UNKOWN_DDF_VERSION = "01.00.00";

        /// <summary>
        /// 产品槽位型态 = 空槽编号
        /// </summary>
        public static readonly int EMPTY_SLOT_TYPE = 0;

        /// <summary>
        /// 空槽Id = "0000 0000";
        /// </summary>
        public static readonly string EMPTY_SLOT_ID = "0000 0000";

        /// <summary>
        /// 空槽版本 = "03.00.00";
        /// </summary>
        public static readonly string EMPTY_SLOT_VERSION = "03.00.00";




    }
}
