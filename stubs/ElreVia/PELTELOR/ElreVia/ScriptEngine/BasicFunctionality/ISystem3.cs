// Stand-in of the host (IDE core) type ISystem3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>"system": command and factory lists, message objects and categories.</summary>
    public interface ISystem3 : ISystem2
    {
        IScriptCommands commands { get; }
        IScriptObjectFactories factories { get; }
        void write_message(Severity severity, string stMessage, IExtendedObject<IScriptObject> obj, long position, short length);
        void write_message(Severity severity, string stMessage, IExtendedObject<IScriptProject> obj);
        IList<IScriptMessage> get_message_objects(string stCategoryGuid, Severity severities = (Severity)uint.MaxValue);
        IList<IScriptMessage> get_message_objects(Guid categoryGuid, Severity severities = (Severity)uint.MaxValue);
        IList<Guid> get_message_categories(bool bActive = true);
        string get_message_category_description(Guid categoryGuid);
    }
}
