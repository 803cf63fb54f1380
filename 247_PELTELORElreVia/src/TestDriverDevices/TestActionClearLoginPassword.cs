/*
 * Clears stored login credentials at one of three scopes read from LoginCredentialsScope: the
 * default credentials, those of the single device named by DevicePath, or all of them. Execute
 * maps the scope to two flags and delegates to OnlineManagerHelper with the execution context.
 * ValidateConfiguration checks the same entries ahead of execution and requires DevicePath only
 * for the device scope.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDevices
{
  internal static class TestActionClearLoginPassword
  {
    public const String VERB = "ClearLoginPassword";

    public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]{
      APEnvironment.TestConfigurationFactory.CreateDescription("DevicePath", Strings.Description_CFG_DEVICE_PATH),
      APEnvironment.TestConfigurationFactory.CreateDescription("LoginCredentialsScope", Strings.Description_CFG_LOGIN_CREDENTIALS_SCOPE)
    };

    public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
    {
      TestActionBase.CheckProjectLoaded();
      string scope = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "LoginCredentialsScope", true, inputArgs);
      bool specific, all;
      // Scope names match in any case, so "device" and "DEVICE" both select the device branch. The
      // two flags are never both true, and both false means the default credentials.
      if (scope.Equals("Default", StringComparison.InvariantCultureIgnoreCase))
      {
        specific = false;
        all = false;
      }
      else if (scope.Equals("Device", StringComparison.InvariantCultureIgnoreCase))
      {
        specific = true;
        all = false;
      }
      else if (scope.Equals("All", StringComparison.InvariantCultureIgnoreCase))
      {
        specific = false;
        all = true;
      }
      else
        throw new TestActionConfigurationEntryException("Invalid scope type: " + scope, "LoginCredentialsScope");


      // DevicePath is optional because only the device scope uses it; for the other scopes it can
      // be empty and then appears only in a wrapped error message.
      String sDevicePath = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, "DevicePath", inputArgs);
      if (specific && String.IsNullOrEmpty(sDevicePath))
        throw new TestFailedException("No device configured!");
      try
      {
        if (all)
        {
          OnlineManagerHelper.ClearAll(context);
        }
        else if (specific)
        {
          IMetaObjectStub device = TestActionBase.GetMetaStubFromPath(sDevicePath);
          // The path must resolve to an existing object that is also a device object; both checks
          // throw a TestFailedException, which the first catch rethrows unchanged.
          if (device == null)
            throw new TestFailedException(string.Format(Strings.Error_DeviceNotExists, sDevicePath));
          if (!ObjectValidators.IsDeviceObject(device))
            throw new TestFailedException(string.Format(Strings.Error_0IsNoDeviceObject, sDevicePath));

          OnlineManagerHelper.ClearSpecificUsernameAndPassword(context, device);
        }
        else
        {
          OnlineManagerHelper.ClearDefaultUsernameAndPassword(context);
        }
      }
      catch (TestFailedException)
      {
        throw;
      }
      catch (Exception e)
      {
        // Any other exception from the helper calls is wrapped, so the test fails with a
        // TestFailedException that keeps the original as its inner exception.
        throw new TestFailedException(string.Format(Strings.Error_FailedToResetDevice0ToOrigin1, sDevicePath, e), e);
      }
    }

    internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
    {
      ITestConfigurationHelper2 configHelper = APEnvironment.TestConfigurationHelper;

      List<IMessage> messages = new List<IMessage>();

      IConfigurationMessage msg;
      string sLoginCredentialsScope;
      if (configHelper.ValidateStringParameterValue(action, "LoginCredentialsScope", true, out sLoginCredentialsScope, out msg))
      {
        // A scope containing any character from Utilities.BRACKETS is not compared with the three
        // names here, and DevicePath is then not required either.
        if (sLoginCredentialsScope.IndexOfAny(Utilities.BRACKETS) == -1)
        {
          if (sLoginCredentialsScope.Equals("Device", StringComparison.InvariantCultureIgnoreCase))
          {
            if (!configHelper.ValidateStringParameterValue(action, "DevicePath", true, out msg))
            {
              messages.Add(msg);
            }
          }
          else if (!sLoginCredentialsScope.Equals("Default", StringComparison.InvariantCultureIgnoreCase) && !sLoginCredentialsScope.Equals("All", StringComparison.InvariantCultureIgnoreCase))
          {
            messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, String.Format("Invalid scope type: " + sLoginCredentialsScope), "LoginCredentialsScope", sLoginCredentialsScope));
          }
        }
      }
      else
      {
        messages.Add(msg);
      }

      return messages;
    }

  }
}
