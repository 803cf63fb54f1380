/*
 * Reads one localized category name from an XML element, taking the language id from its LcId
 * attribute and the text from its first child node.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEODManager
{
    using System.Xml;
    using Itf;

    public class CategoryName : ICategoryName
    {
        public int LcId { get; set; }

        public string Name { get; set; }

        public void Load(XmlElement nameElement)
        {
            if (nameElement == null)
            {
                return;
            }

            var lcIdAttr = nameElement.GetAttribute("LcId");
            // A missing or non-integer LcId makes TryParse yield 0, so LcId is overwritten with 0
            // rather than keeping an earlier value.
            int.TryParse(lcIdAttr, out var lcId);
            LcId = lcId;

            // Name is taken when the first child is a CDATA section or plain text content.
            if (nameElement.ChildNodes.Count > 0 &&
                (nameElement.ChildNodes[0].NodeType == XmlNodeType.CDATA || nameElement.ChildNodes[0].NodeType == XmlNodeType.Text))
            {
                // Only the first child is examined, so an element whose text comes after a comment
                // or another element leaves Name unchanged.
                Name = nameElement.ChildNodes[0].Value;
            }
        }
    }
}
