/*
 * Attaches a composer view to script objects. A module declaration gets a ScriptModuleDeclaration
 * built from its tree handle and guid, and any other object gets the shared
 * NoScriptApplicationComposerObject marker. ExtendableTypes registers the extender for
 * IScriptObject, and GetExtensions yields exactly one object per call.
 */
namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Composer;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

    /// <summary>
    /// Object Extender for IModuleDeclObject.
    /// </summary>
    [TypeGuid("{1D277CEE-15BB-4CE1-A13A-252591046350}")]
    public class ModuleDeclarationObjectExtender : IObjectExtender
    {
        /// <summary>
        /// See interface specification.
        /// </summary>
        public IEnumerable<System.Type> ExtendableTypes
        {
            get
            {
                yield return typeof(IScriptObject);
            }
        }

        /// <summary>
        /// See interface specification.
        /// </summary>
        public IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>
        {
            // For a base object that is not an IScriptObject, as gives null, and that null goes
            // straight to the type check.
            IScriptObject m = extendedObject.BaseObject as IScriptObject;
            if (IsModuleDeclarationObject(m))
            {
                // The cast requires a declaration object to also be an IScriptTreeObject, or it
                // throws.
                yield return new ScriptModuleDeclaration(((IScriptTreeObject)m).handle, m.guid);
            }
            else
            {
                // Non-declarations still get a marker whose is_* flags are all false.
                yield return NoScriptApplicationComposerObject.SINGLETON;
            }
        }

        private static bool IsModuleDeclarationObject(IScriptObject scriptObj)
        {
            return SDH.IsOfType<IModuleDeclObject>(scriptObj);
        }
    }
}
