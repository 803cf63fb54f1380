/*
 * Sets which credential source kinds the online manager may fall back to during login, taking them
 * from the LoginFallbackOptions entry parsed as a CredentialSourceKind. ValidateConfiguration
 * checks that the configured text parses, but skips values that contain a Utilities.BRACKETS
 * character.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDevices
{
  internal static class TestActionSetLoginFallbackOptions
  {
    public const String VERB = "SetLoginFallbackOptions";

    public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]{
      APEnvironment.TestConfigurationFactory.CreateDescription("LoginFallbackOptions", Strings.Description_CFG_LOGIN_FALLBACK_OPTIONS)
    };

    public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
    {
      TestActionBase.CheckProjectLoaded();
      // Enum.Parse is case-sensitive and accepts a member name, comma-separated names or a number;
      // text that does not parse throws an ArgumentException rather than a TestFailedException.
      CredentialSourceKind options = (CredentialSourceKind)Enum.Parse(typeof(CredentialSourceKind), APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "LoginFallbackOptions", true, inputArgs));
      OnlineManagerHelper.SetPermittedSourceKindsForFallback(context, options);
    }
    
    internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
    {
      ITestConfigurationHelper2 configHelper = APEnvironment.TestConfigurationHelper;

      List<IMessage> messages = new List<IMessage>();

      IConfigurationMessage msg;
      String fallbackOption;
      if (configHelper.ValidateStringParameterValue(action, "LoginFallbackOptions", true, out fallbackOption, out msg))
      {
        if (fallbackOption.IndexOfAny(Utilities.BRACKETS) == -1)
        {
          CredentialSourceKind sourceKind;
          // TryParse applies the same parsing rules as Enum.Parse in Execute, so a value that
          // passes here also parses there.
          if (!Enum.TryParse<CredentialSourceKind>(fallbackOption, out sourceKind))
            messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_InvalidCredentialSource, "LoginFallbackOptions", fallbackOption));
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
