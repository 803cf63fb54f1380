/*
 * ScriptUiBase routes script messages, prompts and choices to a message service. It moves to a
 * richer interface version only when the call carries a message key, arguments or store
 * information and the service supports that version. ScriptUi adds the graphical dialogs through
 * Windows Forms, returning null when a dialog is not confirmed with OK. Results with several
 * values are returned as Python tuples built by the executor's engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptDriverSystem.UI;


namespace PELTELOR.ElreVia.ScriptDriverSystem
{
	/// <summary>
	/// Holds the dialog-independent half of the script UI that both the console and the graphical
	/// variants share.
	/// </summary>
	abstract class ScriptUiBase
	{
		/// <summary>
		/// Evaluated on every call, so a change of prompt_handling or of the engine's service takes
		/// effect on the next message.
		/// </summary>
		private IMessageService MessageService
		{
			get
			{
				// With real_ui set, prompts go straight to the service saved when the script
				// started (the real UI); otherwise they go to the engine's current service, which
				// may be the script-aware replacement.
				if (_system.prompt_handling.HasFlag(PromptHandling.real_ui))
					return _system.MessageServiceHandler.OriginalService;

				return APEnvironment.Engine.MessageService;
			}
		}

		/// <summary>
		/// Provides prompt_handling, the message service handler and the executor whose engine
		/// builds Python tuples.
		/// </summary>
		internal readonly SystemImpl _system;
		internal ScriptUiBase(SystemImpl system) { _system = system; }

		public void error(string message, string messageKey, params object[] arguments)
		{
			IMessageService messageService = MessageService;
			// The keyed overload is used only if a key or a non-empty argument list is given and
			// the service is an IMessageService3. Otherwise only the text is passed, and the key
			// and arguments are dropped; for example, error("x", null) calls Error("x").
			if (((!String.IsNullOrEmpty(messageKey)) || (arguments != null && arguments.Length > 0)) && messageService is IMessageService3)
			{
				(messageService as IMessageService3).Error(message, messageKey, arguments);
			}
			else
			{
				messageService.Error(message);
			}
		}

		public void warning(string message, string messageKey, params object[] arguments)
		{
			IMessageService messageService = MessageService;
			// Same routing rule as error.
			if (((!String.IsNullOrEmpty(messageKey)) || (arguments != null && arguments.Length > 0)) && messageService is IMessageService3)
			{
				(messageService as IMessageService3).Warning(message, messageKey, arguments);
			}
			else
			{
				messageService.Warning(message);
			}
		}

		public void info(string message, string messageKey, params object[] arguments)
		{
			IMessageService messageService = MessageService;
			// Same routing rule as error.
			if (((!String.IsNullOrEmpty(messageKey)) || (arguments != null && arguments.Length > 0)) && messageService is IMessageService3)
			{
				(messageService as IMessageService3).Information(message, messageKey, arguments);
			}
			else
			{
				messageService.Information(message);
			}
		}

		public PromptResult prompt(string message, PromptChoice choice, PromptResult default_result,
			string store_description, string store_key, string messageKey, params object[] arguments)
		{
			IMessageService messageService = MessageService;
			// A store key that is only whitespace counts as absent.
			bool storeInfo = !String.IsNullOrWhiteSpace(store_key);
			bool messageInfo = (!String.IsNullOrEmpty(messageKey)) || (arguments != null && arguments.Length > 0);
			// For example, store_key "k" with an empty description throws ArgumentException before
			// any service is called.
			if (storeInfo != !String.IsNullOrWhiteSpace(store_description))
				throw new ArgumentException("store_key and store_description must be set both, or none of them!");
			// Order of preference: keyed IMessageService3, then stored-result IMessageService2,
			// then the plain prompt. A key on a service below version 3 is dropped, and store
			// information on a plain service is dropped.
			if (messageInfo && (messageService is IMessageService3))
			{
				if (storeInfo) return (messageService as IMessageService3).Prompt(message, choice, default_result, store_description, store_key, messageKey, arguments);
				return (messageService as IMessageService3).Prompt(message, choice, default_result, messageKey, arguments);
			}
			if (storeInfo && (messageService is IMessageService2))
			{
				return (messageService as IMessageService2).Prompt(message, choice, default_result, store_description, store_key);
			}
			return messageService.Prompt(message, choice, default_result);
		}

		public System.Collections.Generic.IList<object> select_many(string message, PromptChoice choice, PromptResult defaultresult, System.Collections.Generic.IList<object> items, string message_key, params object[] arguments)
		{
			if (items == null) throw new ArgumentNullException("items");
			bool messageInfo = (!String.IsNullOrEmpty(message_key)) || (arguments != null && arguments.Length > 0);
			// An items list that is already an object array is passed as is; any other list is
			// copied.
			object[] itemsArray = items as object[] ?? items.ToArray();
			bool[] isSelected;
			PromptResult result;
			IMessageService messageService = MessageService;
			if (messageInfo && (messageService is IMessageService3))
			{
				result = (messageService as IMessageService3).Prompt(message, itemsArray, choice, defaultresult, out isSelected, message_key, arguments);
			}
			else
			{
				result = messageService.Prompt(message, itemsArray, choice, defaultresult, out isSelected);
			}
			// Returns (result, tuple of one boolean per item, tuple built from the items and their
			// flags), so the script gets the button result and the selection together.
			return _system.Executor.Engine.CreatePythonTuple(
				result,
				_system.Executor.Engine.CreatePythonTuple(isSelected.Select(b => (object)b)),
				_system.Executor.Engine.CreatePythonTuple(new SelectedElementsSequence(itemsArray, isSelected)));
		}

		public IList<object> choose(string message, IList<object> options, int initial_selection,
		  bool cancellable, string messageKey, params object[] arguments)
		{
			// A null options list throws ArgumentException, not ArgumentNullException.
			if (options == null) throw new ArgumentException("options");
			string[] stringOptions = options is string[] ? (options as string[]) : options.Select(o => o.ToString()).ToArray();

			IMessageService messageService = MessageService;
			if (messageService is IMessageService4)
			{
				var result_index = (messageService as IMessageService4).MultipleChoicePrompt(message, stringOptions, initial_selection, cancellable, messageKey, arguments);
				// A non-negative index returns the original option object, not its string form; a
				// negative index is returned with None as the option.
				if (result_index >= 0)
					return _system.Executor.Engine.CreatePythonTuple(result_index, options[result_index]);
				return _system.Executor.Engine.CreatePythonTuple(result_index, null);
			}
			// Without IMessageService4 there is no fallback, and choose always throws.
			throw new NotImplementedException(ScriptDriverSystem.Resource1.ChooseNeedsIMessageService4);
		}

		public void reset_stored_result(string store_key)
		{
			IMessageService messageService = MessageService;
			// With a service below IMessageService4 the call does nothing.
			if (messageService is IMessageService4)
			{
				(messageService as IMessageService2).ResetStoredResult(store_key);
			}
		}
	}

	/// <summary>
	/// Graphical script UI: each dialog is disposed after use, and any result other than OK yields
	/// null.
	/// </summary>
	class ScriptUi : ScriptUiBase, PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptUI
	{
		internal ScriptUi(SystemImpl system) : base(system) { }

		public object open_file_dialog(string title, string filename, string directory, string filter, int? filterIndex, string default_extension, Guid? stateguid, bool multiselect = false, bool check_file_exists = true, bool check_path_exists = true)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Title = title ?? ScriptDriverSystem.Resource1.OpenFileTitle;
				if (filename != null) dialog.FileName = filename;
				// A null directory falls back to the process's current directory.
				dialog.InitialDirectory = directory ?? System.Environment.CurrentDirectory;
				// RestoreDirectory makes the dialog put back the process's current directory after
				// it closes, so browsing does not change later relative paths.
				dialog.RestoreDirectory = true;
				if (filter != null) dialog.Filter = filter;
				if (filterIndex != null) dialog.FilterIndex = filterIndex.Value;
				if (default_extension != null) dialog.DefaultExt = default_extension;
				// Saved state for the Guid is applied after the explicit settings above, so
				// anything it sets overrides them. State is stored again only when the user
				// confirms with OK.
				if (stateguid != null) FileDialogHelper.RestoreState(dialog, stateguid.Value);
				dialog.Multiselect = multiselect;
				dialog.CheckFileExists = check_file_exists;
				dialog.CheckPathExists = check_path_exists;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					if (stateguid != null) FileDialogHelper.StoreState(dialog, stateguid.Value);
					// With multiselect all chosen paths come back as a tuple; otherwise a single
					// string is returned, which is why the return type is object.
					if (multiselect)
					{
						return _system.Executor.Engine.CreatePythonTuple((object[])dialog.FileNames);
					}
					return dialog.FileName;
				}
				return null;
			}
		}

		public string save_file_dialog(string title, string filename, string directory, string filter, int? filterIndex, string default_extension, Guid? stateguid, bool check_file_exists, bool check_path_exists, bool check_overwrite, bool check_create)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Title = title ?? ScriptDriverSystem.Resource1.SaveFileTitle;
				if (filename != null) dialog.FileName = filename;
				dialog.InitialDirectory = directory ?? System.Environment.CurrentDirectory;
				dialog.RestoreDirectory = true;
				if (filter != null) dialog.Filter = filter;
				if (filterIndex != null) dialog.FilterIndex = filterIndex.Value;
				if (default_extension != null) dialog.DefaultExt = default_extension;
				if (stateguid != null) FileDialogHelper.RestoreState(dialog, stateguid.Value);
				dialog.CheckFileExists = check_file_exists;
				dialog.CheckPathExists = check_path_exists;
				// These flags make the dialog confirm overwriting an existing file or creating a
				// new one before it returns OK.
				dialog.OverwritePrompt = check_overwrite;
				dialog.CreatePrompt = check_create;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					if (stateguid != null) FileDialogHelper.StoreState(dialog, stateguid.Value);
					return dialog.FileName;
				}
				return null;
			}
		}

		public string browse_directory_dialog(string message, string path, System.Environment.SpecialFolder root_folder, bool new_folder_button)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.Description = message;
				// A null path starts from the dialog's default selection via an empty string.
				dialog.SelectedPath = path ?? "";
				dialog.RootFolder = root_folder;
				dialog.ShowNewFolderButton = new_folder_button;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					return dialog.SelectedPath;
				}
				return null;
			}
		}

		public string query_string(string message, string text, bool multi_line, bool cancellable)
		{
			// Multi-line input uses a separate dialog; both branches fall through to null when the
			// dialog is not confirmed.
			if (multi_line)
			{
				using (MultilineTextDialog dialog = new MultilineTextDialog())
				{
					dialog.Message = message;
					dialog.Cancellable = cancellable;
					dialog.UserString = text;
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						return dialog.UserString;
					}
				}
			}
			else
			{
				using (TextDialog dialog = new TextDialog())
				{
					dialog.Message = message;
					dialog.Cancellable = cancellable;
					dialog.UserString = text;
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						return dialog.UserString;
					}
				}
			}
			return null;
		}

		public string query_password(string message, string password, bool cancellable = false)
		{
			using (PasswordDialog dialog = new PasswordDialog())
			{
				dialog.Message = message;
				dialog.Cancellable = cancellable;
				// The given password is prefilled and returned edited when the user presses OK.
				dialog.Password = password;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					return dialog.Password;
				}
			}
			return null;
		}

		public IList<object> query_credentials(string message, string username, string password, bool cancellable)
		{
			using (UsernamePasswordDialog dialog = new UsernamePasswordDialog())
			{
				dialog.Message = message;
				dialog.Cancellable = cancellable;
				dialog.Password = password;
				dialog.Username = username;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					// Returns a (username, password) tuple, both taken from the dialog after
					// editing.
					return _system.Executor.Engine.CreatePythonTuple(dialog.Username, dialog.Password);
				}
			}
			return null;
		}
	}
}
