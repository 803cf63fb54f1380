// Stand-in of the host (IDE core) type AddData of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>The additional data of an element (the XML element "addData"): entries by name, each with its content.</summary>
    public class AddData
    {
        readonly List<Data> _entries = new List<Data>();

        /// <summary>Entries from names and contents (handled as "preserve" when unknown).</summary>
        public AddData(IDictionary<string, XmlDocument> entries)
        {
            if (entries != null)
            {
                foreach (KeyValuePair<string, XmlDocument> entry in entries)
                    AddNewData(entry.Key, "preserve", entry.Value);
            }
        }

        internal AddData(XmlElement element)
        {
            foreach (XmlElement data in PlcOpenXml.Children(element, "data"))
            {
                XmlDocument content = new XmlDocument();
                XmlElement first = PlcOpenXml.Children(data, null).FirstOrDefault();
                if (first != null)
                    content.AppendChild(content.ImportNode(first, true));
                AddNewData(PlcOpenXml.Attribute(data, "name"), PlcOpenXml.Attribute(data, "handleUnknown") ?? "preserve", content);
            }
        }

        /// <summary>Adds an entry; an entry of the same name is replaced.</summary>
        public void AddNewData(string stName, string stHandleUnknown, XmlDocument content)
        {
            _entries.RemoveAll(d => d.Name == stName);
            _entries.Add(new Data(stName, stHandleUnknown, content));
        }

        public void AddNewData(string stName, HandleUnknown handleUnknown, XmlDocument content)
        {
            AddNewData(stName, handleUnknown.ToString(), content);
        }

        /// <summary>The content of the entry of that name; null when there is none. Setting adds or replaces it ("preserve").</summary>
        public XmlDocument this[string stName]
        {
            get
            {
                Data data = _entries.FirstOrDefault(d => d.Name == stName);
                return data == null ? null : data.Content;
            }
            set
            {
                AddNewData(stName, "preserve", value);
            }
        }

        /// <summary>Every entry, made by the creator from its name, handleUnknown text and content.</summary>
        public T[] GetAll<T>(Func<string, string, XmlDocument, T> creator)
        {
            return _entries.Select(d => creator(d.Name, d.HandleUnknown, d.Content)).ToArray();
        }

        /// <summary>The content of the entry whose name ends with the given last part (e.g. "ldintermediate"), or null.</summary>
        internal XmlDocument Find(string stLastPart)
        {
            Data data = _entries.FirstOrDefault(d => d.Name != null && (d.Name == stLastPart || d.Name.EndsWith("/" + stLastPart, StringComparison.Ordinal)));
            return data == null ? null : data.Content;
        }

        /// <summary>The text of the entry whose name ends with the given last part, or null.</summary>
        internal string FindText(string stLastPart)
        {
            XmlDocument doc = Find(stLastPart);
            return doc == null || doc.DocumentElement == null ? null : doc.DocumentElement.InnerText;
        }

        internal static AddData Read(XmlElement parent)
        {
            XmlElement element = PlcOpenXml.Child(parent, "addData");
            return element == null ? null : new AddData(element);
        }

        internal void Dump(XmlWriter writer)
        {
            if (_entries.Count == 0)
                return;
            writer.WriteStartElement("addData");
            foreach (Data data in _entries)
            {
                writer.WriteStartElement("data");
                writer.WriteAttributeString("name", data.Name ?? string.Empty);
                writer.WriteAttributeString("handleUnknown", data.HandleUnknown ?? "preserve");
                if (data.Content != null && data.Content.DocumentElement != null)
                    data.Content.DocumentElement.WriteTo(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
