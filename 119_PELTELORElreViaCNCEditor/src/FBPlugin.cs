using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.CNCFBInstance;


namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Loads the plug-in for managing CNC Function Blocks
	/// </summary>
	class FBPlugin
	{
		#region construction

	   /// <summary>
       /// Initializes a new FBPlugin object, loading the configured plugin
       /// </summary>
        public FBPlugin()
		{
			try {
				// Any failure here is swallowed, leaving Access null; callers of this constructor
				// must be ready for a null access interface.
				m_access = APEnvironment.CreateFBAccess();

				m_version = APEnvironment.FBAccessPlugInName.Version;
				if (m_version != m_access.Version)
				{	        	
		            ShowVersionError(m_version, m_access.Version);
				}
			}
			catch(Exception) {}
		}

        /// <summary>
        /// Initializes a new FBPlugin object, loading the plugin with matching version
        /// </summary>
        /// <param name="v">the version of the plugin to load</param>
		public FBPlugin(Version v) 
		{
			if (v == null)
                throw new ArgumentException("FBPlugin");

            PlugInName pluginInfo;
			try
			{
				// Requests the newest plugin that satisfies the version constraint, falling back
				// to the profile's configured plugin if that fails.
				m_access = ComponentManager.Singleton.InstanceFactory.CreateInstance<IFBAccess>(
                    APEnvironment.FBAccessTypeGuid, 
					new NewestBeforeVersionConstraint(v), 
                    out pluginInfo);
			}
			catch 
			{
				try 
				{
					m_access = APEnvironment.CreateFBAccess();
					pluginInfo = APEnvironment.FBAccessPlugInName;
				}
				catch(Exception)
				{
					throw;
				}
			}
			// Version reports the requested version, even when a different plugin was loaded.
			m_version = v;

			// When the loaded plugin reports a version different from the one it was registered
			// under, this mismatch is logged and the further version check is skipped.
			if (pluginInfo.Version != m_access.Version)
			{
				ShowVersionError( pluginInfo.Version, m_access.Version );
				return;
			}

            // A plugin newer than the referenced library is logged but still used.
            bool largerVersion = (m_access.Version > v);
            if (largerVersion)
                ShowVersionError2(v, m_access.Version);
		}

        private static void ShowVersionError(Version vReqested, Version vActual)
        {
            string fmt = 
                "Internal error. Tried to load version {0} of plugin CNCFunctionBlocks but got version {1} instead. Please restart ElreVia.";
            string txt = string.Format(fmt, vReqested, vActual);
            LogError(txt);
        }

        private static void ShowVersionError2(Version vReqested, Version vActual)
        {
            string fmt =
                "Internal error. Tried to load version <= {0} of plugin CNCFunctionBlocks but got version {1} instead. Please make sure that the correct version of the CNCFunctionBlocks plugin is installed.";
            string txt = string.Format(fmt, vReqested, vActual);
            LogError(txt);
        }

        private static void LogError(string stMsg)
        {
            Logging.Write(stMsg, Guid.Empty, -1, -1, 0, Severity.Error, MessageCatCNC.Inst);
        }
		#endregion

		#region properties


        /// <summary>
        /// Gets the actual access interface to the function blocks
        /// </summary>
		public IFBAccess Access
		{
			get { return m_access; }
		}
		
        /// <summary>
        /// Gets the version of the plugin, the object was initialized with
        /// </summary>
		public Version Version { get { return m_version; } }
		#endregion

		#region operations

        /// <summary>
        /// Gets the version of the CNC-Plugin as set with <code>ProfileDialog</code>
        /// </summary>
        /// <returns>null, if plugin cannot be loaded because of altered profile settings</returns>
        public static Version GetProfileVersion()
        {
            try
            {
                // Profile settings can name a plugin type that cannot be found; in that case null
                // is returned instead of throwing.
                return APEnvironment.FBAccessPlugInName.Version;
            }
            catch (TypeNotFoundException)
            {
                return null;
            }
        }
        #endregion

		#region fields
		private IFBAccess m_access;
		private Version m_version;
		#endregion		

	}
}
