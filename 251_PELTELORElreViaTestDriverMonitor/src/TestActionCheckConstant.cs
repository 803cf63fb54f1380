/*
 * Checks that one online variable keeps the same value across several timed reads. Execute reads
 * three configuration entries: the read delay, the loop count and the variable expression. It
 * substitutes input-argument placeholders in each, opens an online reference to the variable and
 * passes it to CheckConstant, releasing the reference in a finally block. CheckConstant waits
 * before every read and fails on a wrong reference state, a value that cannot be read as an
 * integer, or any change from the previous read. ValidateConfiguration checks the same entries at
 * configuration time and returns messages instead of throwing.
 */
namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.TestManager;
    using PELTELOR.ElreVia.TestManager.Storage;
    using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Engine;
	using PELTELOR.ElreVia.Core.Online;
	using System.Threading;
	
	internal static class TestActionCheckConstant
	{
	    #region Constant
		public const string VERB = "CheckConstant";
		#endregion
		
		#region ITestActionSyncHandler Members
			public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
			{
				if (SystemInstances.Engine.Projects.PrimaryProject == null)
				{
					throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
				}

				string strTemp = Helpers.Configuration.GetStringParameterValue(action, "SReadDelay", true);
				// The delay is taken as milliseconds, because CheckConstant builds a TimeSpan from
				// it with the milliseconds argument.
				int readDelay = Convert.ToInt32(Helpers.Arguments.SubstitutePlaceHolders(strTemp, inputArgs, "SReadDelay"));

				strTemp = Helpers.Configuration.GetStringParameterValue(action, "SCountLoops", true);
				string strControlValue = Helpers.Arguments.SubstitutePlaceHolders(strTemp, inputArgs, "SCountLoops");
				int countLoops;
				if (!int.TryParse(strControlValue, out countLoops))
				{
					throw new TestFailedException(Strings.Error_Value0CannotBeConvertedIntoAnIntegerValue, strControlValue);
				}
				// At least two reads are required, since comparing only begins with the second
				// read; with one loop nothing would ever be compared.
				if (countLoops <= 1)
				{
					throw new TestFailedException(Strings.Error_TheCountOfLoopsMustBe2OrGreaterToGetEnoughValuesToCompare);
				}
				
				strTemp = Helpers.Configuration.GetStringParameterValue(action, "SReadVariable", true);
				int lngOnlineExpressionOffset;
				var ovr = TestActionBase.CreateOnlineVarRef(Helpers.Arguments.SubstitutePlaceHolders(strTemp, inputArgs, "SReadVariable"), out lngOnlineExpressionOffset);
				try 
				{
					CheckConstant(ovr, countLoops, readDelay);
				}
				finally
				{
					// Releasing in finally frees the online reference whether the check passes or
					// throws.
					if (ovr != null)
					{
						ovr.Release();
					}
				}
			}
		
			private static void CheckConstant(IOnlineVarRef ovr, int iCountLoops, int iDelayTime)
			{
				DateTime endTime = DateTime.Now;
				long lngLastValue = 0;
				long lngTemp = 0;
				for (int lngIndex = 0; lngIndex < iCountLoops; lngIndex++)
				{
					// Despite its name, endTime marks the start of this iteration's wait, so the
					// delay is measured anew before every read.
					endTime = DateTime.Now;
					TimeSpan timSpan = new TimeSpan(0, 0, 0, 0, iDelayTime);
					// Busy wait until the elapsed ticks exceed the delay; DoEvents keeps the UI
					// message loop running and Sleep(1) yields the CPU; with a delay of 500 the
					// loop spins for about 500 ms.
					while (timSpan > new TimeSpan(DateTime.Now.Ticks - endTime.Ticks))
					{
						Application.DoEvents();
						Thread.Sleep(1);
					}

					// The value is only meaningful once the reference is in VAR_READ state.
					if (ovr.State != VarRefState.VAR_READ)
					{
						throw new TestFailedException(Strings.Error_StateMismatchExpected0ButCurrentIs1, VarRefState.VAR_READ.ToString(), ovr.State.ToString());
					}
					string temp = ovr.Value.ToString();
					// Boolean text is mapped case-insensitively to 0 or 1, so boolean variables
					// parse and compare like integers.
					if (temp.ToLower() == "false")
					{
						temp = "0";
					}
					if (temp.ToLower() == "true")
					{
						temp = "1";
					}
					if (!long.TryParse(temp, out lngTemp))
					{
						throw new TestFailedException(Strings.Error_Value0OfVariableCannotBeConvertedIntoAnIntegerValue, temp);
					}
					// The first read has no predecessor, and every later read must equal the one
					// before it; with three loops reading 5, 5, 6, the third read fails.
					if (lngIndex > 0)
					{
						if (lngTemp != lngLastValue)
						{
							throw new TestFailedException(Strings.Error_ValueOfVariableHasBeenChanged);
						}
					}
					lngLastValue = lngTemp;
				}
			}
		#endregion
		
		#region GUI related

			/// <summary>
			/// The entry names match the keys that Execute and ValidateConfiguration read.
			/// </summary>
			public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]
			                                                               {
			                                                                   Factories.ConfigEntry.CreateDescription("SReadVariable", Strings.Description_CFG_SREADVARIABLE),
			                                                                   Factories.ConfigEntry.CreateDescription("SCountLoops", Strings.Description_CFG_SCOUNTLOOPS),
			                                                                   Factories.ConfigEntry.CreateDescription("SReadDelay", Strings.Description_CFG_SREADDELAY)			                                                                   
			                                                               };

			internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
			{
				ITestConfigurationHelper2 helper = Helpers.Configuration as ITestConfigurationHelper2;
                ITestDataAccess dataAccess = Helpers.CreateTestDataAccess(action);
				var messages = new List<IMessage>();
				IConfigurationMessage eval;
		    	if (!helper.ValidateStringParameterValue(action, "SReadVariable", true, out eval))
		    	{
		    		messages.Add(eval);
		    	}
		    	int countLoops;
		    	// The range rule is applied only when the value parses as an integer; otherwise
		    	// the parse message is reported. This mirrors the runtime check that rejects
		    	// counts of 1 or less.
		    	if (helper.ValidateIntParameterValue(action, "SCountLoops", true, true, out countLoops, out eval))
		    	{
		    		if (countLoops < 2)
		    		{
		    			messages.Add(Helpers.MessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_TheCountOfLoopsMustBe2OrGreaterToGetEnoughValuesToCompare, "SCountLoops", countLoops.ToString()));
		    		}
		    	}
		    	else
		    	{
		    		messages.Add(eval);
		    	}
		    	// The delay is only checked for being an integer; no range is enforced here.
		    	if (!helper.ValidateIntParameterValue(action, "SReadDelay", true, true, out eval))
		    	{
		    		messages.Add(eval);
		    	}
				return messages;
			}
		#endregion
	}
}
