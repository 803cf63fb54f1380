/*
 * Static helpers used by the test actions. They look up project objects through
 * APEnvironment.ObjectMgr, get the single selected object and open editors. They also bind a test
 * action to a fresh data access object and read typed configuration entries, each with a required
 * form and a form that falls back to a default. The rest fetch named test arguments, substitute
 * placeholders and parse enum text. All service access goes through APEnvironment.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.ProjectArchive.ProjectModels;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Inf;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TestManager.Exceptions;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.Core.Compiler;

namespace PELTELOR.ElreVia.TMBase
{														
	/// <summary>
	/// Helperklasse fuer Attribut und Command.
	/// </summary>
	internal abstract class TMBaseHelper
	{
		#region Object Services
        /// <summary>
        /// Splits the dotted name into its parts, e.g. "A.B" into {"A", "B"}, asks for all matching
        /// objects, and keeps those whose stub type is objectType or derives from or implements it;
        /// the array is empty when nothing matches.
        /// </summary>
        internal static System.Guid[] GetObjectsByNamePath(int nProjectHandle, string stDottedObjectName, System.Type objectType)
		{
            var guidsComplete = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, stDottedObjectName.Split('.'));
		    var guidsFiltered = new List<System.Guid>();

            foreach (var guid in guidsComplete)
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (objectType.IsAssignableFrom(stub.ObjectType))
                    guidsFiltered.Add(guid);
            }
            return guidsFiltered.ToArray();
		}

        /// <summary>
        /// Returns null when there is no primary project, or when the number of selected nodes is
        /// not exactly one.
        /// </summary>
        internal static IMetaObjectStub GetSelectedObject()
		{
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                var nodes = project.SelectedSVNodes;
                if (nodes.Length != 1)
                    return null;

                return nodes[0].GetMetaObjectStub();
            }
            return null;
		}

		internal static IEditorView OpenEditor(int nProjectHandle, System.Guid guidObject)
		{
			var descriptor = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
			return APEnvironment.Engine.Frame.OpenEditorView(descriptor, System.Guid.Empty, null);
		}

	    /// <summary>
	    /// Each call creates a new data access object and binds it to the given action.
	    /// </summary>
	    internal static PELTELOR.ElreVia.TestManager.ITestDataAccess CreateDataWrapper(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
	    {
	        PELTELOR.ElreVia.TestManager.ITestDataAccess data = APEnvironment.CreateTestDataAccess();
	        data.TestAction = action;
	        return data;
	    }

        /// <summary>
        /// Six items, in a fixed order, copied from the untyped list into a typed array.
        /// </summary>
        internal static CompatibilityItem[] AllCompatibilityItems()
		{
            var lstItems = new ArrayList()
                               {
                                   new CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateNothing),
                                   new CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility.ShowDialog),
                                   new CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateAll),
                                   new CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateCompiler),
                                   new CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateLibraries),
                                   new CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateVisualisation)
                               };
            CompatibilityItem[] items = new CompatibilityItem[lstItems.Count];
            lstItems.CopyTo(items);
			return items;
		}
		#endregion

		/// <summary>
		/// Any failure becomes TestPreconditionsException naming the argument: a missing name, an
		/// args object that is neither input nor output arguments (the cast throws), or null args
		/// (the indexer call throws).
		/// </summary>
		internal static object GetArgument(object args, string stArgName)
	    {
	        try
	        {
	            if (args is ITestCaseInputArguments)
	                return ((ITestCaseInputArguments) args)[stArgName];
	            else
	                return ((ITestCaseOutputArguments) args)[stArgName];
	        }
	        catch (Exception)
	        {
	            throw new TestPreconditionsException(string.Format(Strings.HELPER_PARAM_NOT_FOUND, stArgName));
	        }
	    }

        /// <summary>
        /// Placeholders are substituted only when both the read value and args are non-null;
        /// otherwise the raw value, possibly the default, is returned.
        /// </summary>
        internal static string ReadStringAndSubstituePlaceholders(PELTELOR.ElreVia.TestManager.ITestDataAccess data, string stParamName, string stDefaultValue, ITestCaseInputArguments args)
	    {
	        string value = data.ReadString(stParamName, stDefaultValue);
            if( value != null && args != null ) // substitute placeholders
            {
                value = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(value, args, stParamName);
            }
            return value;
	    }

	    /// <summary>
	    /// A missing entry throws MissingTestActionConfigurationEntryException; a null or empty
	    /// value yields 0, e.g. "42" gives 42 and "" gives 0.
	    /// </summary>
	    internal static int GetInt(PELTELOR.ElreVia.TestManager.Storage.ITestAction action, string stKey, string stTestRunner)
	    {
	        int nIdValue = 0;
	        PELTELOR.ElreVia.TestManager.Storage.ITestActionConfigurationEntry config = action.Configuration[stKey];
	        if (config == null)
	        {
	            throw new MissingTestActionConfigurationEntryException("Required configuration entry missing", action.Title, stKey, stTestRunner);
	        }

	        if (!string.IsNullOrEmpty(config.Value))
	        {
	            try
	            {
	                // Int32.Parse uses the current culture; text such as "4x" or a value beyond
	                // the int range throws, and that becomes
	                // TestActionConfigurationEntryException.
	                nIdValue = Int32.Parse(config.Value);
	            }
	            catch (Exception)
	            {
                    throw new 
                        TestActionConfigurationEntryException("Invalid integer!", stKey);
                        
	            }

	        }
	        return nIdValue;
	    }

        /// <summary>
        /// The default is used only when the entry is absent; an entry that exists but is empty or
        /// null is returned as it is. The empty runner name passed on never shows, because that
        /// exception is caught.
        /// </summary>
        internal static string GetStringWithDefault(PELTELOR.ElreVia.TestManager.Storage.ITestAction action, string stKey, string stDefault)
        {
            try
            {
                return GetString(action, stKey, "");
            }
            catch (MissingTestActionConfigurationEntryException)
            {
                return stDefault;
            }
        }

	    /// <summary>
	    /// Returns the stored value unchanged, which may be null or empty.
	    /// </summary>
	    internal static string GetString(PELTELOR.ElreVia.TestManager.Storage.ITestAction action, string stKey, string stTestRunner)
	    {
	        PELTELOR.ElreVia.TestManager.Storage.ITestActionConfigurationEntry config = action.Configuration[stKey];
	        if (config == null)
	        {
	            throw new MissingTestActionConfigurationEntryException("Required configuration entry missing", action.Title, stKey, stTestRunner);
	        }
	        
	        return config.Value;
	    }

        /// <summary>
        /// As with GetStringWithDefault, only an absent entry gives the default; any present value
        /// is judged by GetBool.
        /// </summary>
        internal static bool GetBoolWithDefault(PELTELOR.ElreVia.TestManager.Storage.ITestAction action, string stKey, bool bDefault)
        {
            try
            {
                return GetBool(action, stKey, "");
            }
            catch (MissingTestActionConfigurationEntryException)
            {
                return bDefault;
            }
        }

	    internal static bool GetBool(PELTELOR.ElreVia.TestManager.Storage.ITestAction action, string stKey, string stTestRunner)
	    {
	        PELTELOR.ElreVia.TestManager.Storage.ITestActionConfigurationEntry config = action.Configuration[stKey];
	        if (config == null)
	        {
                throw new MissingTestActionConfigurationEntryException("Required configuration entry missing", action.Title, stKey, stTestRunner);
	        }

            // Only the exact text "1" counts as true; "true", " 1", "01" and null are all false.
            return "1".Equals(config.Value);
	    }

		/// <summary>
		/// Null or empty leaves the directory unchanged; otherwise the working directory of the
		/// whole process changes.
		/// </summary>
		internal static void SetCurrentWorkDir(string stCwd)
		{
		    if (!string.IsNullOrEmpty(stCwd))
		    {
                System.IO.Directory.SetCurrentDirectory(stCwd);
		    }
		}

        /// <summary>
        /// Enum.Parse here is case-sensitive and also accepts a numeric string as it stands; null,
        /// unknown names or bad text fall back to defaultValue.
        /// </summary>
        internal static UnknownMessageHandling ConvertEnum(string stValue, UnknownMessageHandling defaultValue)
        {
            try
            {
                return (UnknownMessageHandling)Enum.Parse(typeof(UnknownMessageHandling), stValue);
            }
            catch
            {
                return defaultValue;
            }
        }
	}
}
