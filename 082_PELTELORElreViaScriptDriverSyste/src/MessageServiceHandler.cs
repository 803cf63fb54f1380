/*
 * Swaps the engine's message service for a script-aware wrapper while a script executor runs, and
 * restores the saved service when the outermost run ends. The constructor hooks the executor's
 * Executing and Executed events, and a nesting counter lets nested runs share one wrapper.
 * CreateService wraps the saved service in the implementation that matches the highest interface
 * version it supports. When no UI is present, setting PromptHandling also turns silencing of the
 * saved service on or off.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
	/// <summary>
	/// Replaces the engine's message service while a script is executed.
	/// </summary>
	class MessageServiceHandler
	{
		/// <summary>
		/// A Python dictionary created by the executor's engine at construction; the wrappers
		/// receive this handler and can reach it.
		/// </summary>
		internal readonly IDictionary<object, object> Dictionary;
		/// <summary>
		/// Counts script executions that are still running; zero means the original service is
		/// installed.
		/// </summary>
		uint _uiNestingLevel;
		internal readonly IScriptExecutor Executor;

		/// <summary>
		/// Non-null only between the outermost start and its matching end.
		/// </summary>
		internal IMessageService OriginalService { get; private set; }

		internal PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.PromptHandling PromptHandling
		{
			get { return _promptHandling; }
			// Without a UI, the saved service is silenced unless print_simple_prompts is set.
			// Outside a script run OriginalService is null, so only the stored flags change.
			set
			{
				_promptHandling = value;
				if (!SystemImpl.UiPresent)
				{
					var silencableService = OriginalService as ISilencableMessageService;
					if (silencableService != null)
						silencableService.Silent = !_promptHandling.HasFlag(PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.PromptHandling.print_simple_prompts);
				}
			}
		}

		PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.PromptHandling _promptHandling = SystemImpl.UiPresent
			? PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.PromptHandling.forward_simple_prompts
			: PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.PromptHandling.process_simple_prompts;

		internal MessageServiceHandler(IScriptExecutor executor)
		{
			Executor = executor;
			Dictionary = executor.Engine.CreatePythonDictionary();
			executor.Executing += OnScriptStart;
			executor.Executed += OnScriptEnd;
			// If the engine's current service is a silencable one that is not silent at
			// construction, printing of simple prompts is added to the default.
			var silencableService = APEnvironment.Engine.MessageService as ISilencableMessageService;
			if (silencableService != null && !silencableService.Silent)
				_promptHandling |= PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.PromptHandling.print_simple_prompts;
		}

		void OnScriptStart(object sender, ScriptExecutionEventArgs eventArgs)
		{
			// Only the outermost start saves and replaces the service; nested starts just
			// increment.
			if (_uiNestingLevel == 0)
			{
				OriginalService = APEnvironment.Engine.MessageService;
				IMessageService service = CreateService();
				((IEngine2)APEnvironment.Engine).SetMessageService(service);
			}
			// checked makes overflow throw OverflowException instead of wrapping around to zero.
			_uiNestingLevel = checked(_uiNestingLevel + 1);
		}

		void OnScriptEnd(object sender, ScriptExecutionEventArgs eventArgs)
		{
			// An end without a matching start would underflow the unsigned counter; checked throws
			// and leaves the counter unchanged.
			_uiNestingLevel = checked(_uiNestingLevel - 1);
			if (_uiNestingLevel == 0)
			{
				((IEngine2)APEnvironment.Engine).SetMessageService(OriginalService);
				OriginalService = null;
			}
		}

		/// <summary>
		/// Tests run from IMessageService5 down to the plain interface, so the highest version the
		/// saved service implements picks the wrapper.
		/// </summary>
		IMessageService CreateService()
		{
			if (OriginalService is IMessageService5)
				return new MessageService5Impl<IMessageService5>(OriginalService as IMessageService5, this);
			if (OriginalService is IMessageService4)
				return new MessageService4Impl<IMessageService4>(OriginalService as IMessageService4, this);
			if (OriginalService is IMessageService3)
				return new MessageService3Impl<IMessageService3>(OriginalService as IMessageService3, this);
			if (OriginalService is IMessageService2)
				return new MessageService2Impl<IMessageService2>(OriginalService as IMessageService2, this);
			return new MessageServiceImpl<IMessageService>(OriginalService, this);
		}
	}
}
