using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PlcLogicObject;
using System;

namespace PelreLin.FenlaRex.CompileInfoReload
{
	/// <summary>	
	/// Objects helper.	
	/// </summary>
	public static class ObjectsHelper
	{
		/// <summary>		
		/// Gets meta object stub root which can be the device node, Plc Logic, Application.		
		/// </summary>		
		/// <param name="projectHandle">Project handle.</param>		
		/// <param name="objectGuid">Object GUID.</param>		
		/// <returns>Meta object stub.</returns>
		public static IMetaObjectStub GetHostStub(int projectHandle, Guid objectGuid)
		{
			// An empty GUID or an unknown object gives null.
			if (objectGuid != Guid.Empty)
			{
				if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
				{
					IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
					// Walks up to the top-level object, the device node.
					while (metaObject.ParentObjectGuid != Guid.Empty)
					{
						metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, metaObject.ParentObjectGuid);
					}
					return metaObject;
				}
			}
			return null;
		}

		/// <summary>		
		/// Gets application name.		
		/// </summary>
		/// <param name="projectHandle">Project handle</param>		
		/// <param name="applicationGuid">Application GUID.</param>		
		/// <returns>Appliaction name.</returns>		
		public static string GetApplicationName(int projectHandle, Guid applicationGuid)
		{
			// Builds a dotted name from parents up to, not including, the PLC logic node.
			IMetaObjectStub app = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, applicationGuid);
			string name = app.Name;
			while (app.ParentObjectGuid != Guid.Empty)
			{
				IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(app.ProjectHandle, app.ParentObjectGuid);
				if (typeof(IPlcLogicObject).IsAssignableFrom(parent.ObjectType))
				{
					break;
				}
				if ((!CompilerVersions.GE_V35_10_0) || (!typeof(IDeviceApplication).IsAssignableFrom(parent.ObjectType)))
				{
					name = parent.Name + '.' + name;
				}
				app = parent;
			}
			return name;
		}

		/// <summary>		
		/// Gets currently selected application from the tree view.		
		/// </summary>		     
		/// <returns>The GUID of the selected application. Return System.Guid.Empty if there is no application selected.</returns>		
		public static Guid GetSelectedApplication()
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			// Exactly one selected node of application type is required.
			if ((project == null) || (project.SelectedSVNodes == null) ||
				(project.SelectedSVNodes.Length != 1) || !typeof(IApplicationObject).IsAssignableFrom(project.SelectedSVNodes[0].ObjectType))
			{
				return Guid.Empty;
			}
			return project.SelectedSVNodes[0].ObjectGuid;
		}

		/// <summary>		
		/// Gets currently active application.		
		/// </summary>
		/// <returns>The GUID of the selected application. Return System.Guid.Empty if there is no application selected.</returns>		
		public static Guid GetActiveApplication()
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
			{
				return Guid.Empty;
			}
			return project.ActiveApplication;
		}
	}
}
