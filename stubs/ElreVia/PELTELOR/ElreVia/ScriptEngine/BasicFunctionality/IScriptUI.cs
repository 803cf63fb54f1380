// Stand-in of the host (IDE core) type IScriptUI: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The script object "system.ui": messages, prompts and dialogs.</summary>
    public interface IScriptUI
    {
        void error(string message, string messageKey, params object[] arguments);
        void warning(string message, string messageKey, params object[] arguments);
        void info(string message, string messageKey, params object[] arguments);
        PromptResult prompt(string message, PromptChoice choice, PromptResult default_result, string store_description, string store_key, string messageKey, params object[] arguments);
        IList<object> select_many(string message, PromptChoice choice, PromptResult defaultresult, IList<object> items, string message_key, params object[] arguments);
        IList<object> choose(string message, IList<object> options, int initial_selection, bool cancellable, string messageKey, params object[] arguments);
        void reset_stored_result(string store_key);
        object open_file_dialog(string title, string filename, string directory, string filter, int? filterIndex, string default_extension, Guid? stateguid, bool multiselect = false, bool check_file_exists = true, bool check_path_exists = true);
        string save_file_dialog(string title, string filename, string directory, string filter, int? filterIndex, string default_extension, Guid? stateguid, bool check_file_exists, bool check_path_exists, bool check_overwrite, bool check_create);
        string browse_directory_dialog(string message, string path, Environment.SpecialFolder root_folder, bool new_folder_button);
        string query_string(string message, string text, bool multi_line, bool cancellable);
        string query_password(string message, string password, bool cancellable = false);
        IList<object> query_credentials(string message, string username, string password, bool cancellable);
    }
}
