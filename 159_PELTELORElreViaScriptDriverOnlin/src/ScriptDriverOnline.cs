/*
 * When the driver loads, registers the online scripting entry point and a set of online-related
 * enum and exception types with each script executor, so scripts can reach them by name. The name
 * online maps to a ScriptOnline instance bound to that executor, while every other name exposes a
 * prepared type rather than an instance.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using System;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;


namespace PELTELOR.ElreVia.ScriptDriverOnline
{
	[TypeGuid("{B8D22C12-7B43-4000-93D7-761F8120189F}")]
	public class ScriptDriverOnline : IScriptDriver
	{
		public void OnDriverLoad(IScriptExecutor executor)
		{
			// Each executor gets its own ScriptOnline, because that object hooks this executor's
			// Executing and Executed events and keeps per-execution state.
			executor.ProvideObjectForScript("online", new ScriptOnline(executor));
			// PrepareType hands the script the type itself, so scripts can read enum members or
			// catch these exception types by name.
			executor.ProvideObjectForScript("OnlineChangeOption", executor.Engine.PrepareType(typeof(OnlineChangeOption)));
			executor.ProvideObjectForScript("ApplicationState", executor.Engine.PrepareType(typeof(ApplicationState)));
			executor.ProvideObjectForScript("OperatingState", executor.Engine.PrepareType(typeof(OperatingState)));
			executor.ProvideObjectForScript("ValuesFailedException", executor.Engine.PrepareType(typeof(ValuesFailedException)));
			executor.ProvideObjectForScript("TimeoutException", executor.Engine.PrepareType(typeof(TimeoutException)));
			executor.ProvideObjectForScript("ResetOption", executor.Engine.PrepareType(typeof(ResetOption)));
			executor.ProvideObjectForScript("CredentialSourceKind", executor.Engine.PrepareType(typeof(CredentialSourceKind)));
			executor.ProvideObjectForScript("DeviceUserManagementFlags", executor.Engine.PrepareType(typeof(DeviceUserManagementFlags)));
			executor.ProvideObjectForScript("AdditionalDirInfo", executor.Engine.PrepareType(typeof(AdditionalDirInfo)));
			executor.ProvideObjectForScript("WrongDeviceUserManagementException", 
				executor.Engine.PrepareType(typeof(WrongDeviceUserManagementException)));
			executor.ProvideObjectForScript("DeviceLogoutAndLoginAsUserException", 
				executor.Engine.PrepareType(typeof(DeviceLogoutAndLoginAsUserException)));
		}
	}
}
