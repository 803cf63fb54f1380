/*
 * Checks PROFINET timing against the bus cycle task, counting send clocks in units of 31.25
 * microseconds, the PROFINET send clock base. With ShowControllerIPParameterEditor off,
 * TaskConfigValidator wants a normal task whose cycle is one of six fixed microsecond values, then
 * has SlaveComSettingsValidator check each slave's send clock, reduction ratio and phase against
 * it. With it on and the external cifX event used, it warns when the cycle is shorter than twice
 * the smallest send clock. CommunicationSettingsValidator checks one slave's settings against
 * controller and device communication models.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	internal class TaskConfigValidator : Validator<PNIOConfig>
	{
		internal TaskConfigValidator()
		{
		}

        internal override void Validate(PNIOConfig pnConfig, List<ValidationResult> validationResults)
        {
			if (!pnConfig.configOptions.ShowControllerIPParameterEditor)
			{
				// An empty task guid means no bus cycle task, and nothing is checked.
				if(pnConfig.masterConfig.busCycleTaskGuid != System.Guid.Empty)
				{
					System.Guid guid = pnConfig.masterConfig.busCycleTaskGuid;
					string message = PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorInvalidBusCycleTime;
					if (pnConfig.masterConfig.busCycleType == PELTELOR.ElreVia.TaskConfig.KindOfTask.NormalTask)
					{
						// Any other value, or a task that is not a normal task, gives
						// ErrorInvalidBusCycleTime on the task.
						switch (pnConfig.masterConfig.busCycleTime)
						{
							case 125:
							case 250:
							case 500:
							case 1000:
							case 2000:
							case 4000:
								{
									// Every slave is checked, excluded ones included.
									foreach (var slave in pnConfig.slaveDevices)
									{
										SlaveComSettingsValidator slaveCheck = new SlaveComSettingsValidator(slave.guid, pnConfig);
										slaveCheck.Validate(slave.slaveParams, validationResults);
									}
									break;
								}
							default:
								{
									ValidationResult result = new ValidationResult(guid, message, ValidationPos.None);
									validationResults.Add(result);
									break;
								}
						}
					}
					else
					{
						ValidationResult result = new ValidationResult(guid, message, ValidationPos.None);
						validationResults.Add(result);
					}
				}
			}
			else if (pnConfig.masterConfig.externalEventCIFX && pnConfig.masterConfig.busCycleTaskGuid != System.Guid.Empty &&
					 pnConfig.masterConfig.busCycleType == PELTELOR.ElreVia.TaskConfig.KindOfTask.NormalTask && pnConfig.masterConfig.busCycleTime > 0)
			{
				// Starting at 128 units, 4000 microseconds, means that without faster slaves the
				// cycle is compared with 8000.
				ushort minSendClock = 128;
				foreach (var slave in pnConfig.slaveDevices)
				{// find min SendClock
					if (slave.slaveParams.SendClock < minSendClock)
						minSendClock = slave.slaveParams.SendClock;
				}
				// E.g. a smallest send clock of 32 is 1000 microseconds, doubled 2000, so a 1000
				// microsecond cycle warns and the message shows 2 ms.
				if (minSendClock * 31.25 * 2 > pnConfig.masterConfig.busCycleTime)
				{
					System.Guid guid = pnConfig.masterConfig.busCycleTaskGuid;
					ushort valueMS = Convert.ToUInt16((minSendClock * 31.25 * 2) / 1000);
					string message = string.Format(PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.WarningCriticalBusCycleTimeCIFX, valueMS);
					ValidationResult result = new ValidationResult(guid, message, ValidationPos.None, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
					validationResults.Add(result);
				}
			}
        }
    }

	/// <summary>
	/// Checks one slave's send clock, reduction ratio and phase against the task's bus cycle, all
	/// in 31.25 microsecond units, under the same conditions as TaskConfigValidator's first branch;
	/// it adds at most one result.
	/// </summary>
	internal class SlaveComSettingsValidator : Validator<ISlaveParamters>
	{
		private System.Guid slaveGuid;
		private readonly PNIOConfig pnConfig;
		internal SlaveComSettingsValidator(System.Guid slaveGuid, PNIOConfig pnConfig)
		{
			this.slaveGuid = slaveGuid;
			this.pnConfig = pnConfig;
		}

		internal override void Validate(ISlaveParamters slaveParams, List<ValidationResult> validationResults)
		{
			if (!pnConfig.configOptions.ShowControllerIPParameterEditor && pnConfig.masterConfig.busCycleTaskGuid != Guid.Empty)
			{
				// The cast truncates: 1000 microseconds gives 32, 125 gives 4. A zero factor would
				// make the modulo below divide by zero, hence the early return.
				ushort busCycleTimeFactor = (ushort)(pnConfig.masterConfig.busCycleTime / 31.25);
				ushort sendClock = slaveParams.SendClock;
				ushort reductionRatio = slaveParams.ReductionRatio;
				ushort phase = slaveParams.Phase;
				if (busCycleTimeFactor == 0)
				{
					return;
				}
				// A send clock at least as long as the bus cycle must be a whole multiple of it:
				// 64 fits a factor of 32, 48 does not.
				if (sendClock >= busCycleTimeFactor)
				{
					ushort modul = (ushort)(sendClock % busCycleTimeFactor);
					if (modul != 0)
					{
						string message = string.Format(PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorSendClock, (float)(slaveParams.SendClock * 31.25 / 1000.0), (float)(busCycleTimeFactor * 31.25 / 1000.0));
						ValidationResult result = new ValidationResult(slaveGuid, message, ValidationPos.SendClock);
						validationResults.Add(result);
						return;
					}
				}
				else
				{
					// A shorter send clock times the reduction ratio must reach the bus cycle:
					// send clock 8 with ratio 2 gives 16, below 32, and is reported against the
					// reduction ratio.
					ushort clock = (ushort)(sendClock * reductionRatio);
					if(clock >= busCycleTimeFactor)
					{
						// Phase 1 is always accepted. Otherwise valid phases are the 1-based
						// positions whose start falls on a bus cycle: send clock 8, ratio 8,
						// factor 32 give positions 0 and 4, so phases 1 and 5, and phase 3 is
						// reported with '1, 5'.
						if (phase > 1)
						{
							List<ushort> validPhases = new List<ushort>();
							for (ushort cyclePos = 0; cyclePos < reductionRatio; cyclePos++)
							{
								ushort modul = (ushort)(cyclePos * sendClock);
								if ((modul % busCycleTimeFactor) == 0)
									validPhases.Add((ushort)(cyclePos + 1));
							}
							if (!validPhases.Contains(phase))
							{
								string allowed = string.Empty;
								foreach (var p in validPhases)
								{
									if (!string.IsNullOrEmpty(allowed))
										allowed += ", ";
									allowed += p.ToString();
								}
								string message = string.Format(PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorPhaseBusCycle, allowed);
								ValidationResult result = new ValidationResult(slaveGuid, message, ValidationPos.Phase);
								validationResults.Add(result);
								return;
							}
						}
					}
					else
					{
						string message = string.Format(PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorSendCycle, (float)(clock * 31.25 / 1000.0), (float)(busCycleTimeFactor * 31.25 / 1000.0));
						ValidationResult result = new ValidationResult(slaveGuid, message, ValidationPos.ReductionRatio);
						validationResults.Add(result);
					}
				}
			}
		}
	}

	/// <summary>
	/// Checks a slave's RT class, send clock, reduction ratio, watchdog and phase, first against
	/// the controller's communication model, then against the slave's own model when one is passed.
	/// The controller model exists only when the controller's first pdev has interface info with
	/// structVersion 3 or higher; without either model only the watchdog is checked.
	/// </summary>
	internal class CommunicationSettingsValidator : Validator<ISlaveParamters>
	{
		private System.Guid slaveGuid = System.Guid.Empty;
		private readonly ICommunicationModel slaveCom;
		private readonly CommunicationModel controllerCom;

		internal CommunicationSettingsValidator(PNIOConfig pnConfig, System.Guid slaveGuid)
		{
			this.slaveGuid = slaveGuid;
			if (pnConfig != null && pnConfig.pdevs.Count > 0 && 
				pnConfig.pdevs[0].interfaceInfo != null && pnConfig.pdevs[0].interfaceInfo.structVersion >= 3)
			{
				controllerCom = new CommunicationModel();
				controllerCom.Init(pnConfig.pdevs[0].interfaceInfo, pnConfig.masterConfig.MinDeviceInterval);
			}
		}

		internal CommunicationSettingsValidator(PNIOConfig pnConfig, System.Guid slaveGuid, ICommunicationModel slaveCom): this(pnConfig, slaveGuid)
		{
			this.slaveCom = slaveCom;
		}

		internal override void Validate(ISlaveParamters slaveParams, List<ValidationResult> validationResults)
		{
			// This warning comes regardless of the models; the slave model may report the watchdog
			// again below.
			if (slaveParams.WatchdogInterval < 3)
			{
				string message = PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorInvalidWatchdog;
				ValidationResult result = new ValidationResult(slaveGuid, message, ValidationPos.DataholdFactor, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
				validationResults.Add(result);
			}

			bool noRTClass = false;
			bool sendClockError = false;

			if (controllerCom != null)
			{// checks for master
				if (!controllerCom.SupportedRTClasses.Contains((RT_Class)slaveParams.RTClass))
				{
					noRTClass = true;
					string message = PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorUnsuppRTClassController;
					ValidationResult result = new ValidationResult(slaveGuid, message, ValidationPos.RT_Class);
					validationResults.Add(result);
				}
				else
				{
					// The RT class is applied to the controller model before its SendClockValues
					// and MinDeviceInterval are read.
					controllerCom.UpdateRTClass((RT_Class)slaveParams.RTClass);

					if (!controllerCom.SendClockValues.Contains(slaveParams.SendClock))
					{
						sendClockError = true;
						string message = PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorUnsuppSendClockController;
						ValidationResult result = new ValidationResult(slaveGuid, message, ValidationPos.SendClock,
							PELTELOR.ElreVia.Core.Messages.Severity.Warning);
						validationResults.Add(result);
					}
					else if (controllerCom.MinDeviceInterval > (slaveParams.SendClock * slaveParams.ReductionRatio))
					{
						string message = PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorSendIntervalController;
						ValidationResult result = new ValidationResult(slaveGuid, message, ValidationPos.ReductionRatio);
						validationResults.Add(result);
					}
				}
			}
			if (slaveCom != null)
			{// checks for slave
				// The slave model is updated step by step and the first rejection ends the checks,
				// so one slave-side result at most; steps already flagged for the controller are
				// skipped. An unsupported RT class 3 or 4 is an error, others a warning.
				if (!noRTClass && !slaveCom.UpdateRTClass((RT_Class)slaveParams.RTClass))
				{
					string message = PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorUnsuppRTClass;
					PELTELOR.ElreVia.Core.Messages.Severity Sev = PELTELOR.ElreVia.Core.Messages.Severity.Warning;
					if (slaveParams.RTClass == 3 || slaveParams.RTClass == 4)
						Sev = PELTELOR.ElreVia.Core.Messages.Severity.Error;
					ValidationResult result = new ValidationResult(slaveGuid, message, ValidationPos.RT_Class, Sev);
					validationResults.Add(result);
					return;
				}
				if (!sendClockError && !slaveCom.UpdateSendClock(slaveParams.SendClock))
				{
					string message = PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorUnsuppSendClock;
					ValidationResult result = new ValidationResult(slaveGuid, message, ValidationPos.SendClock, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
					validationResults.Add(result);
					return;
				}
				if (!slaveCom.UpdateReduction(slaveParams.ReductionRatio))
				{
					string message = PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorUnsuppReduction;
					ValidationResult result = new ValidationResult(slaveGuid, message, ValidationPos.ReductionRatio, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
					validationResults.Add(result);
					return;
				}
				if (!slaveCom.UpdateDataholdFactor(slaveParams.WatchdogInterval))
				{
					string message = PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorInvalidWatchdog;
					ValidationResult result = new ValidationResult(slaveGuid, message, ValidationPos.DataholdFactor, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
					validationResults.Add(result);
					return;
				}
				if (!slaveCom.UpdatePhase(slaveParams.Phase))
				{
					string message = PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorInvalidPhase;
					ValidationResult result = new ValidationResult(slaveGuid, message, ValidationPos.Phase);
					validationResults.Add(result);
				}
			}
		}
	}
}
