/*
 * Replaces an existing device in the primary project by running a batch replace command. The
 * device is found by name, with the first match used. DeviceTypeText must parse as a number, and a
 * description must exist for that type, ID, module and version before the command runs. Argument
 * strings are built with or without a module ID. TestExecutionException passes through; other
 * exceptions are wrapped with their message.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
	using Util = PELTELOR.ElreVia.TestDriverShared.DeviceObject.Util; // this build: the host's namespace PELTELOR.ElreVia.Util hides the type otherwise
	internal class UpdateDeviceExecutor : AbstractTestCaseExecutor
	{
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			try
			{
				TestConfigData testConfigData = new TestConfigData(action, inputArgs);
				UpdateDeviceModel model = testConfigData.LoadUpdateDeviceConfig();
				ExecUpdateDevice(model);
			}
			catch (TestExecutionException ex)
			{
				throw ex;
			}
			catch (Exception ex)
			{
				throw new TestFailedException(string.Format(Res.ErrorUnexpectedException, ex.Message), ex);
			}

		}

		private void ExecUpdateDevice(UpdateDeviceModel model)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			Guid[] guids = APEnvironment.TestExecutionHelper.GetGuidOfObjectsByName(project.Handle, model.DeviceName);
			if (guids == null || guids.Length == 0)
			{
				throw new TestFailedException(string.Format(Res.ErrorDeviceNotExists, model.DeviceName));
			}

			// The replace command is taken from the command manager by its fixed GUID.
			IStandardCommand cmdReplace = APEnvironment.Engine.CommandManager.GetCommand(new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}")) as IStandardCommand;
			Guid guidOfObject = guids[0];

			int k = 0;
			if (!ConvertIEC.TryParseNumeric(model.DeviceTypeText, out k))
				throw new TestFailedException(Res.ErrorDeviceTypeNotFound);

			// A null version asks the lookup for the newest; after a hit, the description's
			// concrete version is passed to the command.
			string version = (model.NewestVersion) ? null : model.DeviceVersion;
			bool deviceDesRisky, interpreterVersionNok, deviceDesNotExists, notInterpretable;
			var devDes = Util.FindDeviceDescription(k, model.DeviceID, model.ModuleID, version, out deviceDesRisky, out interpreterVersionNok, out deviceDesNotExists, out notInterpretable);
			if (devDes != null)
			{
				version = devDes.DeviceIdentification.Version;
				if (string.IsNullOrEmpty(model.ModuleID))
				{
					// Arguments are project handle, type, ID and version, then the optional module
					// ID, with the GUID of the device being replaced always last.
					string[] param1 = new string[]{
					project.Handle.ToString(), //project handle
					model.DeviceType.ToString(), //device type
					model.DeviceID, //id
					version, //version
					guidOfObject.ToString()}; //guid

					cmdReplace.ExecuteBatch(param1);
				}
				else
				{
					string[] param1 = new string[]{
					project.Handle.ToString(), //project handle
					model.DeviceType.ToString(), //device type
					model.DeviceID, //id
					version, //version
					model.ModuleID, //module id
					guidOfObject.ToString()}; //guid

					cmdReplace.ExecuteBatch(param1);
				}
			}
			else
			{
				throw new TestFailedException(Res.ErrorDeviceTypeNotFound);
			}
		}
	}
}
