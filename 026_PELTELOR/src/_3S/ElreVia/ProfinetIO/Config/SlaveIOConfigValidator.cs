/*
 * Sums the cyclic input and output lengths of one PROFINET slave over its internal submodules, its
 * non-excluded submodules and its non-excluded modules, and compares the sums with the slave's
 * limits and a fixed ceiling of 1440. Submodules of interfaces or ports whose parameterization is
 * disallowed are left out of the device-level sums, matched by subslot number. Modules with
 * neither internal submodules nor an enabled submodule are reported.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	internal class SlaveIOConfigValidator: Validator<SlaveConfig>
	{
		internal override void Validate(SlaveConfig slaveDevice, List<ValidationResult> validationResults)
		{
			ConfigManager ccntrlConfig = APEnvironment.ConfigController.ConfigManager;

			ConfigManager.IODataLen dataLen;
			// A port contributes its internal submodule if it has one, else the submodule behind
			// its port submodule.
			List<Submodule> disallowed = new List<Submodule>();
			foreach (var pdev in slaveDevice.pdevs)
			{
				if (pdev.interfaceInfo != null && pdev.interfaceInfo.ParameterizationDisallowed)
					disallowed.Add(pdev.interfaceSubmodule);

				foreach (var port in pdev.ports)
				{
					if (port.portInfo != null && port.portInfo.ParameterizationDisallowed)
					{
						if (port.internalSubmodule != null)
							disallowed.Add(port.internalSubmodule);
						else if (port.portSubmodule.submodule != null)
							disallowed.Add(port.portSubmodule.submodule);
					}
				}
			}
			
			// Matching uses the subslot number alone, and this filter covers the device's own
			// internal and direct submodules, not those inside modules.
			List<Submodule> internalSubmods = slaveDevice.internalSubmodules.FindAll(s => !disallowed.Exists(d => { return s.subslotNumber == d.subslotNumber; }));
			dataLen = ccntrlConfig.GetIODataLen(internalSubmods);
			foreach (var s in slaveDevice.submoduleDevices.FindAll(s => { return !s.exclude; }))
			{
				List<Submodule> subs = new List<Submodule>();
				if(!disallowed.Exists(d => { return s.submodule.subslotNumber == d.subslotNumber; }))
					subs.Add(s.submodule);
				ConfigManager.IODataLen submodLen = ccntrlConfig.GetIODataLen(subs);
				dataLen += submodLen;
			}
			foreach (var mod in slaveDevice.moduleDevices.FindAll(m => { return !m.exclude; }))
			{
				ConfigManager.IODataLen internalLen = ccntrlConfig.GetIODataLen(mod.internalSubmodules);
				dataLen += internalLen;
				foreach (var s in mod.submoduleDevices.FindAll(s => { return !s.exclude; }))
				{
					List<Submodule> subs = new List<Submodule>();
					subs.Add(s.submodule);
					ConfigManager.IODataLen submodLen = ccntrlConfig.GetIODataLen(subs);
					dataLen += submodLen;
				}
				// Analyse IN of internal submodules
				if (mod.internalSubmodules.Count == 0)
				{
					// The loop stops at the first enabled submodule, since only its presence
					// matters.
					uint uiEnabled = 0;
					foreach (var s in mod.submoduleDevices.FindAll(s => { return !s.exclude; }))
					{
						if (s.enabled)
						{
							++uiEnabled;
							break;
						}
					}
					if (uiEnabled == 0)
					{
						string message = PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorSubmoduleMissing;
						ValidationResult result = new ValidationResult(mod.guid, message, ValidationPos.None);
						validationResults.Add(result);
					}
				}
			}
			bool bCheckCifXMaxDataLen = false;
			// Above MaxInputLength alone is a warning, above 1440 an error: 900 with a limit of
			// 800 warns, 1500 with a limit of 2000 is an error.
			if (dataLen.inputLen > slaveDevice.slaveParams.MaxInputLength || dataLen.inputLen > 1440)
			{
				string message = string.Format(PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorMaxInputLength, dataLen.inputLen, dataLen.inIOxS, slaveDevice.slaveParams.MaxInputLength);
				ValidationResult result = new ValidationResult(slaveDevice.guid, message, ValidationPos.None,
					dataLen.inputLen > 1440 ? PELTELOR.ElreVia.Core.Messages.Severity.Error : PELTELOR.ElreVia.Core.Messages.Severity.Warning);
				validationResults.Add(result);
				bCheckCifXMaxDataLen = true;
			}
			if (dataLen.outputLen > slaveDevice.slaveParams.MaxOutputLength || dataLen.outputLen > 1440)
			{
				string message = string.Format(PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorMaxOutputLength, dataLen.outputLen, dataLen.outIOxS, slaveDevice.slaveParams.MaxOutputLength);
				ValidationResult result = new ValidationResult(slaveDevice.guid, message, ValidationPos.None,
					dataLen.outputLen > 1440 ? PELTELOR.ElreVia.Core.Messages.Severity.Error : PELTELOR.ElreVia.Core.Messages.Severity.Warning);
				validationResults.Add(result);
				bCheckCifXMaxDataLen = true;
			}
			// The combined limit is checked only when neither direction was reported, so a slave
			// gets either per-direction results or this warning.
			if (!bCheckCifXMaxDataLen && (dataLen.inputLen + dataLen.outputLen) > slaveDevice.slaveParams.MaxDataLength)
			{ 
				// loadable, but cifX can't cope
				string message = string.Format(PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorMaxIODataLength, dataLen.inputLen + dataLen.outputLen, dataLen.inIOxS + dataLen.outIOxS, slaveDevice.slaveParams.MaxDataLength);
				ValidationResult result = new ValidationResult(slaveDevice.guid, message, ValidationPos.None, 
					PELTELOR.ElreVia.Core.Messages.Severity.Warning);
				validationResults.Add(result);
			}
		}
	}
}
