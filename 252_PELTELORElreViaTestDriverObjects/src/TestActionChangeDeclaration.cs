/*
 * Replaces the declaration text of a named object in the primary project with configured code,
 * after resolving placeholders in both the name and the code from the test input arguments.
 * Execute finds the object by name, checks it out for modification, locates its embedded text
 * variable declaration, sets the new text and writes the object back. ValidateConfiguration checks
 * the same two configuration entries without touching the project. If any step after checkout
 * fails, the finally block hands the object back without the success flag.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.TestDriverObjects.Strings;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.TestDriverObjects
{
	internal static class TestActionChangeDeclaration
	{
		public const string VERB = @"ChangeDeclaration";
		
		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =
			       {
			       	new TestConfigurationEntryDescription(@"POUName", Description_CFG_POUNAME),
					new TestConfigurationEntryDescription(@"ST-Code", Description_CFG_STCODE),
			       };

		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
			{
				throw new TestPreconditionsException(Error_NoPrimaryProject);
			}

			// Read parameters
			string stPOUNameP = Helpers.Configuration.GetStringParameterValue(action, @"POUName", true);
			string stDeclarationP = Helpers.Configuration.GetStringParameterValue(action, @"ST-Code", false);

			IMetaObject metaObject = null;
			try
			{
				// Find the object to change
				string stPOUName = Helpers.Arguments.SubstitutePlaceHolders(stPOUNameP, inputArgs, @"POUName");
				// Several objects may share the name; only the first returned GUID is used.
				Guid[] metaObjectGuids = Helpers.Execution.GetGuidOfObjectsByName(project.Handle, stPOUName);
				// A null or empty result counts as a failed precondition, not as a failed test.
				if (metaObjectGuids == null || metaObjectGuids.Length == 0)
				{
					throw new TestPreconditionsException(Error_NoObjectWithTheFollowingPathFound + stPOUName);
				}

				// Change the declaration part of the object
				metaObject = APEnvironment.ObjectMgr.GetObjectToModify(project.Handle, metaObjectGuids[0]);

				// Find the embedded variable declaration object
				ITextVarDeclObject varDeclObjekt = null;
				// Picks the first embedded object whose runtime type implements
				// ITextVarDeclObject; any later matches are ignored.
				foreach (IEmbeddedObject embeddedObject in metaObject.Object.EmbeddedObjects)
				{
					if (typeof(ITextVarDeclObject).IsAssignableFrom(embeddedObject.GetType()))
					{
						varDeclObjekt = embeddedObject as ITextVarDeclObject;
						break;
					}
				}
				if (varDeclObjekt == null)
				{
					throw new TestPreconditionsException(Error_SpecifiedObjectDoesNotContainADeclarationPart);
				}

				// Set declaration text
				string stDeclaration = Helpers.Arguments.SubstitutePlaceHolders(stDeclarationP, inputArgs, @"ST-Code");
				varDeclObjekt.TextDocument.Text = stDeclaration;

				// Write back changes
				APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
				// Clearing the reference after a successful write-back keeps the finally block
				// from handing the object back a second time with the flag false.
				metaObject = null;
			}
			catch (TestExecutionException)
			{
				// Exceptions of type TestExecutionException, including subtypes, pass through
				// unchanged so their kind is kept; anything else becomes a TestFailedException
				// carrying the original message.
				throw;
			}
			catch (Exception ex)
			{
				throw new TestFailedException(ex.Message, ex);
			}
			finally
			{
				// The reference is still set only when checkout succeeded but the write-back with
				// true did not complete.
				if (metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(metaObject, false, null);
				}
			}
		}
		
		/// <summary>
		/// Returns one message per invalid entry, so an empty list means both entries passed; the
		/// required flags match the reads in Execute.
		/// </summary>
		public static ICollection<PELTELOR.ElreVia.Core.Messages.IMessage> ValidateConfiguration(ITestAction action)
		{
			ITestConfigurationHelper2 configHelper = Helpers.Configuration as ITestConfigurationHelper2;
			List<PELTELOR.ElreVia.Core.Messages.IMessage> messages = new List<PELTELOR.ElreVia.Core.Messages.IMessage>();
			
			IConfigurationMessage msg;
			if (!configHelper.ValidateStringParameterValue(action, @"POUName", true, out msg))
			{
				messages.Add(msg);
			}
			if (!configHelper.ValidateStringParameterValue(action, @"ST-Code", false, out msg))
			{
				messages.Add(msg);
			}
			
			return messages;
		}
	}
}
