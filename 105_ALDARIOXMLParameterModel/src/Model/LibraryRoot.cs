/*
 * Root object of the library XML document, read and written by XmlSerializer as LibraryRoot with
 * one child list per record kind: parameter groups, parameters, devices (stored as
 * FileHeaders/Header), plain texts, wizards, segment texts, init parameters and documentation
 * settings. The constructor gives every list an empty instance, so callers can add at once, and a
 * document lacking one of these elements still leaves an empty list rather than null. Paired
 * ShouldSerialize methods keep empty lists out of the output, and AvailableDeviceGroups is written
 * as a summary derived from Devices.
 */
using ALDARIO.XMLParameterModel.Model.Parameter;
using ALDARIO.XMLParameterModel.Model.PlainTexts;
using ALDARIO.XMLParameterModel.Model.SegmentText;
using ALDARIO.XMLParameterModel.Model.Wizards;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ALDARIO.XMLParameterModel.Model
{
  [XmlRoot("LibraryRoot")]
  public class LibraryRoot
  {
    public LibraryRoot()
    {
      ParameterGroups = new List<XML_ParameterGroup>();
      Parameters = new List<XML_Parameter>();
      Devices = new List<XML_Device>();
      PlainTexts = new List<XML_PlainText>();
      Wizards = new List<XML_Wizard>();
      SegmentTexts = new List<XML_SegmentText>();
      InitParameters = new List<XML_InitParameter>();
      DocumentationSettings = new List<XML_DocumentationSettings>();
    }

    [XmlAttribute("FileVersion")]
    public string FileVersion { get; set; }

    [XmlElement("AvailableDeviceGroups")]
    public string AvailableDeviceGroups
    {
      get
      {
        // Takes the group name of each device, removes duplicates and empty or null names, then
        // sorts them, e.g. names B, A, empty, B give "A,B".
        return string.Join(",",
            Devices.Select(d => d.GroupName).Distinct().Where(groupName => !string.IsNullOrEmpty(groupName)).OrderBy(groupName => groupName));
      }
      // Input is discarded: the setter only lets XmlSerializer treat the property as read/write so
      // it gets written, and on read the value is always recomputed from Devices.
      set {}
    }

    [XmlArray("Grps")]
    [XmlArrayItem("Grp")]
    public List<XML_ParameterGroup> ParameterGroups { get; set; }

    [XmlArray("Paras")]
    [XmlArrayItem("Para")]
    public List<XML_Parameter> Parameters { get; set; }

    [XmlArray("FileHeaders")]
    [XmlArrayItem("Header")]
    public List<XML_Device> Devices { get; set; }

    [XmlArray("PlainTexts")]
    [XmlArrayItem("PlainText")]
    public List<XML_PlainText> PlainTexts { get; set; }

    [XmlArray("Wizards")]
    [XmlArrayItem("Wizard")]
    public List<XML_Wizard> Wizards { get; set; }

    [XmlArray("SegmentTexts")]
    [XmlArrayItem("SegmentText")]
    public List<XML_SegmentText> SegmentTexts { get; set; }

    [XmlArray("InitParas")]
    [XmlArrayItem("Para")]
    public List<XML_InitParameter> InitParameters { get; set; }

    [XmlArray("DocumentationSettings")]
    [XmlArrayItem("DocumentationSetting")]
    public List<XML_DocumentationSettings> DocumentationSettings { get; set; }


    #region ShouldSerialize

    public bool ShouldSerializeAvailableDeviceGroups()
    {
      // Tests Devices rather than the joined string, so devices whose group names are all empty
      // still produce an empty AvailableDeviceGroups element.
      return Devices != null && Devices.Count > 0;
    }

    public bool ShouldSerializeParameterGroups()
    {
      return ParameterGroups != null && ParameterGroups.Count > 0;
    }

    public bool ShouldSerializeParameters()
    {
      return Parameters != null && Parameters.Count > 0;
    }

    public bool ShouldSerializeDevices()
    {
      return Devices != null && Devices.Count > 0;
    }

    public bool ShouldSerializePlainTexts()
    {
      return PlainTexts != null && PlainTexts.Count > 0;
    }

    public bool ShouldSerializeWizards()
    {
      return Wizards != null && Wizards.Count > 0;
    }

    public bool ShouldSerializeSegmentTexts()
    {
      return SegmentTexts != null && SegmentTexts.Count > 0;
    }

    public bool ShouldSerializeInitParameters()
    {
      return InitParameters != null && InitParameters.Count > 0;
    }

    public bool ShouldSerializeDocumentationSettings()
    {
      return DocumentationSettings != null && DocumentationSettings.Count > 0;
    }
    #endregion
  }
}
