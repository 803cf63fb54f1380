/*
 * Declares getting a variable declaration object from an editor or from an object, and creating a
 * parser over it with a language model manager. It also declares parsing it into declarations and
 * replacing declarations by variable names through that parser.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.VariableExtension
{
    public interface IVarDeclareHelper
    {
        IVarDeclObject2 GetVarDeclObject(IEditor editor, bool modified);
        IVarDeclObject2 GetVarDeclObject(IObject obj);
        IVarDeclareObjectParser CreateVarDeclareObjectParser(IVarDeclObject varDeclObj, ILanguageModelManager languageModelManager);
        IList<IDiaVarDeclaration> Parse(IVarDeclareObjectParser parser);
        bool ReplaceDeclaration(IVarDeclareObjectParser parser, string[] varNames, IDiaVarDeclaration varObj);
    }

}
