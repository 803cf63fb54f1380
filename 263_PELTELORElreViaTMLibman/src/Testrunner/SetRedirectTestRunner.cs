/*
 * Sets or resets the redirection of one placeholder in a library manager, then stores the changed
 * object. With ResetToDefault set, no library is read and null is passed as the new resolution.
 * Otherwise the library name, version and company are combined into the display name the
 * placeholder is redirected to.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMLibman.Testrunner
{
    internal class SetRedirectTestRunner : AbstractLibraryTestRunner
    {
        internal void SetRedirect(ITestAction action, ITestCaseInputArguments inputArgs)
        {
            // reset flag
            bool bReset = RetrieveFlag(action, LibmanTestDriver.CFG_FLAG_RESET_TO_DEFAULT);

            bool bPlaceHolder;
            String stLibManPath = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(RetrieveConfigurationValue(action, LibmanTestDriver.CFG_LIBMAN_PATH, false), inputArgs, Strings.FieldLibManPath);
            String stPlaceholder = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(RetrieveConfigurationValue(action, LibmanTestDriver.CFG_STR_PLACEHOLDER, false), inputArgs, Strings.FieldPlaceholder);

            // Strips only one leading "#", the reverse of CheckResolution, which adds it.
            if (stPlaceholder.StartsWith(PLACEHOLDER_PREFIX))
            {
                // lib manager does not know the placeholder delimiter
                stPlaceholder = stPlaceholder.Substring(1);
            }

            // A non-null object that does not implement ILibManObject5 makes this cast throw
            // InvalidCastException; null passes through to the check below.
            ILibManObject5 lmObject = (ILibManObject5)GetLibManObjectToWrite(stLibManPath);

            if (lmObject == null)
            {
                throw new TestPreconditionsException(
                    String.Format(Strings.LibraryManagerNotFoundError,
                                             stLibManPath));
            }

            String stNewResolution = null;
            if (!bReset)
            {
                String stLibName = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(RetrieveLibraryName(action, out bPlaceHolder), inputArgs, Strings.FieldLibrary);

                // The redirect target must be a concrete library, so a "#"-prefixed name is
                // rejected.
                if (bPlaceHolder)
                {
                    throw new TestPreconditionsException(Strings.NoPlaceholderAllowed);
                }

                // Called with bAllowNewestVersion false, unlike CheckResolution, which passes
                // true.
                String stLibVersion = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(RetrieveVersion(action, false, false), inputArgs, Strings.FieldVersion);
                String stLibCompany = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(RetrieveCompany(action, false), inputArgs, Strings.FieldCompany);
                stNewResolution = CreateDisplayName(stLibCompany, stLibName, stLibVersion);
            }

            if (lmObject != null)
            {
                lmObject.PlaceholderRedirection.SetRedirectedPlaceholderResolution(stPlaceholder, stNewResolution);
                // Writes the modified meta object back through the object manager after the
                // redirection is set.
                APEnvironment.ObjectMgr.SetObject(((IObject)lmObject).MetaObject, true, null);
            }
        }
    }
}
