using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Core.TagSharing
{
    /*
    * This class represent all methods used to interact with the meta file .dtagsharing
    * 
    * External developers can use these public methods to share tag with ISS (DranoVel) editor
    *  
    */
    public interface IMetaFileHelper
    {
        /// <summary>
        /// Name of the .dtagsharing meta file that belongs to the current project.
        /// </summary>
        string MetaFileName { get; }
        /// <summary>
        /// Folder searched for the meta file; checks and reloads look here.
        /// </summary>
        string ProjectDirectory { get; }

        /// <summary>
        /// Check si the meta file belonging to the project exist into the project directory
        /// </summary>
        bool MetaFileNameExist();

        /// <summary>
        /// Get the meta file belonging to the project
        /// </summary>
        string GetMetaFileName();
  
        /// <summary>
        /// Create a meta file if a meta file not exist
        /// </summary>
        void CreateMetaFile(string metaFile, IProjectMetaInfo currentProjectMeta);

        /// <summary>
        /// Reload the meta data from the meta file.
        /// If the file doesn't exists, currentProjectMeta is not touched
        /// </summary>
        bool ReloadMetaFile(string metaFile, out IProjectMetaInfo reloadedProjectMeta);

        /// <summary>
        /// Save the current project meta data to the meta file 
        /// </summary>
        /// <param name="metaFile">the meta file</param>
        /// <param name="currentProjectMeta">data to be saved</param>
        /// <param name="activeApplication">new active application if some changes</param>
        /// <param name="newSymbolFilename">new Symbol filename in some cases</param>
        /// <param name="removedGuids">list of removed guid if removed controllers or applications</param>
        void UpdateTagSharingFile(string metaFile,
                                 IProjectMetaInfo currentProjectMeta,
                                 ProjectMetaInfo.Application activeApplication = null,
                                 string newSymbolFilename = null,
                                 System.Collections.Generic.List<System.Guid> removedGuids = null);

        /// <summary>
        /// Current open project in DranoVel
        /// </summary>
        IProject GetCurrentProject();
    }
}
