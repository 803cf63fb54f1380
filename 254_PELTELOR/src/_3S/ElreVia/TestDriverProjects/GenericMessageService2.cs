/*
 * Extends the generic message service with the IMessageService2 prompt, which carries a
 * stored-result text and key. The prompt is matched against expected patterns like a plain prompt.
 * It is passed on with all five arguments only when the matched pattern says Forward.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;

namespace PELTELOR.ElreVia.TestDriverProjects
{
	/// <summary>
	/// GenericMessageService for IDE-Version 2.3.
	/// </summary>
	public class GenericMessageService2 : GenericMessageService, IMessageService2 // new interface in 2.3
	{
		public GenericMessageService2(IEngine engine) : base(engine)
		{
		}

		/// <summary>
		/// Hides the base property with a cast, which throws InvalidCastException when the original
		/// service does not implement IMessageService2.
		/// </summary>
		IMessageService2 OriginalService
		{
			get { return (IMessageService2)base.OriginalService; }
		}
		
		#region -----  IMessageService2  -----
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
		{
			var pattern = CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);	// ignore stStoreResultText and stStoredResultKey
			if(pattern.Forward)
			{
				return OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
			}
			return pattern.Result;
		}
	
		public void ResetStoredResult(string stStoredResultKey)
		{
			OriginalService.ResetStoredResult(stStoredResultKey);
		}
		#endregion			
	} // end-of-class
} // end-of-[namespace]
