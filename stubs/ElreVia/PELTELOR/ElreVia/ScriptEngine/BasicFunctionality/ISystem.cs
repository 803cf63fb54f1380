// Stand-in of the host (IDE core) type ISystem: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The script object "system": program, messages, prompts and user interface.</summary>
    public interface ISystem
    {
        void exit(int exitcode);
        bool trace { get; set; }
        bool ui_present { get; }
        /// <summary>Without an object, a plain message of the script category.</summary>
        void write_message(Severity severity, string stMessage, IScriptTreeObject obj = null, long position = 0, short length = 0);
        IList<string> get_messages(Guid categoryGuid);
        IList<string> get_messages(string stCategoryGuid);
        void clear_messages(string stCategoryGuid);
        void clear_messages(Guid categoryGuid);
        void process_messageloop();
        void delay(int nMilliSeconds);
        IDictionary<object, object> prompt_answers { get; }
        PromptHandling prompt_handling { get; set; }
        IScriptUI ui { get; }
    }
}
