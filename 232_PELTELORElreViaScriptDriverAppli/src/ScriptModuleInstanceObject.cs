/*
 * Wraps a module instance object for Python scripts. The constructor stores the instance with its
 * project handle and guid, and ModuleInstanceObject re-reads it by that handle and guid when the
 * held object has lost its MetaObject. The list properties build new Python lists on each read
 * from the instance's declaration metadata, dropping declarations for which SDH.HasModifierHide
 * holds and pairing each remaining one with the instance. toplevel_info, parent_instance and
 * parent_slot return null when their data is absent, and equality and hashing follow the held
 * instance object.
 */
namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using PELTELOR.ElreVia.Composer;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Container class that wraps an IModuleInstanceObject so that it can be
    /// returned by <see cref="ModuleInstanceObjectExtender"/> and be used like
    /// a script object in Python.
    /// </summary>
    public class ScriptModuleInstanceObject : IScriptModuleInstanceObject2, IEquatable<IScriptModuleInstanceObject>
    {
        /// <summary>
        /// Replaced by ModuleInstanceObject when its MetaObject is gone; Equals and GetHashCode
        /// also use it.
        /// </summary>
        private IModuleInstanceObject m_mio;

        /// <summary>
        /// Project handle saved at construction, used with m_gdMio to read the instance again.
        /// </summary>
        private int m_nProjMio;

        private Guid m_gdMio;

        /// <summary>
        /// Script module wrapper cached on the first module read that finds non-null MetaData, then
        /// kept.
        /// </summary>
        private IExtendedObject<IScriptModule> m_ScriptModule;

        /// <summary>
        /// Creates an instance of <see cref="ScriptModuleInstanceObject"/>.
        /// </summary>
        /// <param name="scriptObject">The script object.</param>
        public ScriptModuleInstanceObject(IScriptObject scriptObject)
        {
            // The instance is read first; the later cast throws if the script object is not an
            // IScriptTreeObject.
            m_mio = SDH.GetObjToRead<IModuleInstanceObject>(scriptObject);
            m_gdMio = scriptObject.guid;
            m_nProjMio = ((IScriptTreeObject)scriptObject).handle;
        }

        /// <summary>
        /// Gets the <see cref="IModuleInstanceObject"/>; maybe reloads if necessary!
        /// </summary>
        public IModuleInstanceObject ModuleInstanceObject
        {
            get
            {
                // A null m_mio is returned unchanged; only a held object with no MetaObject
                // triggers a reload by handle and guid.
                if (m_mio != null && m_mio.MetaObject == null)
                {
                    m_mio = SDH.GetObjToRead<IModuleInstanceObject>(m_nProjMio, m_gdMio);
                }

                return m_mio;
            }
        }

        /// <summary>
        /// See <see cref="IModuleInstance.InstanceName"/>
        /// </summary>
        public string name
        {
            get
            {
                return this.ModuleInstanceObject.InstanceName;
            }
        }

        /// <summary>
        /// See
        /// <see cref="IModuleInstanceBase.MetaData"/>
        /// </summary>
        public IExtendedObject<IScriptModule> module
        {
            get
            {
                // Once cached, the wrapper is returned even if MetaData changes later; while
                // MetaData is null, each read tries again and returns null.
                if (m_ScriptModule == null && this.ModuleInstanceObject.MetaData != null)
                {
                    m_ScriptModule = ScriptModule.CreateScriptModule(this.ModuleInstanceObject.MetaData);
                }

                return m_ScriptModule;
            }
        }

        /// <summary>
        /// See
        /// <see cref="IModuleInstanceBase.MetaData"/>
        /// <see cref="IModuleDeclBase.Params"/>
        /// </summary>
        public IList<IScriptModuleParameterInstance> parameters
        {
            get
            {
                // A non-null module means MetaData was non-null when it was cached, and that gates
                // each list below; otherwise the list is built from null.
                if (this.module != null)
                {
                    var notHidden = GetNotHiddenOfType(m_mio.MetaData.Params, typeof(IModuleParamDecl2));
                    // Each declaration is wrapped with the possibly reloaded instance object, so
                    // every read creates new wrapper objects.
                    return SDH.CreatePythonListOfTpye<IScriptModuleParameterInstance>(Fun.Map(dcl => new ScriptModuleParameterInstance(dcl, this.ModuleInstanceObject), notHidden));
                }

                return SDH.CreatePythonListOfTpye<IScriptModuleParameterInstance>(null);
            }
        }

        /// <summary>
        /// Looks up the Modifiers property on the given type by reflection. If that type has none,
        /// a plain copy is returned. Otherwise an element is dropped only when it is an instance of
        /// that type and SDH.HasModifierHide holds for its modifiers. Example: three params where
        /// only the second is an IModuleParamDecl2 marked hidden give a list of the first and
        /// third, in order.
        /// </summary>
        private ICollection<T> GetNotHiddenOfType<T>(ICollection<T> origCollection, Type typeThatHasModifiersProperty)
        {
            ICollection<T> notHidden;
            // nameof only supplies the property name; the lookup runs on whichever type is passed,
            // such as IModuleIoDecl2 for ios.
            PropertyInfo modifierProperty = typeThatHasModifiersProperty.GetProperty(nameof(IModuleParamDecl2.Modifiers));
            if (modifierProperty == null)
            {
                // The copy keeps the caller's collection separate from the returned one.
                notHidden = new List<T>(origCollection);
            }
            else
            {
                notHidden = new List<T>();
                foreach (T elem in origCollection)
                {
                    // The modifiers are read only for elements of the given type; other elements
                    // are kept.
                    if (typeThatHasModifiersProperty.IsInstanceOfType(elem)
                        && SDH.HasModifierHide(modifierProperty.GetValue(elem, null) as IEnumerable<string>))
                    {
                        continue;
                    }

                    notHidden.Add(elem);
                }
            }

            return notHidden;
        }

        /// <summary>
        /// See
        /// <see cref="IModuleInstanceBase.MetaData"/>
        /// <see cref="IModuleDeclBase.Ios"/>
        /// </summary>
        public IList<IScriptModuleIoInstance> ios
        {
            get
            {
                // Filtering reads MetaData only when there is a module, so a null MetaData returns
                // the empty list.
                if (this.module != null)
                {
                    var notHidden = this.GetNotHiddenOfType(m_mio.MetaData.Ios, typeof(IModuleIoDecl2));
                    return SDH.CreatePythonListOfTpye<IScriptModuleIoInstance>(
                        Fun.Map(
                            dcl => new ScriptModuleIoInstance(dcl, this.ModuleInstanceObject),
                            notHidden));
                }

                return SDH.CreatePythonListOfTpye<IScriptModuleIoInstance>(null);
            }
        }

        /// <summary>
        /// See
        /// <see cref="IModuleInstanceBase.MetaData"/>
        /// <see cref="IModuleDeclBase.Slots"/>
        /// </summary>
        public IList<IScriptModuleSlotInstance> slots
        {
            get
            {
                if (this.module != null)
                {
                    var notHidden = this.GetNotHiddenOfType(m_mio.MetaData.Slots, typeof(IModuleSlotDecl2));
                    return SDH.CreatePythonListOfTpye<IScriptModuleSlotInstance>(
                        Fun.Map(
                            dcl => new ScriptModuleSlotInstance(dcl, this.ModuleInstanceObject),
                            notHidden));
                }

                return SDH.CreatePythonListOfTpye<IScriptModuleSlotInstance>(null);
            }
        }

        /// <summary>
        /// See
        /// <see cref="IModuleInstanceBase.MetaData"/>
        /// <see cref="IModuleDeclBase.InstanceRefs"/>
        /// </summary>
        public IList<IScriptModuleInstRefInstance> inst_refs
        {
            get
            {
                if (this.module != null)
                {
                    var notHidden = this.GetNotHiddenOfType(m_mio.MetaData.InstanceRefs, typeof(IModuleInstRefDecl2));
                    return SDH.CreatePythonListOfTpye<IScriptModuleInstRefInstance>(
                        Fun.Map(
                            dcl => new ScriptModuleInstRefInstance(dcl, this.ModuleInstanceObject),
                            notHidden));
                }

                return SDH.CreatePythonListOfTpye<IScriptModuleInstRefInstance>(null);
            }
        }

        /// <summary>
        /// See
        /// <see cref="IModuleInstanceBase.MetaData"/>
        /// <see cref="IModuleDeclBase.ToplevelInfo"/>
        /// </summary>
        public IScriptModuleToplevelInfoInstance toplevel_info
        {
            get
            {
                // Both the cached module and the ToplevelInfo must be present; if either is
                // missing, the result is null.
                if (this.module != null && m_mio.MetaData.ToplevelInfo != null)
                {
                    return new ScriptModuleToplevelInfoInstance(m_mio.MetaData.ToplevelInfo, this.ModuleInstanceObject);
                }

                return null;
            }
        }

        /// <summary>
        /// See <see cref="IModuleInstance.Parent"/>
        /// </summary>
        public IExtendedObject<IScriptObject> parent_instance
        {
            get
            {
                // The parent is resolved to a script object through its instance guid, not wrapped
                // directly.
                if (this.ModuleInstanceObject.Parent != null)
                {
                    return SDH.CreateScriptObject(this.ModuleInstanceObject.Parent.InstanceGuid);
                }

                return null;
            }
        }

        /// <summary>
        /// See
        /// <see cref="IHasParentSlot.ParentSlotObject"/>
        /// </summary>
        public IScriptModuleSlotInstance parent_slot
        {
            get
            {
                var moduleIOwn = this.ModuleInstanceObject;
                // Both the parent slot and the parent are required, because the slot wrapper is
                // built against the parent's instance object, read through parent_instance.
                if (moduleIOwn.ParentSlotObject != null && moduleIOwn.Parent != null)
                {
                    IModuleInstanceObject mioPar = SDH.GetObjToRead<IModuleInstanceObject>(this.parent_instance.BaseObject);
                    // The slot is described by its declaration but paired with the parent's
                    // instance object, not this one.
                    return new ScriptModuleSlotInstance(moduleIOwn.ParentSlotObject.Declaration, mioPar);
                }

                return null;
            }
        }

        /// <summary>
        /// See <see cref="IModuleConnection.Ownership"/>
        /// </summary>
        public bool is_submodule
        {
            get
            {
                // Tests only the Submodule flag bit, so an Ownership with that bit plus others
                // still gives true.
                return (this.ModuleInstanceObject.Ownership & ModuleOwnership.Submodule) != 0;
            }
        }

        /// <summary>
        /// See <see cref="IScriptApplicationComposerObject.is_module_instance_object"/>
        /// </summary>
        public bool is_module_instance_object
        {
            // Fixed at true so scripts can tell this wrapper from reference and declaration
            // objects.
            get { return true; }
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

        public bool Equals(IScriptModuleInstanceObject other)
        {
            // Two wrappers are equal when their held instance objects are equal; any other
            // implementation falls back to object.Equals, which compares references.
            if (other is ScriptModuleInstanceObject)
            {
                return this.m_mio.Equals((other as ScriptModuleInstanceObject).m_mio);
            }

            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            // Accepts any IScriptModuleInstanceObject and defers to the typed Equals.
            return obj is IScriptModuleInstanceObject && Equals((IScriptModuleInstanceObject)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the held object, which matches how Equals compares two wrappers.
            return m_mio.GetHashCode();
        }
    }
}
