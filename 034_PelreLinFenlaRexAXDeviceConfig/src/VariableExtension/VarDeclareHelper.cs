/*
 * Finds the variable-declaration object behind an editor or object, wraps it in a parser, and runs
 * parsing and replacement through that parser. An editor is first turned into its writable or
 * read-only meta object, then into the inner object, whose public "Interface" property is read by
 * reflection. Parsers from CreateVarDeclareObjectParser feed Parse and ReplaceDeclaration. Each
 * lookup step returns null instead of throwing when an input or intermediate result is missing.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.VariableExtension;


namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    /// <summary>
    /// 宣告變數輔助類別
    /// </summary>
    [TypeGuid("{0EB9EDEF-DB88-4B1B-B978-A5B6E9503209}")]
    public class VarDeclareHelper : IVarDeclareHelper
    {
        private static IVarDeclareHelper _instance = null;

        /// <summary>
        /// 單例模式
        /// </summary>
        public static IVarDeclareHelper Instance
        {
            // Built on first access, then the same instance is returned on every later call.
            get { return _instance ?? (_instance = new VarDeclareHelper()); }
        }

        /// <summary>
        /// 取得物件的宣告
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="modified">true - 取得可修改物件 , false - 取得唯讀物件</param>
        /// <returns></returns>
        public IVarDeclObject2 GetVarDeclObject(IEditor editor, bool modified)
        {
            if (editor == null)
            {
                return null;
            }

            // The flag picks the writable copy (GetObjectToModify) or the read-only one
            // (GetObjectToRead).
            IMetaObject metaObj = (modified == true) ? editor.GetObjectToModify() : editor.GetObjectToRead();

            if (metaObj == null)
            {
                return null;
            }

            return GetVarDeclObject(metaObj.Object);
        }


        /// <summary>
        /// 取得物件的宣告
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public IVarDeclObject2 GetVarDeclObject(IObject obj)
        {
            if (obj == null)
            {
                return null;
            }

            // Only a public instance property named exactly "Interface" is matched, whatever the
            // object's concrete type.
            System.Reflection.PropertyInfo pi = obj.GetType().GetProperty("Interface", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            if (pi == null)
            {
                return null;
            }

            // If the property value does not implement IVarDeclObject2, the as-cast yields null.
            return pi.GetValue(obj) as IVarDeclObject2;
        }

        /// <summary>
        ///  建立宣告剖析器
        /// </summary>
        /// <param name="varDeclObj">宣告物件</param>
        /// <param name="languageModelManager">語言模型管理員</param>
        /// <returns></returns>
        public IVarDeclareObjectParser CreateVarDeclareObjectParser(IVarDeclObject varDeclObj, ILanguageModelManager languageModelManager)
        {
            return new VarDeclareObjectParser(varDeclObj, languageModelManager);
        }

        /// <summary>
        /// 剖析宣告
        /// </summary>
        /// <param name="parser">宣告剖析器</param>
        /// <returns></returns>
        public IList<IDiaVarDeclaration> Parse(IVarDeclareObjectParser parser)
        {
            List<IDiaVarDeclaration> ret = new List<IDiaVarDeclaration>();

            // Only the concrete VarDeclareObjectParser is parsed; any other implementation, or
            // null, gives an empty list.
            if (parser is VarDeclareObjectParser cParser)
            {
                // Each result is cast directly, so an element that is not an IDiaVarDeclaration
                // throws InvalidCastException.
                ret = cParser.Parse().ConvertAll((v) => { return  (IDiaVarDeclaration)v; });
                
            }

            return ret;
        }

        public bool ReplaceDeclaration(IVarDeclareObjectParser parser , string[] varNames, IDiaVarDeclaration varObj)
        {
            if (parser != null)
            {
                // The outcome comes entirely from the parser; a null parser gives false.
                return parser.ReplaceDeclaration(varNames, varObj);
            }
            
            return false;
        }
    }
}
