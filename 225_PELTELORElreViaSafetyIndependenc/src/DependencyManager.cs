/*
 * Keeps APEnvironment's language model manager in step with project, object and compile events,
 * and feeds it the language models of library manager objects that sit under safety applications.
 * Nothing is wired up until OnAllSystemInstancesAvailable runs, and only when APEnvironment and
 * the profile use different language model managers. Engine initialization then adds the command
 * hook. Closing a project uses _projectcache, set in OnProjectClosing and consumed in
 * OnProjectClosed, to remove that project's language model. Code generation and ClearAll in one
 * manager are repeated in the other.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Registry;
using PELTELOR.ElreVia.Core.DataModel;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Core.Views;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.SafetyIndependence
{
	[TypeGuid("{12577E5D-6CB4-43AC-851D-FF3AC062B937}")]
	[SystemInterface("PELTELOR.ElreVia.SafetyIndependence.IDependencyManager")]
	public class DependencyManager : ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Handle and project captured while a project closes, so OnProjectClosed can remove that
		/// same project's language model; null when no close is pending.
		/// </summary>
		Tuple<int, IProject> _projectcache;

		public DependencyManager()
		{
			ResetProjectCache();
		}

		public void OnAllSystemInstancesAvailable()
		{
			// When both sides resolve to the same manager instance there is nothing to mirror, so
			// no event handler is registered at all.
			if (object.ReferenceEquals(APEnvironment.LanguageModelMgr, ProfileEnvironment.LanguageModelMgr))
			{
				return;
			}

			APEnvironment.ObjectMgr.ProjectClosing += new ProjectClosingEventHandler(OnProjectClosing);
			APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);
			APEnvironment.ObjectMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(OnProjectLoadFinished);
			
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);

            APEnvironment.LanguageModelMgr.AfterGenerateCode += new CompileEventHandler(OnAfterGenerateCode);
			APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnBeforeCompile);
			APEnvironment.Engine.Initialized += new EngineStateHandler(OnEngineInitialized);

			// Passes the initialization signal on to APEnvironment's manager when it needs one.
			var lmMgrInit = APEnvironment.LanguageModelMgr as ISystemInstanceRequiresInitialization;
			if (lmMgrInit != null)
			{
				lmMgrInit.OnAllSystemInstancesAvailable();
			}

			// A lazy library load in the profile manager triggers a rescan for library language
			// models, and its ClearAll is repeated on APEnvironment's manager with false.
			ProfileEnvironment.LanguageModelMgr.AfterLazyLibraryLoad += new EventHandler(OnAfterLazyLibraryLoad);
			ProfileEnvironment.LanguageModelMgr.AfterClearAll += new EventHandler(OnAfterClearAll);
		}

		/// <summary>
		/// If the command manager is not an ICommandManager3, no command hook is installed and
		/// build commands get no special handling.
		/// </summary>
		private void OnEngineInitialized()
		{
			APEnvironment.CompilerVersionMgr.UseNewestVersion = true;
			
			var cmdmgr = APEnvironment.CommandManagerOrNull;
			if (cmdmgr != null)
			{
				cmdmgr.CommandExecuting += new EventHandler<CommandExecutingEventArgs>(OnExecutingCommand);
			}
		}

		static readonly Guid CMDGUID_ACTAPP_BUILD = new Guid("{A0DA4287-64ED-459e-81F0-98AB3667A58F}");

		/// <summary>
		/// The cache is cleared first so that an earlier close never lingers; a new entry is stored
		/// only when the handle still resolves to a project.
		/// </summary>
		void OnProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			ResetProjectCache();
			var project = APEnvironment.Engine.Projects.GetProjectByHandle(e.ProjectHandle);
			if(project != null)
			{
				_projectcache = new Tuple<int, IProject>(e.ProjectHandle, project);
			}
		}

		/// <summary>
		/// A close event for a handle other than the cached one leaves the cache untouched.
		/// </summary>
		void OnProjectClosed(object sender, ProjectClosedEventArgs e)
		{
			if (_projectcache != null && _projectcache.Item1 == e.ProjectHandle)
			{
				RemoveLanguageModel(_projectcache.Item2);
				ResetProjectCache();
			}
		}

		/// <summary>
		/// Only the load of the primary project triggers the scan; other projects are ignored.
		/// </summary>
		void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null &&
				APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
			{
				PutLanguageModelIfLibmanAllObjects();
			}
		}

		void OnAfterLazyLibraryLoad(object sender, EventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				PutLanguageModelIfLibmanAllObjects();
			}
		}

		void OnAfterClearAll(object sender, EventArgs e)
		{
			APEnvironment.LanguageModelMgr.ClearAll(false);
		}

		/// <summary>
		/// Every modified object is checked; objects that are not library manager objects under a
		/// safety application fall through without effect.
		/// </summary>
		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			PutLanguageModelIfLibman(e.ProjectHandle, e.ObjectGuid);
		}

		/// <summary>
		/// Objects from projects other than the primary one are ignored, and exceptions raised by
		/// the removal are swallowed.
		/// </summary>
		void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null && e.MetaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
			{
				try
				{
					APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Runs after APEnvironment's manager has generated code for an application and repeats the
		/// generation for the same application in the profile manager. The download context is
		/// updated only when that returns true, and failures there are swallowed.
		/// </summary>
		private void OnAfterGenerateCode(object sender, CompileEventArgs e)
		{
			//safety: update CodeGeneration for device and SPL model
			bool b = ProfileEnvironment.LanguageModelMgr.GenerateCode(e.ApplicationGuid, false, false);
			if (b)
			{
				try
				{
					ProfileEnvironment.LanguageModelMgr.UpdateDownloadContextWithoutWriteContext(e.ApplicationGuid);
				}
				catch
				{
				}
			}
		}

		void OnBeforeCompile(object sender, CompileEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				PutLanguageModelIfLibmanAllObjects();
			}
		}

		/// <summary>
		/// Acts only on the command identified by CMDGUID_ACTAPP_BUILD, and only when the active
		/// application is a safety application. Its library language models are then pushed before
		/// the command proceeds.
		/// </summary>
		void OnExecutingCommand(object sender, CommandExecutingEventArgs e)
		{
			if (e.CommandGuid == CMDGUID_ACTAPP_BUILD)
			{
				IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
				Guid actApp = prj.ActiveApplication;

				if (actApp == Guid.Empty)
				{
					return;
				}

				IMetaObjectStub actAppStub = APEnvironment.ObjectMgr.GetMetaObjectStub(prj.Handle, actApp);
				if (!typeof(ISafetyApplicationObject).IsAssignableFrom(actAppStub.ObjectType))
				{
					return;
				}

				ForceLibLMResolution(actAppStub);
			}
		}

		/// <summary>
		/// Only projects with the ProvidesLanguageModel attribute are handled. A primary project
		/// clears the whole manager with true, while any other project removes only its own model
		/// by Id.
		/// </summary>
		void RemoveLanguageModel(IProject project)
		{
			if ((project != null) &&
				 project.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
			{
				if (project.Primary)
				{
					APEnvironment.LanguageModelMgr.ClearAll(true);
				}
				else
				{
					APEnvironment.LanguageModelMgr.RemoveLanguageModelOfProject(project.Id);
				}
			}
		}

		void ResetProjectCache()
		{
			_projectcache = null;
		}

		/// <summary>
		/// Reads PrimaryProject without a null check; every caller checks it first.
		/// </summary>
		void PutLanguageModelIfLibmanAllObjects()
		{
			var guids = APEnvironment.ObjectMgr.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			foreach(var guid in guids)
			{
				PutLanguageModelIfLibman(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid);
			}
		}

		/// <summary>
		/// Only the direct parent is examined, so a library manager object must sit immediately
		/// below a safety application. Its object is read, and it contributes only if it implements
		/// ILanguageModelProvider.
		/// </summary>
		void PutLanguageModelIfLibman(int projecthandle, Guid objectguid)
		{
			if(APEnvironment.ObjectMgr.ExistsObject(projecthandle, objectguid))
			{
				var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projecthandle, objectguid);
				if(typeof(ILibManObject).IsAssignableFrom(mos.ObjectType) &&
					APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, mos.ParentObjectGuid))
				{
					var mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
					if(typeof(ISafetyApplicationObject).IsAssignableFrom(mosParent.ObjectType))
					{
						object obj1 = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
                        var lmp = obj1 as ILanguageModelProvider;
                        if (lmp != null)
                        {
							APEnvironment.LanguageModelMgr.PutLanguageModel(lmp, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Covers only direct sub-objects of the safety application; the value returned through
		/// isuptodate is not used.
		/// </summary>
		void ForceLibLMResolution(IMetaObjectStub mos)
		{
			if (APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, mos.ObjectGuid) &&
				typeof(ISafetyApplicationObject).IsAssignableFrom(mos.ObjectType))
			{
				foreach (var sub in mos.SubObjectGuids)
				{
					if (APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, sub))
					{
						var mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, sub);
						if(typeof(ILibManObject).IsAssignableFrom(mosSub.ObjectType))
						{
							object libo = APEnvironment.ObjectMgr.GetObjectToRead(mosSub.ProjectHandle, mosSub.ObjectGuid).Object;
							var langmod = libo as ILanguageModelProvider;
							if (langmod != null)
							{
								APEnvironment.LanguageModelMgr.PutLanguageModel(langmod, false);
							}
						}
					}
				}
				//call IsUpToDate to force the generation/replacement of the "Bibliothek"-LM-Object for the Safety-LM belonging to the current editor
				bool isuptodate = false;
				APEnvironment.LanguageModelMgr.IsUpToDate(mos.ObjectGuid, out isuptodate);
			}
		}
	}
}
