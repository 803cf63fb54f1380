/*
 * Creates a FileRef element for a localised file and updates the shared file tables in the
 * context. The element text is the English file name for the identifier when one is known. On its
 * first use, a language and identifier pair also adds a File definition under that language's node
 * in Files, and the language node is created if needed.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class FileRefBuilder : BuilderBase, IBuilderFileRef
    {
        public FileRefBuilder(BuilderContext context, string stLanguage, string stFileRefType, string stIdentifier, string stFileName) : base(context)
        {
            if (stLanguage == null || stLanguage == "")
            {
                stLanguage = "en";
            }
            // "local" is the only file reference type accepted; anything else throws.
            if (stFileRefType == null || stFileRefType != "local")
            {
                throw new System.ArgumentOutOfRangeException("stFileRefType");
            }
            if (stIdentifier == null | stIdentifier == "")
            {
                throw new System.ArgumentNullException("stIdentifier");
            }
            if (stFileName == null | stFileName == "")
            {
                throw new System.ArgumentNullException("stFileName");
            }
            
            // When this returns true, the constructor stops after building the FileRef element and
            // adds no File definition.
            bool bUniqueFileRef = CheckUniqueFileRef(stLanguage, stIdentifier, stFileName);
            
            //update reference dictionary line
            string stDefaultValue;
            if (stLanguage == "en")
            {//Default language    
                stDefaultValue = stFileName;
                // The first English file name for an identifier is kept; later English refs with
                // the same identifier do not replace it.
                if(!_context.FileDefaults.ContainsKey(stIdentifier))
                {
                    _context.FileDefaults.Add(stIdentifier, stFileName);
                }
            }
            else
            {//Other Language
                // Example: English "logo" is "a.png", and German "logo" is "b.png". The German
                // FileRef still shows "a.png", while its File entry holds "b.png".
                _context.FileDefaults.TryGetValue(stIdentifier, out stDefaultValue);
                if (stDefaultValue == null)
                {//default language file identifiert child element hasn't yet been created. Use passed value (to enforce blank file names or similar)
                    stDefaultValue = stFileName;
                }
            }

            //create file ref tag
            _xmlElement = new NodeBuilder("FileRef", stDefaultValue);
            // With the default namespace, identifier "logo" gives name "localFiles:logo".
            _xmlElement.AddStringAttribute("name", context.FileNamespace + ":" + stIdentifier);                                 

            if(bUniqueFileRef)
            {//file identifier and language already present
                return;
            }
            
            //new language identifier definition needed
            NodeBuilder fileLang = new NodeBuilder("File");
            fileLang.AddStringAttribute("identifier", stIdentifier);
            fileLang.AddStringAttribute("fileref", stFileRefType);
            fileLang.AppendChild("LocalFile", stFileName);

            NodeBuilder langnode=null;            
            // Looked up by language code so that all files of one language share one Language
            // node.
            _context.FileLanguages.TryGetValue(stLanguage, out langnode);                        
            if(langnode==null)
            {//first identifier of new language
                langnode = new NodeBuilder("Language");
                langnode.AddStringAttribute("lang", stLanguage);
                _context.Files.AppendChild(langnode);
                _context.FileLanguages.Add(stLanguage, langnode);
            }
            langnode.AppendChild(fileLang);
        }
    }
}
