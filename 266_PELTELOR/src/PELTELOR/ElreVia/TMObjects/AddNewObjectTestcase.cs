/*
 * Runs the add-object test step: it reads the action's configuration, creates an object with a
 * factory found by its runtime type name, inserts it into the primary project, and checks that it
 * exists under the requested name. ValidateParameters gathers the name, the insertion strategy,
 * the factory, the creation parameters and the expected error before the project is changed. The
 * expected ErrorReason is passed into both CreateObject and the adder. There, an expected failure
 * ends the step quietly with null or Guid.Empty, while an unexpected success or failure becomes a
 * TestFailedException. Insertion goes either through the object manager with a parent guid or
 * through a structured view node, depending on which ObjectAdderBase subclass is chosen.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Base;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMObjects
{
	class AddNewObjectTestcase : TestCaseBase, ITestCaseImplementation
	{
    #region CONSTANTS

    /// <summary>
    /// Only these four texts are accepted for ErrorReason by MapErrorString. MustFail, InvalidName
    /// and the other values it could map are rejected for this step.
    /// </summary>
    internal static readonly string[] Error_Reasons = new string[] { ErrorReason_Success, ErrorReason_InvalidPosition, ErrorReason_AmbigousName, ErrorReason_ObjectCreationMustFail };
    internal const string ObjectNameParam = "ObjectName";
		internal const string FactoryNameParam = "FactoryName";
		internal const string NumCreationParamsParam = "NumParameters";
    internal const string InsertUsingObjectManager = "UseObjectManagerForInsertion";


    /// <summary>
    /// Format pattern for the numbered creation parameters, filled in by NthObjectCreationParam.
    /// </summary>
    private const string CreationParameterIndexedParam = "Parameter_{0}";

    #endregion
		
		#region ADDING PROVIDERS

		/// <summary>
		/// Template for inserting an object: AddObject supplies a fresh guid and judges the outcome
		/// against the expected ErrorReason, while subclasses perform the actual insertion in
		/// DoAdd.
		/// </summary>
		abstract class ObjectAdderBase
		{
			protected ObjectAdderBase()
			{
			}
			protected abstract void DoAdd(int nProjectHandle, IObject objToAdd, Guid gdNewObjectGuid, string stObjName, int nIndex);

			/// <summary>
			/// Returns the new guid on a normal add and Guid.Empty when the exception matching the
			/// expected error was raised; it throws TestFailedException in every other case.
			/// </summary>
			public Guid AddObject(int nProjectHandle, IObject objToAdd, string stObjName, int nIndex, ErrorReason error)
			{
				try
				{
					// The guid is generated before insertion, so the caller learns the object's
					// identity without a lookup.
					Guid gdNewObjectGuid = Guid.NewGuid();
					DoAdd(nProjectHandle, objToAdd, gdNewObjectGuid, stObjName, nIndex);
					// A successful add while InvalidPosition or AmbigousName is expected fails the step.
					if (error == ErrorReason.InvalidPosition || error == ErrorReason.AmbigousName)
						throw new TestFailedException(String.
							Format(Strings.TestStepSucceededEvenIfItShouldFailError_Pattern, Strings.AddObject));
					return gdNewObjectGuid;
				}
				catch (AddObjectConstraintException ex)
				{
					// A constraint violation counts as the expected outcome only for
					// InvalidPosition; any other expectation turns it into a failure carrying the
					// original message.
					if (error == ErrorReason.InvalidPosition)
						return Guid.Empty;
					throw new TestFailedException(String.
						Format(Strings.AddObjectFailed_Pattern, ex.Message), ex);
				}
				catch (ObjectNameNotUniqueException ex2)
				{
					if (error == ErrorReason.AmbigousName)
						return Guid.Empty;
					throw new TestFailedException(String.
						Format(Strings.AddObjectFailed_Pattern, ex2.Message), ex2);
				}
			}
		}

		class ObjectManagerObjectAdder : ObjectAdderBase
		{
			Guid _gdParent;
			public ObjectManagerObjectAdder(IMetaObjectStub mosParent)
				: base()
			{
				// Without a parent stub, the object manager receives Guid.Empty as the parent
				// guid.
				_gdParent = mosParent != null ? mosParent.ObjectGuid : Guid.Empty;
			}
			protected override void  DoAdd(int nProjectHandle, IObject objToAdd, Guid gdNewObjectGuid, string stObjName, int nIndex)
			{
				APEnvironment.ObjectMgr.AddObject(nProjectHandle, _gdParent, gdNewObjectGuid, objToAdd, stObjName, nIndex);
			}
		}

		class StructuredViewObjectAdder : ObjectAdderBase
		{
			IStructuredView _structuredView;
			ISVNode _optParent;
			public StructuredViewObjectAdder(IStructuredView sv, ISVNode optParentNode)
				: base()
			{
				Debug.Assert(sv != null);
				_structuredView = sv;
				_optParent = optParentNode;
			}
			protected override void DoAdd(int nProjectHandle, IObject objToAdd, Guid gdNewObjectGuid, string stObjName, int nIndex)
			{
				// With a parent node the index is passed on; without one the view's own AddObject
				// is used and nIndex is dropped.
				if (_optParent != null)
					_optParent.AddObject(gdNewObjectGuid, objToAdd, stObjName, nIndex);
				else
					_structuredView.AddObject(gdNewObjectGuid, objToAdd, stObjName);
			}
		}
		#endregion

		#region OVERRIDES

		protected override ITestCaseConfiguratorPage CreateSingleConfigPage(ITestAction action)
		{
			return new AddNewObjectConfigurator(action);
		}
		#endregion

    #region COMMAND EXECUTION


    public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
    {
      Debug.Assert(action.Command.Verb == TestDriver.AddObjectVerb);

      IProject primProject = APEnvironment.Engine.Projects.PrimaryProject;
      if (primProject == null)
        throw new TestPreconditionsException(Strings.PrimaryProjectNecessary);

      string stName;
      ObjectAdderBase adder;
      IObjectFactory objectfactory;
      string[] stsParams;
      ErrorReason error;
      // All configuration is read and checked here, before any object is created or inserted.
      ValidateParameters(action, inputArgs, primProject.Handle, out stName, out adder, out objectfactory, out stsParams, out error);

      Debug.Assert(objectfactory != null);
      Debug.Assert(stName != null);
			
      try
      {
				// A null object means creation failed as expected, so the step ends here as
				// passed.
				IObject objNew = CreateObject(objectfactory, stsParams, error);
				if (objNew == null)
					return;
				// This step passes -1 as the index for every insertion.
				Guid gNew = adder.AddObject(primProject.Handle, objNew, stName, -1, error);
				// Guid.Empty means the add failed with the expected InvalidPosition or
				// AmbigousName error.
				if (gNew == Guid.Empty)
					return;
				// Factories implementing IObjectFactory2 also receive the creation parameters in
				// the notification; others get only the project handle and guid.
				IObjectFactory2 f2 = objectfactory as IObjectFactory2;
				if (f2 != null)
					f2.ObjectCreated(primProject.Handle, gNew, stsParams);
				else
					objectfactory.ObjectCreated(primProject.Handle, gNew);
	      // The object must be found in the project and must carry exactly the substituted name
	      // (an ordinal, case-sensitive comparison); otherwise the step fails.
	      if (!APEnvironment.ObjectMgr.ExistsObject(primProject.Handle, gNew))
		      throw new TestFailedException(Strings.AddObjectFailed_ObjectNotExisting);
	      IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(primProject.Handle, gNew);
	      Debug.Assert(mos != null);
	      if (mos.Name != stName)
		      throw new TestFailedException(Strings.AddObjectFailed_ObjectHasWrongName);
      }
      catch (TestFailedException)
      {
        // just pass it through without modification;
        throw;
      }
      catch (Exception ex)
      {
        // Any other exception, including those raised by the notification or the existence checks,
        // is turned into a test failure carrying its message.
        throw new TestFailedException(String.Format(Strings.TestFailedByException_Pattern, ex.Message), ex);
      }
      
    }

		/// <summary>
		/// Returns null only when creation threw and FailedObjectCreation was expected. A
		/// successful creation in that case throws, and any unexpected exception is wrapped.
		/// </summary>
		IObject CreateObject(IObjectFactory factory, string[] stsParams, ErrorReason error)
		{
			try
			{
				IObject objNew = factory.Create(stsParams);
				if (error == ErrorReason.FailedObjectCreation)
					throw new TestFailedException(String.
						Format(Strings.TestStepSucceededEvenIfItShouldFailError_Pattern, Strings.CreateObject));
				return objNew;
			}
			catch (TestFailedException)
			{
				// Rethrown first so the unexpected-success failure above does not fall into the
				// general handler below, where FailedObjectCreation would turn it into a null
				// return.
				throw;
			}
			catch (Exception ex)
			{
				if (error == ErrorReason.FailedObjectCreation)
					return null;
				throw new TestFailedException(String.Format(Strings.CreatingObjectFailed_Pattern, ex.Message), ex);
			}
		}

		#region HELPERS

		void ValidateParameters(ITestAction action, ITestCaseInputArguments inputArgs, int iProjectHandle, out string stObjectName, out ObjectAdderBase adder, 
			out IObjectFactory objectFactory, out string[] stsParams, out ErrorReason error)
		{

			string stObjNamePar = GetStringParameterValue(action, ObjectNameParam, true);
			// Placeholders in the name are resolved against the input arguments, so Execute
			// compares the stored name with the substituted text.
			stObjectName = TestDriver.Helper.SubstitutePlaceHolders(stObjNamePar, inputArgs, ObjectNameParam);

      string stParentObjPathPar = GetOptionalStringParameterValue(action, ParentObjectPathParam);
      string stParentObjectPath = TestDriver.Helper.SubstitutePlaceHolders(stParentObjPathPar, inputArgs, ParentObjectPathParam);
			// The parent is looked up here, before the factory is searched or any object exists.
			adder = CreateAdderObject(iProjectHandle, stParentObjectPath, GetOptionalBoolParameterValue(action, InsertUsingObjectManager));

			// expecting unambigous name in the information evaluated so far
			string stFactoryName = GetStringParameterValue(action, FactoryNameParam, true);
			objectFactory = FindObjectFatoryByFullName(action.Title, stFactoryName);

			// A missing or empty NumParameters yields zero creation parameters; a negative value
			// is rejected by the getter.
			int iNumParams = GetOptionalIntParameterValue(action, NumCreationParamsParam, true);
			Debug.Assert(iNumParams >= 0);
			stsParams = new string[iNumParams];
			// iterate parameter names: Parameter_0, Parameter_1...
			for (int i = 0; i < iNumParams; ++i)
			{
				stsParams[i] = GetStringParameterValue(action, NthObjectCreationParam(i), false);
			}

			// Without an ErrorReason entry, the step must succeed.
			error = ErrorReason.MustSucceed;
			string stError = GetOptionalStringParameterValue(action, ErrorReasonParam);
			if (stError != null)
			{
				error = MapErrorString(action, ErrorReasonParam, stError, Error_Reasons);
			}
		}

		ObjectAdderBase CreateAdderObject(int iProjectHandle, string stParentObjectPath, bool bAssignUsingObjectManager)
		{
			//first find the parent object node, info requested in both cases
			IMetaObjectStub optParent;
			// The object manager path needs only a parent stub, and an empty path means no parent.
			// The structured view path always asks Utilities for a view and an optional node.
			if (bAssignUsingObjectManager)
			{
				if (String.IsNullOrEmpty(stParentObjectPath))
					optParent = null;
				else
					optParent = Utilities.FindUniqueObjectByPath(iProjectHandle, stParentObjectPath);
				return new ObjectManagerObjectAdder(optParent);
			}
			else
			{
        ISVNode svn;
				IStructuredView sv = Utilities.FindUniqueSVNodeAndAccordingStructuredView(iProjectHandle, stParentObjectPath, out svn);
				Debug.Assert(sv != null);
				return new StructuredViewObjectAdder(sv, svn);
			}
		}

		IObjectFactory FindObjectFatoryByFullName(string stTestCase, string stFullName)
		{
			Debug.Assert(stFullName != null);
			// The first registered factory whose runtime type full name equals the configured text
			// is used. If none matches, a configuration exception naming FactoryName is thrown.
			foreach(IObjectFactory f in APEnvironment.ObjectMgr.ObjectFactoryManager.Factories)
				if (f.GetType().FullName == stFullName)
					return f;
			throw new MissingTestActionConfigurationEntryException(
				ErrorMessages.ObjectFactoryNotAvailable(stFullName),
				stTestCase,
				FactoryNameParam,
				TestDriver.DriverName);
		}

    /// <summary>
    /// For example, 3 gives "Parameter_3".
    /// </summary>
    internal static string NthObjectCreationParam(int iIndex)
		{
			return String.Format(CreationParameterIndexedParam, iIndex);
		}

		#endregion
    #endregion
  }
}
