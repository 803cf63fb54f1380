/*
 * Static helpers for a debugging test driver. They read typed values from a test action's
 * configuration entries: required entries throw when missing or malformed, and optional ones fall
 * back to a default. They then turn those values into an application GUID, a project handle, an
 * object GUID and a raw position combination. FindBreakpoint chains GetApplication and
 * GetSourcePosition, asks the compiled POU's breakpoint list for the exact position combination
 * and length at that place, and compares these with the breakpoint manager's breakpoints. Other
 * helpers render the current statement, the application state and the call stack as report text or
 * list markup. The class keeps no state of its own beyond constant strings, and every lookup goes
 * through APEnvironment or the breakpoint manager at call time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
    static class Common
    {
        #region enquire metainfo from testdriver implementation

        internal static readonly string CFG_INSTANCEPATH = "InstancePath";
        internal static readonly string CFG_TASKS = "Tasks";
        internal static readonly string CFG_ENABLEIMMEDIATELY = "EnableImmediately";
        internal static readonly string CFG_APPLICATION = "Application";
        internal static readonly string CFG_APPLICATIONSTATES = "ApplicationStates";
        internal static readonly string CFG_LIBRARY = "Library";
        internal static readonly string CFG_OBJECTNAME = "ObjectName";
        internal static readonly string CFG_NAMESPACE = "Namespace";
        internal static readonly string CFG_POSITION = "Position";
        internal static readonly string CFG_HITCOUNTCONDITION = "HitCountCondition";
        internal static readonly string CFG_HITCOUNT = "HitCount";

        internal static readonly string CFG_TASK = "Task";

        internal static readonly string CFG_TIMEOUT = "Timeout";
        internal static readonly string CFG_TEMPORARY = "Temporary";

        /// <summary>
        /// One shared zero-length array, so callers can return "no entries" without allocating each
        /// time.
        /// </summary>
        internal static readonly ITestConfigurationEntryDescription[] EMPTY_CONFIG_ENTRIES = new ITestConfigurationEntryDescription[0];

        #endregion

        /// <summary>
        /// Namespace GUID that GetApplication passes to FindObjectByName when an application is
        /// named explicitly; only objects whose meta object stub carries this namespace can match.
        /// </summary>
        private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");
        /// <summary>
        /// GetCurrentTaskFromCallstack strips this prefix from a call stack POU name to get the
        /// task name, e.g. "CALLTASK__MainTask" gives "MainTask".
        /// </summary>
        private static readonly string PREFIX_OF_GENERATED_TASKPOU = "CALLTASK__";

        #region access to configuration

        /// <summary>
        /// Resolves the application for an action: by name inside the primary project when the
        /// Application entry is set, otherwise the primary project's active application. Either
        /// path throws TestPreconditionsException when the result is Guid.Empty.
        /// </summary>
        internal static Guid GetApplication(ITestAction action)
        {
            string stApp = GetOptionalString(action, CFG_APPLICATION, null);

            // Fetched before the branch, so even an explicitly named application fails when no
            // primary project is open.
            IProject prim = GetRequiredPrimaryProject();
            if (stApp != null)
            {
                Guid appGuid = FindObjectByName(prim.Handle, stApp, GUID_POUNAMESPACE);
                if (appGuid == Guid.Empty)
                    throw new TestPreconditionsException(string.Format(Properties.Resources.ApplicationDoesNotExist, stApp));

                return appGuid;
            }
            else
            {
                Guid appGuid = prim.ActiveApplication;
                if (appGuid == Guid.Empty)
                    throw new TestPreconditionsException(Properties.Resources.NoApplicationPresent);

                return appGuid;
            }
        }

        /// <summary>
        /// All four configuration entries are read before any project lookup, so a missing or
        /// malformed ObjectName, Namespace or Position throws a configuration exception first.
        /// Without a Library entry the object is searched in the primary project; with one, in the
        /// first loaded library whose Id matches case-insensitively. nPosition is passed through
        /// unchanged as a combined position value.
        /// </summary>
        internal static void GetSourcePosition(ITestAction action, out int nProjectHandle, out Guid objectGuid, out long nPosition)
        {
            string stLibrary = GetOptionalString(action, CFG_LIBRARY, null);
            string stObjectName = GetRequiredString(action, CFG_OBJECTNAME);
            Guid objectNamespace = GetRequiredGuid(action, CFG_NAMESPACE);
            nPosition = GetRequiredLong(action, CFG_POSITION);

            if (stLibrary == null)
            {
                nProjectHandle = GetRequiredPrimaryProject().Handle;
            }
            else
            {
                nProjectHandle = FindLibraryByName(stLibrary);
                // FindLibraryByName signals "not found" with -1; any negative handle is treated as
                // not loaded.
                if (nProjectHandle < 0)
                    throw new TestPreconditionsException(string.Format(Properties.Resources.LibraryNotLoaded, stLibrary));
            }

            objectGuid = FindObjectByName(nProjectHandle, stObjectName, objectNamespace);
            if (objectGuid == Guid.Empty)
                throw new TestPreconditionsException(string.Format(Properties.Resources.ObjectDoesNotExist, stObjectName));
        }

        /// <summary>
        /// Returns the breakpoint manager's breakpoint at the configured location, or null. The
        /// configured position only locates a breakpoint in the compiled POU; that online
        /// breakpoint supplies the exact PositionCombination and Length, and both must equal an
        /// IBP's Position and Length. The result is null when there is no compile context, compiled
        /// POU, breakpoint list or online breakpoint at that position, or when no manager
        /// breakpoint matches exactly.
        /// </summary>
        internal static IBP FindBreakpoint(ITestAction action, ITestCaseInputArguments inputArgs)
        {
            Guid objectGuid;
            int nProjectHandle;
            long nPosition;
            // Stays 0 unless an online breakpoint is found, in which case it takes that
            // breakpoint's length.
            int nLength = 0;

            Guid appGuid = GetApplication(action);
            GetSourcePosition(action, out nProjectHandle, out objectGuid, out nPosition);
            string stInstancePath = GetOptionalString(action, CFG_INSTANCEPATH, null);
            // A missing InstancePath stays null and is passed to GetBreakpoints as is; only a
            // configured path gets placeholder substitution from the test case input arguments.
            if (stInstancePath != null)
            {
                // support for place holders in instance path.
                stInstancePath = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(stInstancePath, inputArgs, CFG_INSTANCEPATH);
            }

            IBP bp = null;
            long lPos = 0;
            IBreakpoint onlineBp = null;

            // Search the position of the breakpoint in the compiled POU
            ICompileContext cc = GetCompileContext(appGuid);
            if (cc != null)
            {
                ICompiledPOU pou = cc.GetCompiledPOU(objectGuid);
                if (pou != null)
                {
                    IBreakpointList bpList = pou.BreakpointList;
                    if (bpList != null)
                    {
                        // The configured value is already a combined position, so it is wrapped
                        // directly instead of being split into text position and offset by the
                        // caller.
                        onlineBp = bpList.FindBySourcePosition((ISourcePosition)new MySourcePosition(nProjectHandle, objectGuid, nPosition));
                        if (onlineBp != null)
                        {
                            nLength = onlineBp.Position.Length;
                            lPos = onlineBp.Position.PositionCombination;
                        }
                    }
                }
            }

            // Lookup the breakpoint on the target
            if (onlineBp != null)
            {
                // The candidate list is narrowed to this application, project, object and
                // (possibly null) instance path.
                IBP[] bps = BPMgr.GetBreakpoints(appGuid, nProjectHandle, objectGuid, stInstancePath);
                Debug.Assert(bps != null); // returns empty array at least.

                // we should not rely on matching values in the Breakpoint object from the DB.
                // nevertheless it seems the correct position combination is not set in every case.
                ICompileContext cc2 = GetCompileContext(appGuid);
                if (cc2 != null)
                {
                    ICompiledPOU pou = cc2.GetCompiledPOU(objectGuid);
                    if (pou != null)
                    {
                        IBreakpointList bpList = pou.BreakpointList;
                        if (bpList != null)
                        {
                            IBreakpoint tmpBp = bpList.FindBySourcePosition((ISourcePosition)new MySourcePosition(nProjectHandle, objectGuid, nPosition));
                            if (tmpBp != null)
                            {
                                nLength = tmpBp.Position.Length;
                                lPos = tmpBp.Position.PositionCombination;
                            }
                        }
                    }
                }

                // The first breakpoint whose position and length both match wins; a breakpoint at
                // the same position but with another length is not returned.
                foreach (IBP bp2 in bps)
                {
                    if ((bp2.Position == lPos) && (bp2.Length == nLength))
                    {
                        bp = bp2;
                        break;
                    }
                }

                return bp;
            }

            return null;
        }

        /// <summary>
        /// A missing HitCountCondition entry means NONE, and then nHitCount is -1 and HitCount is
        /// never read. Any other condition makes HitCount a required int. Enum.Parse matches
        /// condition names case-sensitively.
        /// </summary>
        internal static void GetHitCount(ITestAction action, out HitCountCondition hitCountCondition, out int nHitCount)
        {
            hitCountCondition = (HitCountCondition)GetOptionalEnumValue(action, CFG_HITCOUNTCONDITION, typeof(HitCountCondition), HitCountCondition.NONE);

            // Initialize with uninitialized value. When HitCountCondition is enabled, it must be
            // set with a value.
            nHitCount = -1;

            // At this point, there must be a valid value, otherwise the breakpoint can never
            // be triggered.
            if (hitCountCondition != HitCountCondition.NONE)
            {
                nHitCount = GetRequiredInt(action, CFG_HITCOUNT);
            }
        }

        /// <summary>
        /// Both combinations are split into a text position and an offset. They match when the text
        /// positions are equal and nPosition's offset lies in the inclusive range from the current
        /// offset to the current offset plus length. Example: current offset 4 and length 3 accept
        /// offsets 4 to 7, and reject 3 and 8.
        /// </summary>
        internal static bool CheckPositionMatch(long nPosition, long nCurrentPosition, int nCurrentLength)
        {
            long nTextPos;
            short nOffset;
            PositionHelper.SplitPosition(nPosition, out nTextPos, out nOffset);

            long nCurrentTextPos;
            short nCurrentOffset;
            PositionHelper.SplitPosition(nCurrentPosition, out nCurrentTextPos, out nCurrentOffset);

            return nTextPos == nCurrentTextPos && (nCurrentOffset <= nOffset && nOffset <= nCurrentOffset + nCurrentLength);
        }

        /// <summary>
        /// Builds a readable description of a stopped statement as a "ul" fragment with one "li"
        /// per line. Lookups that fail fall back to placeholder texts, so a report is produced even
        /// for unknown projects, objects or positions.
        /// </summary>
        internal static string GetCurrentStatementString(int nProjectHandle, Guid objectGuid, long nPosition, int nLength, string stInstancePath, string stTask, int nHitCount)
        {
            List<string> liCurrent = new List<string>();

            string projName;
            // The primary project is labelled "<Project>" rather than by its Id; other projects
            // are looked up by handle.
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == nProjectHandle)
            {
                projName = "<Project>";
            }
            else
            {
                IProject currentProject = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
                if (currentProject != null)
                {
                    projName = currentProject.Id;
                }
                else
                {
                    projName = "<Unknown project>";
                }
            }

            liCurrent.Add("Project: " + projName);

            string objName = "<Unknown object>";
            // Exceptions from the name lookup are swallowed so that one failing detail does not
            // prevent the rest of the report.
            try
            {
                objName = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, objectGuid);
            }
            catch
            {
            }
            liCurrent.Add("Object: " + objName);

            string posName = "<Unknown position>";
            try
            {
                posName = GetExtendedPositionText(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid), nPosition);
            }
            catch
            {
            }
            liCurrent.Add("Position: " + posName);

            // Concatenating a null instance path or task yields just the label with nothing after
            // it.
            liCurrent.Add("Instance path: " + stInstancePath);
            liCurrent.Add("Task: " + stTask);
            liCurrent.Add("HitCount: " + nHitCount.ToString());

            // The XmlDocument only serves as a factory for the elements; setting InnerText escapes
            // characters such as "<" and "&" in the item texts.
            XmlDocument xmldoc = new XmlDocument();

            XmlDocumentFragment xmldocfrag = xmldoc.CreateDocumentFragment();

            XmlElement elemUl = xmldoc.CreateElement("ul");

            foreach (string itm in liCurrent)
            {
                XmlElement elemLi = xmldoc.CreateElement("li");
                elemLi.InnerText = itm;
                elemUl.AppendChild(elemLi);
            }

            xmldocfrag.AppendChild(elemUl);

            // OuterXml of the fragment is only the "ul" element markup, with no XML declaration.
            return xmldocfrag.OuterXml;
        }

        /// <summary>
        /// Returns the state enum name, plus " (exception)" when the state is Error and the
        /// Exception bit of the operating state is set, e.g. "Error (exception)". This is the same
        /// exception test that ExpectedApplicationStates.CheckState uses.
        /// </summary>
        internal static string GetAppStateAsString(IOnlineApplication onlineApp)
        {
            string stState = onlineApp.ApplicationState.ToString();

            if (onlineApp.ApplicationState == ApplicationState.Error)
            {
                if ((onlineApp.OperatingState & OperatingState.Exception) == OperatingState.Exception)
                {
                    stState = stState + " (exception)";
                }
            }

            return stState;
        }

        /// <summary>
        /// A null value removes the entry and does nothing when it is absent. Any other value
        /// overwrites an existing entry or adds a new one, so an empty string is stored rather than
        /// removing the entry.
        /// </summary>
        internal static void SetValue(ITestAction action, string stEntryName, string stValue)
        {
            if (stValue == null)
            {
                if (action.Configuration.Contains(stEntryName))
                    action.Configuration.Remove(stEntryName);
            }
            else
            {
                if (action.Configuration.Contains(stEntryName))
                    action.Configuration[stEntryName].Value = stValue;
                else
                    action.Configuration.Add(stEntryName).Value = stValue;
            }
        }

        // access to configuration entries

        internal static string GetRequiredString(ITestAction action, string stEntryName)
        {
            // A null entry counts as missing. The stored value is returned as it is, without
            // trimming or placeholder substitution.
            ITestActionConfigurationEntry entry = action.Configuration[stEntryName];
            if (entry != null)
            {
                return entry.Value;
            }

            // The exception carries the action title, the entry name and the runner name along
            // with the localized message.
            throw new MissingTestActionConfigurationEntryException(string.Format(Properties.Resources.ConfigurationEntryRequired, stEntryName), action.Title, stEntryName, TestRunner.NAME);
        }

        internal static string GetOptionalString(ITestAction action, string stEntryName, string stDefaultValue)
        {
            // The default applies only when the entry is absent; an entry that is present but
            // empty returns its own value.
            ITestActionConfigurationEntry entry = action.Configuration[stEntryName];
            if (entry != null)
            {
                return entry.Value;
            }

            return stDefaultValue;
        }

        internal static string[] GetOptionalStringList(ITestAction action, string stEntryName, string[] defaultValue)
        {
            ITestActionConfigurationEntry entry = action.Configuration[stEntryName];
            if (entry != null)
            {
                // Splits on ';' without dropping empty parts, so "a;;b" gives three items with an
                // empty middle one, and an empty value gives one empty item.
                return entry.Value.Split(';');
            }

            return defaultValue;
        }

        /// <summary>
        /// A present entry must parse with bool.TryParse ("true"/"false" in any letter case);
        /// anything else throws instead of falling back to the default.
        /// </summary>
        internal static bool GetOptionalBool(ITestAction action, string stEntryName, bool bDefaultValue)
        {
            ITestActionConfigurationEntry entry = action.Configuration[stEntryName];
            if (entry != null)
            {
                bool bValue;
                if (bool.TryParse(entry.Value, out bValue))
                    return bValue;

                throw new MissingTestActionConfigurationEntryException(string.Format(Properties.Resources.ConfigurationEntryMustBeBoolean, stEntryName), action.Title, stEntryName, TestRunner.NAME);
            }
            else
            {
                return bDefaultValue;
            }
        }

        /// <summary>
        /// The default is used only when the entry is absent. A present value that int.TryParse
        /// rejects, such as "1.5" or a number beyond the int range, throws.
        /// </summary>
        internal static int GetOptionalInt(ITestAction action, string stEntryName, int nDefaultValue)
        {
            ITestActionConfigurationEntry entry = action.Configuration[stEntryName];
            if (entry != null)
            {
                int nValue;
                if (int.TryParse(entry.Value, out nValue))
                    return nValue;

                throw new MissingTestActionConfigurationEntryException(string.Format(Properties.Resources.ConfigurationEntryMustBeInt, stEntryName), action.Title, stEntryName, TestRunner.NAME);
            }
            else
            {
                return nDefaultValue;
            }
        }

        /// <summary>
        /// Same rules as GetOptionalInt, with the long range.
        /// </summary>
        internal static long GetOptionalLong(ITestAction action, string stEntryName, long nDefaultValue)
        {
            ITestActionConfigurationEntry entry = action.Configuration[stEntryName];
            if (entry != null)
            {
                long nValue;
                if (long.TryParse(entry.Value, out nValue))
                    return nValue;

                throw new MissingTestActionConfigurationEntryException(string.Format(Properties.Resources.ConfigurationEntryMustBeLong, stEntryName), action.Title, stEntryName, TestRunner.NAME);
            }
            else
            {
                return nDefaultValue;
            }
        }

        /// <summary>
        /// Distinguishes two failures by message: an entry that is present but not a long, and an
        /// entry that is missing. GetSourcePosition reads Position through this method.
        /// </summary>
        internal static long GetRequiredLong(ITestAction action, string stEntryName)
        {
            ITestActionConfigurationEntry entry = action.Configuration[stEntryName];
            if (entry != null)
            {
                long nValue;
                if (long.TryParse(entry.Value, out nValue))
                    return nValue;

                throw new MissingTestActionConfigurationEntryException(string.Format(Properties.Resources.ConfigurationEntryMustBeLong, stEntryName), action.Title, stEntryName, TestRunner.NAME);
            }

            throw new MissingTestActionConfigurationEntryException(string.Format(Properties.Resources.ConfigurationEntryRequired, stEntryName), action.Title, stEntryName, TestRunner.NAME);
        }

        /// <summary>
        /// Same two failure messages as GetRequiredLong, for int values; GetHitCount reads HitCount
        /// through this method.
        /// </summary>
        internal static int GetRequiredInt(ITestAction action, string stEntryName)
        {
            ITestActionConfigurationEntry entry = action.Configuration[stEntryName];
            if (entry != null)
            {
                int nValue;
                if (int.TryParse(entry.Value, out nValue))
                    return nValue;

                throw new MissingTestActionConfigurationEntryException(string.Format(Properties.Resources.ConfigurationEntryMustBeInt, stEntryName), action.Title, stEntryName, TestRunner.NAME);
            }

            throw new MissingTestActionConfigurationEntryException(string.Format(Properties.Resources.ConfigurationEntryRequired, stEntryName), action.Title, stEntryName, TestRunner.NAME);
        }

        /// <summary>
        /// A missing entry throws the "required" exception from GetRequiredString. Any Guid
        /// constructor failure on a present value becomes the "must be GUID" exception.
        /// </summary>
        internal static Guid GetRequiredGuid(ITestAction action, string stEntryName)
        {
            string stValue = GetRequiredString(action, stEntryName);
            try
            {
                return new Guid(stValue);
            }
            catch
            {
                throw new MissingTestActionConfigurationEntryException(string.Format(Properties.Resources.ConfigurationEntryMustBeGuid, stEntryName), action.Title, stEntryName, TestRunner.NAME);
            }
        }

        /// <summary>
        /// Returns the parsed value boxed, and the caller casts it to the enum type. Names are
        /// matched case-sensitively. Any parse failure throws with a message that lists all valid
        /// names joined by ", ". A missing entry returns defaultValue unchanged.
        /// </summary>
        internal static object GetOptionalEnumValue(ITestAction action, string stEntryName, Type enumType, object defaultValue)
        {
            string stValue = GetOptionalString(action, stEntryName, null);
            if (stValue != null)
            {
                try
                {
                    return Enum.Parse(enumType, stValue);
                }
                catch
                {
                    throw new MissingTestActionConfigurationEntryException(string.Format(Properties.Resources.ConfigurationEntryMustBeEnum, stEntryName, string.Join(", ", Enum.GetNames(enumType))), action.Title, stEntryName, TestRunner.NAME);
                }
            }

            return defaultValue;
        }

        #endregion

        #region helpers

        /// <summary>
        /// Reports a missing primary project as a TestPreconditionsException, unlike the
        /// configuration readers, which throw MissingTestActionConfigurationEntryException.
        /// </summary>
        private static IProject GetRequiredPrimaryProject()
        {
            IProject prim = APEnvironment.Engine.Projects.PrimaryProject;
            if (prim == null)
                throw new TestPreconditionsException(Properties.Resources.NoPrimaryProjectAvailable);

            return prim;
        }

        /// <summary>
        /// Considers only projects flagged as libraries and compares Ids case-insensitively; the
        /// first match wins, and -1 means not found.
        /// </summary>
        internal static int FindLibraryByName(string stName)
        {
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                if (proj.Library && string.Equals(proj.Id, stName, StringComparison.OrdinalIgnoreCase))
                    return proj.Handle;
            }
            return -1;
        }

        /// <summary>
        /// Linear scan over all objects of the project, making two ObjectMgr calls per object. The
        /// full name must match exactly (case-sensitive) and the namespace must be equal. Returns
        /// the first hit, or Guid.Empty when none matches.
        /// </summary>
        internal static Guid FindObjectByName(int nProjectHandle, string stFullName, Guid namespaceGuid)
        {
            foreach (Guid pouGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                if (APEnvironment.ObjectMgr.GetFullName(nProjectHandle, pouGuid) == stFullName
                    && APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, pouGuid).Namespace == namespaceGuid)
                    return pouGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Resolved from the component manager on every access; this class holds no reference to
        /// it.
        /// </summary>
        internal static IBPManager BPMgr
        {
            get { return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IBPManager>(); }
        }

        /// <summary>
        /// Prefers the reference context when one is available and otherwise asks for the compile
        /// context; callers handle a null result.
        /// </summary>
        private static ICompileContext GetCompileContext(Guid applicationGuid)
        {
            ICompileContext cc = APEnvironment.LanguageModelManager.GetReferenceContextIfAvailable(applicationGuid);
            if (cc != null)
                return cc;
            return ((ILanguageModelManager)APEnvironment.LanguageModelManager).GetCompileContext(applicationGuid);
        }

        /// <summary>
        /// Maps a manager breakpoint back to its compiled breakpoint through the same context, POU
        /// and list chain that FindBreakpoint uses. Returns false when any link is missing or
        /// anything throws. compiledPOU can already be set when the result is false, so callers
        /// should check the return value and not the out parameters.
        /// </summary>
        internal static bool GetOnlineBreakpoint(IBP bp, out ICompiledPOU compiledPOU, out IBreakpoint breakpoint)
        {
            Debug.Assert(bp != null);

            compiledPOU = null;
            breakpoint = null;

            try
            {
                ICompileContext cc = GetCompileContext(bp.ApplicationGuid);
                if (cc == null)
                    return false;

                
                compiledPOU = cc.GetCompiledPOU(bp.ObjectGuid);
                if (compiledPOU == null)
                    return false;

                IBreakpointList bpList = compiledPOU.BreakpointList;
                if (bpList == null)
                    return false;

                breakpoint = bpList.FindBySourcePosition((ISourcePosition)new MySourcePosition(bp.ProjectHandle, bp.ObjectGuid, bp.Position));
                return breakpoint != null;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Returns false when the manager reports no current statement. When the manager gives no
        /// task name, the task is taken from the call stack, and that lookup can still leave it
        /// null.
        /// </summary>
        internal static bool GetCurrentStatement(Guid applicationGuid, out int nCurrentProjectHandle, out Guid currentObjectGuid, out long nCurrentPosition, out int nCurrentLength, out string stCurrentInstancePath, out string stCurrentTask, out int nCurrentHitCount)
        {
            if (!BPMgr.GetCurrentStatement(applicationGuid, out nCurrentProjectHandle, out currentObjectGuid, out nCurrentPosition, out nCurrentLength, out stCurrentInstancePath, out stCurrentTask, out nCurrentHitCount))
                return false;

            if (stCurrentTask == null)
            {
                stCurrentTask = GetCurrentTaskFromCallstack(applicationGuid);
            }

            return true;
        } 

        /// <summary>
        /// Yields "RETURN" at the implicit return position, the object's position text where one
        /// exists, and otherwise a fixed "???" text.
        /// </summary>
        private static string GetExtendedPositionText(IMetaObject mo, long lPosition)
        {
            long lReturnPos;
            int nLength;

            // for an implicit return, they compiler associates the position of the last statement in the ST source code.
            // our function IObject2.GetPositionText doesn't give us that statement (it gives us a null - we will print ???).
            // so we check if we are on the implicit return position, and if yes we print RETURN.
            if (BPMgr.GetImplicitReturnPosition(mo.ProjectHandle, mo.ObjectGuid, out lReturnPos, out nLength) && lPosition == lReturnPos)
            {
                return "RETURN";
            }

            string retVal = mo.Object.GetPositionText(lPosition);
            if (retVal != null)
                return retVal;

            return "??? (Unknown source position)";
        }

        /// <summary>
        /// Produces one escaped list item per call stack frame, inside the localized "current
        /// callstack" text. A frame with a source position shows the object name, the position text
        /// and, if present, the instance path in brackets. A frame without one shows only the name
        /// of the compiled POU found by code position. Frames that yield no description are left
        /// out.
        /// </summary>
        internal static string GetCallstackAsString(IOnlineApplication app)
        {
            StringBuilder sb = new StringBuilder();

            // Null when the context does not implement ICompileContext2; frames without a source
            // position then produce no item.
            ICompileContext2 cc2 = GetCompileContext(app.ApplicationGuid) as ICompileContext2;

            try
            {
                foreach (ICallStackEntry2 callstackEntry in app.CallStack)
                {
                    string desc = null;

                    IDataLocationInformation locInfo = callstackEntry.LocationInformation;
                    ISourcePosition sourcePos = locInfo.SourcePosition;
                    if (sourcePos != null)
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(sourcePos.ProjectHandle, sourcePos.ObjectGuid);

                        // Example: object "Main", position text "a := 1;" and instance path
                        // "App.Main" give "Main: a := 1; [App.Main]". Without an instance path the
                        // text ends with a space.
                        desc = string.Format("{0}: {1} {2}", mo.Name, GetExtendedPositionText(mo, sourcePos.Position), string.IsNullOrEmpty(locInfo.InstancePath) ? "" : "[" + locInfo.InstancePath + "]");
                    }
                    else if (cc2 != null)
                    {
                        // in this case, obtain the name of the current POU.
                        IDataLocation dataLoc = callstackEntry.LocationPOU;
                        ICompiledPOU currentPOU = null;
                        // Only the POU out parameter is used; the returned breakpoint is ignored.
                        cc2.FindBreakpointByCodePosition(dataLoc.Area, (uint)dataLoc.Offset, true, out currentPOU);
                        if (currentPOU != null)
                        {
                            desc = currentPOU.Name;
                        }

                    }

                    if (!string.IsNullOrEmpty(desc))
                    {
                        sb.Append("<li>" + System.Security.SecurityElement.Escape(desc) + "</li>");
                    }
                }

                return string.Format(Properties.Resources.CurrentCallstack_0, "<ul>" + sb.ToString() + "</ul>");
            }
            catch (InvalidCastException)
            {
                return string.Format(Properties.Resources.UnsupportedOperation_0, "Printing the stack trace");
            }
        }

        /// <summary>
        /// Walks the call stack from index 0 upward and returns the first frame whose compiled POU
        /// name starts with the generated task prefix, with that prefix removed. Returns null when
        /// no ICompileContext2 is available, the call stack is null, or no frame matches.
        /// </summary>
        private static string GetCurrentTaskFromCallstack(Guid applicationGuid)
        {
            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            ICompileContext2 cc2 = GetCompileContext(applicationGuid) as ICompileContext2;

            if (cc2 == null)
                return null;

            ICallStackEntry[] callstack = app.CallStack;
            if (callstack == null)
                return null;

            for (int i = 0; i < callstack.Length; i++)
            {
                // try to find the current POU through the location information.
                IDataLocation dataLoc = callstack[i].LocationPOU;
                ICompiledPOU currentPOU = null;
                cc2.FindBreakpointByCodePosition(dataLoc.Area, (uint)dataLoc.Offset, true, out currentPOU);
                // string.Compare over the prefix length is case-sensitive, so only names that
                // begin with the prefix exactly as written count.
                if (currentPOU != null && string.Compare(currentPOU.Name, 0, PREFIX_OF_GENERATED_TASKPOU, 0, PREFIX_OF_GENERATED_TASKPOU.Length) == 0)
                {
                    return currentPOU.Name.Substring(PREFIX_OF_GENERATED_TASKPOU.Length);
                }
            }

            return null; // sometimes, we really don't know...
        }

        #endregion
    }
}
