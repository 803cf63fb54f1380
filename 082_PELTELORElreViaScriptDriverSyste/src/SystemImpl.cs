/*
 * Bridges script calls into the host environment: process exit, tracing, writing and reading
 * messages per category, prompt handling, delays, progress reporting, command and factory lookup,
 * and dumping the scripting API. SystemImpl wraps one script executor and a MessageServiceHandler
 * built from that same executor. Every category-based message call resolves its guid through
 * GetCategory, where an empty guid stands for the executor's own script category. ScriptCommands
 * and ScriptObjectFactories are process-wide lazy singletons. On first use they take a snapshot of
 * all registered commands or factories, keyed by type guid and wrapped in ScriptCommand or
 * ScriptObjectFactory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PInvoke;
using System.Linq;
using System.Collections;
// The alias "using DialogResult = PELTELOR.ElreVia.Controls.DialogResult;" stood here; this file never uses it, and a host
// type of that name would make DialogResult ambiguous for the parts that import PELTELOR.ElreVia.Controls beside WinForms.

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
	/// <summary>
	/// One set of members serves every listed system interface version.
	/// </summary>
	internal class SystemImpl : ISystem5, ISystem4, ISystem3, ISystem2, ISystem, ISystemForPatches, IUndocumentedSystemMembers
	{
		internal readonly IScriptExecutor4 Executor;
		internal readonly MessageServiceHandler MessageServiceHandler;

		internal SystemImpl(IScriptExecutor executor)
		{
			// The explicit cast throws InvalidCastException if the executor does not implement
			// IScriptExecutor4.
			Executor = (IScriptExecutor4)executor;
			// Built on the raw executor; it backs both prompt_answers and prompt_handling.
			MessageServiceHandler = new MessageServiceHandler(executor);
		}

		public void exit(Int32 exitcode)
		{
			// The engine is shut down first so its shutdown work runs before Environment.Exit ends
			// the process, which never returns.
			APEnvironment.Engine.Shutdown();
			Environment.Exit(exitcode);
		}

		///<summary>Determines whether the script program itself should be debugged.</summary>
		public bool trace
		{
			get => Executor.TraceActive;
			set => Executor.TraceActive = value;
		}

		public bool ui_present => UiPresent;

		/// <summary>
		/// The UI counts as present only while the main frame form reference is non-null.
		/// </summary>
		internal static bool UiPresent => APEnvironment.FrameForm != default;

		public void write_message(Severity severity, String stMessage, IScriptTreeObject obj, Int64 position, Int16 length)
		{
			// A null object gives a message without location. The root gets its handle with an
			// empty guid, position -1 and length -1. Any other object must cast to IScriptObject
			// to supply its guid, and the caller's position and length are passed on.
			if (obj == null)
			{

				Executor.AddScriptMessage(severity, stMessage);
			}
			else if (obj.is_root)
			{
				Executor.AddScriptMessage(severity, stMessage, obj.handle, Guid.Empty, -1L, -1);
			}
			else
			{
				Guid objectGuid = ((IScriptObject)obj).guid;
				Executor.AddScriptMessage(severity, stMessage, obj.handle, objectGuid, position, length);
			}
		}

		/// <summary>
		/// An empty guid maps to the executor's script category. Otherwise this is a linear search
		/// of the active storage categories, comparing the TypeGuidAttribute on each runtime type,
		/// and it returns null when nothing matches.
		/// </summary>
		private IMessageCategory GetCategory(Guid categoryGuid)
		{
			if (categoryGuid == Guid.Empty)
			{
				return Executor.ScriptMessageCategory;
			}
			foreach (var category in APEnvironment.MessageStorage.Categories)
			{
				foreach (TypeGuidAttribute guidAttr in category.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false))
				{
					if (categoryGuid == guidAttr.Guid)
					{
						return category;
					}
				}
			}
			return null;
		}

		public IList<String> get_messages(Guid categoryGuid)
		{
			IMessageCategory category = GetCategory(categoryGuid);
			// An unknown guid returns the shared empty NO_MESSAGES array instead of throwing.
			return category == null ? NO_MESSAGES : get_messages(category);
		}


		public IList<String> get_messages(String stCategoryGuid)
		{
			// Null or empty strings go straight to the script category. Any other string is parsed
			// by new Guid, which throws FormatException when it is malformed.
			if (string.IsNullOrEmpty(stCategoryGuid))
			{
				return get_messages(Executor.ScriptMessageCategory);
			}
			Guid categoryGuid = new Guid(stCategoryGuid);
			return get_messages(categoryGuid);
		}

		/// <summary>
		/// Copies only each message's Text. A null array from storage becomes a fresh empty array.
		/// </summary>
		private string[] get_messages(IMessageCategory category)
		{
			IMessage[] messages = APEnvironment.MessageStorage.GetMessages(category);
			if (messages == null)
			{
				return new string[0];
			}

			string[] result = new string[messages.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = messages[i].Text;
			return result;
		}
		public void process_messageloop()
		{
			Application.DoEvents();
		}

		/// <summary>
		/// Blocks the calling thread while still pumping its messages. WaitMessage sleeps until a
		/// message arrives, and DoEvents dispatches it, so the WinForms timer's tick, itself a
		/// window message, eventually runs the handler that clears the flag. Timer.Interval rejects
		/// values below 1.
		/// </summary>
		public void delay(Int32 nMilliSeconds)
		{
			Boolean bHaveToWait = true;
			using (Timer timer = new Timer())
			{
				timer.Interval = nMilliSeconds;
				timer.Tick += delegate
				{
					bHaveToWait = false;
					// Stopping here prevents further ticks; the using block disposes the timer
					// after the loop.
					timer.Stop();
				};
				timer.Start();
				while (bHaveToWait)
				{
					User32.WaitMessage();
					Application.DoEvents(); //force delay loop to timer
				}
			}
		}

		///<summary>Access to a dictionary which determines how to answer the prompt-messages.</summary>
		public IDictionary<object, object> prompt_answers => MessageServiceHandler.Dictionary;

		public string executable_filename
		{
			get
			{
				// Only the file name part is returned, so a path ending in \bin\tool.exe yields
				// tool.exe.
				return Path.GetFileName(Application.ExecutablePath);
			}
		}

		public PromptHandling prompt_handling
		{
			get => MessageServiceHandler.PromptHandling;
			set
			{
				// Rejects any bit outside the mask. For example, 33 & 31 = 1 ≠ 33 throws
				// ArgumentException, while 5 & 31 = 5 is accepted.
				if ((value & VALID_FLAGS) != value)
				{
					throw new ArgumentException(string.Format(
						CultureInfo.CurrentCulture, Resource1.UnknownEnumValueX0ForSimplePromptHandling, value),
						nameof(value));
				}
				MessageServiceHandler.PromptHandling = value;
			}
		}

		/// <summary>
		/// The mask admits only the lowest five bits.
		/// </summary>
		private const PromptHandling VALID_FLAGS = (PromptHandling)31;

		/// <summary>
		/// This single empty array is shared by every caller that asks for an unknown category.
		/// </summary>
		private static readonly string[] NO_MESSAGES = Array.Empty<string>();

		/// <summary>
		/// Each of the two UI objects is created on first need and then cached per SystemImpl.
		/// </summary>
		private ScriptUi _scriptUI;
		private ScriptNoUi _scriptNoUi;

		///<summary>Access to the values of the gui class.</summary>
		public IScriptUI ui
		{
			get
			{
				// The choice is made again on every access, since prompt_handling can change. The
				// no-UI object is used only when there is no frame form and PROMPT_NONE is set;
				// otherwise the UI object is returned, even without a frame.
				if (!UiPresent && prompt_handling.HasFlag(PromptHandling.PROMPT_NONE))
				{
					return _scriptNoUi ??= new ScriptNoUi(this); // simple Check of Flags.
				}
				return _scriptUI ??= new ScriptUi(this);
			}
		}

		public Guid search_command_guid(params string[] tokens)
		{
			// Maps batch tokens to a command's type guid, returning Guid.Empty when no command
			// matches.
			ICommand command = APEnvironment.Engine.CommandManager.GetBatchCommand(tokens);
			if (command != null)
			{
				return TypeGuidAttribute.FromObject(command).Guid;
			}
			return Guid.Empty;
		}

		///<summary>Knowing the execution context of scripting is of vital importance, because not every 
		///behavior is allowed everywhere. In ElreVia each thread has its own context. Typically scripts
		///are executed outside the main thread. This methods help you to factor out script code to
		///be executed in the main thread.</summary>
		public void execute_on_primary_thread(PieceOfCode code, bool async = false)
		{
			// Passes null as the second argument and forwards the async flag unchanged.
			APEnvironment.Engine.InvokeInPrimaryThread(code, null, async);
		}
		/// <summary>
		/// This is an iterator, so the lookup runs only when enumerated. An unknown type guid
		/// yields an empty sequence.
		/// </summary>
		public IEnumerable<Guid> search_factories_for(Guid typeguid)
		{
			Type t = APEnvironment.TryGetType(typeguid);
			if (t != null)
			{
				IObjectFactory[] factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(t);
				foreach (IObjectFactory factory in factories)
				{
					yield return TypeGuidAttribute.FromObject(factory).Guid;
				}
			}
		}

		public Guid object_produced_by_factory(Guid factoryguid)
		{
			IObjectFactory factory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(factoryguid);
			// Maps a factory guid to the type guid of the objects it produces, or Guid.Empty for
			// an unknown factory.
			return factory == null ? Guid.Empty : TypeGuidAttribute.FromType(factory.ObjectType).Guid;
		}

		/// <summary>
		/// Every SystemImpl shares the same lazily built snapshot.
		/// </summary>
		public IScriptCommands commands => ScriptCommands.S_INSTANCE.Value;

		public IScriptObjectFactories factories => ScriptObjectFactories.S_INSTANCE.Value;


		public void write_message(Severity severity, String stMessage, IExtendedObject<IScriptObject> obj, Int64 position, Int16 length)
		{
			// Unwraps the extended object; a null obj reaches the core overload as null and so
			// gives a message without location.
			write_message(severity, stMessage, (IScriptTreeObject)obj?.BaseObject, position, length);
		}
		public void write_message(Severity severity, String stMessage, IExtendedObject<IScriptProject> obj)
		{
			// Projects are written with position -1 and length 0. A root project instead takes the
			// root branch, which substitutes -1 for both.
			write_message(severity, stMessage, (IScriptTreeObject)obj?.BaseObject, -1L, 0);
		}

		/// <summary>
		/// The default severity mask has all bits set, so every severity is included.
		/// </summary>
		public IList<IScriptMessage> get_message_objects(string stCategoryGuid, Severity severities = (Severity)uint.MaxValue)
		{
			if (string.IsNullOrEmpty(stCategoryGuid))
			{
				return get_message_objects(Guid.Empty, severities);
			}
			Guid categoryGuid = new Guid(stCategoryGuid);
			return get_message_objects(categoryGuid, severities);
		}

		public IList<IScriptMessage> get_message_objects(Guid categoryGuid, Severity severities = (Severity)uint.MaxValue)
		{
			IMessageCategory category = GetCategory(categoryGuid);
			if (category == null)
			{
				// Unlike get_messages, an unknown category yields a new empty list on each call.
				return new List<IScriptMessage>();
			}
			return APEnvironment.MessageStorage.GetMessages(category, severities).Select(ScriptMessage.Create).ToList();
		}

		public IList<Guid> get_message_categories(bool bActive = true)
		{
			// True lists the categories currently in message storage; false lists all categories
			// known to APEnvironment.
			if (bActive)
			{
				return APEnvironment.MessageStorage.Categories.Select(c => TypeGuidAttribute.FromObject(c).Guid).ToList();
			}
			else
			{
				return APEnvironment.MessageCategories.Select(c => TypeGuidAttribute.FromObject(c).Guid).ToList();
			}
		}

		public string get_message_category_description(Guid categoryGuid)
		{
			// A category object is created only to read its text.
			return APEnvironment.CreateMessageCategory(categoryGuid).Text;
		}

		public void clear_messages(string stCategoryGuid)
		{
			if (string.IsNullOrEmpty(stCategoryGuid))
			{
				clear_messages(Guid.Empty);
				return;
			}
			Guid categoryGuid = new Guid(stCategoryGuid);
			clear_messages(categoryGuid);
		}

		public void clear_messages(Guid categoryGuid)
		{
			IMessageCategory category = GetCategory(categoryGuid);
			if (category != null)
			{
				APEnvironment.MessageStorage.ClearMessages(category);
			}
		}


		public bool abortable
		{
			// Reads false when no progress callback is active, and the setter then does nothing.
			get => Executor.CurrentProgressCallback?.Abortable == true;
			set
			{
				if (Executor.CurrentProgressCallback != null)
				{
					Executor.CurrentProgressCallback.Abortable = value;
				}
			}
		}

		public bool abort_autocheck
		{
			get => Executor.AbortAutocheck;
			set => Executor.AbortAutocheck = value;
		}

		public bool aborting
		{
			get => Executor.CurrentProgressCallback?.Aborting == true;
		}



		/// <summary>
		/// Without a progress callback, progress calls are silently ignored. Here the defaults of
		/// -1 items and an empty unit are forwarded as they are.
		/// </summary>
		public void progress_start(string description, int items = -1, string unit = "")
		{
			if (Executor.CurrentProgressCallback != null)
			{
				Executor.CurrentProgressCallback.NextTask(description, items, unit);
			}
		}

		public void progress_step(string item, int completed = 1)
		{
			if (Executor.CurrentProgressCallback != null)
			{
				Executor.CurrentProgressCallback.TaskProgress(item, completed);
			}
		}


		public void progress_absolute(string item, int absolute_progress)
		{
			// Absolute progress reaches only callbacks that also implement IProgressCallback2;
			// others ignore it.
			if (Executor.CurrentProgressCallback is IProgressCallback2 pcb2)
			{
				pcb2.TaskProgressAbsolute(item, absolute_progress);
			}
		}

		[HideFromScriptDocu]
		public void dump_scripting_api(string output_file, DriverFilter allowed_drivers = null, Predicate<object> allowed_objects = null,
			IEnumerable<KeyValuePair<string, object>> additional_entry_points = null, IEnumerable<Assembly> additional_assemblies = null, IScriptExecutor4 specially_prepared_executor = null)
		{

			// Throws InvalidCastException when the engine does not implement IScriptEngine4.
			IScriptEngine4 scriptEngine = (IScriptEngine4)Executor.Engine;
			// UTF8Encoding(false, true) writes no byte order mark and throws on invalid
			// characters.
			using (AuthFileStream stream = AuthFile.OpenWrite(output_file))
			using (StreamWriter w = new StreamWriter(stream, new UTF8Encoding(false, true)))
			{
				// Diagnostics raised during the dump are turned into script messages on this
				// executor.
				scriptEngine.DumpScriptingApi(w,
					(severity, message) => Executor.AddScriptMessage(severity, message),
					allowed_drivers, allowed_objects, additional_entry_points, additional_assemblies, specially_prepared_executor);
			}
		}

		[HideFromScriptDocu]
		public string dump_scripting_api(DriverFilter allowed_drivers = null, Predicate<object> allowed_objects = null,
			IEnumerable<KeyValuePair<string, object>> additional_entry_points = null, IEnumerable<Assembly> additional_assemblies = null, IScriptExecutor4 specially_prepared_executor = null)
		{

			IScriptEngine4 scriptEngine = (IScriptEngine4)Executor.Engine;
			using (StringWriter w = new StringWriter())
			{
				scriptEngine.DumpScriptingApi(w,
					(severity, message) => Executor.AddScriptMessage(severity, message),
					allowed_drivers, allowed_objects, additional_entry_points, additional_assemblies, specially_prepared_executor);
				// The text is read only after DumpScriptingApi returns, so it holds the whole
				// dump.
				return w.ToString();
			}
		}


		/// <summary>
		/// True once the library load queue reports zero pending entries.
		/// </summary>
		public bool background_loading_of_libraries_finished => APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue == 0;

	}

	public class ScriptCommands : IScriptCommands
	{
		/// <summary>
		/// Lazy with its default mode builds the instance once, thread-safe, on first access.
		/// Commands registered after that are not in the snapshot.
		/// </summary>
		internal static readonly Lazy<ScriptCommands> S_INSTANCE = new Lazy<ScriptCommands>();

		/// <summary>
		/// ToDictionary throws ArgumentException if two commands share a type guid.
		/// </summary>
		private readonly Dictionary<Guid, ScriptCommand> _commands = APEnvironment.Engine.CommandManager.Commands.ToDictionary(command => TypeGuidAttribute.FromObject(command).Guid, command => new ScriptCommand(command));

		public IScriptCommand this[params string[] tokens]
		{
			get
			{
				if (tokens is null)
				{
					throw new ArgumentNullException(nameof(tokens));
				}
				// Tokens are first resolved as a batch command path. Only when that fails is a
				// single token parsed as a command guid, so ["<guid>"] also works.
				ICommand command = APEnvironment.Engine.CommandManager.GetBatchCommand(tokens);
				if (command != null)
				{
					return this[TypeGuidAttribute.FromObject(command).Guid];
				}
				else
				{
					if (tokens.Length == 1
						&& Guid.TryParse(tokens[0], out Guid guid)
						&& _commands.TryGetValue(guid, out var c)
						&& c != null)
					{
						return c;
					}
					// Neither lookup matched, so the message lists the tokens joined by commas.
					throw new KeyNotFoundException($"Command \"{string.Join(", ", tokens)}\" not found");
				}
			}
		}

		/// <summary>
		/// Unknown guids throw KeyNotFoundException from the dictionary.
		/// </summary>
		public IScriptCommand this[Guid guid] => _commands[guid];

		public IEnumerator<IScriptCommand> GetEnumerator() => _commands.Values.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)_commands.Values).GetEnumerator();

		/// <exclude/>
		public int __len__() => _commands.Count;
	}

	internal class ScriptObjectFactories : IScriptObjectFactories
	{
		/// <summary>
		/// Like the command cache, this snapshot is built once on first access and shared.
		/// </summary>
		internal static readonly Lazy<ScriptObjectFactories> S_INSTANCE = new Lazy<ScriptObjectFactories>();

		/// <summary>
		/// Duplicate factory type guids make ToDictionary throw.
		/// </summary>
		private readonly Dictionary<Guid, ScriptObjectFactory> _factories = APEnvironment.ObjectMgr.ObjectFactoryManager.Factories.ToDictionary(factory => TypeGuidAttribute.FromObject(factory).Guid, factory => new ScriptObjectFactory(factory));

		public IScriptObjectFactory this[Guid factory_guid] => _factories[factory_guid];

		/// <summary>
		/// Linear scan of the cached factories, comparing each one's produced type guid with the
		/// requested guid.
		/// </summary>
		public IEnumerable<IScriptObjectFactory> search_factories_for(Guid typeguid)
		{
			foreach (ScriptObjectFactory factory in _factories.Values)
			{
				if (factory.object_type == typeguid)
				{
					yield return factory;
				}
			}
		}

		public IEnumerator<IScriptObjectFactory> GetEnumerator() => _factories.Values.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)_factories.Values).GetEnumerator();
	}

	/// <summary>This object represents a command known to the command manager.</summary>
	/// <seealso cref="commands.Item[]"/>
	public class ScriptCommand : IScriptCommand
	{
		/// <summary>
		/// The wrapped command; every property reads through to it on each access.
		/// </summary>
		private readonly ICommand _command;

		internal ScriptCommand(ICommand command)
		{
			_command = command;
		}

		/// <summary>Returns the name of the command as presented in the UI.</summary>
		public string name => _command.Name;
		/// <summary>Returns the description of the command.</summary>
		public string description => _command.Description;
		/// <summary>Returns the batch command path as list of tokens.</summary>
		public string[] tokens => _command.BatchCommand;
		/// <summary>Returns the technical guid of the command. This guid can be used to locate a specific
		/// instance of a command in a command processing situation.</summary>
		public Guid guid => TypeGuidAttribute.FromObject(_command).Guid;
		/// <summary>Allows to execute the command straight away. </summary>
		/// <param name="stBatchArguments">The arguments to be buildt into the command string.</param>
		[HideFromScriptDocu]
		public void execute(params string[] stBatchArguments)
		{
			((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(guid, stBatchArguments);
		}
	}

	/// <summary>
	/// Thin wrapper; each property is recomputed from the factory whenever it is read.
	/// </summary>
	internal class ScriptObjectFactory : IScriptObjectFactory
	{
		private readonly IObjectFactory _factory;

		public ScriptObjectFactory(IObjectFactory factory)
		{
			_factory = factory;
		}

		public Guid guid => TypeGuidAttribute.FromObject(_factory).Guid;

		/// <summary>
		/// Converts the factory's produced CLR type to its type guid.
		/// </summary>
		public Guid object_type => TypeGuidAttribute.FromType(_factory.ObjectType).Guid;

		public Guid object_namespace => _factory.Namespace;

		public string name => _factory.Name;

		public string description => _factory.Description;
	}
}
