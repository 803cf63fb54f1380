/*
 * Updates a device's communication settings, then its login credentials and certificate handling,
 * as a test step. The communication model is packed into an UpdateCommRequest with two fixed
 * empty-string arguments and passed to DeviceCommunicationService. The returned target name
 * overwrites model.TargetName, so the credential loading and certificate handling that follow both
 * see the resolved target. Errors are wrapped as in the other executors.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using PELTELOR.ElreVia.TestDriverDevices;
using static PELTELOR.ElreVia.TestDriverShared.DeviceObject.DeviceCommunicationService;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
	using Util = PELTELOR.ElreVia.TestDriverShared.DeviceObject.Util; // this build: the host's namespace PELTELOR.ElreVia.Util hides the type otherwise
	internal class UpdateDeviceCommunicationExecutor : AbstractTestCaseExecutor
	{
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			try
			{
				TestConfigData testConfigData = new TestConfigData(action, inputArgs);
				DeviceCommunicationModel model = testConfigData.LoadDeviceCommunicationConfig();

				UpdateCommRequest request = new UpdateCommRequest(
					model.DeviceName,
					model.GatewayName,
					model.TargetName,
					model.TargetAddress,
					String.Empty,
					model.DeviceID,
					String.Empty,
					model.InstanceNumber,
					model.SetLocalPlc);

				// This update has to come before LoadDeviceCredentialsConfig and
				// HandleCertificate, because both read the updated model.
				model.TargetName = DeviceCommunicationService.UpdateDeviceCommunication(request);

				DeviceCredentialsModel cred = testConfigData.LoadDeviceCredentialsConfig(action, model);
				SetDeviceCredentials(cred, context, inputArgs);

				// handle certificate
				CertificateHandling.HandleCertificate(model.DeviceName, model.TargetName, model.CertificateHandling, context);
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

		/// <summary>
		/// Does nothing unless the credential model is initialized and UseCredentials is set.
		/// Specific mode applies the login to one device, whose path must resolve to a device
		/// object; otherwise the login becomes the default.
		/// </summary>
		private void SetDeviceCredentials(DeviceCredentialsModel cred, IExecutionContext context, ITestCaseInputArguments inputArg)
		{
			if (cred.IsInitialized && cred.UseCredentials)
			{
				if (cred.IsSpecific)
				{
					// Placeholders in the device name, username and password are substituted from
					// the input arguments before use, each keyed by its field name.
					string deviceName = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(cred.DeviceName, inputArg, "DeviceName");
					IMetaObjectStub device = Util.GetMetaStubFromPath(deviceName);
					if (device == null)
					{
						throw new TestFailedException(string.Format(Res.ErrorDeviceNotExists, deviceName));
					}
					if (!Util.IsDeviceObject(device))
					{
						throw new TestFailedException(string.Format(Res.Error_0IsNoDeviceObject, deviceName));
					}

					string username = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(cred.LoginUsername, inputArg, "LoginUsername");
					string password = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(cred.LoginPassword, inputArg, "LoginPassword");
					OnlineManagerHelper.SetSpecificUsernameAndPassword(context, device, username, password);
				}
				else
				{
					string username = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(cred.LoginUsername, inputArg, "LoginUsername");
					string password = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(cred.LoginPassword, inputArg, "LoginPassword");
					OnlineManagerHelper.SetDefaultUsernameAndPassword(context, username, password);
				}
			}
		}
		
	}
}
