/*
 * Reads values from an XML fragment of section elements that hold setting elements, parsing it
 * once in the constructor. Name attributes of sections and settings are compared without regard to
 * case, but element names must match exactly. Only the first matching section is searched. Lookups
 * return null or an empty array when the content, section or setting is absent.
 */
namespace PelreLin.FenlaRex.CommonUtilities.Utility
{
  using System;
  using System.Collections.Generic;
  using System.Xml;

  public class CustomSettings
  {
    public static readonly string XML_ELEMENT_SECTION = "section";
    public static readonly string XML_ELEMENT_SETTING = "setting";
    public static readonly string XML_ATTRIBUTE_NAME = "name";

    private readonly XmlNode _deviceCustomNode;

    public CustomSettings(string customContent)
    {
      _deviceCustomNode = GetCustomNode(customContent);
    }

    public string GetSettingValue(string sectionName, string settingName)
    {
      // Null when the constructor received null or empty content.
      if (_deviceCustomNode == null) return null;

      foreach (XmlNode node in _deviceCustomNode.ChildNodes)
      {
        if (node.NodeType == XmlNodeType.Element && node.Name == XML_ELEMENT_SECTION)
        {
          XmlElement sectionElement = node as XmlElement;
          string section = sectionElement.GetAttribute(XML_ATTRIBUTE_NAME);
          if (string.Equals(sectionName, section, StringComparison.OrdinalIgnoreCase))
          {
            return GetSettingValue(sectionElement, settingName);
          }
        }
      }

      return null;
    }

    public string[] GetSettingValue(string sectionName)
    {
      if (_deviceCustomNode == null) return new string[] { };

      foreach (XmlNode node in _deviceCustomNode.ChildNodes)
      {
        if (node.NodeType == XmlNodeType.Element && node.Name == XML_ELEMENT_SECTION)
        {
          XmlElement sectionElement = node as XmlElement;
          string section = sectionElement.GetAttribute(XML_ATTRIBUTE_NAME);
          if (string.Equals(sectionName, section, StringComparison.OrdinalIgnoreCase))
          {
            return GetSettingValue(sectionElement);
          }
        }
      }

      return new string[] { };
    }

    private static string[] GetSettingValue(XmlNode sectionNode)
    {
      List<string> values = new List<string>();

      foreach (XmlNode node in sectionNode.ChildNodes)
      {
        if (node.NodeType == XmlNodeType.Element && node.Name == XML_ELEMENT_SETTING)
        {
          XmlElement settingNode = node as XmlElement;
          // Settings come back in document order with their names ignored; InnerText includes the
          // text of any nested elements.
          values.Add(settingNode.InnerText);
        }
      }

      return values.ToArray();
    }

    private static string GetSettingValue(XmlNode sectionNode, string settingName)
    {
      // With no setting name, the section's first child node of any kind is read, which need not
      // be a setting element.
      if (string.IsNullOrEmpty(settingName))
      {
        if (sectionNode.FirstChild == null)
        {
          return null;
        }

        return sectionNode.FirstChild.InnerText;
      }

      foreach (XmlNode node in sectionNode.ChildNodes)
      {
        if (node.NodeType == XmlNodeType.Element && node.Name == XML_ELEMENT_SETTING)
        {
          XmlElement settingNode = node as XmlElement;
          string name = settingNode.GetAttribute(XML_ATTRIBUTE_NAME);
          if (string.Equals(settingName, name, StringComparison.OrdinalIgnoreCase))
          {
            return settingNode.InnerText;
          }
        }
      }

      return null;
    }

    private static XmlNode GetCustomNode(string customContent)
    {
      if (string.IsNullOrEmpty(customContent)) return null;

      // Wrapping the fragment in one root element lets it hold several top-level sections.
      // Malformed content makes LoadXml throw, and the constructor throws with it.
      string content = "<Custom>" + customContent + "</Custom>";
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(content);
      // FirstChild is the added root, whose children are the sections.
      return doc.FirstChild;
    }
  }
}
