/*
 * Supplies a stateless marker that reports false for the instance, reference and declaration
 * checks; the script object extenders return it for objects that are none of those kinds.
 */
namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

    public class NoScriptApplicationComposerObject : IScriptApplicationComposerObjectMarker2
    {
        /// <summary>
        /// It holds no state, so every caller gets this same object.
        /// </summary>
        internal static readonly NoScriptApplicationComposerObject SINGLETON = new NoScriptApplicationComposerObject();

        /// <summary>
        /// See <see cref="IScriptApplicationComposerObject.is_module_instance_object"/>
        /// </summary>
        public bool is_module_instance_object
        {
            get { return false; }
        }

        /// <summary>
        /// See <see cref="IScriptApplicationComposerObject.is_module_reference_object"/>
        /// </summary>
        public bool is_module_reference_object
        {
            get { return false; }
        }

        /// <summary>
        /// See <see cref="IScriptApplicationComposerObject.is_module_declaration_object"/>
        /// </summary>
        public bool is_module_declaration_object
        {
            get { return false; }
        }
    }
}
