/*
 * Changes the settings of one task in the primary project according to optional switches in the
 * test action's configuration: priority, cycle interval, watchdog, and adding or removing a POU
 * reference. Execute looks the task up by name, takes its parent task configuration's checker and
 * target task info as the rules for every value, applies each enabled change in that fixed order
 * and stops at the first invalid value. The changeTask flag, shared between the try, catch and
 * finally blocks, decides what is passed back to the object manager. ValidateConfiguration checks
 * each switch and, only when a switch is on, the entries that depend on it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.TestDriverObjects.Strings;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TestDriverObjects
{
	internal static class TestActionChangeTask
	{
		public const string VERB = @"ChangeTask";
		
		/// <summary>
		/// Each switch is listed directly before the entries it controls.
		/// </summary>
		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =
			       {
			       	new TestConfigurationEntryDescription(CFG_TASK, Description_CFG_TASK),

			       	new TestConfigurationEntryDescription(CFG_CHANGE_PRIORITY, Description_CFG_CHANGE_PRIORITY),
			       	new TestConfigurationEntryDescription(CFG_PRIORITY, Description_CFG_PRIORITY),
			       	
			       	new TestConfigurationEntryDescription(CFG_CHANGE_INTERVAL, Description_CFG_CHANGE_INTERVAL),
			       	new TestConfigurationEntryDescription(CFG_INTERVAL_TIME, Description_CFG_INTERVAL_TIME),
			       	new TestConfigurationEntryDescription(CFG_INTERVAL_UNIT, Description_CFG_INTERVAL_UNIT),
			       	
			       	new TestConfigurationEntryDescription(CFG_CHANGE_WATCHDOG, Description_CFG_CHANGE_WATCHDOG),
			       	new TestConfigurationEntryDescription(CFG_WATCHDOG_ENABLE_STATE, Description_CFG_WATCHDOG_ENABLE_STATE),
			       	new TestConfigurationEntryDescription(CFG_WATCHDOG_TIME, Description_CFG_WATCHDOG_TIME),
			       	new TestConfigurationEntryDescription(CFG_WATCHDOG_UNIT, Description_CFG_WATCHDOG_UNIT),
			       	new TestConfigurationEntryDescription(CFG_WATCHDOG_SENSIVITY, Description_CFG_WATCHDOG_SENSIVITY),

			       	new TestConfigurationEntryDescription(CFG_ADD_POU_ENABLED, Description_CFG_ADD_POU_ENABLED),
			       	new TestConfigurationEntryDescription(CFG_ADD_POU_NAME, Description_CFG_ADD_POU_NAME),
			       	
			       	new TestConfigurationEntryDescription(CFG_REMOVE_POU_ENABLED, Description_CFG_REMOVE_POU_ENABLED),
			       	new TestConfigurationEntryDescription(CFG_REMOVE_POU_NAME, Description_CFG_REMOVE_POU_NAME)
			    };

		public const string CFG_TASK = @"Task";
		
		/// <summary>
		/// Each Change, Add and Remove switch is an optional bool; its dependent entries are read
		/// only when it is true.
		/// </summary>
		public const string CFG_CHANGE_PRIORITY = @"ChangePriority";
		public const string CFG_PRIORITY = @"Priority";
		
		public const string CFG_CHANGE_INTERVAL = @"ChangeInverval";
		public const string CFG_INTERVAL_TIME = @"IntervalTime";
		public const string CFG_INTERVAL_UNIT = @"IntervalUnit";
		
		public const string CFG_CHANGE_WATCHDOG = @"ChangeWatchdog";
		public const string CFG_WATCHDOG_ENABLE_STATE = @"WatchdogEnableState";
		public const string CFG_WATCHDOG_TIME = @"WatchdogTime";
		public const string CFG_WATCHDOG_UNIT = @"WatchdogUnit";
		public const string CFG_WATCHDOG_SENSIVITY = @"WatchdogSensivity";
		
		public const string CFG_ADD_POU_ENABLED = @"AddPouEnabled";
		public const string CFG_ADD_POU_NAME = @"AddPouName";
		
		public const string CFG_REMOVE_POU_ENABLED = @"RemovePouEnabled";
		public const string CFG_REMOVE_POU_NAME = @"RemovePouName";

		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
			{
				throw new TestPreconditionsException(Error_NoPrimaryProject);
			}

			// Read parameters
			string stTaskP = Helpers.Configuration.GetStringParameterValue(action, CFG_TASK, true);
			string stTask = Helpers.Arguments.SubstitutePlaceHolders(stTaskP, inputArgs, CFG_TASK);
			
			// Becomes true only after a value has actually been written to the task and is reset
			// to false on any exception.
			bool changeTask = false;
			IMetaObject task = null;

			try
			{
				// The lookup is limited to objects of type ITaskObject, so an object of another
				// type with the same name is not matched.
				task = Helpers.Execution.GetObjectByName(project.Handle, stTask, true, new Type[] { typeof(ITaskObject) });
				if (task == null)
				{
					throw new TestPreconditionsException(string.Format(Error_TaskNotFound_Pattern, stTask));
				}

				// The task has to implement the extended ITaskObject2; otherwise the error names
				// the actual runtime type of the object.
				ITaskObject2 taskObject = task.Object as ITaskObject2;
				if (taskObject == null)
				{
					throw new TestPreconditionsException(string.Format(Error_WrongObjectType_Pattern, task.Name, task.Object.GetType()));
				}

				// The parent is read-only here; it only supplies the checker and the target limits
				// used by the steps below.
				ITaskConfigObject2 taskConfigObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, task.ParentObjectGuid).Object as ITaskConfigObject2;
				if (taskConfigObject == null)
				{
					throw new TestFailedException("The parent of the task is not a task config!");
				}

				ITaskChecker checker = taskConfigObject.Checker;
				ITargetTaskInfo info = taskConfigObject.GetITargetTaskInfo();
				
				// potentially change the priority
				bool bChangePriority = Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_CHANGE_PRIORITY);
				if (bChangePriority)
				{
					// Implicit tasks are checked against the fixed range -31 to 62, whatever the
					// target reports; other tasks use the target's minimum and maximum priority.
					int min = taskObject.Implicit ? -31 : info.MinTaskPriority;
					int max = taskObject.Implicit ? 62 : info.MaxTaskPriority;
					string stPriority = Helpers.Configuration.GetStringParameterValue(action, CFG_PRIORITY, true);
					if (checker.CheckPriority(stPriority, min, max))
					{
						taskObject.Priority = stPriority;
						changeTask = true;
					}
					else
					{
						throw new TestFailedException(Error_TheValueForThePriorityIsInvalid);
					}
				}
				
				// potentially change the cycle time
				bool bChangeInterval = Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_CHANGE_INTERVAL);
				if (bChangeInterval)
				{
					ITaskChecker2 checker2 = checker as ITaskChecker2;
					ITargetTaskInfo2 info2 = info as ITargetTaskInfo2;
					
					// Only a cyclic task accepts an interval change; any other kind is a
					// precondition failure naming the actual and the expected kind.
					if (taskObject.KindOf == KindOfTask.Cyclic)
					{
						string stInterval = Helpers.Configuration.GetStringParameterValue(action, CFG_INTERVAL_TIME, true);
						string stIntervalUnit = Helpers.Configuration.GetStringParameterValue(action, CFG_INTERVAL_UNIT, true);
						
						// Because && binds tighter than ||, the interval is rejected either when
						// the checker refuses it against the target's minimum, maximum and modulo,
						// or when the unit is µs on a target without microsecond support.
						if (!checker2.CheckInterval(stInterval, stIntervalUnit, info2.CycleTimeMin, info2.CycleTimeMax, info2.CycleTimeModulo) ||
						     !info.SupportMicroseconds && stIntervalUnit == @"µs")
						{
							throw new TestFailedException(Error_TheValueUnitForTheIntervalIsInvalid);
						}
						else
						{
							taskObject.Interval = stInterval;
							taskObject.IntervalUnit = stIntervalUnit;
							changeTask = true;
						}
					}
					else
					{
						throw new TestPreconditionsException(string.Format(Error_ChangeTaskWrongType_Pattern,
						                                                   taskObject.KindOf.ToString(), KindOfTask.Cyclic.ToString()));
					}
				}
				
				// potentially set the watchdog
				bool bChangeWatchdog = Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_CHANGE_WATCHDOG);
				if (bChangeWatchdog)
				{
					ITaskChecker2 checker2 =  checker as ITaskChecker2;
					ITargetTaskInfo2 info2 = info as ITargetTaskInfo2;
					ITargetTaskInfo7 info7 = info as ITargetTaskInfo7;
					// Upper watchdog bound is the target's WatchDogTimeMax when its info
					// implements ITargetTaskInfo7; otherwise int.MaxValue, so for example
					// 2147483647 after the cast to uint.
					uint maxWd = (uint)(info7 != null ? info7.WatchDogTimeMax : int.MaxValue);
					
					string stTime = Helpers.Configuration.GetStringParameterValue(action, CFG_WATCHDOG_TIME, true);
					string stUnit = Helpers.Configuration.GetStringParameterValue(action, CFG_WATCHDOG_UNIT, true);
					string stSensivity = Helpers.Configuration.GetStringParameterValue(action, CFG_WATCHDOG_SENSIVITY, true);
					
					// Watchdog time is checked with a lower bound of 0 and a modulo of 0, plus the
					// same microsecond rule as the interval.
					if(!checker2.CheckInterval(stTime, stUnit, 0, maxWd, 0) ||
					   !info2.SupportMicroseconds && stUnit == @"µs")
					{
						throw new TestFailedException(Error_TheValueUnitForTheWatchdogIsInvalid);
					}
					// Both checks run before any watchdog property is written, so an invalid
					// sensitivity leaves the watchdog values unchanged.
					if(!checker.CheckSensitivity(stSensivity))
					{
						throw new TestFailedException(Error_TheSensivityForTheWatchdogIsInvalid);
					}

					// Unlike the switches, the enable state is read with the non-optional getter,
					// and ValidateConfiguration checks it the same way.
					taskObject.Watchdog.Enabled = Helpers.Configuration.GetBoolParameterValue(action, CFG_WATCHDOG_ENABLE_STATE);
					taskObject.Watchdog.Time = stTime;
					taskObject.Watchdog.TimeUnit = stUnit;
					taskObject.Watchdog.Sensitivity = stSensivity;
					changeTask = true;
				}
				
				// potentially add a POU
				bool bAddPou = Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_ADD_POU_ENABLED);
				if (bAddPou)
				{
					string stPouName = Helpers.Configuration.GetStringParameterValue(action, CFG_ADD_POU_NAME, true);
					// Placeholders are resolved before the name is checked, so the check sees the
					// final name.
					string stPouNamePH = Helpers.Arguments.SubstitutePlaceHolders(stPouName, inputArgs, CFG_ADD_POU_NAME);

					if(checker.CheckPOUName(stPouNamePH))
					{
						taskObject.POUs.Add(taskObject.CreatePOU(stPouNamePH));
						changeTask = true;
					}
					else
					{
						throw new TestFailedException(Error_TheProvidedNameForAPOUIsInvalidAndCanNotBeAdded);
					}
				}
				
				// potentially remove a POU
				bool bRemovePou = Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_REMOVE_POU_ENABLED);
				if (bRemovePou)
				{
					string stPouName = Helpers.Configuration.GetStringParameterValue(action, CFG_REMOVE_POU_NAME, true);
					string stPouNamePH = Helpers.Arguments.SubstitutePlaceHolders(stPouName, inputArgs, CFG_REMOVE_POU_NAME);

					// Removal uses the same name check as adding, so a name the checker refuses
					// fails before the task's POU list is searched.
					if(checker.CheckPOUName(stPouNamePH))
					{
						bool found = false;
						// Only the first POU whose Name matches exactly is removed, and the loop
						// breaks right after Remove so enumeration does not continue over the
						// changed collection.
						foreach(IPouObject po in taskObject.POUs)
						{
							if(po.Name == stPouNamePH)
							{
								taskObject.POUs.Remove(po);
								found = true;
								break;
							}
						}
						
						// A valid name that the task does not reference fails the test instead of
						// being skipped silently.
						if(found)
						{
							changeTask = true;
						}
						else
						{
							throw new TestFailedException(Error_TheTaskDoesNotReferenceAPOUWithTheName0, stPouNamePH);
						}
					}
					else
					{
						throw new TestFailedException(Error_TheProvidedNameForAPOUIsInvalidAndCanNotBeRemoved);
					}
				}
			}
			catch (TestExecutionException)
			{
				// Resetting the flag makes the finally block hand the task back with false, so
				// partial changes made before the failure are not passed on as a change.
				changeTask = false;
				throw;
			}
			catch (Exception ex)
			{
				changeTask = false;
				throw new TestFailedException(ex.Message, ex);
			}
			finally
			{
				// The task is null only when the lookup threw or returned nothing; otherwise it is
				// handed back on every path, with true only if at least one change succeeded and
				// no exception followed.
				if (task != null)
				{
					APEnvironment.ObjectMgr.SetObject(task, changeTask, null);
				}
			}
		}
		
		/// <summary>
		/// Checks only the configuration entries themselves: whether interval, watchdog and
		/// priority values fit the target is decided only in Execute, against the live task
		/// configuration. Dependent entries are validated only when their switch reads true,
		/// mirroring Execute.
		/// </summary>
		public static ICollection<PELTELOR.ElreVia.Core.Messages.IMessage> ValidateConfiguration(ITestAction action)
		{
			ITestConfigurationHelper2 configHelper = Helpers.Configuration as ITestConfigurationHelper2;
			List<PELTELOR.ElreVia.Core.Messages.IMessage> messages = new List<PELTELOR.ElreVia.Core.Messages.IMessage>();
			
			IConfigurationMessage msg;
			if (!configHelper.ValidateStringParameterValue(action, CFG_TASK, true, out msg))
			{
				messages.Add(msg);
			}
			
			if (!configHelper.ValidateOptionalBoolParameterValue(action, CFG_CHANGE_PRIORITY, out msg))
			{
				messages.Add(msg);
			}
			if (configHelper.GetOptionalBoolParameterValue(action, CFG_CHANGE_PRIORITY))
			{
				if (!configHelper.ValidateStringParameterValue(action, CFG_PRIORITY, true, out msg))
				{
					messages.Add(msg);
				}
			}
			
			if (!configHelper.ValidateOptionalBoolParameterValue(action, CFG_CHANGE_INTERVAL, out msg))
			{
				messages.Add(msg);
			}
			if (configHelper.GetOptionalBoolParameterValue(action, CFG_CHANGE_INTERVAL))
			{
				if (!configHelper.ValidateStringParameterValue(action, CFG_INTERVAL_TIME, true, out msg))
				{
					messages.Add(msg);
				}
				if (!configHelper.ValidateStringParameterValue(action, CFG_INTERVAL_UNIT, true, out msg))
				{
					messages.Add(msg);
				}
			}
			
			if (!configHelper.ValidateOptionalBoolParameterValue(action, CFG_CHANGE_WATCHDOG, out msg))
			{
				messages.Add(msg);
			}
			if (configHelper.GetOptionalBoolParameterValue(action, CFG_CHANGE_WATCHDOG))
			{
				if (!configHelper.ValidateBoolParameterValue(action, CFG_WATCHDOG_ENABLE_STATE, out msg))
				{
					messages.Add(msg);
				}
				if (!configHelper.ValidateStringParameterValue(action, CFG_WATCHDOG_TIME, true, out msg))
				{
					messages.Add(msg);
				}
				if (!configHelper.ValidateStringParameterValue(action, CFG_WATCHDOG_UNIT, true, out msg))
				{
					messages.Add(msg);
				}
				if (!configHelper.ValidateStringParameterValue(action, CFG_WATCHDOG_SENSIVITY, true, out msg))
				{
					messages.Add(msg);
				}
			}
			
			if (!configHelper.ValidateOptionalBoolParameterValue(action, CFG_ADD_POU_ENABLED, out msg))
			{
				messages.Add(msg);
			}
			if (configHelper.GetOptionalBoolParameterValue(action, CFG_ADD_POU_ENABLED))
			{
				if (!configHelper.ValidateStringParameterValue(action, CFG_ADD_POU_NAME, true, out msg))
				{
					messages.Add(msg);
				}
			}
			
			if (!configHelper.ValidateOptionalBoolParameterValue(action, CFG_REMOVE_POU_ENABLED, out msg))
			{
				messages.Add(msg);
			}
			if (configHelper.GetOptionalBoolParameterValue(action, CFG_REMOVE_POU_ENABLED))
			{
				if (!configHelper.ValidateStringParameterValue(action, CFG_REMOVE_POU_NAME, true, out msg))
				{
					messages.Add(msg);
				}
			}
			
			return messages;
		}
	}
}
