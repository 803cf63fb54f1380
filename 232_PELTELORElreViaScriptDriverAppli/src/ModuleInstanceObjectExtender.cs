/*
 * Extends script objects for the composer by kind. A module instance yields a
 * ScriptModuleInstanceObject followed by the extenders that each registered composer extension
 * returns for it. A module reference yields a ScriptModuleReferenceObject, and any other object
 * yields the NoScriptApplicationComposerObject marker. The instance check runs first, so an object
 * matching both types is handled as an instance.
 */
namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Composer;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

    /// <summary>
    /// Object Extender for IModuleInstanceObject and IModuleReferenceObject. 
    /// </summary>
    [TypeGuid("{EA4B0F50-006A-414E-8A35-C5893240664A}")]
    public class ModuleInstanceObjectExtender : IObjectExtender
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
            IScriptObject scriptObj = extendedObject.BaseObject as IScriptObject;
            if (IsModuleInstanceObject(scriptObj))
            {
                yield return new ScriptModuleInstanceObject(scriptObj);
                // Extensions are asked lazily, only as the caller enumerates past the wrapper, and
                // the order of APEnvironment.ComposerExtensions sets the order of the results.
                foreach (var anExtension in APEnvironment.ComposerExtensions)
                {
                    var extenders = anExtension.GetScriptObjectExtender(SDH.GetObjToRead<IModuleInstanceObject>(scriptObj));
                    // An extension that returns null adds nothing and the loop moves on.
                    if (extenders != null)
                    {
                        foreach (object extender in extenders)
                        {
                            yield return extender;
                        }
                    }
                }
            }
            else if (IsModuleReferenceObject(scriptObj))
            {
                yield return new ScriptModuleReferenceObject(scriptObj);
            }
            else
            {
                yield return NoScriptApplicationComposerObject.SINGLETON;
            }
        }

        private static bool IsModuleInstanceObject(IScriptObject scriptObj)
        {
            return SDH.IsOfType<IModuleInstanceObject>(scriptObj);
        }

        private static bool IsModuleReferenceObject(IScriptObject scriptObj)
        {
            return SDH.IsOfType<IModuleReferenceObject>(scriptObj);
        }
    }
}
