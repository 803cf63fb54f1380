// Stand-in of the host's script engine plug-in (type IronPythonScriptScope): a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>The global variables of an IronPython scope.</summary>
    public class IronPythonScriptScope : IScriptScope
    {
        internal IronPythonScriptScope(Microsoft.Scripting.Hosting.ScriptScope scope)
        {
            Scope = scope;
        }

        internal Microsoft.Scripting.Hosting.ScriptScope Scope { get; }

        public bool ContainsVariable(string stName) => Scope.ContainsVariable(stName);

        public void SetVariable(string stName, object value) => Scope.SetVariable(stName, value);

        public object GetVariable(string stName) => Scope.GetVariable(stName);

        public T GetVariable<T>(string stName) => Scope.GetVariable<T>(stName);

        public bool RemoveVariable(string stName) => Scope.RemoveVariable(stName);

        public IEnumerable<string> GetVariableNames() => Scope.GetVariableNames();

        public IEnumerable<KeyValuePair<string, object>> GetItems() => Scope.GetItems().Select(p => new KeyValuePair<string, object>(p.Key, (object)p.Value));
    }
}
