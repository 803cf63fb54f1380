/*
 * Models one parameter group stored under Grps/Grp, pairing XML-facing string properties with
 * typed in-memory values. Properties, base address and assigned parameter addresses are held as
 * ints and written as four-digit hex with an h suffix, parsed back through
 * AldarioHexOrIntStringToInt; config IDs travel as a comma string and the marker characters as
 * one-character strings. Names are trimmed on set, with Name6 converted between codepages around
 * its stored Name6Xml form. The explicit-assignment bit in Properties decides whether the base
 * address or the assigned parameter list is written.
 */
using ALDARIO.Combivis.Utilities;
using ALDARIO.XMLParameterModel.Utilites;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ALDARIO.XMLParameterModel.Model
{
  public class XML_ParameterGroup : IParaDesciptionMultiLanguageItem
  {
    public XML_ParameterGroup()
    {
      // These go through the string setters, so Properties and BaseAddress are set by parsing
      // these strings.
      PropertiesHexString = "0";
      BaseAddressHexString = "0";
      ShortCutString = string.Empty;
      AssignedParameters = new List<int>();
      ConfigIDs = new List<int>();
    }

    [XmlElement("Index")]
    public int Index { get; set; }
    [XmlElement("Char1")]
    public string Char1String { get; set; }
    [XmlElement("Char2")]
    public string Char2String { get; set; }

    [XmlElement("Shortcut")]
    public string ShortCutString { get; set; }
    [XmlElement("Prop")]
    public string PropertiesHexString
    {
      get
      {
        // X4 pads to at least four hex digits, e.g. Properties 0x25 gives 0025h.
        return string.Format("{0:X4}h", Properties);
      }
      set
      {
        // The cast keeps only the low 16 bits, e.g. a parsed 0x12345 is stored as 0x2345, matching
        // the ushort group property constants.
        Properties = (ushort)value.AldarioHexOrIntStringToInt();
      }
    }
    [XmlElement("BaseAdr")]
    public string BaseAddressHexString
    {
      get
      {
        // X4 is a minimum width, so a value above 0xFFFF prints with more digits, e.g. 0x12345
        // gives 12345h.
        return string.Format("{0:X4}h", BaseAddress);
      }
      set
      {
        BaseAddress = value.AldarioHexOrIntStringToInt();
      }
    }

    [XmlArray("AssignedParameters")]
    [XmlArrayItem("Address")]
    public string[] AssignedParameterStrings
    {
      get
      {
        // Each address is formatted like BaseAddress, e.g. {0x10, 0x2A} gives 0010h and 002Ah.
        return AssignedParameters.Select(x => string.Format("{0:X4}h", x)).ToArray();
      }
      set
      {
        // Replaces the whole list with one int per string, keeping document order.
        AssignedParameters = value.Select(x => x.AldarioHexOrIntStringToInt()).ToList();
      }
    }

    [XmlIgnore]
    public List<int> AssignedParameters { get; set; }


    string _name1 = string.Empty;
    [XmlElement("Name1")]
    public string Name1
    {
      get
      {
        if (_name1 == null) return string.Empty;
        return _name1;
      }
      set
      {
        // Null becomes empty and surrounding whitespace is removed, so names always read back
        // trimmed; Name2 to Name5, Name7 and Name8 follow the same rule.
        _name1 = value == null ? string.Empty : value.Trim();
      }
    }

    string _name2 = string.Empty;
    [XmlElement("Name2")]
    public string Name2
    {
      get
      {
        if (_name2 == null) return string.Empty;
        return _name2;
      }
      set
      {
        _name2 = value == null ? string.Empty : value.Trim();
      }
    }

    string _name3 = string.Empty;
    [XmlElement("Name3")]
    public string Name3
    {
      get
      {
        if (_name3 == null) return string.Empty;
        return _name3;
      }
      set
      {
        _name3 = value == null ? string.Empty : value.Trim();
      }
    }

    string _name4 = string.Empty;
    [XmlElement("Name4")]
    public string Name4
    {
      get
      {
        if (_name4 == null) return string.Empty;
        return _name4;
      }
      set
      {
        _name4 = value == null ? string.Empty : value.Trim();
      }
    }

    string _name5 = string.Empty;
    [XmlElement("Name5")]
    public string Name5
    {
      get
      {
        if (_name5 == null) return string.Empty;
        return _name5;
      }
      set
      {
        _name5 = value == null ? string.Empty : value.Trim();
      }
    }

    [XmlElement("Name6")]
    public string Name6Xml { get; set; }
    [XmlIgnore]
    public string Name6
    {
      get
      {
        // The XML holds Name6Xml in its converted form; this getter converts back on every read.
        return Name6Xml.ConvertToCyrillicCodepage();
      }
      set
      {
        // Trims before converting, and stores an empty string for null.
        Name6Xml = value == null ? string.Empty : value.Trim().ConvertFromCyrillicToEuropeanCodepage();
      }
    }

    string _name7 = string.Empty;
    [XmlElement("Name7")]
    public string Name7
    {
      get
      {
        if (_name7 == null) return string.Empty;
        return _name7;
      }
      set
      {
        _name7 = value == null ? string.Empty : value.Trim();
      }
    }

    string _name8 = string.Empty;
    [XmlElement("Name8")]
    public string Name8
    {
      get
      {
        if (_name8 == null) return string.Empty;
        return _name8;
      }
      set
      {
        _name8 = value == null ? string.Empty : value.Trim();
      }
    }

    /// <summary>
    /// Written as a sorted comma list. Example: {12, 3, 7} gives "3,7,12". Reading skips empty
    /// entries, but int.Parse throws FormatException on a non-numeric entry. The constructor
    /// creates an empty ConfigIDs list.
    /// </summary>
    [XmlElement("Founds")]
    public string ConfigIdListString
    {
      get
      {
        return string.Join(",", ConfigIDs.OrderBy(x => x));
      }
      set
      {
        ConfigIDs = value.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries)
            .Select(x=>int.Parse(x)).ToList();
      }
    }

    [XmlIgnore]
    public List<int> ConfigIDs { get; set; }

    [XmlIgnore]
    public char Char1 { get { if (!string.IsNullOrEmpty(Char1String)) return Char1String[0]; return ' '; } set { Char1String = value.ToString(); } }

    [XmlIgnore]
    public char Char2 { get { if (!string.IsNullOrEmpty(Char2String)) return Char2String[0]; return ' '; } set { Char2String = value.ToString(); } }

    [XmlIgnore]
    public char ShortCut { get { if (!string.IsNullOrEmpty(ShortCutString)) return ShortCutString[0]; return ' '; } set { ShortCutString = value.ToString(); } }

    [XmlIgnore]
    public int Properties { get; set; }

    [XmlIgnore]
    public int BaseAddress { get; set; }

    #region ShouldSerialize
    public bool ShouldSerializeAssignedParameterStrings()
    {
      // Written when the explicit-assignment bit 0x0020 is set, even with an empty list, or
      // whenever the list has entries, e.g. Properties 0x0028 contains 0x20, so the list is
      // written and BaseAdr is not.
      return (Properties & ParameterModelConstants.groupPropGroupUsesExplicitParameterAssignment) == ParameterModelConstants.groupPropGroupUsesExplicitParameterAssignment || AssignedParameterStrings != null && AssignedParameters.Count > 0;
    }

    public bool ShouldSerializeBaseAddressHexString()
    {
      // Exact inverse of the explicit-assignment test, so BaseAdr is written only for groups
      // without it, e.g. Properties 0x0008 writes BaseAdr.
      return ((Properties & ParameterModelConstants.groupPropGroupUsesExplicitParameterAssignment) != ParameterModelConstants.groupPropGroupUsesExplicitParameterAssignment);
    }

    public bool ShouldSerializeName2()
    {
      // Name1 has no such method and is always written; the others are left out when empty unless
      // the global flag asks for empty names.
      return !string.IsNullOrEmpty(Name2) || SerializationSettings.ShouldSerializeEmptyNames;
    }
    public bool ShouldSerializeName3()
    {
      return !string.IsNullOrEmpty(Name3) || SerializationSettings.ShouldSerializeEmptyNames;
    }

    public bool ShouldSerializeName4()
    {
      return !string.IsNullOrEmpty(Name4) || SerializationSettings.ShouldSerializeEmptyNames;
    }

    public bool ShouldSerializeName5()
    {
      return !string.IsNullOrEmpty(Name5) || SerializationSettings.ShouldSerializeEmptyNames;
    }

    public bool ShouldSerializeName6()
    {
      return !string.IsNullOrEmpty(Name6) || SerializationSettings.ShouldSerializeEmptyNames;
    }

    public bool ShouldSerializeName7()
    {
      return !string.IsNullOrEmpty(Name7) || SerializationSettings.ShouldSerializeEmptyNames;
    }

    public bool ShouldSerializeName8()
    {
      return !string.IsNullOrEmpty(Name8) || SerializationSettings.ShouldSerializeEmptyNames;
    }

    #endregion

    public XML_ParameterGroup GetClone()
    {
        // Copy made through the CloneXMLElements extension.
        return this.CloneXMLElements();
    }
  }
}
