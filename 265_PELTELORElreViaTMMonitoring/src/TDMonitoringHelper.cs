using System;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TMMonitoring
{
	/// <summary>
	/// This class serves as a helper used by all the monitoring driver classes.
	/// </summary>
	internal abstract class TDMonitoringHelper
	{
		#region Methods

        /// <summary>
        /// Creates a test data access object for the given test action.
        /// </summary>
        /// <param name="action">A test action.</param>
        /// <returns>A test data access object for the test action.</returns>
        internal static ITestDataAccess CreateDataWrapper(ITestAction action)
        {
            ITestDataAccess data = APEnvironment.CreateTestDataAccess();
            data.TestAction = action;
            return data;
        }

		/// <summary>
		/// Reads the variable path from the action's "SReadVariable" setting; the model classes
		/// persist that same key, so they must stay in step.
		/// </summary>
		internal static IOnlineVarRef CreateOnlineVarRef(ITestAction action)
		{
			// Is there a variable declared in the configuration the action belongs to?
			return CreateOnlineVarRef(action.Configuration["SReadVariable"].Value);
		}

		/// <summary>
		/// Validation runs before the watch is created so that a bad path or a logged-out
		/// application is reported with its own message instead of a generic watch failure.
		/// </summary>
		internal static IOnlineVarRef CreateOnlineVarRef(string stExpression)
		{
			// Check if the specified variable is valid.
            IVarRef pVarRef = CheckVariable(stExpression);

			// Check if the application is currently in online state.
			CheckOnlineState(pVarRef);

			// Create the online varref.
			IOnlineVarRef pOnlineVarRef = null;
			// Every exception here, including the null-result one thrown just below, is rewrapped
			// once with the expression text prepended.
			try
			{
				pOnlineVarRef = APEnvironment.OnlineMgr.CreateWatch(pVarRef);
				if (pOnlineVarRef == null)
				{
					throw new TestFailedException("Unknown failure while monitoring.");
				}
			}
			catch (Exception e)
			{
				throw new TestFailedException("Failed to create an online varref for '" + stExpression + "': " + e.Message);
			}

			return pOnlineVarRef;
		}

        /// <summary>
        /// Expects at least two dots, as in "Dev.App.PLC_PRG.x": "Dev" is the device, "App" the
        /// application. With fewer dots, the device or application part is empty and a
        /// configuration error is raised.
        /// </summary>
        internal static IVarRef CheckVariable(string stExpression)
        {
            IVarRef pVarRef = null;

			// As the specified path have to contain something like device.application we have to cut out this
			// part, to get the application name for a general check if the application exists.
			// Example: "TestDevice.TestApplication < PLC_PRG.start"
			int nDeviceDot = stExpression.IndexOf(".");
			string stDevice = nDeviceDot < 0 ? string.Empty : stExpression.Substring(0, nDeviceDot);
			// Skips the device name and its dot; "Dev.App.x" leaves "App.x".
			string stCutOfExpression = nDeviceDot < 0 ? string.Empty : stExpression.Substring(stDevice.Length + 1);
            int nApplicationDot = stCutOfExpression.IndexOf(".");
            string stApplication = nApplicationDot < 0 ? string.Empty : stCutOfExpression.Substring(0, nApplicationDot);

			// A leading dot or two adjacent dots yields an empty part, as with ".App.x" or
			// "Dev..x".
			if (stDevice.Equals(string.Empty) || stApplication.Equals(string.Empty))
			{
				// Missing device or application.
				throw new TestFailedException("Configuration error: The path to the variable must contain the device and the application name");
			}
			else
			{
                string stTotal = stDevice + "." + stApplication;
                if (APEnvironment.LanguageModelManager.GetApplicationGuidByName(stTotal) == Guid.Empty)
                {
					// Application not found.
					throw new TestFailedException("The application " + stTotal + " has not been found.");
				}
			}

			// Check if the variable is valid.
			try
			{
				// Only the "Application not found." message is turned into a test failure; any
				// other exception from this check is swallowed, and the code goes on to
				// GetVarReference.
				APEnvironment.LanguageModelManager.GetVariable(stExpression, true);
			}
			catch (Exception e)
			{
				if (e.Message.Equals("Application not found."))
				{
					throw new TestFailedException("Variable not found, the application must be compiled and online for this operation.");
				}
			}

            // Matches on the exception message text, so a change to that wording upstream would
            // fall through to the null check below.
            try
            {
                pVarRef = APEnvironment.LanguageModelManager.GetVarReference(stExpression);
            }
            catch (Exception e)
            {
                if (e.Message.Equals("Application not found."))
                {
                    throw new TestFailedException("The application must be online for this operation.");
                }
            }

			if (pVarRef == null)
			{
				throw new TestFailedException("The application must be online for this operation.");
			}

            return pVarRef;
        }

		/// <summary>
		/// Unlike CreateOnlineVarRef, this does no path or online check and can return null without
		/// throwing.
		/// </summary>
		internal static IOnlineVarRef CreateWatch(IVarRef varref, String stExpression = null)
		{
			try
			{
				return APEnvironment.OnlineMgr.CreateWatch(varref);
			}
			catch (Exception)
			{
				throw new TestFailedException("Failed to create an online varref for '" + stExpression);
			}
		}

		internal static IConverterFromIEC GetConverterFromIEC()
		{
			IConverterFromIEC pConverter = APEnvironment.LanguageModelManager.GetConverterFromIEC();
			if (pConverter == null)
			{
				throw new TestFailedException("Internal error. Failed to get an IECConverter.");
			}
			return pConverter;
		}

		/// <summary>
		/// A null online application is not treated as an error; only an application that is found
		/// and not logged in fails.
		/// </summary>
		internal static void CheckOnlineState(IVarRef varref)
		{
			// Is the application logged in?
			IOnlineApplication pOnlineApp = APEnvironment.OnlineMgr.GetApplication(varref.ApplicationGuid);
			if (pOnlineApp != null)
			{
				if (!pOnlineApp.IsLoggedIn)
				{
					throw new TestFailedException("The application must logged in for this operation.");
				}
			}
		}

		/// <summary>
		/// First tries the dotted parts as a path; only an undotted name gets a second lookup by
		/// the plain name. Returns null when there is no primary project.
		/// </summary>
		internal static IMetaObjectStub FindDeviceObject(String stName)
		{
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject == null)
				return null;

			String[] parts = stName.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
			Guid[] objects = APEnvironment.ObjectMgr.GetAllObjects(primaryProject.Handle, parts);
			IMetaObjectStub pDevice = FindDeviceObject(primaryProject.Handle, objects);
			if (pDevice == null && !stName.Contains("."))
			{
				objects = APEnvironment.ObjectMgr.GetAllObjects(primaryProject.Handle, stName);
				pDevice = FindDeviceObject(primaryProject.Handle, objects);
			}

			return pDevice;
		}

		/// <summary>
		/// returns the path of the selected device (device name preceded by path of parent device(s) and separated by '.')
		/// </summary>
		/// <returns>path of selected device</returns>
		internal static String GetCurrentPath()
		{
			IDeviceObject selectedDevice = GetSelectedDevice();
			if (selectedDevice != null)
			{
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				return APEnvironment.ObjectMgr.GetDottedFullName(primaryProject.Handle, selectedDevice.MetaObject.ObjectGuid);
			}
			return String.Empty;
		}

		internal static IDeviceObject GetSelectedDevice()
		{
			ISVNode[] nodes = GetSelectedNodes();
			// Only the first selected node is used; multiple selection ignores the rest.
			if (nodes != null && nodes.Length >= 1)
			{
				ISVNode node = nodes[0];
				return GetDevice(node.ProjectHandle, node.ObjectGuid);
			}
			return null;
		}

		internal static IDeviceObject2 GetDevice(int projectHandle, Guid guid)
		{
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
			// Returns null for any selected object that is not a device.
			if (typeof(IDeviceObject2).IsAssignableFrom(metaObjectStub.ObjectType))
			{
				IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
				if (objectToRead != null)
				{
					return (IDeviceObject2)objectToRead.Object;
				}
			}
			return null;
		}

		internal static ISVNode[] GetSelectedNodes()
		{
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject != null)
				return primaryProject.SelectedSVNodes;
			return null;
		}

		/// <summary>
		/// Returns the first listed object whose type is a device, so the order of the guid array
		/// decides among several matches.
		/// </summary>
		private static IMetaObjectStub FindDeviceObject(Int32 nProjectHandle, Guid[] objectGuids)
		{
			foreach (Guid objectGuid in objectGuids)
			{
				IMetaObjectStub object2 = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(object2.ObjectType))
				{
					return object2;
				}
			}
			return null;
		}

		#endregion // Methods
	}
}
