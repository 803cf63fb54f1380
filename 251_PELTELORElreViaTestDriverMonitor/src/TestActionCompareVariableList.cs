/*
 * Compares a list of online variables against expected values, retrying until a timeout. Execute
 * loads a CompareVariableListModel from the action's data and input arguments, stops on its first
 * validation message and parses CompareTimeout as milliseconds. PrepareVariables then creates one
 * watch per model entry in model order, so watch i always belongs to model[i]. In each round,
 * ReadVariables pumps UI messages until every watch is readable or the deadline passes, and
 * CompareValues checks all entries and collects their failures; a failing comparison is retried
 * until the deadline. Every watch is released in finally, and a release failure is raised as a
 * test failure.
 */
namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Linq;
	using System.Text;
	
	using PELTELOR.ElreVia.TestManager;
    using PELTELOR.ElreVia.TestManager.Storage;
    using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.Engine;
	using PELTELOR.ElreVia.Core.Engine.Services;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Settings;
	using PELTELOR.ElreVia.Core.Project;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.Application.Services;
	using PELTELOR.ElreVia.Core.ProjectObjects;

    using PELTELOR.ElreVia.PInvoke;
    using PELTELOR.ElreVia.Utilities;
	
	internal static class TestActionCompareVariableList
	{
		#region Constants
			public const string VERB = "CompareVariableList";
			public const string CFG_TABLE = "Table";
		#endregion

		#region ITestActionSyncHandler Members
			public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
			{
				ITestDataAccess dataAccess = Helpers.CreateTestDataAccess(action);
				// CompareTimeout is checked before the model is loaded, so a missing entry gets
				// its own error naming the entry.
				if (!dataAccess.Exists("CompareTimeout"))
				{
					throw new MissingTestActionConfigurationEntryException(Strings.Error_ConfigEntry_RequiredMissing, action.Title, "CompareTimeout", "TestManager.Monitoring");
				}
				
				// create model
				CompareVariableListModel model = new CompareVariableListModel();
				model.Load(dataAccess, inputArgs);
				var oMessages = model.Validate();
				// Only the first validation message is reported; configuration messages supply the
				// entry name, and other messages use a not-available placeholder.
				if (oMessages.Count > 0)
				{
					var firstMessage = oMessages.First();
					if (firstMessage is IConfigurationMessage)
						throw new TestActionConfigurationEntryException(((IConfigurationMessage)firstMessage).ToString(), ((IConfigurationMessage)firstMessage).Name);
					else
						throw new TestActionConfigurationEntryException(firstMessage.ToString(), Strings.Error_NotAvailable);
				}
				int lngCompareTimeout;
				if (!int.TryParse(model.CompareTimeout, out lngCompareTimeout))
				{
					throw new TestActionConfigurationEntryException(Strings.Error_ConfigEntry_InvalidInteger, "CompareTimeout");
				}
				
				// Precondition
				if (APEnvironment.Engine.Projects.PrimaryProject == null)
				{
					throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
				}
				// The list is filled by PrepareVariables, so if creation stops partway, finally
				// releases only the watches that were actually created.
				List<IOnlineVarRef> listOnlineVarRefs = new List<IOnlineVarRef>(model.Count);
				
				DateTime datCompareStart = DateTime.Now;
				// The deadline is the start time plus the timeout, so a timeout of 2000 ends 2 s
				// after start; it bounds both the waiting for reads and the retry loop.
				DateTime dateEnd = datCompareStart + TimeSpan.FromMilliseconds(lngCompareTimeout);
				
				try
				{
					PrepareVariables(model, listOnlineVarRefs);

                    while (true)
                    {
                        // ReadVariables sits outside the inner try, so a watch that is still
                        // unreadable after its wait ends the test at once instead of being
                        // retried.
                        ReadVariables(listOnlineVarRefs, dateEnd);
                        // The time is captured after reading and before comparing, so a round
                        // whose read finished before the deadline still earns another attempt.
                        DateTime dateActual = DateTime.Now;
                        try
                        {
                            // Every round passes the same start time, not the time of that round.
                            CompareValues(model, listOnlineVarRefs, datCompareStart);
                            break;
                        }
                        catch (TestFailedException)
                        {
                            if (dateActual >= dateEnd)
                                throw;
                        }
                    }
				}
				catch (TestFailedException)
				{
					// Test failures pass through unchanged; any other exception is wrapped with
					// its message.
					throw;
				}
				catch (Exception ex)
				{
					throw new TestFailedException(Strings.Error_FailedToCompareListOfVariables + ex.Message, ex);
				}
				finally
				{
					// Release OnlineVarRef Instances
					Exception excReleasing = null;
					string strNameWithException = null;
					// Every watch is released even if one release throws; only the last failure
					// and its expression are kept and reported.
					foreach (var ovr in listOnlineVarRefs)
					{
						try
						{
							ovr.Release();
						}
						catch (Exception exc)
						{
							excReleasing = exc;
							strNameWithException = string.Format("{0}", ovr.Expression);
						}
					}
					if (excReleasing != null)
					{
						throw new TestFailedException(Strings.Error_ReleasingOnlineVarref01, excReleasing, strNameWithException, excReleasing.Message);
					}
				}
			}
			
			/// <summary>
			/// Are all variables good enough
			/// </summary>
			/// <param name="ovrs">List of all created online varrefs</param>
			/// <returns><c>True</c> if all variables are good enough, otherwise <c>False</c></returns>
			private static bool AreAllVariablesGood(List<IOnlineVarRef> ovrs)
			{
			    // For an empty list this returns true.
			    foreach (var ovr in ovrs)
			    {
			        if (ovr.State != VarRefState.VAR_READ)
			        {
			            return false;
			        }
			    }
			    return true;
			}

			private static void PrepareVariables(CompareVariableListModel model, List<IOnlineVarRef> ovrs)
			{
				// Watches are added in model order, which is the index alignment CompareValues
				// depends on.
				foreach (var varWeSearchFor in model)
				{
					var varPath = TestActionBase.CheckVariable(varWeSearchFor.Variable);
					
					try
					{
						var ovr = APEnvironment.OnlineMgr.CreateWatch(varPath);
						// A null watch is treated as a failure so it never enters the list.
						if (ovr == null)
							throw new TestFailedException(Strings.Error_UnknownFailureWhileMonitoring);
						ovrs.Add(ovr);
					}
					catch (TestFailedException)
					{
						throw;
					}
					catch (Exception ex)
					{
						// Other exceptions are wrapped with the variable's name as it was
						// configured.
						throw new TestFailedException(Strings.Error_CreateOnlineVarRef_Pattern, varWeSearchFor.Variable, ex.Message);
					}
				}
			}
			
			private static void ReadVariables(List<IOnlineVarRef> ovrs, DateTime endTime)
			{
                try
                {
                    // Pending messages are dispatched once before the states are checked, even
                    // when no waiting follows.
                    Application.DoEvents();

                    if (DateTime.Now <= endTime && !AreAllVariablesGood(ovrs))
				    {
					    using (Timer timerUIMsgDispatcher = new Timer())
                        {
						    // The Windows Forms timer posts a message every 50 ms, so WaitMessage
						    // wakes at least that often and the deadline is rechecked even when no
						    // other messages arrive.
						    timerUIMsgDispatcher.Interval = 50;

						    // Event-Handler basically needs to be there to ensure that the Timer.Tick-Event fires 
						    timerUIMsgDispatcher.Tick += (s, e) => { /* Do nothing */ };

                            // Subscribe to all ApxEvent handlers
                            OnlineVarRefEventHandler evthOnlineVarRef = (IOnlineVarRef v) => { AreAllVariablesGood(ovrs); };
						    foreach (var ovr in ovrs)
						    {
							    // The handler is attached only while waiting and is detached in
							    // finally, so no subscription outlives this call.
							    ovr.Changed += evthOnlineVarRef;
						    }
						    try
						    {
							    timerUIMsgDispatcher.Start();
							    while(DateTime.Now <= endTime && !AreAllVariablesGood(ovrs))
							    {
                                    // WaitMessage blocks until a message is queued, DoEvents
                                    // dispatches it, and the loop condition is then evaluated
                                    // again.
                                    User32.WaitMessage();
								    Application.DoEvents();
							    }
						    }
						    finally
						    {
							    foreach (var ovr in ovrs)
							    {
							        ovr.Changed -= evthOnlineVarRef;
							    }
						    }
                        }
				    }

				    // Every watch that is not in VAR_READ is reported on its own line in a single
				    // failure.
				    StringBuilder sbFailedVariables = new StringBuilder();
				    foreach (var ovr in ovrs)
				    {
				        if (ovr.State != VarRefState.VAR_READ)
				        {
				            sbFailedVariables.AppendLine(string.Format(Strings.Error_StateMismatchForVariable_Pattern, ovr.Expression, VarRefState.VAR_READ.ToString(), ovr.State.ToString()));
				        }
				    }
				    if (sbFailedVariables.Length > 0)
				    {
				        throw new TestFailedException(sbFailedVariables.ToString());
				    }
				} 
				catch (TestFailedException)
				{
					throw;
				}
				catch (Exception ex)
				{
					throw new TestFailedException(Strings.Error_FailedToReadVariables + ex.Message, ex);
				}
			}
			
			private static void CompareValues(CompareVariableListModel model, List<IOnlineVarRef> ovrs, DateTime startTime)
			{
				List<TestFailedException> listFailures = new List<TestFailedException>();
				for (int lngIndex = 0; lngIndex < ovrs.Count; lngIndex++)
				{
					var ovr = ovrs[lngIndex];
					// This relies on ovrs[i] and model[i] referring to the same variable, as
					// PrepareVariables guarantees.
					var varWeSearchFor = model[lngIndex];
					try
					{
						TestActionBase.CompareVariable(ovr, (string)varWeSearchFor.CompareType, varWeSearchFor.FirstValue, varWeSearchFor.SecondValue, startTime);
					}
					catch (TestFailedException tfx)
					{
						listFailures.Add(tfx);
					}
					catch (Exception ex)
					{
						listFailures.Add(new TestFailedException(Strings.Error_FailedToCompareVariable + ex.Message, ex));
					}
				}
				// A single failure is rethrown with its own message and the original as inner
				// exception; several failures are joined line by line, with the first as inner
				// exception.
				if (listFailures.Count == 1)
				{
					throw new TestFailedException(listFailures[0].Message, listFailures[0]);
				}
				if (listFailures.Count > 0)
				{
					StringBuilder sbErrorMessages = new StringBuilder();
					foreach (var tfx in listFailures)
					{
						sbErrorMessages.AppendLine(tfx.Message);
					}
					throw new TestFailedException(sbErrorMessages.ToString(), listFailures[0]);
				}
			}
		#endregion
		
		#region GUI related
			internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
			{
				// The model is loaded without input arguments, and its validation messages are
				// returned. Execute runs the same validation but throws on the first message.
				var oModel = new CompareVariableListModel();
				oModel.Load(Helpers.CreateTestDataAccess(action), null);
				return oModel.Validate();
			}

			public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]
			{
			    Factories.ConfigEntry.CreateDescription("CompareTimeout", Strings.Description_CFG_COMPARE_DELAY) 
			};
		#endregion
	}
}
