/*
 * Resets one device to its origin through the online manager. Execute resolves DevicePath to an
 * object stub, looks up the online device by the stub's GUID, requires that device to implement
 * IOnlineDevice7, and calls ResetOrigin between SharedConnect and SharedDisconnect with the same
 * token. ValidateConfiguration only checks that DevicePath is set.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDevices
{
  internal static class TestActionResetOrigin
  {
    
    public const String VERB = "ResetOrigin";
    
    public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]{
      APEnvironment.TestConfigurationFactory.CreateDescription("DevicePath", Strings.Description_CFG_DEVICE_PATH)
    };

    public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
    {
      TestActionBase.CheckProjectLoaded();
      String stDevicePath = ((ITestConfigurationHelper)APEnvironment.TestConfigurationHelper).GetStringParameterValue(action, "DevicePath", true, inputArgs);
      try
      {
        IMetaObjectStub device = TestActionBase.GetMetaStubFromPath(stDevicePath);
        if (device == null)
          throw new TestFailedException(string.Format(Strings.Error_DeviceNotExists, stDevicePath));

        IOnlineDevice7 onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(device.ObjectGuid) as IOnlineDevice7;
        // An online device that is missing or lacks IOnlineDevice7 fails the test with the device
        // path, before any connection is attempted.
        if (onlineDevice == null)
          throw new TestFailedException(Strings.Error_Device0CanNotBeResetToOrigin, stDevicePath);

        // A fresh object serves as the connection token, and the same instance reaches
        // SharedDisconnect in the finally block, pairing the two calls.
        object oConenctionToken = new object();
        try
        {
          onlineDevice.SharedConnect(oConenctionToken);
          onlineDevice.ResetOrigin();
        }
        finally
        {
          // Disconnect errors are swallowed so they cannot replace an exception from SharedConnect
          // or ResetOrigin, or fail a reset that succeeded.
          try
          {
            onlineDevice.SharedDisconnect(oConenctionToken);
          }
          catch
          {
          }
        }
      }
      catch (TestFailedException)
      {
        throw;
      }
      catch (Exception e)
      {
        // Exceptions other than TestFailedException are wrapped, with the device path and the
        // original exception in the message and as the inner exception.
        throw new TestFailedException(string.Format(Strings.Error_FailedToResetDevice0ToOrigin1, stDevicePath, e), e);
      }
    }
    
    internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
    {
      ITestConfigurationHelper2 configHelper = APEnvironment.TestConfigurationHelper;

      List<IMessage> messages = new List<IMessage>();

      IConfigurationMessage msg;
      if (!configHelper.ValidateStringParameterValue(action, "DevicePath", true, out msg))
      {
        messages.Add(msg);
      }

      return messages;
    }
  }
}
