/*
 * Shared helpers for the library test runners. They read and validate action configuration
 * entries, convert between library display names of the form "Name, Version (Company)" and their
 * three parts, and locate repositories, managed libraries and library-manager items. The Retrieve
 * methods gather company, name and version first. The name's "#" prefix decides whether the
 * library is a placeholder, and so which entries are required or must stay empty. The Find methods
 * then search with those values, choosing the highest matching version when several match.
 * Failures surface as test-manager exceptions, mostly TestPreconditionsException.
 */
using System;
using System.Text.RegularExpressions;
using System.Text;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Linq;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TMLibman.Testrunner
{
    abstract partial class AbstractLibraryTestRunner
    {
        /// <summary>
        /// Marks a library name as a placeholder; FindLibrary and RetrieveLibraryName test for it
        /// with StartsWith.
        /// </summary>
        public static readonly String PLACEHOLDER_PREFIX = "#";
        private static readonly Regex DISPLAY_NAME_RE = new Regex(@"(.+), (.+) \((.+)\)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        protected String CreateDisplayName(String stCompany, String stLibraryName, String stVersion)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(stLibraryName).Append(", ").Append(stVersion).Append(" (").Append(stCompany).Append(")");
            return sb.ToString();
        }

        internal static void ParseDisplayName(ILibManItem candidate, out string stCandidateCompany, out string stCandidateName, out string stVersionOrPattern)
        {
            ParseDisplayName(candidate.Name,out stCandidateCompany,out stCandidateName,out stVersionOrPattern);
        }
        /// <summary>
        /// Throws FormatException when the text lacks the ", " and " (…)" layout. The parts are
        /// trimmed, and the out parameters come in company, name, version order although the text
        /// holds the name first.
        /// </summary>
        internal static void ParseDisplayName(string stDisplayName, out string stCandidateCompany, out string stCandidateName, out string stVersionOrWildCard)
        {
            Match m = DISPLAY_NAME_RE.Match(stDisplayName);
            if (!m.Success)
            {
                throw new FormatException(String.Format("Invalid library display name '{0}'", stDisplayName));
            }
            stCandidateName = m.Groups[1].Value.Trim();
            stVersionOrWildCard = m.Groups[2].Value.Trim();
            stCandidateCompany = m.Groups[3].Value.Trim();
        }

        /// <summary>
        /// Linear search for the first repository whose Name equals stRepositoryName exactly,
        /// compared ordinally and case-sensitively. A null or empty repository list and a failed
        /// search both end in a TestPreconditionsException, so callers never receive null.
        /// </summary>
        protected IManagedLibraryRepository FindRepository(IManagedLibraryManager libman, String stRepositoryName)
        {
            IManagedLibraryRepository foundRepository = null;

            IManagedLibraryRepository[] repositories = libman.GetAllRepositories();
            bool found = false;

            if (repositories != null && repositories.Length > 0)
            {
                int k = 0;
                while (!found && k < repositories.Length)
                {
                    if (repositories[k].Name.Equals(stRepositoryName))
                    {
                        found = true;
                        foundRepository = repositories[k];
                    }
                    else
                    {
                        k++;
                    }
                }
            }

            if (!found)
            {
                throw new TestPreconditionsException(String.Format(Strings.RepositoryNotFoundError, stRepositoryName));
            }

            return foundRepository;
        }

		 /// <summary>
		 /// Wraps TryGetLibManObject so that every failure becomes a TestPreconditionsException
		 /// with the cause attached, including its own no-primary-project exception. A null result
		 /// becomes a library-manager-not-found error naming stPath.
		 /// </summary>
		 private static ILibManObject GetLibManObject(string stPath, Func<int, Guid, IMetaObject> factory)
        {
            try
            {
            	ILibManObject manager = TryGetLibManObject(stPath, factory);
                if (manager != null)
                	return manager;
            }
            catch (Exception ex)
            {
				throw new TestPreconditionsException(
					String.Format(
						Strings.ExceptionWhileFindingLibraryManagerX0, 
						ex.Message), 
					ex);                
            }
			throw new TestPreconditionsException(String.Format(Strings.LibraryManagerNotFoundError, stPath));
        }
		 /// <summary>
		 /// Scans every object of the primary project and keeps those whose stub type implements
		 /// ILibManObject. It returns the first one whose dotted full name equals stPath exactly.
		 /// The factory turns the project handle and object Guid into the meta object whose Object
		 /// is cast and returned.
		 /// </summary>
		 private static ILibManObject TryGetLibManObject(string stPath, Func<int, Guid, IMetaObject> factory)
        {
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				throw new TestPreconditionsException("No primary project loaded!");
        	
			int iHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IEnumerable<Guid> objects = APEnvironment.ObjectMgr.GetAllObjects(iHandle);
        	foreach (Guid g in objects)
        	{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iHandle, g);
				if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
				{
					string objectPath = APEnvironment.ObjectMgr.GetDottedFullName(iHandle, g);
					if (stPath.Equals(objectPath))
					{
						// both subsystem and project-level library manager have ILibManObject interface
						return (ILibManObject)factory(iHandle, g).Object;
					}
				}
        	}
        	// no libman object registered for this project and path
			return null;
        }

        protected IManagedLibrary FindManagedLibrary(IManagedLibraryManager libman, IManagedLibraryRepository repository, String stCompany, String stLibraryName, String stVersionOrConstraint, String stErrorMessage)
        {
            try
            {
                Predicate<Version> matchVersion = VersionValidator.MatchVersion(stVersionOrConstraint);
                IManagedLibrary[] libs;

                if (repository == null)
                {
                    libs = libman.GetAllLibraries(true);
                }
                else
                {
                    libs = libman.GetAllLibraries(repository);
                }

                if (libs != null && libs.Length > 0)
                {
                    IManagedLibrary highestMatchingVersion = null;
                    foreach (IManagedLibrary candidate in libs)
                    {
                        if (candidate.Title.Equals(stLibraryName) && candidate.Company.Equals(stCompany) && matchVersion(candidate.Version))
                        {
                            // found a candidate, now search for the highest version
                            if (highestMatchingVersion == null)
                            {
                                // first candiate
                                highestMatchingVersion = candidate;
                            }
                            else
                            {
                                // higher version?
                                if (highestMatchingVersion.Version < candidate.Version)
                                {
                                    highestMatchingVersion = candidate;
                                }
                            }
                        }
                    }
                    if (highestMatchingVersion != null)
                    {
                        return highestMatchingVersion;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new TestPreconditionsException(
                    String.Format(stErrorMessage,
                                               ex.Message,
                                               CreateDisplayName(stCompany, stLibraryName, stVersionOrConstraint)),
                    ex);
            }

            return null;
        }

        /// <summary>
        /// Looks up an item in a library manager in one of three modes. A "#"-prefixed name matches
        /// placeholder items by Name alone, ignoring company and version. Version "*" matches a
        /// non-placeholder item whose own version text is "*". Anything else is treated as a
        /// version or constraint, and the highest parseable matching version wins. On no match it
        /// throws with stErrorMessage, where {0} is the display name; if bThrowException is false
        /// it returns null instead. A FormatException from ParseDisplayName on an item is not
        /// caught here.
        /// </summary>
        protected ILibManItem FindLibrary(ILibManObject libManObject, String stCompany, String stLibraryName, String stVersionOrConstraint, String stErrorMessage, bool bThrowException = true)
        {            
            bool bPlaceHolder = stLibraryName.StartsWith(PLACEHOLDER_PREFIX);
            ILibManItem[] libraryManagerObject = libManObject.GetAllLibraries(false);

            if (libraryManagerObject != null && libraryManagerObject.Length > 0)
            {
                if (bPlaceHolder)
                {
                    foreach (ILibManItem lmo in libraryManagerObject)
                    {
                        IPlaceholderLibManItem phLibManItem = lmo as IPlaceholderLibManItem;
                                    
                        if (phLibManItem != null && phLibManItem.Name == stLibraryName)
                        {
                            return phLibManItem;
                        }
                    }
                }
                else if (stVersionOrConstraint.Equals("*"))
                {
                    // any version
                    foreach (ILibManItem item in libraryManagerObject)
                    {
                        if (item as IPlaceholderLibManItem != null)
                        {
                            // skip placeholders
                            continue;
                        }

                        String stCandidateLibraryName, stCandidateCompany, stCandidateVersion;
                        ParseDisplayName(item, out stCandidateCompany, out stCandidateLibraryName, out stCandidateVersion);

                        if (stCandidateVersion.Equals("*") && stCandidateLibraryName.Equals(stLibraryName) && stCandidateCompany.Equals(stCompany))
                        {
                            return item;
                        }
                    }
                }
                else
                {
                    // specific version
                    ILibManItem highestMatchingVersion = null;
                    Version highestMatchingVersionNo = null;
                    Predicate<Version> matchVersion = VersionValidator.MatchVersion(stVersionOrConstraint);
                    foreach (ILibManItem item in libraryManagerObject)
                    {
                        if (item as IPlaceholderLibManItem != null)
                        {
                            // skip placeholders
                            continue;
                        }

                        String stCandidateLibraryName, stCandidateCompany, stCandidateVersion;
                        ParseDisplayName(item, out stCandidateCompany, out stCandidateLibraryName, out stCandidateVersion);
                        
                        Version candidateVersion;
                        // Items whose version text is not a plain version, such as "*", fail
                        // TryParse and are left out in this mode.
                        if (Version.TryParse(stCandidateVersion, out candidateVersion) // skip '*' etc.
                            && stCandidateLibraryName.Equals(stLibraryName) && stCandidateCompany.Equals(stCompany) && matchVersion(candidateVersion))
                        {
                            // found a candidate, now search for the highest version
                            if (highestMatchingVersionNo == null)
                            {
                                // first candidate
                                highestMatchingVersion = item;
                                highestMatchingVersionNo = candidateVersion;
                            }
                            else
                            {
                                // higher version?
                                if (highestMatchingVersionNo < candidateVersion)
                                {
                                    highestMatchingVersion = item;
                                    highestMatchingVersionNo = candidateVersion;
                                }
                            }
                        }
                    }
                    if (highestMatchingVersion != null)
                    {
                        return highestMatchingVersion;
                    }
                }
            }

            if (bThrowException)
            {
                throw new TestPreconditionsException(String.Format(stErrorMessage, CreateDisplayName(stCompany, stLibraryName, stVersionOrConstraint)));
            }

            return null;

        }

        protected void ThrowMissingTestCaseConfigurationEntryException(ITestAction action, String stErrorMsg, String stConfigurationEntry)
        {
            StringBuilder sbBuilder = new StringBuilder();
            sbBuilder.Append(stErrorMsg).Append(": ").Append(stConfigurationEntry);
            
            throw new MissingTestActionConfigurationEntryException(
                sbBuilder.ToString(), 
                action.Title, 
                stConfigurationEntry, 
                LibmanTestDriver.NAME);
        }

        /// <summary>
        /// A missing entry yields "" when optional and throws otherwise. A present entry with a
        /// null Value reads as "", and required values must also be non-empty.
        /// ThrowMissingTestCaseConfigurationEntryException always throws, so configEntry is
        /// non-null past the first block.
        /// </summary>
        protected String RetrieveConfigurationValue(ITestAction action, String stConfigurationKey, bool bOptional = false)
        {
            ITestActionConfigurationEntry configEntry = action.Configuration[stConfigurationKey];

            if (configEntry == null)
            {
                if (bOptional)
                {
                    return "";
                }
                else
                {
                    ThrowMissingTestCaseConfigurationEntryException(action, Strings.ConfigurationEntryMissingError, stConfigurationKey);
                }
            }

            System.Diagnostics.Debug.Assert(configEntry != null);

            String value = configEntry.Value ?? "";

            if (bOptional)
            {
                return value;
            }
            else
            {
                if (String.IsNullOrEmpty(value))
                {
                    ThrowMissingTestCaseConfigurationEntryException(action, Strings.ConfigurationEntryEmtpyError, stConfigurationKey);
                }
            }

            return value;
        }

        protected String RetrieveRepositoryName(ITestAction action, bool bOptional = false)
        {
            return RetrieveConfigurationValue(action, LibmanTestDriver.CFG_REPOSITORY_NAME, bOptional);
        }

        protected String RetrieveLibManPath(ITestAction action)
        {
            return RetrieveConfigurationValue(action, LibmanTestDriver.CFG_LIBMAN_PATH, false);
        }

        /// <summary>
        /// The name is always required. bPlaceHolder is true for names such as "#Util", and it
        /// decides whether company, version and default resolution are required or forbidden.
        /// </summary>
        protected String RetrieveLibraryName(ITestAction action, out bool bPlaceHolder)
        {
            String name = RetrieveConfigurationValue(action, LibmanTestDriver.CFG_LIBRARY_NAME, false);
            bPlaceHolder = name.StartsWith(PLACEHOLDER_PREFIX);
            return name;
        }
        
        /// <summary>
        /// Required for normal libraries; for placeholders it may be absent, but if present it must
        /// be empty.
        /// </summary>
        protected String RetrieveCompany(ITestAction action, bool bPlaceHolder)
        {
            String value = RetrieveConfigurationValue(action, LibmanTestDriver.CFG_COMPANY, bPlaceHolder);

            if (bPlaceHolder && !String.IsNullOrEmpty(value))
            {
                throw new TestActionConfigurationEntryException("Company must be empty for placeholder libraries!", LibmanTestDriver.CFG_COMPANY);
            }

            return value;
        }

        /// <summary>
        /// For placeholders the version must be empty. Values holding both "{" and "}" pass
        /// unchecked, because they still contain runner placeholders that are substituted later.
        /// All other values must pass VersionValidator.Validate, with bAllowNewestVersion passed
        /// through to that check.
        /// </summary>
        protected String RetrieveVersion(ITestAction action, bool bAllowNewestVersion, bool bPlaceHolder)
        {
            String version = RetrieveConfigurationValue(action, LibmanTestDriver.CFG_VERSION, bPlaceHolder);
            if (bPlaceHolder)
            {
                if (!String.IsNullOrEmpty(version))
                {
                    throw new TestActionConfigurationEntryException("Version must be empty for placeholder libraries!", LibmanTestDriver.CFG_VERSION);
                }
            }
            else if(version.Contains("{") && version.Contains("}"))
            {
                // contains test runner placeholders
            }
            else
            {
                if (!VersionValidator.Validate(version, bAllowNewestVersion))
                {
                    throw new TestPreconditionsException(
                        String.Format(Strings.VersionFormatError,version,action.Title));
                }
            }

            return version;
        }

        protected String RetrieveDefaultResolution(ITestAction action, ITestCaseInputArguments  inputArgs, bool bPlaceHolder)
        {
            
            
            string defRes = RetrieveConfigurationValue(action, LibmanTestDriver.CFG_DEFAULT_RESOLUTION, bOptional : !bPlaceHolder);

            string substDefRes = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(defRes, inputArgs, LibmanTestDriver.CFG_DEFAULT_RESOLUTION);

            if (bPlaceHolder)
            {
                // check version
                try
                {
                    string defResCompany,defResLibName,defResVersion;
                    ParseDisplayName(substDefRes, out defResCompany, out defResLibName, out defResVersion);
                    new System.Version(defResVersion);
                }
                catch (Exception ex)
                {
                    throw new TestActionConfigurationEntryException(ex.Message, LibmanTestDriver.CFG_DEFAULT_RESOLUTION);
                }

            }
            else if (!String.IsNullOrEmpty(substDefRes))
            {
                throw new TestActionConfigurationEntryException("Default Resolution is only allowed for placeholder libraries!", LibmanTestDriver.CFG_DEFAULT_RESOLUTION);
            }

            return substDefRes;
        }

        /// <summary>
        /// Accepts exactly "1" or "0" and returns true for "1". Other text such as "true" throws
        /// here, and a missing or empty entry throws earlier in RetrieveConfigurationValue.
        /// </summary>
        protected bool RetrieveFlag(ITestAction action, String stConfigKey)
        {
            String flag = RetrieveConfigurationValue(action, stConfigKey, false);

            if (!"1".Equals(flag) && !"0".Equals(flag))
            {
                throw new TestPreconditionsException(String.Format(Strings.InvalidFlagError, flag, stConfigKey));
            }

            return "1".Equals(flag);
        }

    }
}
