/*
 * Implements the script UI on the console for when no graphical UI exists: each dialog prints a
 * title and reads a typed line instead. Message and prompt calls come from ScriptUiBase. Defaults
 * passed in, such as file name, directory, filter, initial text, user name and password, are not
 * used, and the file dialogs return whatever path is typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
	class ScriptNoUi : ScriptUiBase, PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptUI
	{
		internal ScriptNoUi(SystemImpl system) : base(system) { }

		/// <summary>
		/// Prints the message, an abort hint when cancellable and a "-&gt;" marker, then reads one
		/// line, with input hidden for passwords. Callers treat a null result as cancellation.
		/// </summary>
		private string AskString(string stMessage, bool bCancellable, bool bHidden = false)
		{
			Console.WriteLine(stMessage);
			if (bCancellable)
				Console.WriteLine(Resource1.ControlZAborts);
			Console.Write("->");
			return ConsoleUtils.ReadLine(bCancellable, null, bHidden, null);
		}

		/// <summary>
		/// Returns one typed string even when multiselect is requested, so a GUI caller would get a
		/// tuple but a console caller a string.
		/// </summary>
		public object open_file_dialog(string title, string filename, string directory, string filter, int? filterIndex, string default_extension, Guid? stateguid, bool multiselect, bool check_file_exists, bool check_path_exists)
		{
			Console.WriteLine(Resource1.OpenFileTitle);
			return AskString(title, true);
		}

		public string save_file_dialog(string title, string filename, string directory, string filter, int? filterIndex, string default_extension, Guid? stateguid, bool check_file_exists, bool check_path_exists, bool check_overwrite, bool check_create)
		{
			Console.WriteLine(Resource1.SaveFileTitle);
			return AskString(title, true);
		}

		public string browse_directory_dialog(string message, string path, Environment.SpecialFolder root_folder, bool new_folder_button)
		{
			Console.WriteLine(Resource1.ChooseDirectoryTitle);
			return AskString(message, true);
		}

		public string query_string(string message, string text, bool multi_line, bool cancellable)
		{
			Console.WriteLine(Resource1.TextEntry);
			if (multi_line)
			{
				Console.WriteLine(message);
				if (cancellable)
					Console.WriteLine(Resource1.MultilineAbortable);
				else
					Console.WriteLine(Resource1.MultilineMenu);
				StringBuilder result = new StringBuilder();
				// Whatever key this handler is called with, it reports Cancelled. Before that, a
				// Ctrl+Z with text already typed on the line appends that unfinished text to the
				// result, so it is not lost.
				Func<StringBuilder, ConsoleKeyInfo, ConsoleUtils.ProcessState> abortHandler = (buffer, key) =>
				{
					if (key.Key == ConsoleKey.Z && (key.Modifiers == ConsoleModifiers.Control) && buffer.Length > 0)
					{
						result.Append(buffer);
					}
					return ConsoleUtils.ProcessState.Cancelled;
				};
				// Each completed line is appended with a newline until ReadLine returns null.
				// Example: "a", "b", then Ctrl+Z after typing "c" yields "a", newline, "b",
				// newline, "c" if that read ends with null.
				while (true)
				{
					string user_input = ConsoleUtils.ReadLine(true, null, false, abortHandler);
					if (user_input == null)
					{
						// Only a cancellable query with nothing collected returns null; a
						// non-cancellable one returns an empty string instead.
						if (cancellable && (result.Length == 0))
						{
							return null;
						}
						return result.ToString();
					}
					else
					{
						result.AppendLine(user_input);
					}
				}
			}
			else
			{
				return AskString(message, cancellable);
			}
		}

		public string query_password(string message, string password, bool cancellable)
		{
			// The caller's message is printed as is, and the hidden prompt uses the fixed password
			// entry text.
			Console.WriteLine(message);
			return AskString(Resource1.PasswordEntry, cancellable, true);
		}

		public IList<object> query_credentials(string message, string username, string password, bool cancellable)
		{
			Console.WriteLine(message);
			string name = AskString(Resource1.UserNameEntry, cancellable);
			if (name == null)
				return null;
			string pass = AskString(Resource1.PasswordEntry, cancellable, true);
			if (pass == null)
				return null;
			// Returns a (name, password) tuple; cancelling at either question returns null.
			return _system.Executor.Engine.CreatePythonTuple(name, pass);
		}
	}
}
