/*
 * Holds a module declaration id together with a list of instance names, and exposes both read-only
 * through the module instance reference interface.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    internal class ModuleInstRef : IModuleInstRef
    {
        public ModuleInstRef()
        {
        }

        public ModuleInstRef(string stDeclId, IEnumerable<string> instances)
        {
            m_stDeclId = stDeclId;
            // Copies the sequence, so later changes to the caller's collection don't show up in
            // Instances, and a null instances argument makes the List constructor throw.
            m_instances = new List<string>(instances);
        }

        private string m_stDeclId;
        public string DeclId
        {
            get { return m_stDeclId; }
        }

        private List<string> m_instances;
        public IList<string> Instances
        {
            get { return m_instances.AsReadOnly(); }
        }
    }
}
