/*
 * Collects the error messages of a variable import and mirrors each one into the environment's
 * message storage under one import/export category. Every storage call is marshalled onto the
 * dispatcher passed in, so code running on worker threads can use it.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Messages;
using System.Windows.Threading;
 
namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
	internal class VarOperationResult : IValidationResult
	{
		private readonly Dispatcher _mainDispatcher;
		public Dispatcher MainDispatcher
		{
			get
			{
				return _mainDispatcher;
			}
		}

		private readonly IMessageCategory _msgCategory = new VarImportExportCategory();
		private readonly IList<IMessage> _messages = new List<IMessage>();

		public VarOperationResult(Dispatcher dispatcher)
		{
			_mainDispatcher = dispatcher;
		}

		public IList<IMessage> Messages => _messages;

		/// <summary>
		/// Shows the message without keeping it, so it never counts toward Messages; Invoke blocks
		/// the caller until the dispatcher thread has stored it.
		/// </summary>
		public void DisplayMessage(IMessage message)
		{
			_mainDispatcher.Invoke(() => APEnvironment.MsgStorage.AddMessage(_msgCategory, message));
		}

		public void AddMessage(IMessage message)
		{
			_messages.Add(message);

			DisplayMessage(message);
		}

		public void Clear()
		{
			_messages.Clear();

			_mainDispatcher.Invoke(() => APEnvironment.MsgStorage.ClearMessages(_msgCategory));
		}
	}
}
