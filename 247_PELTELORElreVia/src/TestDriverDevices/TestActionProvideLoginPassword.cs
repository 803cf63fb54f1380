/*
 * Stores a user name and password either as the default login credentials or for one device,
 * through OnlineManagerHelper and the execution context. Execute reads the scope, user name,
 * password and device path, substitutes placeholders from the input arguments into each one, and
 * checks the device when the scope is Device before handing the credentials on. Unlike the
 * clearing action, this action accepts only the Default and Device scopes. ValidateConfiguration
 * checks the raw entries before execution.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDevices
{
  internal static class TestActionProvideLoginPassword
  {
    public const String VERB = "ProvideLoginPassword";

    public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]{
      APEnvironment.TestConfigurationFactory.CreateDescription("DevicePath", Strings.Description_CFG_DEVICE_PATH),
      APEnvironment.TestConfigurationFactory.CreateDescription("LoginCredentialsScope", Strings.Description_CFG_LOGIN_CREDENTIALS_SCOPE),
      APEnvironment.TestConfigurationFactory.CreateDescription("LoginUsername", Strings.Description_CFG_LOGIN_USERNAME),
      APEnvironment.TestConfigurationFactory.CreateDescription("LoginPassword", Strings.Description_CFG_LOGIN_PASSWORD)
    };

    public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
    {
      TestActionBase.CheckProjectLoaded();
      // Placeholders in the scope are substituted from the input arguments, after which it must be
      // "Default" or "Device" (any case) here.
      String scope = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "LoginCredentialsScope", true);
      scope = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(scope, inputArgs, "LoginCredentialsScope");
      bool specific;
      if (scope.Equals("Default", StringComparison.InvariantCultureIgnoreCase))
        specific = false;
      else if (scope.Equals("Device", StringComparison.InvariantCultureIgnoreCase))
        specific = true;
      else
        throw new TestActionConfigurationEntryException("Invalid scope type: " + scope, "LoginCredentialsScope");

      // The user name is required (true), while the password entry is read with false here and in
      // ValidateConfiguration.
      String username = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "LoginUsername", true);
      username = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(username, inputArgs, "LoginUsername");

      String password = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "LoginPassword", false);
      password = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(password, inputArgs, "LoginPassword");

      // The device path is optional and is substituted even for the default scope, where it
      // appears only in a wrapped error message.
      String sDevicePath = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, "DevicePath", inputArgs);
      sDevicePath = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(sDevicePath, inputArgs, "DevicePath");

      // Checked after substitution, so a placeholder path passes only if it resolves to a
      // non-empty value.
      if (specific && String.IsNullOrEmpty(sDevicePath))
        throw new TestFailedException("No device configured!");

      try
      {
        if (specific)
        {
          // The path must resolve to an existing object that is a device object; each failure
          // throws a TestFailedException that the first catch rethrows as is.
          IMetaObjectStub device = TestActionBase.GetMetaStubFromPath(sDevicePath);
          if (device == null)
            throw new TestFailedException(string.Format(Strings.Error_DeviceNotExists, sDevicePath));
          if (!ObjectValidators.IsDeviceObject(device))
            throw new TestFailedException(string.Format(Strings.Error_0IsNoDeviceObject, sDevicePath));

          OnlineManagerHelper.SetSpecificUsernameAndPassword(context, device, username, password);
        }
        else
        {
          OnlineManagerHelper.SetDefaultUsernameAndPassword(context, username, password);
        }
      }
      catch (TestFailedException)
      {
        throw;
      }
      catch (Exception e)
      {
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
        // A scope containing any character from Utilities.BRACKETS is not compared with Default or
        // Device, so DevicePath is not required for it here.
        if (sLoginCredentialsScope.IndexOfAny(Utilities.BRACKETS) == -1)
        {
          if (sLoginCredentialsScope.Equals("Device", StringComparison.InvariantCultureIgnoreCase))
          {
            if (!configHelper.ValidateStringParameterValue(action, "DevicePath", true, out msg))
            {
              messages.Add(msg);
            }
          }
          else if (!sLoginCredentialsScope.Equals("Default", StringComparison.InvariantCultureIgnoreCase))
          {
            messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, String.Format("Invalid scope type: " + sLoginCredentialsScope), "LoginCredentialsScope", sLoginCredentialsScope));
          }
        }
      }
      else
      {
        messages.Add(msg);
      }

      // User name and password are validated whatever the outcome of the scope check, so their
      // messages are added alongside any scope error.
      if (!configHelper.ValidateStringParameterValue(action, "LoginUsername", true, out msg))
      {
        messages.Add(msg);
      }
      if (!configHelper.ValidateStringParameterValue(action, "LoginPassword", false, out msg))
      {
        messages.Add(msg);
      }
      
      return messages;
    }
  }
}
