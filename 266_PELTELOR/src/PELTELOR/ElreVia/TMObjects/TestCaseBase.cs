/*
 * Shared base for this driver's test cases: it holds the parameter names and expected-error texts,
 * maps those texts to ErrorReason, and offers typed readers for an action's configuration entries.
 * Required readers throw MissingTestActionConfigurationEntryException with the action title,
 * parameter name and driver name. Optional readers fall back to null, false or zero instead.
 * CreateConfigPages wraps the single page that derived test cases return from
 * CreateSingleConfigPage.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;

namespace PELTELOR.ElreVia.TMObjects
{
  class TestCaseBase
	{
    #region CONSTANTS

    // standard values
    protected enum ErrorReason
    {
      MustSucceed,
      MustFail,
      InvalidName,
      InvalidPosition,
      FailedObjectCreation,
      AmbigousName,
      AtLeastOneFail,
      MissingUserRights
    }

    // error reason values
    protected const string ErrorReason_Success = "MustSucceed";
    protected const string ErrorReason_MustFail = "MustFail";
    /// <summary>
    /// This text maps to the enum member FailedObjectCreation, not to a member of the same name.
    /// </summary>
    protected const string ErrorReason_ObjectCreationMustFail = "ObjectCreationMustFail";
    protected const string ErrorReason_InvalidPosition = "InvalidPosition";
    /// <summary>
    /// The configured text ends in "Fails" while the enum member is AtLeastOneFail, so only
    /// "AtLeastOneFails" selects it.
    /// </summary>
    protected const string ErrorReason_AtLeastOneFail = "AtLeastOneFails";

    protected const string ErrorReason_InvalidName = "InvalidName";
    protected const string ErrorReason_AmbigousName = "AmbigousName";
    protected const string ErrorReason_MissingUserRights = "MissingUserRights";

    // parameter names
    internal const string ErrorReasonParam = "ErrorReason";
    internal const string ParentObjectPathParam = "ObjectParent";
    internal const string UseFileFromVariable = "UseFileFromVariable";
    internal const string ObjectPathParam = "ObjectPath";
    internal const string CloseAllEditorsParam = "CloseAll";
    internal const string TimeoutParam = "Timeout";

		
		// iec var names
		internal const string ExportFileNameVar = "ExportFileName";
    #endregion

    #region ITestCaseImplementation USER CODE

    public virtual ITestConfigurationEntryDescription[] GetConfigEntries()
    {
      // No configuration entries are described unless a derived test case overrides this.
      return new ITestConfigurationEntryDescription[0];
    }

    /// <summary>
    /// User Code (GUI): Creation of user interface pages for configuration of the selected action
    /// </summary>
    public virtual ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
    {
      ITestCaseConfiguratorPage configPage = CreateSingleConfigPage(action);
      // A null page yields an empty array rather than an array holding null.
      return configPage != null ? new ITestCaseConfiguratorPage[] { configPage } : new ITestCaseConfiguratorPage[0];
    }

		protected virtual ITestCaseConfiguratorPage CreateSingleConfigPage(ITestAction action)
		{
			return null;
		}


    #endregion

    #region HELPERS

    /// <summary>
    /// The entry must exist. With bCheckForEmpty, a null or empty value is also rejected; otherwise
    /// the value is returned as stored.
    /// </summary>
    protected string GetStringParameterValue(ITestAction action, string stParam, bool bCheckForEmpty)
    {
      ITestActionConfigurationEntry tace = action.Configuration[stParam];
      if (tace == null)
        throw new MissingTestActionConfigurationEntryException(Strings.RequiredParamMissingError, action.Title, stParam, TestDriver.DriverName);

      string stValue = tace.Value;
      if (bCheckForEmpty && String.IsNullOrEmpty(stValue))
        throw new MissingTestActionConfigurationEntryException(Strings.RequiredParamNotAssignedError, action.Title, stParam, TestDriver.DriverName);
      return stValue;
    }
    protected string GetOptionalStringParameterValue(ITestAction action, string stParam)
    {
      ITestActionConfigurationEntry tace = action.Configuration[stParam];
      if (tace == null)
        return null;
      return tace.Value;
    }

    /// <summary>
    /// A missing or empty value means false. Other text goes through Boolean.TryParse, so "True" or
    /// "false" in any case is accepted and "yes" throws.
    /// </summary>
    protected bool GetOptionalBoolParameterValue(ITestAction action, string stParam)
    {
      string stValue = GetOptionalStringParameterValue(action, stParam);
      if (String.IsNullOrEmpty(stValue))
        return false;

      bool value;
      if (!Boolean.TryParse(stValue, out value))
        throw new MissingTestActionConfigurationEntryException(Strings.ParameterBooleanExpectedError, action.Title, stParam, TestDriver.DriverName);
      return value;
    }

    /// <summary>
    /// Unlike the optional variant, the entry must exist and be non-empty. For example, "12" gives
    /// 12, "x" throws, and "-1" throws when bNonNegative is set.
    /// </summary>
    protected int GetIntParameterValue(ITestAction action, string stParam, bool bNonNegative)
    {
      string stValue = GetStringParameterValue(action, stParam, true);
      Debug.Assert(!String.IsNullOrEmpty(stValue));
      int result;
      if (!int.TryParse(stValue, out result))
        throw new MissingTestActionConfigurationEntryException(Strings.RequiredParamIntegerExpectedError, action.Title, stParam, TestDriver.DriverName);
      if (bNonNegative && result < 0)
        throw new MissingTestActionConfigurationEntryException(Strings.RequiredParamNonNegativeValueExpectedError, action.Title, stParam, TestDriver.DriverName);
      return result;
    }

    /// <summary>
    /// A missing entry or an empty value gives 0, so callers cannot tell an absent setting from an
    /// explicit zero.
    /// </summary>
    protected int GetOptionalIntParameterValue(ITestAction action, string stParam, bool bNonNegative)
    {
      ITestActionConfigurationEntry tace = action.Configuration[stParam];
      if (tace == null)
        return 0;
      
      string stValue = tace.Value;
      if (String.IsNullOrEmpty(stValue))
        return 0;

      int result;
      if (!int.TryParse(stValue, out result))
        throw new MissingTestActionConfigurationEntryException(Strings.RequiredParamIntegerExpectedError, action.Title, stParam, TestDriver.DriverName);
      if (bNonNegative && result < 0)
        throw new MissingTestActionConfigurationEntryException(Strings.RequiredParamNonNegativeValueExpectedError, action.Title, stParam, TestDriver.DriverName);
      return result;
    }

    protected ErrorReason MapErrorString(ITestAction action, string stParam, string stValue, string[] stsAllowedErrors)
    {
      Debug.Assert(action != null);
      Debug.Assert(stParam != null);
      Debug.Assert(stValue != null);
      Debug.Assert(stsAllowedErrors != null);

      // The allowed list is checked first, so a value the switch could map is still rejected when
      // the caller did not list it. For example, AddNewObjectTestcase rejects "MustFail".
      if (Array.Find(stsAllowedErrors, st => st == stValue) == null)
        throw new MissingTestActionConfigurationEntryException(ErrorMessages.InvalidParameterValue(stsAllowedErrors), action.Title, stParam, TestDriver.DriverName);
      switch (stValue)
      {
      case ErrorReason_Success:
        return ErrorReason.MustSucceed;
      case ErrorReason_MustFail:
        return ErrorReason.MustFail;
      case ErrorReason_InvalidName:
        return ErrorReason.InvalidName;
      case ErrorReason_InvalidPosition:
        return ErrorReason.InvalidPosition;
      case ErrorReason_ObjectCreationMustFail:
        return ErrorReason.FailedObjectCreation;
      case ErrorReason_AmbigousName:
        return ErrorReason.AmbigousName;
      case ErrorReason_AtLeastOneFail:
        return ErrorReason.AtLeastOneFail;
      case ErrorReason_MissingUserRights:
        return ErrorReason.MissingUserRights;
      // Reached only if an allowed list holds text that none of the constants match.
      default:
        throw new MissingTestActionConfigurationEntryException(ErrorMessages.InvalidParameterValue(stsAllowedErrors), action.Title, stParam, TestDriver.DriverName);
      }
    }

    #endregion
  }
}
