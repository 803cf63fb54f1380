using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using static PelreLin.FenlaRex.Core.TagSharing.ProjectMetaInfo;

namespace PelreLin.FenlaRex.Core.TagSharing
{
    /// <summary>
    /// Metadata for the open project: controllers, their applications, symbol configs and symbol
    /// sets, found by tree node or by guid. It is also its own equality comparer.
    /// </summary>
    public interface IProjectMetaInfo: System.Collections.Generic.IEqualityComparer<IProjectMetaInfo>
    {
        #region methods

        /// <summary>
        /// Init all data : called only at the project opening
        /// </summary>
        void InitProjectData();

        /// <summary>
        /// Get controller from the node
        /// </summary>
        /// <param name="node">Node from tree object</param>
        /// <param name="controller">Controller</param>
        bool GetController(IPSNode node, out IController controller);

        /// <summary>
        /// Get controller from the device guid
        /// </summary>
        /// <param name="deviceGuid">device guid</param>
        /// <param name="controller">Controller</param>
        bool GetController(System.Guid deviceGuid, out IController controller);

        /// <summary>
        /// Get the application from the application node
        /// </summary>
        /// <param name="applicationNode">Application node from tree object</param>
        /// <param name="app">App found, null id doesn't exist</param>
        /// <param name="controller">controller of the application, null id doesn't exist</param>
        bool GetApplication(IPSNode applicationNode, out Application app, out IController controller);

        /// <summary>
        /// Get application from this guid
        /// </summary>
        /// <param name="guid">application guid</param>
        /// <param name="application">application found or null</param>
        bool GetApplication(System.Guid guid, out Application application);

        /// <summary>
        /// Get application from this guid
        /// </summary>
        /// <param name="guid">application guid</param>
        /// <param name="application">application found or null</param>
        /// <param name="controller">application parent controller or null</param>
        bool GetApplication(System.Guid guid, out Application application, out IController controller);

        /// <summary>
        /// Get symbol configuration from the object guid : this could be a controller or an application
        /// </summary>
        /// <param name="objectGuid">controller or application guid</param>
        /// <param name="symbol">return the symbol configuration</param> 
        bool GetSymbolConfig(System.Guid objectGuid, out SymbolConfig symbol);

        /// <summary>
        /// Get symbol sets from the object guid : this could be a controller or an application
        /// </summary>
        /// <param name="objectGuid">controller or application guid</param>
        /// <param name="symbolSets">return symbol sets finded or empty</param> 
        bool GetSymbolSets(System.Guid objectGuid, out System.Collections.Generic.List<SymbolSet> symbolSets);

        /// <summary>
        /// Check if this type is same to the node type
        /// </summary>
        /// <typeparam name="T">node type</typeparam>
        /// <param name="type">type to be checked</param>
        bool IsAssignableFrom<T>(System.Type type);

        /// <summary>
        /// Get the name of the application (not same of the name of its parent program object)
        /// </summary>
        /// <param name="app">application</param>
        string GetApplicationName(Application app);

        /// <summary>
        /// Get all controller nodes from the current project
        /// </summary>
        System.Collections.Generic.IList<IPSNode> GetAllControllerNodes();

        /// <summary>
        /// Get list of nodes from the current project with this type
        /// </summary>
        /// <typeparam name="T">type to search</typeparam>
        /// <param name="node">parent node where to begin the search</param>
        System.Collections.Generic.IList<IPSNode> GetAllChildren<T>(IPSNode node);

        /// <summary>
        /// Project currently open in the host; tree queries above work on this project.
        /// </summary>
        IProject GetCurrentProject();

        /// <summary>
        /// Get the guid of the root controller (not the guid belonging to an application). The id of the current controller for example
        /// </summary>
        /// <returns>guid of the root controller</returns>
        System.Guid GetRootControllerGuid(int projectHandle, System.Guid objectGuid);

        /// <summary>
        /// Get the os specific handle
        /// For new project is 0
        /// </summary>
        /// <returns>os specific handle</returns>
        int GetCurrentProjectHandle();

        /// <summary>
        /// Looks up the stub for an object guid in the current project.
        /// </summary>
        IMetaObjectStub GetMetaObjectStub(System.Guid guid);

        #endregion

        #region events

        /// <summary>
        /// Call this when the active application changed
        /// </summary>
        /// <param name="guid">active application guid</param>
        void OnActiveApplicationChanged(System.Guid guid);

        /// <summary>
        /// Call this method to remove or rename a symbol configuration
        /// </summary>
        /// <param name="objectGuid">the guid of the symbol configuration</param>
        void OnSymbolConfigModified(System.Guid objectGuid, bool applicationRenamed);

        /// <summary>
        /// Call this when an application is modified in any way (not only de symbol sets, but also the symbol config filename)
        /// </summary>
        void OnApplicationModified(System.Guid objectGuid);

        /// <summary>
        /// Call this when a controller is renamed. The list will contain th menu renamed and all associated menu
        /// </summary>
        /// <param name="objectGuid">guid of the controller to be renamed</param>
        /// <param name="newName">new name for the controller</param>
        /// <param name="guids">the new guids list of this controller</param>
        void OnControllerRenamed(System.Guid objectGuid, string newName, ref System.Collections.Generic.List<System.Guid> guids);

        /// <summary>
        /// Call this when a application is renamed. The list will contain th application renamed and all symbol config, all symbol sets
        /// </summary>
        /// <param name="objectGuid">the app guid to be renamed</param>
        /// <param name="newName">new name</param>
        /// <param name="guids">the new guids list of this application</param>
        void OnApplicationRenamed(System.Guid objectGuid, string newName, ref System.Collections.Generic.List<System.Guid> guids, IController controller = null);

        /// <summary>
        /// Call this to remove a controller or an application. 
        /// </summary>
        /// <param name="objectGuid">guid to be removed</param>
        /// <param name="guids">Th list will contain the removed guid and all the associated guids</param>
        bool Remove(System.Guid objectGuid, out System.Collections.Generic.List<System.Guid> guids);

        #endregion

        #region add objects

        /// <summary>
        /// Add a controller. If already exist then don't add and return false
        /// </summary>
        /// <param name="controller">controller to be added</param>
        /// <returns>Controller added, or False if the controller already exist</returns>
        bool Add(IController controller);

        /// <summary>
        /// Add an applicaiton. App will be added to the root controller 
        /// </summary>
        /// <param name="app">application to be added</param>
        /// <param name="parentController">If not null applications will be added to this controller instead of the root controller</param>
        bool Add(Application app, IController parentController = null);

        /// <summary>
        /// Add a synbol configuration belonging to a controller or an application
        /// </summary>
        bool Add(SymbolConfig symbolConfiguration);

        #endregion

        #region properties

        /// <summary>
        /// The project file name from the current open project in DranoVel
        /// empty if project is not currently open
        /// </summary>
        string ProjectName
        {
            // Empty, not null, when no project is open; test for empty before building file paths
            // from it.
            get;
        }

        string Name
        {
            get;
            set;
        }

        ProjectInfo Information
        {
            get;
        }

        /// <summary>
        /// List of controlleur belonging to the project
        /// </summary>
        System.Collections.Generic.List<IController> Controllers
        {
            get;
        }

        #endregion

        /// <summary>
        /// Compare with Information: this call returns project info, while UpdateInfo refreshes the
        /// stored copy.
        /// </summary>
        ProjectInfo GetProjectInfo();
        void UpdateInfo();
    }
}
