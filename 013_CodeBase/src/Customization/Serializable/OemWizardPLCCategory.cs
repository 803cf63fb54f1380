/*
 * A wizard category holding named subcategories, plus a small name and id record. The category's
 * display text is passed through Oem.GetString, while the record shows its raw name.
 */
using System.Xml.Serialization;


namespace CodeBase.Customization.Serializable
{
    [XmlType("PLCCategory")]
    public class OemWizardPLCCategory
    {
        #region Members

        private string _name;

        #endregion


        #region Properties




        
        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

    
        [XmlArray("PLCSubCategories")]
        [XmlArrayItem("PLCSubCategory")]
        public OemWizardPLCSubCategory[] PLCSubCategories { get; set; }


        #endregion

        public override string ToString()
        {
            // Returns whatever Oem.GetString yields for the stored name rather than the raw
            // attribute, so lists display that text.
            return Oem.GetString(_name);
        }
    }

    public class OemWizardPLCCategoryData
    {
        #region Methods

        public override string ToString()
        {
            // Unlike the category, this returns the raw Name attribute unchanged.
            return Name;
        }

        #endregion


        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Id { get; set; }
    }
}
