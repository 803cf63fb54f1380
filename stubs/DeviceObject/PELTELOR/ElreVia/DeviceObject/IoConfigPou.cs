// Stand-in half of the host's device object plug-in (type IoConfigPou): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The I/O config POU of an application (its statements), as a language model for the compiler.</summary>
    internal class IoConfigPou : ILanguageModelProvider
    {
        readonly Guid _applicationGuid;
        readonly Guid _plcLogicGuid;
        readonly Guid _deviceGuid;
        readonly Guid _errorPouGuid;
        readonly ISequenceStatement _statements;

        public IoConfigPou(Guid applicationGuid, Guid plcLogicGuid, Guid deviceGuid, Guid errorPouGuid, ISequenceStatement statements)
        {
            _applicationGuid = applicationGuid;
            _plcLogicGuid = plcLogicGuid;
            _deviceGuid = deviceGuid;
            _errorPouGuid = errorPouGuid;
            _statements = statements;
        }

        public string GetLanguageModel()
        {
            var writer = new StringWriter();
            using (XmlWriter xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                xmlWriter.WriteStartElement("language-model");
                xmlWriter.WriteAttributeString("application-id", _applicationGuid.ToString());
                xmlWriter.WriteAttributeString("plclogic-id", _plcLogicGuid.ToString());
                xmlWriter.WriteAttributeString("object-id", _deviceGuid.ToString());
                PouDefinitions.WriteIoConfigErrorPou(xmlWriter, _errorPouGuid, _statements.ToString());
                xmlWriter.WriteEndElement();
            }
            return writer.ToString();
        }
    }
}
