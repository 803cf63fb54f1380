using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.Helper
{
  /// <summary>
  /// Static helpers keyed by controller data type names such as "INT" or "LREAL". Type names are
  /// matched case-insensitively throughout.
  /// </summary>
  public static class TypeHelper
  {
    #region Methods
    #region Public methods

    /// <summary>
    /// Convert the string value to decimal value
    /// </summary>
    /// <param name="type">type of value expected</param>
    /// <param name="value">value to convert</param>
    /// <param name="result">decimal value</param>
    /// <returns>TRUE case sucessfuly converted</returns>
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return a value and a bool to informing if was converted successfully")]
    public static bool ConvertStringToDecimal(string type, string value, out decimal result)
    {
      // Types containing "REAL" parse as Float and all others as Integer, so "1.5" fails for
      // "INT". Parsing uses the invariant culture, so the decimal separator is always '.'.
      var numberStyle = VerifyNumberStyle(type);
      return ConvertStringToDecimal(numberStyle, value, out result);
    }

    /// <summary>
    /// Convert value to number style
    /// </summary>
    /// <param name="type">Type to convert</param>
    /// <param name="minValue">Minimal value </param>
    /// <param name="maxValue">Maximum value</param>
    /// <returns>TRUE when successfully converted, false case not</returns>
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
    public static bool GetLimitsOfNumberByType(string type, out string minValue, out string maxValue)
    {
      // Both limits start at "0", so callers get defined strings even when an unknown type makes
      // the method return false.
      minValue = decimal.Zero.ToString(CultureInfo.InvariantCulture);
      maxValue = decimal.Zero.ToString(CultureInfo.InvariantCulture);

      // ToUpperInvariant makes the match case-insensitive; a null type throws here.
      switch (type.ToUpperInvariant())
      {
        case "SINT":
          minValue = sbyte.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = sbyte.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        case "INT":
          minValue = short.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = short.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        case "DINT":
          minValue = int.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = int.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        case "LINT":
          minValue = long.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = long.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        case "USINT":
          minValue = byte.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = byte.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        case "UINT":
          minValue = ushort.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = ushort.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        case "UDINT":
          minValue = uint.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = uint.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        case "ULINT":
          minValue = ulong.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = ulong.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        case "REAL":
          minValue = float.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = float.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        case "LREAL":
          minValue = double.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = double.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        // The bit-string types reuse the unsigned range of the same width, e.g. WORD gives "0" and
        // "65535".
        case "BYTE":
          minValue = byte.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = byte.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        case "WORD":
          minValue = ushort.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = ushort.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        case "DWORD":
          minValue = uint.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = uint.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        case "LWORD":
          minValue = ulong.MinValue.ToString(CultureInfo.InvariantCulture);
          maxValue = ulong.MaxValue.ToString(CultureInfo.InvariantCulture);
          break;
        default:
          return false;
      }

      return true;
    }

    /// <summary>
    /// Gets the value size of an object
    /// </summary>
    /// <param name="type">The type</param>
    /// <returns>Returns the size</returns>
    public static int GetSize(TypeClass type)
    {
      // Size in bytes of the elementary numeric and bit-string types. Any other type class yields
      // -1, so callers must check for it before using the result as a length.
      switch(type)
      {
        case TypeClass.SInt:
        case TypeClass.USInt:
        case TypeClass.Byte:
          return 1;

        case TypeClass.Int:
        case TypeClass.UInt:
        case TypeClass.Word:
          return 2;

        case TypeClass.DInt:
        case TypeClass.UDInt:
        case TypeClass.Real:
        case TypeClass.DWord:
          return 4;

        case TypeClass.LInt:
        case TypeClass.ULInt:
        case TypeClass.LReal:
        case TypeClass.LWord:
          return 8;

        default:
          return -1;
      }
    }

    /// <summary>
    /// Verify if char is valid on a field, case is not, the value is not typed because is equal to the textbox (keypress-textbox)
    /// </summary>
    /// <param name="propertyDescription">The description of the field</param>
    /// <param name="character">The character</param>
    /// <returns>TRUE if is valid</returns>
    [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
    public static bool VerifyIsValidChar(PropertyDescription propertyDescription, char character)
    {
      if (propertyDescription.IsRangeType)
      {      
        // Backspace must pass so the user can delete. '-' passes for every range type, unsigned
        // ones included, because the range is enforced later by VerifyIsValidValue.
        if (character.Equals('\b') || character.Equals('-'))
        {
          return true;
        }

        if (VerifyNumberStyle(propertyDescription.BaseType) == NumberStyles.Float)
        {
          // Float input also needs sign, decimal point and exponent characters, e.g. "-1.5E+3";
          // 'e' is accepted in either case.
          if (character.Equals('+') || character.Equals('.') || character.ToString(CultureInfo.InvariantCulture).ToUpperInvariant().Equals("E"))
          {
            return true;
          }
        }

        return char.IsDigit(character);
      }

      // Fields without a range type accept any character.
      return true;
    }

    /// <summary>
    /// Verify if is valid value for the control
    /// </summary>
    /// <param name="propertyDescription">The description of the field</param>
    /// <param name="value">The value</param>
    /// <returns>The error enum</returns>
    public static VerificationsResult VerifyIsValidValue(PropertyDescription propertyDescription, string value)
    {
      if (propertyDescription.IsRangeType)
      {
        // Integer types are range-checked as decimal, so even the LINT and ULINT limits fit
        // without rounding.
        if (VerifyNumberStyle(propertyDescription.BaseType) == NumberStyles.Integer)
        {
          string valueToValidate = value;
          if (propertyDescription.PropertyBinding != null
            && propertyDescription.PropertyBinding.PropertyInfo != null
            && propertyDescription.PropertyBinding.PropertyInfo.PropertyType != null
            && propertyDescription.PropertyBinding.PropertyInfo.PropertyType.IsEnum)
          {
            // For an enum-bound property, value holds a member name, and Enum.Parse throws on an
            // unknown name. The hash code of an int-based enum is its numeric value, which is what
            // gets range-checked.
            valueToValidate = Enum.Parse(propertyDescription.PropertyBinding.PropertyInfo.PropertyType, value).GetHashCode().ToString(CultureInfo.InvariantCulture);
          }

          return VerifyIsDecimalAndBetweenRange(propertyDescription, valueToValidate);
        }

        // REAL and LREAL fall through to the float check.
        return VerifyIsFloatAndBetweenRange(propertyDescription, value);
      }

      // Only string types are length-checked, and their BaseType must carry the limit in
      // parentheses, e.g. "STRING(80)". Because Contains is used, "WSTRING(80)" qualifies as well.
      if (propertyDescription.BaseType.ToUpperInvariant().Contains("STRING") &&
        VerifyLengthOfStringExceededLimit(propertyDescription.BaseType, value))
      {
        return VerificationsResult.LengthExceeded;
      }

      return VerificationsResult.NoError;
    }

    /// <summary>
    /// Get a number style
    /// </summary>
    /// <param name="type">The value type</param>
    /// <returns>The number style</returns>
    public static NumberStyles VerifyNumberStyle(string type)
    {
      // Any type whose name contains "REAL" counts as floating point, e.g. "LREAL". Everything
      // else, non-numeric types included, gets Integer.
      if (type.ToUpperInvariant().Contains("REAL"))
      {
        return NumberStyles.Float;
      }

      return NumberStyles.Integer;
    }

    /// <summary>
    /// Method to convert [000.000.000.000] to 000.000.000.000
    /// </summary>
    /// <param name="devDescAddress">[000.000.000.000]</param>
    /// <returns>000.000.000.000</returns>
    public static string ToIPAddress(string devDescAddress)
    {
      return devDescAddress.Trim(new char[] { '[', ']' }).Replace(", ", ".").Replace(",", ".");
    }

    /// <summary>
    /// Method to convert 000.000.000.000 to [000.000.000.000]
    /// </summary>
    /// <param name="address">000.000.000.000</param>
    /// <returns>[000.000.000.000]</returns>
    public static string FromIPAddress(string address)
    {
      return string.Format(CultureInfo.InvariantCulture, "[{0}]", address.Replace(".", ", "));
    }

    /// <summary>
    /// Convert TimeZoneFormat to DotNetTimeZoneFormat
    /// </summary>
    public static string ToTimeZone(string devDescTimeZone)
    {
      string timeZone = null;
      // Input is hours with an optional part after one dot; more than one dot yields null.
      string[] utcDiff = devDescTimeZone.Split(new char[] { '.' });
      if (utcDiff.Length >= 1 && utcDiff.Length <= 2)
      {
        string hours = utcDiff[0];
        string minutes = (utcDiff.Length > 1) ? utcDiff[1] : "0";

        // Hours are widened to two digits, e.g. "5.30" gives "05:30" and "-3" gives "-03:00". The
        // text after the dot is taken as minute digits and padded on the right, so "5.3" gives
        // "05:30".
        hours = hours.StartsWith("-", StringComparison.Ordinal) ? "-" + hours.Substring(1).PadLeft(2, '0') : hours.PadLeft(2, '0');
        minutes = minutes.PadRight(2, '0');
        timeZone = hours + ":" + minutes;
      }

      return timeZone;
    }

    /// <summary>
    /// Convert from DotNetTimeZoneFormat to TimeZoneFormat 
    /// </summary>
    public static string FromTimeZone(string timeZone)
    {
      // Only the separator is swapped, so "05:30" becomes "05.30" and any padding is kept.
      return timeZone.Replace(':', '.');
    }

    /// <summary>
    /// Is a IP Address
    /// </summary>
    /// <param name="ipAddressValue">Value to verify</param>
    /// <returns>TRUE CASE IS A VALID IP</returns>
    public static bool IsIPAddress(string ipAddressValue)
    {
      IPAddress ip;
      // The bracketed comma form is accepted too, since ToIPAddress unwraps it first. FixDotNetBug
      // returns an empty string for malformed input, which TryParse rejects.
      return IPAddress.TryParse(FixDotNetBug(ToIPAddress(ipAddressValue)), out ip);
    }

    /// <summary>
    /// Convert array of string to int array
    /// </summary>
    /// <param name="array">Array of string</param>
    /// <returns>Array of int</returns>
    public static int[] ConvertStringArrayToIntArray(string[] array)
    {
      // Entries that are not valid integers stay 0, so the result always has the input's length,
      // e.g. {"1","x","3"} gives {1,0,3}.
      int[] arrayResult = new int[array.Length];
      for (int i = 0; i < array.Length; i++)
      {
        int itemResult;
        if (Int32.TryParse(array[i], out itemResult))
        {
          arrayResult[i] = itemResult;
        }
      }
      return arrayResult;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Compares two array dimensionsa
    /// </summary>
    public static bool ArrayDimensionCollectionEquals(
      ReadOnlyCollection<IArrayDimension> objA,
      ReadOnlyCollection<IArrayDimension> objB)
    {
      // The flag is set when a difference is found. The method returns true only when both
      // collections have the same count and every dimension has matching lower and upper border
      // text. Two empty collections count as equal.
      bool isEquals = false;

      if (objA.Count != objB.Count)
      {
        isEquals = true;
      }
      else if (objA.Count > 0 && objB.Count > 0)
      {
        for (int i = 0; i < objA.Count; i++)
        {
          // Borders are compared by their ToString text, not by value.
          if (objA[i].LowerBorder.ToString() != objB[i].LowerBorder.ToString() ||
            objA[i].UpperBorder.ToString() != objB[i].UpperBorder.ToString())
          {
            isEquals = true;
          }
        }
      }

      return (isEquals == false);
    }
    #endregion

    #region Privates methods
    /// <summary>
    /// .NET and C# do not like 010.000.000.000 so do ansuch as possible to fix this
    /// </summary>
    /// <param name="ipAddress">010.000.000.000</param>
    /// <returns>010.000.000.000</returns>
    private static string FixDotNetBug(string ipAddress)
    {
      // Checks for any point in address.
      string[] addressParts = ipAddress.Split(new[] { '.' });

      // Fewer than four dot-separated parts gives an empty string; parts after the fourth are
      // ignored.
      if (addressParts.Length < 4)
      {
        return string.Empty;
      }

      int bitHighest;
      int bitHigh;
      int bitLow;
      int bitLowest;
      if (!int.TryParse(addressParts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out bitHighest)
        || !int.TryParse(addressParts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out bitHigh)
        || !int.TryParse(addressParts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out bitLow)
        || !int.TryParse(addressParts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out bitLowest))
      {
        return string.Empty;
      }

      return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", (object)bitHighest, (object)bitHigh, (object)bitLow, (object)bitLowest);
    }

    /// <summary>
    /// Verify if the string length exceeded the max length of the field
    /// </summary>
    /// <param name="type">The data type</param>
    /// <param name="value">The value</param>
    /// <returns>LengthExceeded when the lenght exceeded the limit</returns>
    private static bool VerifyLengthOfStringExceededLimit(string type, string value)
    {
      // Null or empty values never exceed the limit.
      if (!string.IsNullOrEmpty(value))
      {
        // The limit is the digits between '(' and ')', so "STRING(10)" gives 10 and an
        // 11-character value exceeds it. Without a ')' Substring throws, and non-numeric text
        // makes int.Parse throw.
        string valueLength = type.Substring(type.IndexOf('(') + 1);
        valueLength = valueLength.Substring(0, valueLength.IndexOf(')'));

        if (value.Length > int.Parse(valueLength, CultureInfo.InvariantCulture))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Convert string to decimal style number
    /// </summary>
    /// <param name="numberStyle">The number style</param>
    /// <param name="value">The value to convert</param>
    /// <param name="result">The converted number</param>
    /// <returns>TRUE when the value was converted successfully</returns>
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return a value and a bool to informing if was converted successfully")]
    private static bool ConvertStringToDecimal(NumberStyles numberStyle, string value, out decimal result)
    {
      if (decimal.TryParse(value, numberStyle, CultureInfo.InvariantCulture, out result))
      {
        return true;
      }

      result = 0;
      return false;
    }

    /// <summary>
    /// Convert string to double style number
    /// </summary>
    /// <param name="numberStyle">The number style</param>
    /// <param name="value">The value to convert</param>
    /// <param name="result">The converted number</param>
    /// <returns>TRUE when the value was converted successfully</returns>
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return a value and a bool to informing if was converted successfully")]
    private static bool ConvertStringToDouble(NumberStyles numberStyle, string value, out Double result)
    {
      if (Double.TryParse(value, numberStyle, CultureInfo.InvariantCulture, out result))
      {
        return true;
      }

      result = 0;
      return false;
    }

    /// <summary>
    /// Convert string to float style number
    /// </summary>
    /// <param name="numberStyle">The number style</param>
    /// <param name="value">The value to convert</param>
    /// <param name="result">The converted number</param>
    /// <returns>TRUE when the value was converted successfully</returns>
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return a value and a bool to informing if was converted successfully")]
    private static bool ConvertStringToFloat(NumberStyles numberStyle, string value, out float result)
    {
      if (float.TryParse(value, numberStyle, CultureInfo.InvariantCulture, out result))
      {
        return true;
      }

      result = 0;
      return false;
    }

    /// <summary>
    /// Verify if the value is a decimal and between the range
    /// </summary>
    /// <param name="propertyDescription">The description of the field</param>
    /// <param name="value">The value</param>
    /// <returns>VerificationsResult enum</returns>
    private static VerificationsResult VerifyIsDecimalAndBetweenRange(PropertyDescription propertyDescription, string value)
    {
      // Convert the minimum and maximum borders
      decimal minValue;
      decimal maxValue;
      var numberStyle = VerifyNumberStyle(propertyDescription.BaseType);

      // A bound that does not parse is left at 0 by the helper.
      ConvertStringToDecimal(numberStyle, propertyDescription.MinValue, out minValue);
      ConvertStringToDecimal(numberStyle, propertyDescription.MaxValue, out maxValue);

      // Convert the input value to decimal
      decimal returnConvertion;
      if (ConvertStringToDecimal(numberStyle, value, out returnConvertion))
      {
        // Bounds are inclusive. For INT, "32767" passes, "32768" is OutOfRange and "abc" is
        // InvalidValue.
        if (returnConvertion < minValue || returnConvertion > maxValue)
        {
          return VerificationsResult.OutOfRange;
        }

        return VerificationsResult.NoError;
      }

      return VerificationsResult.InvalidValue;
    }

    /// <summary>
    /// Verify if the value is a float and between the range
    /// </summary>
    /// <param name="propertyDescription">The description of the field</param>
    /// <param name="value">The value</param>
    /// <returns>VerificationsResult enum</returns>
    private static VerificationsResult VerifyIsFloatAndBetweenRange(PropertyDescription propertyDescription, string value)
    {
      // Convert the minimum and maximum borders
      float minValue;
      float maxValue;
      var numberStyle = VerifyNumberStyle(propertyDescription.BaseType);

      ConvertStringToFloat(numberStyle, propertyDescription.MinValue, out minValue);
      ConvertStringToFloat(numberStyle, propertyDescription.MaxValue, out maxValue);

      // Convert the input value to float
      double returnConvertion;
      // The input is parsed as double while the bounds are floats. An input beyond the float range
      // therefore still parses and is reported as OutOfRange rather than InvalidValue.
      if (ConvertStringToDouble(numberStyle, value, out returnConvertion))
      {
        if (returnConvertion < minValue ||
          returnConvertion > maxValue)
        {
          return VerificationsResult.OutOfRange;
        }

        return VerificationsResult.NoError;
      }

      return VerificationsResult.InvalidValue;
    }
    #endregion
    #endregion
  }
}
