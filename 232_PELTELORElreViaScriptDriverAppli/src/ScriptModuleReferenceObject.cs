namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    using System;

    using PELTELOR.ElreVia.Composer;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

    /// <summary>
    /// Container class that wraps an IModuleReferenceObject so that it can be
    /// returned by <see cref="ModuleInstanceObjectExtender"/> and be used like
    /// a script object in Python.
    /// </summary>
    public class ScriptModuleReferenceObject : IScriptModuleReferenceObject2, IEquatable<IScriptModuleReferenceObject>
    {
        private IModuleReferenceObject m_mro;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptModuleReferenceObject"/> class.
        /// </summary>
        /// <param name="scriptObj">Script object which is to be wrapped</param>
        public ScriptModuleReferenceObject(IScriptObject scriptObj)
        {
            m_mro = SDH.GetObjToRead<IModuleReferenceObject>(scriptObj);
        }

        /// <summary>
        /// See <see cref="IModuleConnection.Target"/>
        /// </summary>
        public IExtendedObject<IScriptObject> target
        {
            get
            {
                // A reference with no resolved target yields null rather than a script object.
                if (m_mro.Target != null)
                {
                    // The target is looked up by its instance guid, so a fresh script object is
                    // created on each access.
                    return SDH.CreateScriptObject(m_mro.Target.InstanceGuid);
                }

                return null;
            }
        }

        /// <summary>
        /// See <see cref="IModuleReferenceConnection.TargetPath"/>
        /// </summary>
        public string target_path
        {
            get
            {
                // The path is returned even when the target itself could not be resolved.
                return m_mro.TargetPath;
            }
        }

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
            get { return true; }
        }

        /// <summary>
        /// See <see cref="IScriptApplicationComposerObject.is_module_declaration_object"/>
        /// </summary>
        public bool is_module_declaration_object
        {
            get { return false; }
        }

        public bool Equals(IScriptModuleReferenceObject other)
        {
            if (other is ScriptModuleReferenceObject)
            {
                // Equality and hashing follow the wrapped reference object, so wrappers made
                // separately for the same reference compare equal.
                return this.m_mro.Equals((other as ScriptModuleReferenceObject).m_mro);
            }

            // Any other implementation of the interface is compared by reference only.
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            return obj is IScriptModuleReferenceObject && Equals((IScriptModuleReferenceObject)obj);
        }

        public override int GetHashCode()
        {
            return m_mro.GetHashCode();
        }
    }
}
