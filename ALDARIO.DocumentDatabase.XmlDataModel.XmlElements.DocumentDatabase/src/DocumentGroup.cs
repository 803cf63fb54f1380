// Missing vendor code (ALDARIO.DocumentDatabase.XmlDataModel.XmlElements.DocumentDatabase), written for part 125: a group of documents.
namespace ALDARIO.DocumentDatabase.XmlDataModel.XmlElements.DocumentDatabase
{
    /// <summary>
    /// A group of the document database, shown under its name in the user's language.
    /// </summary>
    public class DocumentGroup
    {
        public string LocalizedName { get; set; }
    }
}
