// Stand-in of the host (IDE core) type IScriptScope: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>The global variables of scripts.</summary>
    public interface IScriptScope
    {
        bool ContainsVariable(string stName);

        void SetVariable(string stName, object value);

        object GetVariable(string stName);

        T GetVariable<T>(string stName);

        bool RemoveVariable(string stName);

        IEnumerable<string> GetVariableNames();

        IEnumerable<KeyValuePair<string, object>> GetItems();
    }
}
