/*
 * XML-mapped settings shared by task descriptions. Names are stored as attributes, and each
 * scheduling or watchdog setting is a child element that carries a default attribute and a text
 * value.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemBaseTask
    {
        [XmlAttribute]
        public string TaskName { get; set; }

        [XmlAttribute]
        public string ProgramName { get; set; }

        public OemValue Priority { get; set; }

        public OemValue KindOfTask { get; set; }

        public OemValue Interval { get; set; }

        public OemValue ExternalEvent { get; set; }

        public OemValue WatchdogEnable { get; set; }

        public OemValue WatchdogTime { get; set; }

        public OemValue WatchdogSensitivity { get; set; }

        /// <summary>
        /// Nullable, so when the element is absent the value stays null instead of false.
        /// </summary>
        public bool? OnlyOnePou { get; set; }
    }

}
