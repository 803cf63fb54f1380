/*
 * Checks and produces identifiers in the IEC naming style: letters, digits and single underscores.
 * IsIECIdentifier tests a string against a regular expression. BuildIECIdentifier and
 * ReplaceToIECIdentifier rewrite arbitrary text by collapsing each run of other characters into
 * one underscore. They differ in which characters count as letters and in how they treat a leading
 * digit and a trailing underscore.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core;
using System.Text.RegularExpressions;
using System.Text;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Utilities
{
    public class IECHelper : IIECHelper, IUtility
    {
        /// <summary>
        /// The regex is built once, when the single instance is created. Because IEC_PATTERN is a
        /// const, it is available regardless of declaration order.
        /// </summary>
        private readonly Regex IEC_REGEX = new Regex(IEC_PATTERN);
        private const string IEC_PATTERN = @"^(?!__)((?!(0-9))[_A-Za-z])(([A-Za-z0-9]|[_])(?!__))*$";
        private static IECHelper _instance = new IECHelper();
        private IECHelper() { }

        #region public

        public static IECHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 判断identifier是否符合Iec命名规范
        /// 规则：第一字符必须是字母或“_”，其余为字母、数字或“_”，不能包含连续的“__”
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public bool IsIECIdentifier(string identifier)
        {
            // Null or empty input is rejected before the regex runs.
            if (string.IsNullOrEmpty(identifier))
            {
                return false;
            }

            if (IEC_REGEX.Match(identifier).Success == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 根据标识符生成合法的Iec标识符  
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public string BuildIECIdentifier(string identifier)
        {
            //IsIECIdentifier(..) 只能确保字典中的标识符规范，用户自定义的不能保证
            //所以对参数要进行转换
            //看源代码_3S.Core.Util.IECIdentifier

            bool isLastCharUnderscore = false;

            if (string.IsNullOrEmpty(identifier))
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();

            // A leading digit gets an underscore prefix and sets the flag, so a following
            // separator does not add a second underscore.
            if ("0123456789".IndexOf(identifier[0]) >= 0)
            {
                // 第一个字符是数字前面添加"_"
                builder.Append('_');
                isLastCharUnderscore = true;
            }

            // Each run of non-letter, non-digit characters becomes one underscore. "3 phase-mode"
            // becomes "_3_phase_mode", and an input made only of such characters, like "__", ends
            // up empty.
            foreach (char ch in identifier)
            {
                // Letters are judged by Unicode category, so accented Latin letters are kept.
                // Characters in other categories, such as CJK ideographs (OtherLetter) and '_'
                // itself, count as separators.
                UnicodeCategory unicodeCategory = Char.GetUnicodeCategory(ch);
                if (unicodeCategory == UnicodeCategory.LowercaseLetter
                    || unicodeCategory == UnicodeCategory.UppercaseLetter
                    || unicodeCategory == UnicodeCategory.DecimalDigitNumber)
                {
                    builder.Append(ch);
                    isLastCharUnderscore = false;
                }
                else if (!isLastCharUnderscore)
                {
                    builder.Append('_');
                    isLastCharUnderscore = true;
                }
            }
            // A trailing underscore is dropped: "abc!" becomes "abc" rather than "abc_".
            if (isLastCharUnderscore)
            {
                //看源代码IECIdentifier.IsValidIECIdentifier(..)，字符"_"结尾验证会失败
                //需要删除尾部"_"
                builder.Remove(builder.Length - 1, 1);
            }

            return builder.ToString();
        }

        /// <summary>
        /// 替换为Iec标识符
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public string ReplaceToIECIdentifier(string identifier)
        {
            //特殊字符替换为_，数字和字母不变
            StringBuilder result = new StringBuilder();
            // Only ASCII letters and digits are kept, and identifier must not be null. Unlike
            // BuildIECIdentifier, there is no leading-digit prefix and no trailing trim: "a--b."
            // gives "a_b_", and "9x" stays "9x".
            foreach (char single in identifier)
            {
                if ((single >= '0' && single <= '9') || (single >= 'a' && single <= 'z' || single >= 'A' && single <= 'Z'))
                {
                    result.Append(single);
                }
                else
                {   
                    // 连续的特殊字符只替换成一个    
                    if (result.Length == 0 || result[result.Length - 1] != '_')
                        result.Append('_');
                }
            }

            return result.ToString();
        }
        #endregion
    }
}
