/*
 * Wraps one object-dictionary item as a grid row that keeps two strings: the edited value in
 * _value and the value read back in _currentValue. Writing Value pushes the new string to the
 * wrapped object and raises change notifications for DisplayValue, IsError and Filter. The
 * DisplayValue setter turns user input into that string by normalizing hex notation, checking it
 * against the item's data type and size, and converting it. Filter compares the two values and
 * yields one of three markers. Writing CurrentValue also forwards to the object and refreshes
 * Filter.
 */
using System;
using System.Xml.Serialization;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using GalaSoft.MvvmLight;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;
using System.Globalization;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
  [XmlRoot]
  internal class ConfigGridItem : BaseConfigGridItem
  {
    private const string NA_ICON = "NA";
    private const string SAME_ICON = "=";
    public const string DIFF_ICON = "≠";

    private string _value;

    private string _currentValue;

    public IODItemObject ODItemObject;
    public IODItemObject ParentODItemObject;

    public ConfigGridItem() { }
    public ConfigGridItem(IODItemObject odItemObject)
    {
      ODItemObject = odItemObject;
      _value = ODItemObject?.Value;
    }

    public string Filter
    {
      get
      {
        // NA when either side is missing or the read-back value is the invalid marker, so the
        // conversion below only ever sees real values.
        if (string.IsNullOrEmpty(Value)
          || string.IsNullOrEmpty(CurrentValue)
          || CurrentValue == Constants.INVALID_VALUE)
        {
          return NA_ICON;
        }

        // CurrentValue returns the display form, so it is converted back with the item's data type
        // and formatted in invariant culture before the case-insensitive comparison with Value.
        string cValue = Convert.ToString(Utility.ConvertIEC(ODItemObject.Item.DataType, CurrentValue), CultureInfo.InvariantCulture);
        if (Value.Equals(cValue, StringComparison.OrdinalIgnoreCase))
        {
          return SAME_ICON;
        }
        else
        {
          // Fallback for enumerated items: if Value "2" parses as an integer and EnumTexts maps 2
          // to a text equal to CurrentValue, the two values still count as the same.
          if (int.TryParse(Value, out int intValue)
            && TryGetEnumValue(ODItemObject, intValue, out string enumValue)
            && enumValue.Equals(CurrentValue, StringComparison.OrdinalIgnoreCase))
          {
            return SAME_ICON;
          }
          else
          {
            return DIFF_ICON;
          }
        }
      }
    }

    /// <summary>
    /// Yields false and an empty string when the object, its item or its enum table is absent, or
    /// when the key is missing or maps to an empty text.
    /// </summary>
    private static bool TryGetEnumValue(IODItemObject oDItemObject, int intValue, out string enumValue)
    {
      enumValue = string.Empty;
      if (oDItemObject == null || oDItemObject.Item == null || oDItemObject.Item.EnumTexts == null)
      {
        return false;
      }

      return oDItemObject.Item.EnumTexts.TryGetValue(intValue, out enumValue) && !string.IsNullOrEmpty(enumValue);
    }

    public string Value
    {
      get
      {
        return _value;
      }
      set
      {
        // The callback fires on every assignment, before the check for an unchanged value.
        OnItemChanged?.Invoke(this);
        // Case-insensitive, so changing "16#ff" to "16#FF" writes nothing and raises no
        // notification.
        if (string.Equals(_value, value, StringComparison.OrdinalIgnoreCase))
        {
          return;
        }

        if (ODItemObject != null)
        {
          ODItemObject.Value = value;
        }

        // The notification is raised under DisplayValue's name because that property is computed
        // from _value; IsError and Filter also depend on _value, so they are raised separately.
        Set(ref _value, value, nameof(DisplayValue));
        this.RaisePropertyChanged(nameof(IsError));
        this.RaisePropertyChanged(nameof(Filter));
      }
    }

    public object DisplayValue
    {
      get
      {
        if (ODItemObject != null)
        {
          return UtilityViewModel.GetDisplayValue(ODItemObject.Item, _value);
        }
        return string.Empty;
      }
      set
      {
        var converted = value.ToString();
        if (!string.IsNullOrEmpty(converted))
        {
          // For example, "0xff" becomes "16#FF", the form that the check and conversion receive.
          converted = converted.ToUpperInvariant().Replace("0X", "16#");
          //first check for the DataSize, this avoids "16#" cutting off on the left side 
          if (!Utility.CheckValues(DataType, ODItem.Size, converted))
          {
            HandleInvalidValue();
            return;
          }
          converted = Utility.ConvertIEC(DataType, converted, false)?.ToString();
        }

        // A null from ConvertIEC marks unconvertible input; empty input skips conversion and
        // reaches the comparison as an empty string.
        if (converted == null)
        {
          HandleInvalidValue();
          return;
        }

        if (string.Equals(Value, converted, StringComparison.OrdinalIgnoreCase))
        {
          return;
        }

        Value = converted;
      }
    }

    public bool IsError
    {
      get
      {
        // A new validator runs on every read; true means the wrapped object's current value failed
        // validation.
        CoEParametersValidator coEParametersValidator = new CoEParametersValidator();
        return !coEParametersValidator.TryValidateItemObjectValue(ODItemObject, out var _);
      }
    }

    [XmlIgnore]
    public string CurrentValue
    {
      get
      {
        // The invalid marker is returned unformatted so that Filter can recognise it.
        if (ODItem == null || string.IsNullOrWhiteSpace(_currentValue) || string.IsNullOrEmpty(ODItem.DataType))
        {
          return string.Empty;  
        }

        if(_currentValue == Constants.INVALID_VALUE)
        {
          return _currentValue;
        }

        return UtilityViewModel.GetDisplayValue(ODItem, _currentValue).ToString();
      }
      set
      {
        if (ODItemObject != null)
        {
          // The raw string is stored; it is formatted only when the getter runs.
          ODItemObject.CurrentValue = value;
        }

        Set(ref _currentValue, value);
        this.RaisePropertyChanged(nameof(Filter));
      }
    }

    public override IODItem ODItem
    {
      get
      {
        return ODItemObject?.Item;
      }
    }

    public override IODItem ParentODItem
    {
      get
      {
        if (ParentODItemObject == null)
        {
          return null;
        }
        else
        {
          return ParentODItemObject.Item;
        }
      }
    }
  }
}
