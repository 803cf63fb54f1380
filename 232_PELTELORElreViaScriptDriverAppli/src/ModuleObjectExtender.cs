/*
 * Collects extensions for script modules from the composer extensions. For an IScriptModule base
 * object it asks each registered extension for extenders of the wrapped module and yields all of
 * them in order. It adds no object of its own, so an unhandled module, or a base object that is
 * not an IScriptModule, gets an empty sequence.
 */
namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Composer;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

    /// <summary>
    /// Object extender for module objects.
    /// </summary>
    [TypeGuid("{71F6329F-F8BD-45D7-BA5C-E267E256AADE}")]
    public class ModuleObjectExtender : IObjectExtender
    {
        public static IEnumerable<IComposerExtension3> s_Extensions;
        /// <summary>
        /// See interface specification.
        /// </summary>
        public IEnumerable<System.Type> ExtendableTypes
        {
            get
            {
                yield return typeof(IScriptModule);
            }
        }

        /// <summary>
        /// See interface specification.
        /// </summary>
        public IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>
        {
            IScriptModule scriptObj = extendedObject.BaseObject as IScriptModule;
            // Unlike the script object extenders, there is no fallback marker here.
            if (scriptObj != null)
            {
                foreach (var anExtension in APEnvironment.ComposerExtensions)
                {
                    // The cast to the concrete ScriptModule reaches the underlying module that is
                    // handed to each extension.
                    var extenders = anExtension.GetScriptModuleExtender((scriptObj as ScriptModule).Module);
                    // A null result from an extension is skipped.
                    if (extenders != null)
                    {
                        foreach (object extender in extenders)
                        {
                            yield return extender;
                        }
                    }
                }
            }
        }
    }
}
