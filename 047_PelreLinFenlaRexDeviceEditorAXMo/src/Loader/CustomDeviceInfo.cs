/*
 * Wraps a device's custom-data XML fragment in one root element so that it parses as a single
 * document, then turns its pin-group and pin sections into model objects the first time each is
 * read. Both properties cache what they build, so later reads return the same instances.
 */
using System.Collections.Generic;
using System.Xml;
using PelreLin.FenlaRex.DeviceEditor.AXModules.Model;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Loader
{
    public class CustomDeviceInfo
    {
        public CustomDeviceInfo(string custom)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // The wrapper is needed because the fragment can hold several sibling elements, for
            // example "<PinGroups/><Pins/>", which on their own are not a well-formed document.
            doc.LoadXml("<" + XML_ROOT + ">" + custom + "</" + XML_ROOT + ">");
            _root = doc.DocumentElement;
        }

        public IPinGroupCollection PinGroups
        {
            get
            {
                // When the section is absent this returns null instead of an empty collection, and
                // nothing is cached.
                if (_root[XML_ELEMENT_PINGROUPS] == null) return null;

                if (_pinGroups == null)
                {
                    _pinGroups = new PinGroupCollectionBase();
                    _pinGroups.Deserialize(_root[XML_ELEMENT_PINGROUPS]);
                }

                return _pinGroups;
            }
        }

        public IDictionary<string, IPinDescription> PinDescriptions
        {
            get
            {
                // A missing Pins section gives a new empty dictionary on every call, and that
                // dictionary is not cached.
                if (_root[XML_ELEMENT_PINS] == null) return new Dictionary<string, IPinDescription>();

                if (_pinDescriptions == null)
                {
                    _pinDescriptions = new Dictionary<string, IPinDescription>();

                    foreach (XmlNode node in _root[XML_ELEMENT_PINS])
                    {
                        if (node.Name != XML_ELEMENT_PIN) continue;

                        var description = new PinDescription();
                        description.Deserialize(node);

                        // Pins without a name are dropped; the indexer assignment below lets a
                        // later pin with the same name replace an earlier one instead of throwing.
                        if (description.Name == null) continue;
                        _pinDescriptions[description.Name] = description;
                    }
                }

                return _pinDescriptions;
            }
        }

        protected XmlElement _root;
        protected IPinGroupCollection _pinGroups;
        protected IDictionary<string, IPinDescription> _pinDescriptions;

        protected static readonly string XML_ROOT = "Custom";
        protected static readonly string XML_ELEMENT_PINGROUPS = "PinGroups";
        protected static readonly string XML_ELEMENT_PINS = "Pins";
        protected static readonly string XML_ELEMENT_PIN = "Pin";
    }
}
