/*
 * A wizard subcategory with a name attribute and its PLC entries nested under a PLCs wrapper.
 */
using System.Xml.Serialization;


namespace CodeBase.Customization.Serializable
{
    [XmlType("PLCsubCategory")]
    public class OemWizardPLCSubCategory
    {
        #region Members

        private string _name;

        #endregion

        #region Properties


        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value;}
        }

        [XmlArray("PLCs")]
        [XmlArrayItem("PLC")]
        public OemWizardPLC[] PLCs { get; set; }

        #endregion

        public override string ToString()
        {
            // Follows the same display rule as the category: the name is passed through
            // Oem.GetString before being shown.
            return Oem.GetString(_name);
        }
    }

}
