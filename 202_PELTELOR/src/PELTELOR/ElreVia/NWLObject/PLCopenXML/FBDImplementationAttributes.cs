/*
 * Builds an in-memory XML document with a single "fbdattributes" root, to which each
 * AddFBDAttribute call appends one "attribute" element carrying the given name and value. Document
 * returns that same document object, so attributes added afterwards still appear in it.
 */
using System.Xml;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    class FBDImplementationAttributes
    {
        XmlDocument _docAttributes;

        XmlElement _elementFbdAttributes;

        internal XmlDocument Document
        { get { return _docAttributes; } }

        internal FBDImplementationAttributes()
        {
            _docAttributes = new XmlDocument();
            _elementFbdAttributes = _docAttributes.CreateElement("fbdattributes");
            _docAttributes.AppendChild(_elementFbdAttributes);
        }

        /// <summary>
        /// Repeated names are not merged: each call adds another element, kept in call order.
        /// </summary>
        internal void AddFBDAttribute(string stAttributeName, string stAttributeValue)
        {
            XmlElement elementFbdAttribute = _docAttributes.CreateElement("attribute");

            elementFbdAttribute.SetAttribute("name", stAttributeName);

            elementFbdAttribute.SetAttribute("value", stAttributeValue);

            _elementFbdAttributes.AppendChild(elementFbdAttribute);
        }
    }
}
