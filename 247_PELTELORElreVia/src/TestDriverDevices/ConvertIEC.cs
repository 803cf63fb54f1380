using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestDriverDevices
{
    /// <summary>
    /// This class contains various methods, that convert strings to various data structures.
    /// </summary>
    internal class ConvertIEC
    {
        // file-local singletons initialized in initializer
        private static IConverterFromIEC fromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
        /// <summary>
        /// These converters are created when the class is first used. If the language model is
        /// unavailable then, the type initializer fails and every later call throws
        /// TypeInitializationException.
        /// </summary>
        private static IConverterToIEC toIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.DefaultBase);


        /// <summary>
        /// Tries to parse an integer value from a string.
        /// </summary>
        /// <param name="stIEC">to be converted string in IEC syntax</param>
        /// <param name="numericValue">output of the converted value</param>
        /// <returns>true if the parsing succeeded</returns>
        public static bool TryParseNumeric<T>(string stIEC, out T numericValue) where T : IConvertible
        {
            try
            {
                object result;
                TypeClass tcTemp;
                // The input is always parsed as an integer, whatever T is. A conversion that
                // fails, including an overflow, leaves the default value and returns false.
                fromIEC.GetInteger(stIEC, out result, out tcTemp);
                if (result is IConvertible)
                {
                    IConvertible value = result as IConvertible;

                    numericValue = (T)value.ToType(typeof(T), null);
                    return true;
                }
                else
                {
                    numericValue = default(T);
                    return false;
                }
            }
            catch (Exception)
            {
                numericValue = default(T);
                return false;
            }
        }

        /// <summary>
        /// Tries to parse an integer value from a string.
        /// </summary>
        /// <param name="stIEC">to be converted string in IEC syntax</param>
        /// <param name="numericValue">output of the converted value</param>
        /// <param name="overflow">true, if the value does not fit into the target type</param>
        /// <returns>true if the parsing succeeded</returns>
        public static bool TryParseNumeric<T>(string stIEC, out T numericValue, out bool overflow) where T : IConvertible
        {
            try
            {
                object result;
                TypeClass tcTemp;
                fromIEC.GetInteger(stIEC, out result, out tcTemp);
                if (result is IConvertible)
                {
                    IConvertible value = result as IConvertible;

                    try
                    {
                        numericValue = (T)value.ToType(typeof(T), null);
                        overflow = false;
                        return true;
                    }
                    catch (OverflowException)
                    {
                        numericValue = default(T);
                        overflow = true;
                        return false;
                    }
                }
                else
                {
                    numericValue = default(T);
                    overflow = false;
                    return false;
                }
            }
            catch (Exception)
            {
                numericValue = default(T);
                overflow = false;
                return false;
            }
        }

        public static bool TryConvert(object obj, Type targetType, out object objectValue)
        {
            try
            {
                if (obj is IConvertible)
                {
                    IConvertible value = obj as IConvertible;

                    objectValue = value.ToType(targetType, null);

                    return true;
                }
                else
                {
                    objectValue = null;
                    return false;
                }
            }
            catch (Exception)
            {
                objectValue = null;
                return false;
            }
        }

        public static TypeClass getTypeClass(String typeString)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(typeString, false, false, false, false);
            var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;

            try
            {
                if (parser != null)
                {
                    // iType.IsInteger is read before the null check, so a null result throws. That
                    // exception is caught and leads to TypeClass.Empty.
                    var iType = parser.ParseTypeDeclaration();
                    var isInt = iType.IsInteger;
                    if (iType != null) { return iType.Class; }
                }
            }
            catch (Exception) { }

            return TypeClass.Empty;
        }

        /// <summary>
        /// Tries to parse a string from an IEC string.
        /// </summary>
        /// <param name="stIEC">to be converted string in IEC syntax</param>
        /// <param name="stValue">output of the converted value</param>
        /// <returns>true if the parsing succeeded</returns>
        private static bool TryParseString(string stIEC, out object stValue)
        {
            // Only the outer quotes are removed. Escape sequences inside the string are left
            // untouched. A single "'" satisfies both checks, and Substring(1, -1) then throws.
            if (stIEC != null && stIEC.StartsWith("'") && stIEC.EndsWith("'"))
            {
                stValue = stIEC.Substring(1, stIEC.Length - 2); // remove the quotes
                return true;
            }
            else
            {
                stValue = null;
                return false;
            }
        }

        /// <summary>
        /// Tries to parse a boolean from an IEC string.
        /// </summary>
        /// <param name="stIEC">to be converted string in IEC syntax</param>
        /// <param name="bValue">output of the converted value</param>
        /// <returns>true if the parsing succeeded</returns>
        public static bool TryParseBool(string stIEC, out bool bValue)
        {
            try
            {
                bValue = fromIEC.GetBoolean(stIEC);
                return true;
            }
            catch (Exception)
            {
                bValue = false;
                return false;
            }
        }
    }
}
