// Written for this build: the EtherCAT plug-in's XML classes of a diagnosis message file of its own (the file a device's
// profile names by DiagFile), read with XmlSerializer by XMLFileHelper.
namespace PELTELOR.ElreVia.Ethercat.EtherCATDiagClass
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class EtherCATDiag
    {
        public DiagnosticsType DiagMessages { get; set; }
    }

    [Serializable]
    public class DiagnosticsType
    {
        [XmlElement("DiagMessage")]
        public DiagnosticsTypeDiagMessage[] DiagMessage { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DiagnosticsTypeDiagMessage
    {
        public string TextId { get; set; }

        [XmlElement("MessageText")]
        public NameType[] MessageText { get; set; }
    }

    [Serializable]
    public class NameType
    {
        [XmlAttribute]
        public string LcId { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
