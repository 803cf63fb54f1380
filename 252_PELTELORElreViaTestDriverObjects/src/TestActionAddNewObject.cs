using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.TestDriverObjects.Strings;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverObjects
{
	/// <summary>
	/// Test driver for add object action.
	/// </summary>
	internal static class TestActionAddNewObject
	{
	    /// <summary>
	    /// Name of this driver.
	    /// </summary>
		public const string VERB = @"AddNewObject";
		
		/// <summary>
		/// Configuration entry name for the name of the new object, e.g. "MyPOU1".
		/// </summary>
		public const string CFG_OBJECTNAME = @"ObjectName";

		/// <summary>
		/// Configuration entry name for the object factory's fully qualified name.
		/// </summary>
		public const string CFG_FACTORYNAME = @"FactoryName";

		/// <summary>
		/// Configuration entry name for the number of parameters for the object factory's Create method.
		/// </summary>
		public const string CFG_NUMBER_OF_PARAMETERS = @"NumParameters";

		/// <summary>
		/// Configuration entry name pattern for the single object factory Create method parameters.
		/// </summary>
		public const string CFG_PARAMETER_INDEXED = @"Parameter_{0}";
		
	    /// <summary>
	    /// Descriptions of used configuration entries.
	    /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =
                   {
                   	new TestConfigurationEntryDescription(CFG_OBJECTNAME, Description_CFG_OBJECTNAME),
                   	new TestConfigurationEntryDescription(@"ObjectParent", Description_CFG_PARENTOBJECT),
                   	new TestConfigurationEntryDescription(CFG_FACTORYNAME, Description_CFG_FACTORYNAME),
                   	new TestConfigurationEntryDescription(CFG_NUMBER_OF_PARAMETERS, Description_CFG_NUMBER_OF_PARAMETERS),
                   };
		
	    /// <summary>
	    /// Executes the test action.
	    /// </summary>
	    /// <param name="action">The actual action. Provides access to the configuration data.</param>
	    /// <param name="inputArgs">If the action needs it, this collection provides access to the action's argument values (e.g. as a function result value or defined by a corresponding out or inout parameter).</param>
	    /// <param name="outputArgs">If the action produced output parameter values or function result values, they should be set in this collection.</param>
	    /// <param name="context">Provides access to services and data needed to execute the action.</param>
	    /// <exception cref="TestExecutionException">if the action failed</exception>
	    public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
	    {
	    	// Without a primary project there is nothing to add to, so this is reported as a
	    	// precondition failure.
	    	IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
			{
				throw new TestPreconditionsException(Error_NoPrimaryProject);
			}

			// read configuration entries
			string stObjectName;
			string stParentObjectPath;
			IObjectFactory objectFactory;
			string[] stsParams;		// parameters of objectFactory.Create

			ValidateParameters(action, inputArgs, project.Handle, out stObjectName,
			                   out stParentObjectPath, out objectFactory, out stsParams);

			// determine structured view and SV node
			IStructuredView structuredView;
			ISVNode svNode;

			// An empty ObjectParent is passed on as is; a null svNode then makes the object get
			// added at the top of the structured view.
			structuredView = Helpers.Execution.FindUniqueSVNodeAndAccordingStructuredView(project.Handle, stParentObjectPath, out svNode);
			
				// now we can manipulate the given structured view tree
			try
			{
                IObject objToAdd = null;
                
                try
                {
                	// Factory errors are wrapped here so the message shows that creation failed,
                	// which is separate from adding the object.
                	objToAdd = objectFactory.Create(stsParams);
                }
                catch (Exception ex)
                {
                	throw new TestFailedException(string.Format(Error_CreatingObject_Pattern, ex.Message), ex);
                }
				
	            // add object
				Guid newObjGuid = new Guid();
				try
				{
					// The GUID is created just before the add so that ObjectCreated and the
					// existence checks all refer to the same new object.
					newObjGuid = Guid.NewGuid();
					if (svNode != null)
					{
						// Index -1 is passed through to AddObject without change.
						svNode.AddObject(newObjGuid, objToAdd, stObjectName, -1);
					}
					else
					{
						structuredView.AddObject(newObjGuid, objToAdd, stObjectName);
					}
				}
				catch (AddObjectConstraintException exAddObjConstr)
				{
					throw new TestFailedException(string.Format(Error_AddingObject_Pattern, exAddObjConstr.Message), exAddObjConstr);
				}
				catch (ObjectNameNotUniqueException exObjNameNotUnique)
				{
					throw new TestFailedException(string.Format(Error_AddingObject_Pattern, exObjNameNotUnique.Message), exObjNameNotUnique);
				}

                // Not every IObjectFactory supports interface IObjectFactory2, which extends the older IObjectFactory:
                IObjectFactory2 objectFactory2 = objectFactory as IObjectFactory2;
                if (objectFactory2 != null)
                {
				    // The extended notification also receives the Create parameters; older
				    // factories get only the project handle and the GUID.
				    objectFactory2.ObjectCreated(project.Handle, newObjGuid, stsParams);
				}
				else
				{
				    objectFactory.ObjectCreated(project.Handle, newObjGuid);
				}

				// check if object has been added as expected
				if (!APEnvironment.ObjectMgr.ExistsObject(project.Handle, newObjGuid))
				{
					throw new TestFailedException(Error_AddingObjectFailed);
				}
				// Only the stored name is compared with the requested one; the parent itself is
				// not inspected.
				if (APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, newObjGuid).Name != stObjectName)
				{
                    throw new TestFailedException(Error_AddingObject_HasWrongParent);
				}
			}
			catch (TestFailedException)
			{
				// Failures already wrapped above are rethrown as they are, so they are not wrapped
				// a second time in the generic pattern.
				throw;
			}
			catch (Exception ex)
			{
				throw new TestFailedException(string.Format(Error_TestFailed_Pattern, ex.Message), ex);
			}
	    }

	    
	    /// <summary>Reads configuration entries into output parameters.</summary>
	    /// <remarks>Tries to resolve config placeholders, too.</remarks>
	    /// <exception cref="TestPreconditionsException">If a configuration entry's value is not valid or no unique object can be found.</exception>
		private static void ValidateParameters(PELTELOR.ElreVia.TestManager.Storage.ITestAction action, ITestCaseInputArguments inputArgs,
		                                       int iProjectHandle, out string stObjectName, out string stParentObjectPath,
		                                       out IObjectFactory objectFactory, out string[] stsParams)
		{
			// stObjectName
			string stObjectNameP = Helpers.Configuration.GetStringParameterValue(action, CFG_OBJECTNAME, true);
			stObjectName = Helpers.Arguments.SubstitutePlaceHolders(stObjectNameP, inputArgs, CFG_OBJECTNAME);

			// stParentObjectPath
			string stParentObjectPathP = Helpers.Configuration.GetOptionalStringParameterValue(action, @"ObjectParent");
			stParentObjectPath = Helpers.Arguments.SubstitutePlaceHolders(stParentObjectPathP, inputArgs, @"ObjectParent");

			// objectFactory
			string stFactoryName = Helpers.Configuration.GetStringParameterValue(action, CFG_FACTORYNAME, true);
			// The factory is matched on its runtime type's full name, so the configured value must
			// be a namespace-qualified class name.
			objectFactory = FindObjectFatoryByFullName(action.Title, stFactoryName);

			// stsParams[]
			int nParamCount = Helpers.Configuration.GetOptionalIntParameterValue(action, CFG_NUMBER_OF_PARAMETERS, true);
			stsParams = new string[nParamCount];
			for (int iParam = 0; iParam < nParamCount; iParam++)
			{
			    stsParams[iParam] = Helpers.Configuration.GetStringParameterValue(action, string.Format(CFG_PARAMETER_INDEXED, iParam), false);
			}
		}
		
		/// <summary>
		/// Returns the first registered object factory where IObjectFactory.GetType().FullName equals stFullName.
		/// </summary>
		/// <exception cref="MissingTestActionConfigurationEntryException">If no suitable object factory could be found.</exception>
		private static IObjectFactory FindObjectFatoryByFullName(string stTestCase, string stFullName)
		{
			foreach (IObjectFactory objectFactory in APEnvironment.ObjectMgr.ObjectFactoryManager.Factories)
			{
				if (objectFactory.GetType().FullName == stFullName)
				{
					return objectFactory;
				}
			}
			
			// The exception names the factory entry and the test case so the missing configuration
			// can be traced.
			throw new MissingTestActionConfigurationEntryException(string.Format(Error_ObjectFactoryNotAvailable_Pattern, stFullName),
			                                                       stTestCase, CFG_FACTORYNAME, @"TestManager.Objects");
		}
		
		public static ICollection<PELTELOR.ElreVia.Core.Messages.IMessage> ValidateConfiguration(ITestAction action)
		{
			ITestConfigurationHelper2 configHelper = Helpers.Configuration as ITestConfigurationHelper2;
			List<PELTELOR.ElreVia.Core.Messages.IMessage> messages = new List<PELTELOR.ElreVia.Core.Messages.IMessage>();
			
			IConfigurationMessage msg;
			if (!configHelper.ValidateStringParameterValue(action, CFG_OBJECTNAME, true, out msg))
			{
				messages.Add(msg);
			}
			if (!configHelper.ValidateStringParameterValue(action, CFG_FACTORYNAME, true, out msg))
			{
				messages.Add(msg);
			}
			// Indexed parameters are checked only when the count itself is valid and stored; a
			// count of zero or less checks none of them.
			if (configHelper.ValidateOptionalIntParameterValue(action, CFG_NUMBER_OF_PARAMETERS, true, false, out msg))
			{
				ITestDataAccess access = Helpers.CreateTestDataAccess(action);
			    if (access.Exists(CFG_NUMBER_OF_PARAMETERS))
			    {
			    	int nParamCount = access.ReadInt(CFG_NUMBER_OF_PARAMETERS);
				    if (nParamCount > 0)
				    {
					    for (int iParam = 0; iParam < nParamCount; iParam++)
					    {
					    	if (!configHelper.ValidateStringParameterValue(action, string.Format(CFG_PARAMETER_INDEXED, iParam), false, out msg))
					    	{
					    		messages.Add(msg);
					    	}
					    }
				    }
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
