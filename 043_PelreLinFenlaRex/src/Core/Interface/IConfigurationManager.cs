using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Config elements manager public interface
    /// </summary>
    public interface IConfigurationManager
    {
        /// <summary>
        /// Config elements
        /// </summary>
        IConfigurationData ConfigData { get; }

        /// <summary>
        /// Get product version
        /// </summary>
        /// <returns></returns>
        Version GetProductVersion();
    }

    /// <summary>
    /// Config elements manager public interface 2
    /// </summary>
    public interface IConfigurationManager2 : IConfigurationManager
    {

        /// <summary>
        /// Load configuration
        /// </summary>
        IConfigurationData LoadConfiguration();

        /// <summary>
        /// Save configuration
        /// </summary>
        void SaveConfiguration();

        /// <summary>
        /// Clear all config data
        /// </summary>
        void ClearConfigData();

        /// <summary>
        /// Create archive object
        /// </summary>
        /// <returns></returns>
        bool CreateArchiveObject();

        /// <summary>
        /// Check if this is a dia project
        ///Diff with _3SProject.ProductName() for project template case 
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        bool IsDiaProject(PELTELOR.ElreVia.Core.IProject project);
    }

    /// <summary>
    /// Factory to create ConfigurationMgr
    /// </summary>
    public interface IConfigurationMgrFactory
    {
        /// <summary>
        /// Create mgr
        /// </summary>
        /// <returns></returns>
        IConfigurationManager Create();
    }
}
