/*
 * Base of the test-step models. It holds the message patterns a step expects and the rule for
 * messages that match none of them, and it persists both through ITestDataAccess. Derived Load and
 * Save methods call these first.
 */
using System;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TestManager;


namespace PELTELOR.ElreVia.TestDriverProjects
{
	internal abstract class MessageHandlerModel
	{
		#region Properties
		public IMessagePatterns ExpectedMessages
		{
			get { return _expectedMessages; }
		}

		public UnknownMessageHandling UnknownMessageHandling
		{
			get 
			{
				return _otherMessages;
			}
			set
			{
				_otherMessages = value;
			}
		}
		#endregion

		#region Base

		public virtual void Load(ITestDataAccess data)
		{
			string stExpectedMessages = data.ReadString(CFG_MESSAGES, "");
			// The whole pattern collection is stored as one string and handed to this same
			// instance, which is never replaced.
			_expectedMessages.Load(stExpectedMessages);

			string stOtherMessages = data.ReadString(CFG_OTHERMESSAGES, UnknownMessageHandling.CheckRecursively.ToString());
			try
			{
				// Enum.Parse is case-sensitive and throws on empty or unknown names. The catch
				// then falls back to CheckRecursively, the same value used when the key is
				// missing.
				_otherMessages = (UnknownMessageHandling)Enum.Parse(typeof(UnknownMessageHandling), stOtherMessages);
			}
			catch
			{
				_otherMessages = UnknownMessageHandling.CheckRecursively;
			}
		}

		public virtual void Save(ITestDataAccess data)
		{
			data.UpdateString(CFG_MESSAGES, _expectedMessages.Save());
			data.UpdateString(CFG_OTHERMESSAGES, _otherMessages.ToString());
		}

		public const string CFG_MESSAGES = "Messages";
		public const string CFG_OTHERMESSAGES = "OtherMessages";
		/// <summary>
		/// Created once for each model by the factory. Because it is readonly, Load and Save always
		/// work on this same instance.
		/// </summary>
		readonly IMessagePatterns _expectedMessages = Helpers.MessageHandlingFactory.CreateMessagePatterns();
		UnknownMessageHandling _otherMessages;
		#endregion
	}
}
