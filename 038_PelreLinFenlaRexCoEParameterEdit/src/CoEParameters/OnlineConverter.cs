/*
 * Keeps a status-bar display mode as an integer in plugin-user option storage under a fixed
 * sub-key, and maps it to one of three IEC converters. DisplayMode reads and writes through
 * OptionKey. When no int value is stored, it falls back to 1. GetCurrentConverterToIEC reads the
 * mode once and picks the binary converter for 0, the hexadecimal one for 2, and the decimal one
 * for anything else. The three converters are built once, when the class is first initialized,
 * through the language model manager.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    /// <summary>
    /// 十进制转其他进制
    /// </summary>
    internal static class OnlineConverter
    {
        /// <summary>
        /// 显示模式的键名
        /// </summary>
        private const string DISPLAY_MODE = nameof(DisplayMode);

        /// <summary>
        /// 显示模型
        /// </summary>
        public const string DISPLAYMODE_SUB_KEY = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";

        /// <summary>
        /// 二进制
        /// </summary>
        public const int DISPLAYMODE_BINARY = 0;

        /// <summary>
        /// 16进制
        /// </summary>
        public const int DISPLAYMODE_HEXADECIMAL = 2;

        /// <summary>
        /// 状态栏显示模式
        /// </summary>
        public static int DisplayMode
        {
            get
            {
                // The type check guards the int cast on the next line, so a missing value or a
                // value of another type returns the default instead of throwing.
                if (OptionKey.HasValue(DISPLAY_MODE, typeof(int)))
                {
                    return (int)OptionKey[DISPLAY_MODE];
                }

                // 默认为十进制
                return 1;
            }
            set
            {
                OptionKey[DISPLAY_MODE] = value;
            }
        }

        private static IOptionKey OptionKey
        {
            get
            {
                // This is fetched again on every access, so each read or write of DisplayMode goes
                // through the plugin-user root and the fixed sub-key.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.PluginUser).
                    CreateSubKey(DISPLAYMODE_SUB_KEY);
            }
        }

        /// <summary>
        /// 获取当前的
        /// </summary>
        /// <returns></returns>
        public static IConverterToIEC GetCurrentConverterToIEC()
        {
            // The mode is read once, so both comparisons see the same stored value. Only 0 and 2
            // are matched. A stored 1 (the default) or any other number, such as 5, falls through
            // to the decimal converter.
            int displayMode = DisplayMode;
            if (displayMode == DISPLAYMODE_BINARY)
            {
                return s_binaryConverter;
            }

            if (displayMode == DISPLAYMODE_HEXADECIMAL)
            {
                return s_hexadecimalConverter;
            }

            return s_decimalConverter;
        }
               
        /// <summary>
        /// 二进制转换器
        /// </summary>
        public static readonly IConverterToIEC s_binaryConverter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).
            GetConverterToIEC(true, true, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.Binary);

        /// <summary>
        /// 10进制转换器
        /// </summary>
        public static readonly IConverterToIEC s_decimalConverter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).
            GetConverterToIEC(true, true, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.Decimal);

        /// <summary>
        /// 16进制转换器
        /// </summary>
        public static readonly IConverterToIEC s_hexadecimalConverter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).
            GetConverterToIEC(true, true, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal);
    }
}
