/*
 * Renames one object, found by its dotted path, to a new name and then checks the result through
 * path lookups. The path and the new name come from ValidateParameters, which reads both required
 * settings and replaces placeholders from the input arguments. The target is renamed by its GUID
 * only after it passes the CanRename and CheckName checks. The old path must no longer resolve,
 * and the path built by swapping its last segment for the new name must resolve. Errors map to
 * TestFailedException, and ObjectNameInvalidException gets the rename-specific message.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.TestDriverObjects
{
	/// <summary>
	/// RenameObject
	/// </summary>
	static class TestActionRenameObject
	{
		#region Execution

		/// <summary>
		/// RenameObject
		/// </summary>
		public const string VERB = "RenameObject";

		/// <summary>
		/// Configuration's value with new object name
		/// </summary>
		public const string CFG_NEW_OBJECT_NAME = "NewObjectName";

		/// <summary>
		/// The action raises TestPreconditionsException when there is no primary project and
		/// TestFailedException for any failure after that, including the checks made after the
		/// rename.
		/// </summary>
		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			#region Project
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
			{
				throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
			}
			#endregion

			#region Parameters
			string stObjectPath;
			string stNewObjectName;
			// Both values are read before the try block, so an error while reading them is not
			// turned into a test failure here.
			ValidateParameters(action, inputArgs, out stObjectPath, out stNewObjectName);
			#endregion

			try
			{
				// Only objects of type IObject are searched for; a null result means nothing with
				// that path was found.
				IMetaObject metaObject = Helpers.Execution.GetObjectByName(project.Handle, stObjectPath, false, new Type[] { typeof(IObject) });
				if (null == metaObject)
					throw new TestFailedException(Strings.Error_NoObjectWithTheFollowingPathFound + stObjectPath);

				IObject obj = metaObject.Object;
				// Both checks run before the rename, so a refusal is reported with a specific
				// reason instead of whatever RenameObject would throw.
				if (!obj.CanRename)
					throw new TestFailedException(Strings.Error_RenameObject_Pattern, stObjectPath, Strings.Error_TheObjectDoesNotAllowToBeRenamed);

				if (!obj.CheckName(stNewObjectName))
					throw new TestFailedException(Strings.Error_RenameObject_Pattern, stObjectPath, Strings.Error_TheNewNameIsNotSuitableForTheObject);

				// The rename goes through the object manager by the object's GUID, not by path.
				APEnvironment.ObjectMgr.RenameObject(project.Handle, metaObject.ObjectGuid, stNewObjectName);

				// check renaming
 				Guid[] guids = Helpers.Execution.GetGuidOfObjectsByName(project.Handle, stObjectPath);
				// If any object still resolves under the old path, the test fails, even when the
				// rename itself raised no error.
				if (guids != null && guids.Length > 0)
				{
                    throw new TestFailedException(string.Format(Strings.Error_SourceObjectStillExists_Pattern, stObjectPath));
                }

                // object might have moved. assemble new path and check it
                string[] parts = stObjectPath.Split('.');
                // Only the last segment is replaced and the parent part is kept; for example
                // "App.Folder.Old" with new name "New" gives "App.Folder.New".
                parts[parts.Length - 1] = stNewObjectName;
                string stDestinationObject = string.Join(".", parts);
                
                guids = Helpers.Execution.GetGuidOfObjectsByName(project.Handle, stDestinationObject);
				// A null or empty result means nothing exists at the expected new path.
				if (guids == null || guids.Length <= 0)
				{
                    throw new TestFailedException(string.Format(Strings.Error_DestinationObjectNotExisting_Pattern, stDestinationObject));
                }
			}
			catch (ObjectNameInvalidException ex2)
			{
				// Name errors raised by RenameObject use the same rename pattern as the CanRename
				// and CheckName failures above.
				throw new TestFailedException(string.Format(Strings.Error_RenameObject_Pattern, stObjectPath, ex2.Message), ex2);
			}
			catch (TestFailedException)
			{
				// Failures from the checks above pass through unchanged.
				throw;
			}
			catch (Exception ex)
			{
				// Anything else is wrapped with its message and kept as the inner exception.
				throw new TestFailedException(string.Format(Strings.Error_TestFailed_Pattern, ex.Message), ex);
			}
		}

		/// <summary>
		/// Each value is read as a required string from the action's configuration, then has
		/// placeholders replaced using the input arguments; the parameter name is passed along with
		/// each value.
		/// </summary>
		static void ValidateParameters(ITestAction action, ITestCaseInputArguments inputArgs, out string stObjectPath, out string stNewObjectName)
		{
			string stRawObjectPath = Helpers.Configuration.GetStringParameterValue(action, "ObjectPath", true);
			stObjectPath = Helpers.Arguments.SubstitutePlaceHolders(stRawObjectPath, inputArgs, "ObjectPath");

			string stRawNewObjectName = Helpers.Configuration.GetStringParameterValue(action, CFG_NEW_OBJECT_NAME, true);
			stNewObjectName = Helpers.Arguments.SubstitutePlaceHolders(stRawNewObjectName, inputArgs, CFG_NEW_OBJECT_NAME);
		}
		#endregion

		#region Configuration
		/// <summary>
		/// Validates the configuration of a test action.
		/// </summary>
		/// <param name="action"><see cref="ITestAction"/> to validate.</param>
		/// <returns>The messages. If there are no error-messages, the configuration is valid.</returns>
		public static ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			// The cast gives access to the Validate methods used below.
			ITestConfigurationHelper2 configHelper2 = Helpers.Configuration as ITestConfigurationHelper2;

			List<IMessage> messages = new List<IMessage>();
			IConfigurationMessage oMessage;
			// Both settings are required, matching the true passed when ValidateParameters reads
			// them.
			if (!configHelper2.ValidateStringParameterValue(action, "ObjectPath", true, out oMessage))
				messages.Add(oMessage);
			if (!configHelper2.ValidateStringParameterValue(action, CFG_NEW_OBJECT_NAME, true, out oMessage))
				messages.Add(oMessage);

			// An empty list means both settings are valid.
			return messages;
		}

		/// <summary>
		/// Descriptions of the configuration entries of a test action.
		/// </summary>
		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =
			new ITestConfigurationEntryDescription[] { 
					new TestConfigurationEntryDescription("ObjectPath", Strings.Description_CFG_OBJECT_PATH),
					new TestConfigurationEntryDescription(CFG_NEW_OBJECT_NAME, Strings.Description_CFG_NEW_OBJECT_NAME),
                };

		#endregion
	}
}
