/*
 * Describes one Profile element. Its identity and permission flags are attributes. Tasks and Pous
 * are each grouped into common, interrupt and free lists, alongside regular-expression task
 * templates and a default task.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    [XmlType("Profile")]
    public class OemProfile
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string AlternativeName { get; set; }

        [XmlAttribute]
        public bool AllowCreateOtherTasks { get; set; }

        [XmlAttribute]
        public bool MachineProfile { get; set; }

        [XmlAttribute]
        public bool CustomProfile { get; set; }

        [XmlAttribute]
        public bool RtuProfile { get; set; }

        [XmlAttribute]
        public bool CompleteAccess { get; set; } 

        /// <summary>
        /// With no XmlArray attributes, each list uses the property name as its wrapper element.
        /// Each item uses its type's XmlType name, Task or Pou, as the child element.
        /// </summary>
        public OemTask[] CommonTasks { get; set; }

        public OemTask[] InterruptTasks { get; set; }

        public OemTask[] FreeTasks { get; set; }

        public OemPou[] CommonPous { get; set; }

        public OemPou[] InterruptPous { get; set; }

        public OemPou[] FreePous { get; set; }

        [XmlArray("TaskRegularExpressions")]
        [XmlArrayItem("Regex")]
        public OemRegularExpression[] TaskRegularExpressions { get; set; }

        public OemTask DefaultTask { get; set; }


        /// <summary>
        /// Returns Name so that displays show the profile name; this is null when the attribute is
        /// absent.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

}
