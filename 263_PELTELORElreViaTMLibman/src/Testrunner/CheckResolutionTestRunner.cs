/*
 * Checks which library a library manager resolves a placeholder to. The placeholder text and the
 * library-manager path are always required. When the ExpectResolutionError flag is set, the
 * expected library is not read, and the test passes only if no resolution is found. Otherwise
 * name, version and company are read and the resolution must exist. Its title and company must
 * then equal the expected ones, and its version must satisfy the configured version or constraint.
 */
using System;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMLibman.Testrunner
{
    internal partial class CheckResolutionTestRunner : AbstractLibraryTestRunner
    {
        internal const string MANAGED_LIB_MAN_GUID = "{2846AD45-4AB1-4511-8FB7-FA0376C588D6}";

        internal void CheckResolution(ITestAction action, ITestCaseInputArguments inputArgs)
        {
            bool bPlaceHolder;
            String stLibName = "";
            String stLibCompany = "";
            String stLibVersion = "";

            String stPlaceholder = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(RetrieveConfigurationValue(action, LibmanTestDriver.CFG_STR_PLACEHOLDER, false), inputArgs, Strings.FieldPlaceholder);
            String stLibManPathGuid = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(RetrieveLibManPath(action), inputArgs, Strings.FieldLibManPath);

            bool bExpectError = RetrieveFlag(action, LibmanTestDriver.CFG_FLAG_EXPECT_RESOLUTION_ERROR);
            // Assigned only when no error is expected. The expect-error path returns or throws
            // before the comparison below, so matchVersion is never invoked while null.
            Predicate<Version> matchVersion = null;

            if (!bExpectError)
            {
                // bPlaceHolder is set here, but company and version are still read as for a normal
                // library, so both are required.
                stLibName = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(RetrieveLibraryName(action, out bPlaceHolder), inputArgs, Strings.FieldLibrary);
                stLibVersion = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(RetrieveVersion(action, true, false), inputArgs, Strings.FieldVersion);
                stLibCompany = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(RetrieveCompany(action, false), inputArgs, Strings.FieldCompany);
                matchVersion = VersionValidator.MatchVersion(stLibVersion); // version from config, or "*", or range
            }

            // Prefixing makes "Util" and "#Util" name the same placeholder for
            // GetLibManResolution.
            if (!stPlaceholder.StartsWith(PLACEHOLDER_PREFIX))
            {
                // add prefix if necessary
                stPlaceholder = PLACEHOLDER_PREFIX + stPlaceholder;
            }

            IManagedLibrary managedLibrary = GetLibManResolution(stPlaceholder, stLibManPathGuid);

            if (bExpectError)
            {
                if (managedLibrary == null)
                {
                    // lib is not included -> ok
                    return;
                }
                throw new TestFailedException(String.Format(Strings.ResolutionPossibleError, stPlaceholder, managedLibrary.DisplayName));
            }

            // expect success
            if (managedLibrary == null)
            {
                // no lib found -> fail
                throw new TestFailedException(String.Format(Strings.ResolutionFailedError, stPlaceholder));
            }

            // compare results
            if (!(managedLibrary.Title == stLibName && managedLibrary.Company == stLibCompany && matchVersion(managedLibrary.Version)))
            {
                String stDisplayName = CreateDisplayName(stLibCompany, stLibName, stLibVersion);
                throw new TestFailedException(String.Format(Strings.ResolutionIncorrectError, stPlaceholder, stDisplayName, managedLibrary.DisplayName));
            }

        }
    }
}
