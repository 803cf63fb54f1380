// Stand-in of the host (IDE core) type IUndocumentedSystemMembers: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>Members of "system" left out of the scripting API description.</summary>
    public interface IUndocumentedSystemMembers
    {
        void dump_scripting_api(string output_file, DriverFilter allowed_drivers = null, Predicate<object> allowed_objects = null,
            IEnumerable<KeyValuePair<string, object>> additional_entry_points = null, IEnumerable<Assembly> additional_assemblies = null, IScriptExecutor4 specially_prepared_executor = null);
        string dump_scripting_api(DriverFilter allowed_drivers = null, Predicate<object> allowed_objects = null,
            IEnumerable<KeyValuePair<string, object>> additional_entry_points = null, IEnumerable<Assembly> additional_assemblies = null, IScriptExecutor4 specially_prepared_executor = null);
    }
}
