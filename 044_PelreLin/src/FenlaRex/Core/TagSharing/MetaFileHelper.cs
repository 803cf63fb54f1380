/*
 * Keeps a per-project zip archive with the tgs extension beside the primary project file. The
 * archive holds the project meta info as indented JSON in the root entry Project.json, plus symbol
 * XML files stored in folders named by application GUIDs. CreateMetaFile writes or replaces the
 * JSON entry. ReloadMetaFile extracts the archive to a fresh temp folder and deserializes the JSON
 * back. UpdateTagSharingFile rewrites the JSON, drops entries for removed or unconfigured
 * applications, and adds the active application's symbol files. Paths come from GetCurrentProject,
 * so the file name and directory come back empty when no project is primary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.CommonUtilities;
using Ionic.Zip;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.Core.TagSharing
{
	public class MetaFileHelper : IMetaFileHelper
	{
		private const string META_FILE_EXTENSION = "tgs";
		private const string ROOT_FILE_Name = "Project";
		private const string ROOT_FILE_EXTENSION = "json";
		/// <summary>
		/// Shared instance handed out by Instance; it is created on the first read of that
		/// property.
		/// </summary>
		private static MetaFileHelper instance_;

		public string MetaFileName
		{
			get
			{
				return this.GetMetaFileName();
			}            
		}

		public string ProjectDirectory
		{
			get
			{
				var project = this.GetCurrentProject();
				if (project == null)
				{
					return string.Empty;
				}
				return Path.GetDirectoryName(project.Path);
			}
		}
		/// <summary>
		/// Taken from the project's Id rather than its Path, with any extension stripped; for
		/// example, an Id of Plant.project gives Plant.
		/// </summary>
		private string ProjectName
		{
			get
			{
				var project = this.GetCurrentProject();
				if (project == null)
				{
					return string.Empty;
				}
				return Path.GetFileNameWithoutExtension(project.Id);
			}
		}
		/// <summary>
		/// Name of the JSON entry at the archive root; the other methods compare entries against it
		/// to tell the meta JSON apart from symbol files.
		/// </summary>
		private string ZipFileRootName
		{
			get
			{
				return string.Format("{0}.{1}", ROOT_FILE_Name, ROOT_FILE_EXTENSION);
			}
		}
		internal static MetaFileHelper Instance
		{
			get
			{
				if(instance_ == null)
				{
					instance_ = new MetaFileHelper();
				}
				return instance_;
			}
		}

		/// <summary>
		/// MetaFileName is empty when there is no project, and File.Exists returns false for an
		/// empty path, so this reports false in that case.
		/// </summary>
		public bool MetaFileNameExist()
		{
			return File.Exists(this.MetaFileName);
		}

		/// <summary>
		/// Returns empty when the project directory is missing on disk or the project name is
		/// blank; otherwise directory C:\P and name Plant give C:\P\Plant.tgs.
		/// </summary>
		public string GetMetaFileName()
		{
			if(!Directory.Exists(this.ProjectDirectory))
			{
				return string.Empty;
			}
			if(string.IsNullOrWhiteSpace(this.ProjectName))
			{
				return string.Empty;
			}
			return Path.Combine(this.ProjectDirectory, string.Format("{0}.{1}", this.ProjectName, META_FILE_EXTENSION));
		}

		public void CreateMetaFile(string metaFile, IProjectMetaInfo currentProjectMeta)
		{
			// The JSON is serialized before the archive is opened, so the stream is ready to hand
			// to UpdateEntry.
			var memoryStream = this.ConvertProjectInfo(currentProjectMeta);
			
			// DotNetZip reads the archive if the file exists and otherwise starts a new one in
			// memory; nothing reaches disk until Save.
			using(var zip = new ZipFile(metaFile, Encoding.UTF8))
			{
				// The old JSON entry is removed before the new stream is added, so one copy
				// remains while symbol entries are left in place.
				if(zip.ContainsEntry(this.ZipFileRootName))
				{
					zip.RemoveEntry(this.ZipFileRootName);
				}

				zip.UpdateEntry(this.ZipFileRootName, memoryStream);
				zip.Save(metaFile);
			}
		}

		public bool ReloadMetaFile(string metaFile, out IProjectMetaInfo reloadedProjectMeta)
		{
			reloadedProjectMeta = null;
			// A random file name with its extension dropped gives a separate folder under the
			// system temp path for each reload.
			var tempFolder = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
			using(var zip = new ZipFile(metaFile, Encoding.UTF8))
			{
				zip.ExtractAll(tempFolder, ExtractExistingFileAction.OverwriteSilently);
			}
			
			// If the archive has no root JSON entry, the method returns false and the out value
			// stays null.
			if(File.Exists(Path.Combine(tempFolder, this.ZipFileRootName)))
			{
				using(var sw = new StreamReader(Path.Combine(tempFolder, this.ZipFileRootName)))
				{
					var hz = sw.ReadToEnd();
					var setting = new JsonSerializerSettings();
					// The converter makes members typed as IController deserialize as
					// ProjectMetaInfo.Controller, because an interface cannot be instantiated.
					setting.Converters.Add(new ControllerConverter());
					reloadedProjectMeta = JsonConvert.DeserializeObject<ProjectMetaInfo>(hz, setting);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only ArgumentException from the zip update is caught and logged here; any other
		/// exception still reaches the caller.
		/// </summary>
		public void UpdateTagSharingFile(string metaFile, IProjectMetaInfo currentProjectMeta, ProjectMetaInfo.Application activeApplication = null, string newSymbolFilename = null, List<Guid> removedGuids = null)
		{
			try
			{
				this.WrappedUpdateTagSharingFile(metaFile, currentProjectMeta, activeApplication, newSymbolFilename, removedGuids);
			}
			catch(ArgumentException ex)
			{
				APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
			}
		}

		/// <summary>
		/// ZipFile.UpdateXXX may throw ArgumentException if entry name already exists.
		/// Use a write<zip> to avoid file locked Exception.
		/// </summary>
		/// <param name="metaFile">meta file</param>
		/// <param name="currentProjectMeta">current project meta info</param>
		/// <param name="activeApplication">application to be updated, default is null</param>
		/// <param name="newSymbolFilename">new symbol file name</param>
		/// <param name="removedGuids">guids that to be removed from Zip meta file</param>
		private void WrappedUpdateTagSharingFile(string metaFile, IProjectMetaInfo currentProjectMeta, ProjectMetaInfo.Application activeApplication = null, string newSymbolFilename = null, List<Guid> removedGuids = null)
		{
			var memoryStream = this.ConvertProjectInfo(currentProjectMeta);

			using(var zip = new ZipFile(metaFile, Encoding.UTF8))
			{
				// UpdateEntry adds the JSON entry or replaces an existing one, so no prior removal
				// is needed on this path.
				zip.UpdateEntry(this.ZipFileRootName, memoryStream);

				if (removedGuids != null)
				{
					this.RemoveSymbolXmlFiles(zip, removedGuids);
				}
                
				if(activeApplication != null && !string.IsNullOrWhiteSpace(newSymbolFilename))
				{
					// The generated symbol XML and each existing symbol set file go into a folder
					// named by the application's GUID, the layout that RemoveNotExistSymbolConfig
					// later parses.
					zip.UpdateFile(newSymbolFilename, activeApplication.ObjectGuid.ToString());
				
					foreach(var symbolSet in activeApplication.SymbolConfiguration.SymbolSets)
					{
						// Symbol set file names are relative to the project directory; files not
						// present on disk are skipped without error.
						var filename = Path.Combine(this.ProjectDirectory, symbolSet.FileName);
						if (File.Exists(filename))
						{
							zip.UpdateFile(filename, activeApplication.ObjectGuid.ToString());
						}
					}
				}
				// remove not exist symbol config
				this.RemoveNotExistSymbolConfig(zip, currentProjectMeta);
				zip.Save(metaFile);
			}
		}

        /// <summary>
        /// 当项目有不存在的SymbolConfig的Guid时,从zip文件内移除
        /// </summary>
        /// <param name="zip">zipfile</param>
        /// <param name="currentProjectMeta">current meta info</param>
		private void RemoveNotExistSymbolConfig(ZipFile zip, IProjectMetaInfo currentProjectMeta)
		{
			// Names are collected first and removed after the loop, because removing entries while
			// enumerating zip.Entries would alter the collection being walked.
			var toBeRemovedFile = new List<string>();
			foreach (var entry in zip.Entries)
			{
				if (!this.ZipFileRootName.ToLower().Equals(entry.FileName.ToLower()))
				{
					Guid guid;
					// The entry's folder part is parsed as the owning application's GUID; for
					// example, <guid>/Plant.PLC.App.xml yields <guid>.
					if(!Guid.TryParse(Path.GetDirectoryName(entry.FileName), out guid))
					{
						return;
					}
					IController tubcontroller;
					ProjectMetaInfo.Application application;
					// An entry is marked when its GUID matches no application, or when that
					// application has no symbol configuration or one with an empty GUID.
					if (!currentProjectMeta.GetApplication(guid, out application, out tubcontroller))
					{
						toBeRemovedFile.Add(entry.FileName);
					}
					else if(application.SymbolConfiguration == null || application.SymbolConfiguration.ObjectGuid.Equals(Guid.Empty))
					{
						toBeRemovedFile.Add(entry.FileName);
					}
					
					// For a known application, only the generated file
					// project.controller.application.xml and files named by its symbol sets are
					// kept. The Contains check stops a name from being listed twice.
					if(application != null && tubcontroller != null)
					{
						var tscAppSymbolFilename = this.GetSymbolConfigFileName(currentProjectMeta, tubcontroller, application);
						var dirFileName = Path.GetFileName(entry.FileName);
						if (!dirFileName.ToLower().Equals(tscAppSymbolFilename.ToLower())
						    && !this.IsSymbolFileExist(dirFileName, application.SymbolConfiguration)
						    && !toBeRemovedFile.Contains(entry.FileName))
						{
							toBeRemovedFile.Add(entry.FileName);
						}
					}
				}
			}

			foreach(var removeFile in toBeRemovedFile)
			{
				zip.RemoveEntry(removeFile);
			}
		}

		/// <summary>
		/// For example, project Plant, controller PLC and application App give Plant.PLC.App.xml,
		/// the same naming OnAfterGenerateCode uses.
		/// </summary>
		private string GetSymbolConfigFileName(IProjectMetaInfo currentProjectMeta, IController controller, ProjectMetaInfo.Application application)
		{
			var projectName = currentProjectMeta.Name;
			var controllerName = controller.Name;
			var appName = currentProjectMeta.GetApplicationName(application);
			return projectName + "." + controllerName + "." + appName + ".xml";
        }

		/// <summary>
		/// 查找符号组类中是否存在文件名
		/// </summary>
		/// <returns><c>true</c>, if symbol file exist was ised, <c>false</c> otherwise.</returns>
		/// <param name="fileName">File name.</param>
		/// <param name="symbolConfig">Symbol config.</param>
		private bool IsSymbolFileExist(string fileName, ProjectMetaInfo.SymbolConfig symbolConfig)
		{
			if (symbolConfig == null)
			{
				return false;
			}
			foreach(var symbolSet in symbolConfig.SymbolSets)
			{
				// Blank symbol set names never match, and the comparison ignores case.
				if (!string.IsNullOrWhiteSpace(symbolSet.FileName) && fileName.ToLower().Equals(symbolSet.FileName.ToLower()))
				{
					return true;
				}
			}
			return false;
		}
        
		private void RemoveSymbolXmlFiles(ZipFile zip, List<Guid> removedGuids)
		{
			foreach(var guid in removedGuids)
			{
				ZipEntry ze = null;
				foreach (var entry in zip.Entries)
				{
					if (entry.FileName.ToLower().StartsWith(guid.ToString().ToLower()))
					{
						ze = entry;
					}
				}
				if(ze != null)
				{
					zip.RemoveEntry(ze.FileName);
				}
				// A second check looks for an entry named exactly by the GUID string and removes
				// it through a selection.
				if(zip.EntryFileNames.Contains(guid.ToString()))
				{
					zip.RemoveSelectedEntries(guid.ToString());
				}
			}
		}

		/// <summary>
		/// The returned stream is positioned at zero, so UpdateEntry reads the whole UTF-8 JSON
		/// from the start.
		/// </summary>
		private MemoryStream ConvertProjectInfo(IProjectMetaInfo currentProjectMeta)
		{
			var output = JsonConvert.SerializeObject(currentProjectMeta, Newtonsoft.Json.Formatting.Indented);
			return new MemoryStream(Encoding.UTF8.GetBytes(output));
		}

		/// <summary>
		/// Virtual, so a subclass can supply a project other than the engine's primary one.
		/// </summary>
		public virtual IProject GetCurrentProject()
		{
			return APEnvironment.Engine.Projects.PrimaryProject;
		}

		/// <summary>
		/// Controller converter.
		/// </summary>
		private class ControllerConverter : JsonConverter
		{
			/// <summary>
			/// Only the exact IController type matches; types that implement it are not converted.
			/// </summary>
			public override bool CanConvert(Type objectType)
			{
				var t = typeof(IController);

				return objectType == t;
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				return serializer.Deserialize(reader, typeof(ProjectMetaInfo.Controller));
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				serializer.Serialize(writer, value);
			}
		}
	}
}
