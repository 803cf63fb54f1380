/*
 * Implements the CheckDeviceState test action. It polls the device controller for the runtime
 * status of one connector of a named device and compares each status flag with a tri-state target
 * taken from the configuration. Execute reads every entry once and then loops: it fetches the
 * module runtime infos, turns the status bits of the matching connector into eight booleans, and
 * checks each one through CheckDeviceStateMissmatch, building the failure text with
 * SelectErrorMessage. It returns on the first poll that shows no mismatch, throws once the
 * SReadTimeout deadline has passed, and pumps window messages between polls. ValidateConfiguration
 * checks the same entries without touching a device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

using PELTELOR.ElreVia.PInvoke;



namespace PELTELOR.ElreVia.TestDriverDevices
{
  internal static class TestActionCheckDeviceState  
  {
    /// <summary>
    /// Verb under which this action is registered. The CFG_ constants below are the configuration
    /// entry names read by Execute and ValidateConfiguration, while the device name entry is
    /// written inline as "DeviceName".
    /// </summary>
    public const string VERB = "CheckDeviceState";
    public const string CFG_DEVICE_CONNECTOR = "DeviceConnector";
    public const string CFG_DEVICE_RUNNING = "DeviceRunning";
    public const string CFG_DEVICE_NO_DRIVER = "DeviceNoDriver";
    public const string CFG_DEVICE_NO_MODULE = "DeviceNoModule";
    public const string CFG_DEVICE_NO_CONFIG = "DeviceNoConfig";
    public const string CFG_DEVICE_MODULE_NOT_RUNNING = "DeviceModuleNotRunning";
    public const string CFG_DEVICE_BUS_ERROR = "DeviceBusError";
    public const string CFG_DEVICE_MODULE_ERROR = "DeviceModuleError";
    public const string CFG_DEVICE_DIAGNOSIS = "DeviceDiagnosisAvailable";
    public const string CFG_SREAD_TIMEOUT = "SReadTimeout";

    /// <summary>
    /// Describes the eleven configuration entries in the order Execute reads them; each of the
    /// eight target-state entries takes "0", "1" or "2", as interpreted by
    /// CheckDeviceStateMissmatch.
    /// </summary>
    public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[] {
      APEnvironment.TestConfigurationFactory.CreateDescription("DeviceName", Strings.Description_CFG_DEVICE_NAME),
      APEnvironment.TestConfigurationFactory.CreateDescription(CFG_DEVICE_CONNECTOR, Strings.Description_CFG_DEVICE_CONNECTOR),
      APEnvironment.TestConfigurationFactory.CreateDescription(CFG_DEVICE_RUNNING, Strings.Description_CFG_DEVICE_RUNNING),
      APEnvironment.TestConfigurationFactory.CreateDescription(CFG_DEVICE_NO_DRIVER, Strings.Description_CFG_DEVICE_NO_DRIVER),
      APEnvironment.TestConfigurationFactory.CreateDescription(CFG_DEVICE_NO_MODULE, Strings.Description_CFG_DEVICE_NO_MODULE),
      APEnvironment.TestConfigurationFactory.CreateDescription(CFG_DEVICE_NO_CONFIG, Strings.Description_CFG_DEVICE_NO_CONFIG),
      APEnvironment.TestConfigurationFactory.CreateDescription(CFG_DEVICE_MODULE_NOT_RUNNING, Strings.Description_CFG_DEVICE_MODULE_NOT_RUNNING),
      APEnvironment.TestConfigurationFactory.CreateDescription(CFG_DEVICE_BUS_ERROR, Strings.Description_CFG_DEVICE_BUS_ERROR),
      APEnvironment.TestConfigurationFactory.CreateDescription(CFG_DEVICE_MODULE_ERROR, Strings.Description_CFG_DEVICE_MODULE_ERROR),
      APEnvironment.TestConfigurationFactory.CreateDescription(CFG_DEVICE_DIAGNOSIS, Strings.Description_CFG_DEVICE_DIAGNOSIS),
      APEnvironment.TestConfigurationFactory.CreateDescription(CFG_SREAD_TIMEOUT, Strings.Description_CFG_SREAD_TIMEOUT)
    };

    public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
    {
      // The returned project supplies the handle passed to every device controller query inside
      // the polling loop.
      IProject iActiveProject = TestActionBase.CheckProjectLoaded();

      String stDeviceName = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "DeviceName", true, inputArgs);

      String stDeviceConnector = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_DEVICE_CONNECTOR, true, inputArgs);

      String stTargetDeviceRunningState = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_DEVICE_RUNNING, true, inputArgs);
      String stTargetDeviceNoDriverState = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_DEVICE_NO_DRIVER, true, inputArgs);
      String stTargetDeviceNoModuleState = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_DEVICE_NO_MODULE, true, inputArgs);
      String stTargetDeviceNoConfig = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_DEVICE_NO_CONFIG, true, inputArgs);
      String stTargetDeviceModuleNotRunning = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_DEVICE_MODULE_NOT_RUNNING, true, inputArgs);
      String stTargetDeviceBusError = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_DEVICE_BUS_ERROR, true, inputArgs);
      String stTargetDeviceModuleError = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_DEVICE_MODULE_ERROR, true, inputArgs);
      String stTargetDeviceDiagnosisAvailable = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_DEVICE_DIAGNOSIS, true, inputArgs);
      // Timeout in milliseconds for the whole polling loop; it sets the deadline below and also
      // caps the pause between polls, which is at most 50 ms.
      Int32 iSReadTimeout = APEnvironment.TestConfigurationHelper.GetOptionalIntParameterValue(action, CFG_SREAD_TIMEOUT, true, false, inputArgs);
      Boolean bMissmatchDetected = false;
      // Set only once, before the loop, so it stays true in later polls once the connector has
      // been matched in any poll.
      Boolean bConnectorFound = false;

      // Get the meta object stub
      IMetaObjectStub iMetaObjectStub = TestActionBase.GetMetaStubFromPath(stDeviceName);
      if (iMetaObjectStub == null)
      {
        throw new TestFailedException(Strings.Error_Device0NotFound, stDeviceName);
      }

      // Deadline for polling: with start time T and a timeout of 1000, polls continue until T +
      // 1000 ms, about every 50 ms. With a timeout of 0, a mismatch fails on the first poll,
      // because dtNow is read after this deadline is computed.
      DateTime dtEndTime = (DateTime.Now + TimeSpan.FromMilliseconds((Double)iSReadTimeout));

      while (true)
      {
        // Reset at the start of each poll so that the outcome is decided only by the current
        // status.
        bMissmatchDetected = false;

        // Get device runtime infos from device controller and check if the device could be found
        IModuleRuntimeInfo[] iRuntimeInfo = APEnvironment.DeviceController.GetDeviceInfo(iActiveProject.Handle, iMetaObjectStub.ObjectGuid);

        // One timestamp per poll serves both deadline checks and the start of the pause, so time
        // spent evaluating flags does not shift them.
        DateTime dtNow = DateTime.Now;

        // Compare device states
        foreach (IModuleRuntimeInfo iInfo in iRuntimeInfo)
        {
          // Only the first info whose ConnectorId text equals the configured connector exactly
          // (ordinal, case-sensitive) is evaluated, since every path inside the match returns,
          // throws or breaks out of the foreach.
          if (iInfo.ConnectorId.ToString().Equals(stDeviceConnector))
          {
            bConnectorFound = true;

            Boolean bActualStatusNoDriver = false;
            Boolean bActualStatusModuleAvailable = false;
            Boolean bActualStatusConfiguredModule = false;
            Boolean bActualStatusModuleRunning = false;
            Boolean bActualStatusModuleBusOk = false;
            Boolean bActualStatusModulseOk = false;
            Boolean bActualStatusDiagnosisModuleAvailable = false;
            Boolean bActualStatusModuleDeviceRunning = false;

            // The message starts with a fixed prefix and gains one fragment per mismatching flag;
            // it is rebuilt from scratch on every poll.
            StringBuilder stErrorMessage = new StringBuilder(Strings.Error_TheFollowingStatesAreNotAsDesired);

            Int32 iStringsWritten = 0;

            // Traces the time and the status availability of each matched poll.
            Trace.WriteLine("*******" + DateTime.Now.ToString() + " " + iInfo.StatusAvailable.ToString());

            // If the status is not available 
            if (!iInfo.StatusAvailable)
            {
              // While no status is reported, the loop keeps polling until the deadline; a status
              // that is still missing after the deadline fails with its own message instead of the
              // mismatch list.
              if (dtNow <= dtEndTime)
                break;
              else
                throw new TestFailedException(Strings.Error_NoStatusAvailable);     
            }
            // Evaluate the flags
            if ((iInfo.Status & DeviceStates.NoDriverFound) == 0)
              bActualStatusNoDriver = true;
            // Like the no-driver flag above, the next three flags are true when their status bit
            // is clear, which is the opposite of the bus, module and diagnosis flags below.
            if ((iInfo.Status & DeviceStates.ModuleFound) == 0)
              bActualStatusModuleAvailable = true;
            if ((iInfo.Status & DeviceStates.ModuleConfigured) == 0)
              bActualStatusConfiguredModule = true;
            if ((iInfo.Status & DeviceStates.ModuleRunning) == 0)
              bActualStatusModuleRunning = true;
            // Like the module error flag below, this one is true when its status bit is set, so it
            // reads as the bus error its target entry names.
            if ((iInfo.Status & DeviceStates.BusNoError) == DeviceStates.BusNoError)
              bActualStatusModuleBusOk = true;
            if ((iInfo.Status & DeviceStates.ModuleNoError) == DeviceStates.ModuleNoError)
              bActualStatusModulseOk = true;
            if ((iInfo.Status & DeviceStates.ModuleDiagnosisAvail) == DeviceStates.ModuleDiagnosisAvail)
              bActualStatusDiagnosisModuleAvailable = true;
            // Derived flag: it is true only when all seven flags above are false, for example when
            // the first four bits are set and the bus, module-error and diagnosis bits are clear.
            if (
                !(bActualStatusModuleBusOk || bActualStatusDiagnosisModuleAvailable || bActualStatusModulseOk ||
                  bActualStatusModuleRunning || bActualStatusNoDriver || bActualStatusModuleAvailable ||
                  bActualStatusConfiguredModule))
              bActualStatusModuleDeviceRunning = true;
            // Check if any device state handed over via CfgEntries differs from the current state of the device
            if (CheckDeviceStateMissmatch(stTargetDeviceNoDriverState, bActualStatusNoDriver))
            {
              bMissmatchDetected = true;
              // Each mismatch appends the message that matches the actual state, so the text
              // reports what the device is rather than what was expected; the counter tells
              // SelectErrorMessage whether a separator is needed.
              stErrorMessage.Append(SelectErrorMessage(iStringsWritten, bActualStatusNoDriver, Strings.Error_NoDriverFound, Strings.Error_TheDriverWasFound));
              iStringsWritten++;
            }

            if (CheckDeviceStateMissmatch(stTargetDeviceNoModuleState, bActualStatusModuleAvailable))
            {
              bMissmatchDetected = true;
              stErrorMessage.Append(SelectErrorMessage(iStringsWritten, bActualStatusModuleAvailable, Strings.Error_ModuleNotFound, Strings.Error_TheModuleWasFound));
              iStringsWritten++;
            }

            if (CheckDeviceStateMissmatch(stTargetDeviceNoConfig, bActualStatusConfiguredModule))
            {
              bMissmatchDetected = true;
              stErrorMessage.Append(SelectErrorMessage(iStringsWritten, bActualStatusConfiguredModule, Strings.Error_ModuleNotConfigured, Strings.Error_TheModuleIsConfigured));
              iStringsWritten++;
            }

            if (CheckDeviceStateMissmatch(stTargetDeviceModuleNotRunning, bActualStatusModuleRunning))
            {
              bMissmatchDetected = true;
              stErrorMessage.Append(SelectErrorMessage(iStringsWritten, bActualStatusModuleRunning, Strings.Error_ModuleNotRunning, Strings.Error_TheModuleIsConfigured));
              iStringsWritten++;
            }

            if (CheckDeviceStateMissmatch(stTargetDeviceBusError, bActualStatusModuleBusOk))
            {
              bMissmatchDetected = true;
              stErrorMessage.Append(SelectErrorMessage(iStringsWritten, bActualStatusModuleBusOk, Strings.Error_BusHasAnError, Strings.Error_BusHasNoError));
              iStringsWritten++;
            }

            if (CheckDeviceStateMissmatch(stTargetDeviceModuleError, bActualStatusModulseOk))
            {
              bMissmatchDetected = true;
              stErrorMessage.Append(SelectErrorMessage(iStringsWritten, bActualStatusModulseOk, Strings.Error_ModuleHasAnError, Strings.Error_ModuleHasNoError));
              iStringsWritten++;
            }

            if (CheckDeviceStateMissmatch(stTargetDeviceDiagnosisAvailable, bActualStatusDiagnosisModuleAvailable))
            {
              bMissmatchDetected = true;
              stErrorMessage.Append(SelectErrorMessage(iStringsWritten, bActualStatusDiagnosisModuleAvailable, Strings.Error_DiagnosisAvailable, Strings.Error_NoDiagnosisAvailable));
              iStringsWritten++;
            }

            if (CheckDeviceStateMissmatch(stTargetDeviceRunningState, bActualStatusModuleDeviceRunning))
            {
              bMissmatchDetected = true;
              stErrorMessage.Append(SelectErrorMessage(iStringsWritten, bActualStatusModuleDeviceRunning, Strings.Error_DeviceIsRunning, Strings.Error_DeviceNotRunning));
              iStringsWritten++;
            }

            // A poll with the connector found and every flag as desired ends the action
            // successfully.
            if (bMissmatchDetected == false)
            {
              return;
            }
            else
            {
              // On a mismatch before the deadline, break leaves the foreach so the outer loop
              // pauses and polls again; at or after the deadline, the collected fragments are
              // closed with a period and thrown.
              if (dtNow >= dtEndTime)
              {
                stErrorMessage.Append(".");
                throw new TestFailedException(stErrorMessage.ToString());
              }
              break;
            }
          }
        } // End of foreach (IModuleRuntimeInfo iInfo in iRuntimeInfo)

        // Reached when the foreach ends without a return or throw. It fails at once, without
        // waiting for the timeout, if no info has matched the connector in any poll so far,
        // including when the info list is empty.
        if (!bConnectorFound)
        {
          throw new TestFailedException(Strings.Error_ConnectorIDWasNotFoundInTheDevice);
        }

        // The pause ends 50 ms after this poll's timestamp, or sooner for smaller timeouts; for
        // example, a timeout of 20 gives a 20 ms pause.
        DateTime dtEndOfSleepTime = dtNow + TimeSpan.FromMilliseconds(Math.Min(50, (Double)iSReadTimeout));
        while (DateTime.Now <= dtEndOfSleepTime)
        {

          // Don't eat up the CPU.
          User32.WaitMessage();
          // WaitMessage blocks the thread until a window message is queued and DoEvents then
          // processes it, so the end time is checked only after a message has arrived and the UI
          // keeps responding.
          Application.DoEvents();

        }
      } // while (true)
    }

    /// <summary>
    /// Interprets a target-state entry: "1" never reports a mismatch, "0" reports one when the
    /// actual flag is true, and "2" when it is false; for example, target "2" with actual false
    /// returns true. Matching is exact, so any other text, such as " 2", throws a
    /// TestFailedException naming the value, but only once a matched connector with status is
    /// evaluated.
    /// </summary>
    private static Boolean CheckDeviceStateMissmatch(String stTargetState, Boolean bCurrentState)
    {
      if (stTargetState.Equals("1"))
        return false;
      else if (stTargetState.Equals("0"))
        return bCurrentState;
      else if (stTargetState.Equals("2"))
        return !bCurrentState;

      throw new TestFailedException(Strings.Error_InvalidTargetState0, stTargetState);    
    }

    /// <summary>
    /// Formats one fragment from the actual state: the first fragment is used as is, and later ones
    /// get a ", " prefix and are lower-cased. With two mismatches the text becomes prefix, first
    /// message, ", ", second message in lower case, and Execute adds the closing period.
    /// </summary>
    private static String SelectErrorMessage(Int32 iStringsWritten, Boolean bCondition, String stConditionTrue, String stConditionFalse)
    {
      if (iStringsWritten == 0)
      {
        if (bCondition == true)
          return stConditionTrue;
        else
          return stConditionFalse;
      }
      else
      {
        if (bCondition == true)
          return ", " + stConditionTrue.ToLower();
        else
          return ", " + stConditionFalse.ToLower();
      }
    }

    /// <summary>
    /// Adds one message for every entry that fails its check instead of stopping at the first
    /// failure, so a single run reports all problems; an empty collection means every check passed.
    /// </summary>
    internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
    {
      ITestConfigurationHelper2 configHelper = APEnvironment.TestConfigurationHelper;

      List<IMessage> messages = new List<IMessage>();

      IConfigurationMessage msg;

      if (!configHelper.ValidateStringParameterValue(action, "DeviceName", true, out msg))
      {
        messages.Add(msg);
      }
      if (!configHelper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_DEVICE_CONNECTOR, out msg))
      {
        messages.Add(msg);
      }
      if (!configHelper.ValidateStringParameterValue(action, CFG_DEVICE_RUNNING, true, out msg))
      {
        messages.Add(msg);
      }
      if (!configHelper.ValidateStringParameterValue(action, CFG_DEVICE_NO_DRIVER, true, out msg))
      {
        messages.Add(msg);
      }
      if (!configHelper.ValidateStringParameterValue(action, CFG_DEVICE_NO_MODULE, true, out msg))
      {
        messages.Add(msg);
      }
      if (!configHelper.ValidateStringParameterValue(action, CFG_DEVICE_NO_CONFIG, true, out msg))
      {
        messages.Add(msg);
      }
      if (!configHelper.ValidateStringParameterValue(action, CFG_DEVICE_MODULE_NOT_RUNNING, true, out msg))
      {
        messages.Add(msg);
      }
      if (!configHelper.ValidateStringParameterValue(action, CFG_DEVICE_BUS_ERROR, true, out msg))
      {
        messages.Add(msg);
      }
      if (!configHelper.ValidateStringParameterValue(action, CFG_DEVICE_MODULE_ERROR, true, out msg))
      {
        messages.Add(msg);
      }
      if (!configHelper.ValidateStringParameterValue(action, CFG_DEVICE_DIAGNOSIS, true, out msg))
      {
        messages.Add(msg);
      }
      if (!configHelper.ValidateOptionalIntParameterValue(action, CFG_SREAD_TIMEOUT, true, false, out msg))
      {
        messages.Add(msg);
      }
      
      return messages;
    }
  }
}
