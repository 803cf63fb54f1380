/*
 * Reacts to host engine events by keeping an in-memory ProjectMetaInfo in step with the project
 * and writing it to the tag-sharing archive through an IMetaFileHelper. The meta info is built
 * lazily by GetProjectMetaInfo and cached in _currentProjectMeta. A project switch, a device
 * update, or a save under a new name or folder clears the cache, so the next access rebuilds the
 * meta info. After a project loads, InitMetaData either merges symbol configuration from an
 * existing archive or creates a new one, and records the directory that OnSaved compares against.
 * The object events change the meta info, then rewrite the archive along with any removed GUIDs or
 * the generated symbol file.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using PelreLin.FenlaRex.CommonUtilities;
using System.Linq;

namespace PelreLin.FenlaRex.Core.TagSharing
{
    public class TagSharingService
    {
        public const string SYMBOL_FILE_EXTENSION = "xml";

        /// <summary>
        /// Cached meta info; null means the next read of CurrentProjectMeta builds and initializes
        /// a new one.
        /// </summary>
        private IProjectMetaInfo _currentProjectMeta;
        private IMetaFileHelper FileHelper
        {
            get
            {
                return this.GetMetaFileHelper();
            }
        }

        /// <summary>
        /// Every read goes through GetProjectMetaInfo, so setting the field to null is enough to
        /// force a rebuild.
        /// </summary>
        private IProjectMetaInfo CurrentProjectMeta
        {
            get
            {
                return this.GetProjectMetaInfo();
            }
        }
        /// <summary>
        /// Directory recorded at the last successful load or save; OnSaved compares it to detect a
        /// save into another folder.
        /// </summary>
        private string ProjectDirectory { get; set; }

        /// <summary>
        /// When true, InitMetaData creates a new archive even if one exists; InitMetaData always
        /// resets it to false afterwards.
        /// </summary>
        public bool IsCreating { get; set; }

        public void OnPrimaryProjectSwitched()
        {
            this._currentProjectMeta = null;
        }

        public void OnProjectLoadFinished()
        {
            this.InitMetaData();
        }

        private void InitMetaData()
        {
            try
            {
                // An existing archive is only read here, to copy its symbol configuration into the
                // freshly built meta info; it is not rewritten on this path.
                if(this.FileHelper.MetaFileNameExist() && !this.IsCreating)
                {
                    IProjectMetaInfo existProjectMeta;
                    if(this.FileHelper.ReloadMetaFile(this.FileHelper.MetaFileName, out existProjectMeta))
                    {
                        this.ReloadSymbolConfig(existProjectMeta, this.CurrentProjectMeta);
                    }
                }
                else
                {
                    this.FileHelper.CreateMetaFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta);
                }
                // Reached only when no exception occurred; on failure the previous directory stays
                // and the error is logged with an empty source name.
                this.ProjectDirectory = this.FileHelper.ProjectDirectory;
            }
            catch(Exception ex)
            {
                APEnvironment.LogWrapper.Error("", ex.Message);
            }
            finally
            {
                this.IsCreating = false;
            }
        }

        public void OnDeviceUpdated()
        {
            // Clearing the cache first makes InitMetaData rebuild the meta info from the updated
            // devices; the following update then writes that rebuilt state.
            this._currentProjectMeta = null;
            this.InitMetaData();
            this.FileHelper.UpdateTagSharingFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta);
        }

        public void OnObjectRenamed(int projectHandle, Guid guid, string newName)
        {
            var updated = false;
            // Filled by the rename handlers with GUIDs whose archive entries must be dropped.
            List<Guid> removedGuids = new List<Guid>();
            var node = this.FindNode(projectHandle, guid);
            if (node == null)
            {
                return;
            }

            // Controllers are checked first, so a node matching both checks is handled only as a
            // controller.
            if (this.IsController(node))
            {
                this.CurrentProjectMeta.OnControllerRenamed(guid, newName, ref removedGuids);
                updated = true;
            }
            else if(this.IsAssignableFrom<IApplicationObject>(node.ObjectType))
            {
                this.CurrentProjectMeta.OnApplicationRenamed(guid, newName, ref removedGuids);
                updated = true;
            }

            if(updated)
            {
                this.FileHelper.UpdateTagSharingFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta, null, null, removedGuids);
            }
        }

        protected virtual bool IsAssignableFrom<T>(Type type)
        {
            return typeof(T).IsAssignableFrom(type);
        }

        public void OnObjectModified(int projectHandle, Guid guid)
        {
            var updated = false;
            var node = this.FindNode(projectHandle, guid);
            if (node == null)
            {
                return;
            }

            // The three checks are independent. A node matching several types runs each handler,
            // but the archive is written only once.
            if(this.IsAssignableFrom<IApplicationObject>(node.ObjectType))
            {
                this.CurrentProjectMeta.OnApplicationModified(node.ObjectGuid);
				updated = true;
            }
			if (this.IsAssignableFrom<ISymbolConfigObject14>(node.ObjectType))
			{
				this.CurrentProjectMeta.OnSymbolConfigModified(node.ObjectGuid, false);
				updated = true;
			}
			if(this.IsAssignableFrom<IProjectInfoObject4>(node.ObjectType))
			{
				this.CurrentProjectMeta.UpdateInfo();
				updated = true;
			}
            
            if(updated)
            {
                this.FileHelper.UpdateTagSharingFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta);
            }
        }

        public void OnObjectRemoved(Guid guid)
        {
            List<Guid> removedGuids;
            // The archive is rewritten only when Remove reports a change, and it receives the
            // GUIDs whose entries must be purged.
            if(this.CurrentProjectMeta.Remove(guid, out removedGuids))
            {
                this.FileHelper.UpdateTagSharingFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta, null, null, removedGuids);
            }
        }

        public void OnObjectAdded(int projectHandle, Guid guid)
        {
            var node = this.FindNode(projectHandle, guid);
            if (node == null)
            {
                return;
            }

            IController controller;
            // If the node is a controller but GetController or Add fails, control falls through to
            // the application and symbol configuration checks.
            if(this.IsController(node) && this.CurrentProjectMeta.GetController(node, out controller) && this.CurrentProjectMeta.Add(controller))
            {
                this.FileHelper.UpdateTagSharingFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta);
            }
            else
            {
                ProjectMetaInfo.Application application;
                ProjectMetaInfo.SymbolConfig symbolConfig;
	            IController application_belongs_to_controller;
                if (this.IsAssignableFrom<IApplicationObject>(node.ObjectType) && this.CurrentProjectMeta.GetApplication(node, out application, out application_belongs_to_controller) && this.CurrentProjectMeta.Add(application))
                {
                    this.FileHelper.UpdateTagSharingFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta);
                }
                else
				if (this.IsAssignableFrom<ISymbolConfigObject14>(node.ObjectType) && this.CurrentProjectMeta.GetSymbolConfig(node.ObjectGuid, out symbolConfig) && this.CurrentProjectMeta.Add(symbolConfig))
                {
					this.FileHelper.UpdateTagSharingFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta);
                }
            }
        }

        public void OnActiveApplicationChanged(IProject project)
        {
            this.CurrentProjectMeta.OnActiveApplicationChanged(project.ActiveApplication);
            this.FileHelper.UpdateTagSharingFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta);
        }

        public void OnAfterCompile(Guid guid)
        {
            ProjectMetaInfo.Application application;
            // Applications not in the meta info, or without symbol configuration, end the handler
            // without a write.
            if (!this.CurrentProjectMeta.GetApplication(guid, out application))
            {
                return;
            }

            if (application.SymbolConfiguration == null)
            {
                return;
            }

            application.SymbolConfiguration.Compiled = true;
            // No symbol file name is passed here, so the helper rewrites the JSON but adds no
            // symbol files; it adds them only when both the application and a file name are given.
            this.FileHelper.UpdateTagSharingFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta, application);
        }

        public void OnAfterGenerateCode(Guid guid)
        {
	        IController belongto_controller;
	        ProjectMetaInfo.Application application;
            if(!this.CurrentProjectMeta.GetApplication(guid, out application, out belongto_controller))
            {
                return;
            }

            var controllerName = belongto_controller.Name;
            var projectName = this.CurrentProjectMeta.Name;
            var applicationName = this.CurrentProjectMeta.GetApplicationName(application);
	        // For example, Plant, PLC and App give Plant.PLC.App.xml, the name
	        // RemoveNotExistSymbolConfig keeps in the archive.
	        var symbolFilename = projectName + "." + controllerName + "." + applicationName + ".xml";
            var newSymbolFilename = Path.Combine(this.FileHelper.ProjectDirectory, symbolFilename);

            var symbolFileExists = FileExists(newSymbolFilename);
            // Nothing is written if the generated file is absent or the application has no symbol
            // configuration.
            if (symbolFileExists && application.SymbolConfiguration != null)
            {
                // The file name is recorded only for a symbol configuration with a non-empty GUID;
                // RemoveNotExistSymbolConfig drops entries of one with an empty GUID.
                if (!application.SymbolConfiguration.ObjectGuid.Equals(Guid.Empty))
                {
                    application.SymbolConfiguration.FileName = symbolFilename;
                }

                application.SymbolConfiguration.ChangedAfterCodeGenerated = false;
                List<ProjectMetaInfo.SymbolSet> symbolSets;
                // Symbol sets are refreshed when GetSymbolSets finds them. Then each set whose own
                // file exists gets that name; for example, set Alarms gives
                // Plant.PLC.App.Alarms.xml.
                if(this.CurrentProjectMeta.GetSymbolSets(application.SymbolConfiguration.ObjectGuid, out symbolSets))
                {
                    application.SymbolConfiguration.SymbolSets = symbolSets;
                }
                foreach(var item in application.SymbolConfiguration.SymbolSets)
                {
                    var xmlFile = projectName + "." + controllerName + "." + applicationName + "." + item.SymbolSetName + ".xml";
                    if (FileExists(Path.Combine(this.FileHelper.ProjectDirectory, xmlFile)))
                    {
                        item.FileName = xmlFile;
                    }
                }
                // Passing both the application and the full path makes the helper copy the
                // generated XML and the existing set files into the application's GUID folder.
                this.FileHelper.UpdateTagSharingFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta, application, newSymbolFilename);
            }
        }

        protected virtual bool FileExists(string fullName)
        {
            return File.Exists(fullName);
        }

        public void OnAfterApplicationDownload()
        {
            var project = this.GetPrimaryProject();
            if (project == null)
            {
                return;
            }
            ProjectMetaInfo.Application application;
            // Works on the project's active application; a missing primary project or an unknown
            // application ends the handler without writing.
            if(!this.CurrentProjectMeta.GetApplication(project.ActiveApplication, out application))
            {
                return;
            }

            if (application.SymbolConfiguration != null)
            {
                application.SymbolConfiguration.Compiled = true;
                application.SymbolConfiguration.Downloaded = true;
                application.SymbolConfiguration.ChangedAfterCodeGenerated = false;
            }
            // The archive is rewritten even when the application has no symbol configuration to
            // mark.
            this.FileHelper.UpdateTagSharingFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta);
        }

        public void OnSaved()
        {
            try
            {
                // Leaves early when any name or directory is blank, such as before InitMetaData
                // has recorded a directory.
                if (string.IsNullOrWhiteSpace(this.ProjectDirectory) || string.IsNullOrWhiteSpace(this.CurrentProjectMeta.Name) ||
                    string.IsNullOrWhiteSpace(this.FileHelper.ProjectDirectory) || string.IsNullOrWhiteSpace(this.CurrentProjectMeta.ProjectName))
                {
                    return;
                }
                // If Name and ProjectName agree ignoring case, and the recorded directory equals
                // the current one, the save moved or renamed nothing and no new archive is needed.
                if (this.CurrentProjectMeta.Name.ToLower().Equals(this.CurrentProjectMeta.ProjectName.ToLower()) &&
                  this.ProjectDirectory.ToLower().Equals(this.FileHelper.ProjectDirectory.ToLower()))
                {
                    return;
                }
                // Dropping the cache gives the new archive rebuilt meta info, and recording the
                // directory lets the next save compare against the new location.
                this._currentProjectMeta = null;
                this.FileHelper.CreateMetaFile(this.FileHelper.MetaFileName, this.CurrentProjectMeta);
                this.ProjectDirectory = this.FileHelper.ProjectDirectory;
            }
            catch(Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            }
        }

        protected virtual bool IsController(PELTELOR.ElreVia.Core.Objects.IPSNode node)
        {
            // A node counts as a controller when its GUID matches any node in the list of
            // controller nodes.
            return APEnvironment.PSHelper.GetAllControllerNodes().Any(c => c.ObjectGuid.Equals(node.ObjectGuid));
        }

		protected void ReloadSymbolConfig(IProjectMetaInfo existProjectMeta, IProjectMetaInfo currentProjectMeta)
		{
			// For a controller and application present in both, matched by GUID, the stored symbol
			// configuration replaces the current one in three cases: the current one is null, has
			// an empty GUID, or has the same GUID as the stored one. A different non-empty GUID
			// keeps the current one.
			existProjectMeta.Controllers.ForEach((ec) =>
			{
				var controller = currentProjectMeta.Controllers.FirstOrDefault(c => c.ObjectGuid.Equals(ec.ObjectGuid));
				if(controller != null)
				{
					ec.Applications.ForEach((ea) =>
					{
						var application = controller.Applications.FirstOrDefault(a => a.ObjectGuid.Equals(ea.ObjectGuid));

						if (application != null)
						{
							if(application.SymbolConfiguration == null || application.SymbolConfiguration.ObjectGuid.Equals(Guid.Empty) || (ea.SymbolConfiguration != null && application.SymbolConfiguration.ObjectGuid.Equals(ea.SymbolConfiguration.ObjectGuid)))
							{
								application.SymbolConfiguration = ea.SymbolConfiguration;
							}
						}
					});
                }
			});
		}

        protected virtual IMetaFileHelper GetMetaFileHelper()
        {
            return MetaFileHelper.Instance;
        }

        public virtual IPSNode FindNode(int projectHandle, Guid guid)
        {
            return APEnvironment.PSHelper.FindNode(guid, projectHandle);
        }

        protected virtual IProject GetPrimaryProject()
        {
            return APEnvironment.Engine.Projects.PrimaryProject;
        }

        /// <summary>
        /// InitProjectData fills the new instance, so the first read after the cache is cleared
        /// does this work.
        /// </summary>
        protected virtual IProjectMetaInfo GetProjectMetaInfo()
        {
            if (this._currentProjectMeta == null)
            {
                this._currentProjectMeta = new ProjectMetaInfo();
                this._currentProjectMeta.InitProjectData();
            }
            return this._currentProjectMeta;
        }
    }
}
