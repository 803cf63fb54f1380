/*
 * Converts IEC-formatted text and values into .NET values using the language model's IEC
 * converters, and parses type strings into a TypeClass. Each public method reports failure through
 * its return value: it catches exceptions from the converters and gives back a default, null or
 * INVALID result. The converters are static fields created on first use of the class, so that
 * first use also triggers the APEnvironment dependency setup.
 */
#region ================================================================================
using System;

using PELTELOR.ElreVia.Core.LanguageModel;

#endregion

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    /// <summary>
    /// Provides helper methds for converting ElreVia values from/to IEC to/from Framework and .NET values.
    /// </summary>
    class ConvertIEC
    {
        /// <summary>
        /// Static initializers run once, on first use of ConvertIEC; if the language model manager
        /// cannot be obtained, every later use of the class fails with a
        /// TypeInitializationException.
        /// </summary>
        private static IConverterFromIEC fromIEC = APEnvironment.LanguageModelManager.GetConverterFromIEC();
        private static IConverterToIEC toIEC = APEnvironment.LanguageModelManager.GetConverterToIEC(true, true, DisplayMode.DefaultHex);

        /// <summary>
        /// Converts IEC-string to .NET-object
        /// </summary>
        /// <param name="stIEC">String</param>
        /// <returns>True if the conversion succeeded</returns>
        public static bool TryParseNumeric<T>(string stIEC, out T numericValue)
            where T : IConvertible
        {
            try
            {
                Object objValue = null;
                TypeClass typeClass;
                // GetInteger parses the text and hands back the value as an object together with
                // its IEC type class; the type class is not used further here.
                fromIEC.GetInteger(stIEC, out objValue, out typeClass);
                if (objValue is IConvertible)
                {
                    IConvertible obj = objValue as IConvertible;
                    // ToType with a null format provider performs the conversion. For example, a
                    // parsed value of 300 with T as byte throws OverflowException, which this
                    // overload catches in the outer handler and reports only as false.
                    numericValue = (T)obj.ToType(typeof(T), null);
                    return true;
                }
                // Parsing produced something that is not IConvertible, so no conversion to T is
                // attempted.
                numericValue = default(T);
                return false;
            }
            catch (Exception)
            {
                numericValue = default(T);
                return false;
            }
        }

        /// <summary>
        /// Converts IEC-string to .NET-object, overflow is also tested
        /// </summary>
        /// <param name="stIEC">String</param>
        /// <returns>True if the conversion succeeded</returns>
        public static bool TryParseNumeric<T>(string stIEC, out T numericValue, out bool overflow)
            where T : IConvertible
        {
            // Same as the overload above, but an overflow during conversion is reported separately
            // through the overflow flag.
            try
            {
                Object objValue = null;
                TypeClass typeClass;
                fromIEC.GetInteger(stIEC, out objValue, out typeClass);
                if (objValue is IConvertible)
                {
                    IConvertible obj = objValue as IConvertible;
                    // Only OverflowException is caught here; any other conversion error, such as
                    // an invalid cast, falls through to the outer handler with overflow left
                    // false.
                    try
                    {
                        numericValue = (T)obj.ToType(typeof(T), null);
                        overflow = false;
                        return true;
                    }
                    catch (OverflowException)
                    {
                        // Example: a parsed 300 requested as byte returns false with overflow
                        // true, and numericValue becomes 0.
                        numericValue = default(T);
                        overflow = true;
                        return false;
                    }
                }
                numericValue = default(T);
                overflow = false;
                return false;
            }
            catch (Exception)
            {
                numericValue = default(T);
                overflow = false;
                return false;
            }
        }

        /// <summary>
        /// Converts an already parsed value rather than IEC text; it returns false with null for
        /// anything that is not IConvertible or that ToType rejects.
        /// </summary>
        public static bool TryConvert(object obj, Type targetType, out Object objectValue)
        {
            try
            {
                if (obj is IConvertible)
                {
                    IConvertible number = obj as IConvertible; 
                    objectValue = number.ToType(targetType, null);
                    return true;
                }
                objectValue = null;
                return false;
            }
            catch (Exception)
            {
                objectValue = null;
                return false;
            }
        }

        /// <summary>
        /// Gets the type class of a type given as string.
        /// </summary>
        /// <param name="typeString">Type as string</param>
        /// <returns>the parsed type class</returns>
        public static TypeClass getTypeClass(string typeString)
        {

            // The scanner and parser are created outside the try, so exceptions raised while
            // creating them reach the caller; only parsing failures are turned into INVALID.
            IScanner scanner = APEnvironment.LanguageModelManager.CreateScanner(typeString, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelManager.CreateParser(scanner) as IParser2;

            try
            {
                // A parser that does not implement IParser2 cannot parse type declarations, so it
                // yields INVALID.
                if(parser != null)
                {
                    ICompiledType ctype = parser.ParseTypeDeclaration();

                    if(ctype != null)
                        return ctype.Class;
                }
            }
            catch(Exception)
            {
              // ignore
            }
            // Reached when the parser is unusable, when it returns no compiled type, or when
            // parsing throws.
            return TypeClass.INVALID;

        }

        private static bool TryParseString(string stIEC, out object stValue)
        {
            // Only strips the outer single quotes; for example "'abc'" gives "abc". Quotes or
            // escape sequences inside the text are left exactly as they are.
            if (stIEC != null && stIEC.StartsWith("'") && stIEC.EndsWith("'"))
            {
                // String ist in Anführungszeichen
                stValue = stIEC.Substring(1, stIEC.Length - 2);
                return true;
            }

            stValue = null;
            return false;
        }

        public static bool TryParseBool(string stIEC, out bool bValue)
        {
            try
            {
                // Any exception from GetBoolean, such as text that is not an IEC boolean, becomes
                // false with bValue false.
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
