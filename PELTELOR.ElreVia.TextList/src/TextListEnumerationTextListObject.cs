// Written for this build: the text list enumeration (the plug-in's class was not shipped with 274).
using PELTELOR.ElreVia.DUTObject;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// An enumeration type whose values carry texts: it keeps the enumeration's declaration, and has a row per value (the
    /// value as id, the component's name as default text).
    /// </summary>
    public class TextListEnumerationTextListObject : TextListObject, ITextListEnumerationObject, IDUTObject
    {
        public TextListEnumerationTextListObject(object declaration)
        {
            Interface = declaration;
        }

        public object Interface { get; }

        /// <summary>A plain text list with the same rows and languages, where each row without an id gets a unique one.</summary>
        public TextListObject GenerateCompatibleCopy()
        {
            var copy = new TextListObject { MetaObject = MetaObject };
            foreach (string stLanguage in Languages)
                copy.AddLanguage(stLanguage);
            for (int i = 0; i < Count; i++)
                copy.InsertRow(GetTextListRowAt(i).Clone(), i);
            for (int i = 0; i < copy.Count; i++)
            {
                if (string.IsNullOrEmpty(copy.GetTextListRowAt(i).ID))
                    copy.GetTextListRowAt(i).ID = copy.GetUniqueIDString();
            }
            return copy;
        }
    }
}
