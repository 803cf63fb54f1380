/*
 * Writes a value to a device parameter in the running application as a test step. The device or
 * connector is resolved from the model's path, its data element and an online variable reference
 * are obtained, and the IEC literal text in model.Value is converted and set as the prepared
 * value. The active application then writes its prepared variable references. Errors inside the
 * conversion and write become a TestFailedException with only the message text.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
	using Util = PELTELOR.ElreVia.TestDriverShared.DeviceObject.Util; // this build: the host's namespace PELTELOR.ElreVia.Util hides the type otherwise
	internal class WriteOnlineParameter : AbstractParameterTestCaseExecutor
	{
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			try
			{
				TestConfigData testConfigData = new TestConfigData(action, inputArgs);
				ParameterTestModel model = new ParameterTestModel();
				model.LoadFrom(testConfigData.data);
				ExecWriteOnlineParameter(model);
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

		private void ExecWriteOnlineParameter(ParameterTestModel model)
		{
			// A path that resolves to neither a device nor a connector fails with
			// ErrorDeviceNotExists.
			IObject devOrConn = Util.GetDeviceOrConnectorFromPath(model.DevicePath);
			if (devOrConn != null)
			{
				IDataElement2 dataElement = null;
				dataElement = GetDataElement(model, devOrConn);

				//Versuch, den Wert ueber den OnlineManager zu setzen.
				IOnlineVarRef ovr = CreateOnlineRef(dataElement);
				// A missing IEC converter fails the step before any value is prepared.
				var conv = APEnvironment.LanguageModelManager.GetConverterFromIEC();
				if (conv == null)
				{
					throw new TestFailedException("Conversion of value not possible.");
				}
				try
				{
					object litVal = null;
					TypeClass tc;
					// The literal is parsed into a value and stored on the reference as
					// PreparedValue; nothing reaches the device until WriteVariables runs.
					conv.GetLiteralValue(model.Value, out litVal, out tc);
					ovr.PreparedValue = litVal;

					// The application is the primary project's active one, and the write sends the
					// application's PreparedVarRefs collection rather than ovr directly.
					Guid relatedAppGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
					var app = APEnvironment.OnlineMgr.GetApplication(relatedAppGuid);
					app.WriteVariables(app.PreparedVarRefs);
				}
				catch (Exception ex)
				{
					throw new TestFailedException(ex.Message);
				}
			}
			else
			{
				throw new TestFailedException(string.Format(Res.ErrorDeviceNotExists, model.DevicePath));
			}
		}
	}
}
