// Written for this build: part of the device description builder's code that was not shipped with 176 (adds custom XML to a Custom element).
using System.Xml;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>Adds elements of the caller's own to the Custom element of the builder's element (made on the first call).</summary>
    internal class CustomTypeHelper : HelperBase
    {
        NodeBuilder _custom;

        public CustomTypeHelper(BuilderBase builder)
            : base(builder)
        {
        }

        public void AddCustomType(XmlElement xmlCustomType)
        {
            if (xmlCustomType == null)
                throw new System.ArgumentNullException("xmlCustomType");
            if (_custom == null)
            {
                _custom = new NodeBuilder("Custom");
                _builder.InsertChild(_custom);
            }
            _custom.AppendChild(new NodeBuilder(xmlCustomType.Name, xmlCustomType));
        }

        /// <summary>The element given as XML text.</summary>
        public void AddCustomType(string stCustomType)
        {
            var document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(stCustomType);
            AddCustomType(document.DocumentElement);
        }
    }
}
