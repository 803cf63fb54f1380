/*
 * Decides whether a text value is acceptable for a parameter before it is applied.
 * IsValidParamValue rejects parameters without a base type and accepts blank text. Enumerations
 * are checked against their value strings. For other parameters, CreateParser parses the base type
 * and the check depends on its type class: arrays by element count, booleans by literal, strings
 * always, and numeric types by min/max when the parameter is ranged. Type classes that are not
 * handled, and cases where no parser or declaration is produced, are accepted. Exceptions during
 * parsing or conversion are logged and give false.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using SystemInstances = PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces;
using System;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters
{
    public class ParamValidator : IParamValidator
    {
        private IIECValueConverter _iecValueConverter = null;

        public ParamValidator()
        {
        }

        /// <summary>
        /// Lets a subclass inject the value converter; otherwise it is created on first use.
        /// </summary>
        protected ParamValidator(IIECValueConverter iecValueConverter)
        {
            _iecValueConverter = iecValueConverter;
        }

        private IIECValueConverter IECValueConverter
        {
            get
            {
                if (_iecValueConverter == null)
                {
                    _iecValueConverter = new IECValueConverter();
                }
                return _iecValueConverter;
            }
        }

        public bool IsValidParamValue(IDataElement param, string newParameterValue)
        {
            // Without a base type nothing can be checked, so the value is rejected outright.
            if (!(param as IDataElement2).HasBaseType)
            {
                return false;
            }
            // Whitespace-only text counts as blank and is accepted. Later checks get the untrimmed
            // text, so " true" fails the boolean check.
            if (string.IsNullOrEmpty(newParameterValue.Trim()))
            {
                return true;
            }
            if (param.IsEnumeration)
            {
                return IsValidEnumParamValue(param, newParameterValue);
            }
            return IsValidCompiledTypeValue(param, newParameterValue);
        }

        private bool IsValidCompiledTypeValue(IDataElement param, string newParameterValue)
        {
            // A null parser skips every check, and the method ends by returning true.
            IParser2 parser = CreateParser(param);
            try
            {
                if (parser != null)
                {
                    ICompiledType typeDeclaration = parser.ParseTypeDeclaration();
                    if (typeDeclaration != null)
                    {
                        // Any type class not listed falls through, and the value is accepted.
                        switch (typeDeclaration.Class)
                        {
                            case TypeClass.Array:
                                return IsValidArrayParamValue(typeDeclaration, newParameterValue);
                            case TypeClass.Bool:
                                return IsValidBoolParamValue(newParameterValue);
                            case TypeClass.String:
                            case TypeClass.WString:
                                return true;
                            case TypeClass.Byte:
                            case TypeClass.Int:
                            case TypeClass.SInt:
                            case TypeClass.LInt:
                            case TypeClass.UInt:
                            case TypeClass.USInt:
                            case TypeClass.ULInt:
                            case TypeClass.DInt:
                            case TypeClass.UDInt:
                            case TypeClass.Word:
                            case TypeClass.DWord:
                            case TypeClass.LWord:
                            case TypeClass.Real:
                            case TypeClass.LReal:
                                return IsValidRangeTypeParamValue(param, typeDeclaration, newParameterValue);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Covers failures from parsing and from the checks in the array and range methods,
                // such as unconvertible text, and turns them into a rejection.
                APEnvironment.LogWrapper.Error("IsValidParamValue", exception.Message, exception, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Virtual so a subclass can replace how the base type text is parsed. The scanner reads
        /// param.BaseType directly.
        /// </summary>
        protected virtual IParser2 CreateParser(IDataElement param)
        {
            return SystemInstances.LanguageModelMgr.CreateParser(
                        SystemInstances.LanguageModelMgr.CreateScanner(
                            param.BaseType,
                            false, false, false, false)) as IParser2;
        }

        /// <summary>
        /// Compares against the value string of each enumeration value, ignoring case, so "on"
        /// matches "ON". It returns false when nothing matches.
        /// </summary>
        private bool IsValidEnumParamValue(IDataElement param, string newParameterValue)
        {
            var enumParam = param as IEnumerationDataElement;
            foreach (IEnumerationValue enumerationValue in
                enumParam.EnumerationValues)
            {
                var valueForEnumeration = enumParam.GetValueForEnumeration(enumerationValue);
                if (String.Equals(newParameterValue, valueForEnumeration,
                    StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        private bool IsValidArrayParamValue(ICompiledType typeDeclaration, string newParameterValue)
        {
            var iarrayType = typeDeclaration as IArrayType;
            // Multi-dimensional arrays are accepted without a size check.
            if (iarrayType.Dimensions.Count() != 1)
            {
                return true;
            }
            // Count is upper minus lower plus one; for example, bounds 0 and 9 give 10. A bound
            // that is not a literal becomes null here, and the resulting exception is caught by
            // the caller, which returns false.
            var arrayCount = ((iarrayType.Dimensions[0].UpperBorder as ILiteralExpression).LongValue -
                (iarrayType.Dimensions[0].LowerBorder as ILiteralExpression).LongValue) + 1;
            // Fewer comma-separated items than elements are allowed. Example: "1,2,3" against 10
            // elements passes, but 11 items would fail.
            return arrayCount >= newParameterValue.Split(',').Length;
        }

        private bool IsValidBoolParamValue(string newParameterValue)
        {
            // Only these four forms are accepted, with case ignored for the words: "TRUE" passes,
            // "yes" fails.
            return newParameterValue.Equals("true", StringComparison.InvariantCultureIgnoreCase) ||
                newParameterValue.Equals("false", StringComparison.InvariantCultureIgnoreCase) ||
                newParameterValue.Equals("1") ||
                newParameterValue.Equals("0");
        }

        private bool IsValidRangeTypeParamValue(IDataElement param, ICompiledType typeDeclaration, string newParameterValue)
        {
            // A parameter without a range accepts any text here, even non-numeric text.
            if (!param.IsRangeType)
            {
                return true;
            }
            // The value and both limits are converted by type class and then compared as doubles.
            // Both bounds are inclusive: with min 0 and max 100, 100 passes and 101 fails. A
            // conversion error is caught by the caller, which returns false.
            var convertedValue = Convert.ToDouble(IECValueConverter.ConvertFromIECValue(newParameterValue, typeDeclaration.Class), CultureInfo.InvariantCulture);
            var minValue = Convert.ToDouble(IECValueConverter.ConvertFromIECValue(param.MinValue, typeDeclaration.Class), CultureInfo.InvariantCulture);
            var maxValue = Convert.ToDouble(IECValueConverter.ConvertFromIECValue(param.MaxValue, typeDeclaration.Class), CultureInfo.InvariantCulture);
            return convertedValue >= minValue && convertedValue <= maxValue;
        }
    }
}
