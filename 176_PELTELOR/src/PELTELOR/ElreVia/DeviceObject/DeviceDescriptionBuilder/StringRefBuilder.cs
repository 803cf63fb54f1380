/*
 * Creates a StringRef element for localised text and updates the shared string tables. It follows
 * the same steps as FileRefBuilder: the English text for the identifier becomes the element text,
 * and the first use of a language and identifier pair adds a String entry under that language's
 * node in Strings. Name returns the identifier without the namespace prefix.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class StringRefBuilder : BuilderBase, IBuilderStringRef
    {
        private string _name;

        public StringRefBuilder(BuilderContext context, string stLanguage, string stIdentifier, string stValue) : base(context)
        {
            if (stLanguage == null || stLanguage == "")
            {
                stLanguage = "en";
            }            
            if (stIdentifier == null | stIdentifier == "")
            {
                throw new System.ArgumentNullException("stIdentifier");
            }            
            if (stValue == null | stValue == "")
            {
                throw new System.ArgumentNullException("stValue");
            }

            // When this returns true, the constructor stops after building the StringRef element
            // and adds no String definition.
            bool bUniqueStringRef = CheckUniqueStringRef(stLanguage, stIdentifier, stValue);
            
            //create reference stuff
            string stDefaultValue;
            if (stLanguage == "en")
            {//Default language    
                stDefaultValue = stValue;
                // The first English text for an identifier is kept; later English entries with the
                // same identifier do not replace it.
                if (!_context.StringDefaults.ContainsKey(stIdentifier))
                {
                    _context.StringDefaults.Add(stIdentifier, stValue);
                }
            }
            else
            {//Other Language
                // A non-English ref shows the English text when one was registered earlier.
                // Otherwise it shows its own text, so the order of the calls matters.
                _context.StringDefaults.TryGetValue(stIdentifier, out stDefaultValue);
                if (stDefaultValue == null)
                {//default language stringref identifiert child element hasn't yet been created. Use passed value (to enforce blank entries or similar)
                    stDefaultValue = stValue;
                }
            }
            
            //create string ref tag
            _xmlElement = new NodeBuilder("StringRef", stDefaultValue);
            // With the default namespace, identifier "devName" gives name "localStrings:devName",
            // while Name returns only "devName".
            _xmlElement.AddStringAttribute("name", _context.StringNamespace + ":" + stIdentifier);
            _name = stIdentifier;

            if (bUniqueStringRef)
            {//string identifier and language already present
                return;
            }

            //new language identifier definition needed
            NodeBuilder stringLang = new NodeBuilder("String", stValue);
            stringLang.AddStringAttribute("identifier", stIdentifier);

            NodeBuilder langnode = null;
            _context.StringLanguages.TryGetValue(stLanguage, out langnode);
            if (langnode == null)
            {//first identifier of new language
                langnode = new NodeBuilder("Language");
                langnode.AddStringAttribute("lang", stLanguage);
                _context.Strings.AppendChild(langnode);
                _context.StringLanguages.Add(stLanguage, langnode);
            }
            langnode.AppendChild(stringLang);            
        }

        public string Name
        {
            get { return _name; }
        }
    }
}
