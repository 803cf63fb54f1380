// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Dtm.StandIn;
using OEMFDTContainer.Runtime.Callbacks;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// The frame runtime. Its configuration names the FDT XML schema folder (directorypaths/FDTXMLSchemas; the frame's FDT
    /// folder is the folder it is in), the folder of the installed DTMs' setup files (settings/DtmSetupFolder, relative to
    /// the FDT folder) and the number of DTMs that may run at once (settings/RunningDTMLimit). Projects and the catalogue
    /// are kept through the environment's database.
    /// </summary>
    internal class RuntimeFrame : IRuntimeFrame
    {
        readonly List<FrameProject> _projects = new List<FrameProject>();

        public RuntimeFrame(string configuration)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(configuration);
            string stSchemas = Setting(doc, "directorypaths", "FDTXMLSchemas") ?? string.Empty;
            int nLast = stSchemas.TrimEnd('\\', '/').LastIndexOfAny(new[] { '\\', '/' });
            FdtFolder = nLast > 0 ? stSchemas.Substring(0, nLast) : string.Empty;
            string stSetup = Setting(doc, "settings", "DtmSetupFolder") ?? "DTMs";
            DtmSetupFolder = Path.IsPathRooted(stSetup) || FdtFolder == string.Empty ? stSetup : FdtFolder + Path.DirectorySeparatorChar + stSetup;
            int nLimit;
            RunningDtmLimit = int.TryParse(Setting(doc, "settings", "RunningDTMLimit"), NumberStyles.Integer, CultureInfo.InvariantCulture, out nLimit) ? nLimit : int.MaxValue;
            UserInfo = new UserInformation();
        }

        static string Setting(XmlDocument doc, string stSection, string stKey)
        {
            foreach (XmlNode section in doc.GetElementsByTagName(stSection))
            {
                foreach (XmlNode node in section.ChildNodes)
                {
                    XmlElement add = node as XmlElement;
                    if (add != null && add.Name == "add" && add.GetAttribute("key") == stKey)
                        return add.GetAttribute("value");
                }
            }
            return null;
        }

        /// <summary>The frame's FDT folder (where the schema folder is).</summary>
        public string FdtFolder { get; private set; }

        /// <summary>The folder of the setup files of the installed DTMs.</summary>
        public string DtmSetupFolder { get; private set; }

        public int RunningDtmLimit { get; private set; }

        public IEnvironment Environment { get; private set; }

        public ILogEventListener LogListener { get; private set; }

        public UserInformation UserInfo { get; set; }

        void CheckStarted()
        {
            if (Environment == null)
                throw new InvalidOperationException("The FDT frame runtime has not been started.");
        }

        public void Start(IEnvironment environment, UserInformation userInformation, ILogEventListener logListener)
        {
            Environment = environment ?? throw new ArgumentNullException("environment");
            LogListener = logListener;
            if (userInformation != null)
                UserInfo = userInformation;
        }

        public IDTMCatalog GetDTMCatalog(DataAccessModeEnum mode, UserInformation userInformation, ILogEventListener logListener)
        {
            CheckStarted();
            return new DtmCatalog(this, mode, logListener);
        }

        public IDTMCatalog GetDTMCatalog(DataAccessModeEnum mode, ILogEventListener logListener)
        {
            return GetDTMCatalog(mode, UserInfo, logListener);
        }

        public IFrameProject CreateProject(string projectName, IEnvironment environment, ILogEventListener logListener)
        {
            CheckStarted();
            IProjectRecord2 record = (environment ?? Environment).Database.CreateNewProjectRecord(projectName, UserInfo);
            FrameProject project = new FrameProject(this, record);
            _projects.Add(project);
            return project;
        }

        public IFrameProject OpenProject(string projectName, IEnvironment environment, DataAccessModeEnum mode, out UserInformation[] competitiveUsers, ILogEventListener logListener)
        {
            CheckStarted();
            FrameProject open = _projects.FirstOrDefault(p => p.ProjectName == projectName);
            if (open != null)
            {
                competitiveUsers = new UserInformation[0];
                return open;
            }
            IProjectRecord2 record = (environment ?? Environment).Database.GetProjectRecord(projectName, UserInfo, mode, out competitiveUsers);
            if (record == null)
                throw new InvalidOperationException("The environment holds no FDT project '" + projectName + "'.");
            FrameProject project = new FrameProject(this, record);
            project.Load();
            _projects.Add(project);
            return project;
        }

        public void DisposeRequest(bool bCleanUp)
        {
            foreach (FrameProject project in _projects.ToArray())
                project.DisposeRequest(bCleanUp);
            _projects.Clear();
        }

        internal void Forget(FrameProject project)
        {
            _projects.Remove(project);
        }

        /// <summary>The DTMs that run in all projects of the frame.</summary>
        internal int RunningDtmCount
        {
            get { return _projects.Sum(p => p.DtmList.GetRunningItems().Count); }
        }

        /// <summary>The installed DTM of the program id and its device type of the name (the first one without a name); null when it is not installed.</summary>
        internal StandInDtm CreateDtm(string progId, string deviceTypeName)
        {
            foreach (DtmSetup setup in InstalledDtms.Find(DtmSetupFolder))
            {
                if (setup.ProgId != progId)
                    continue;
                DtmDeviceTypeSetup deviceType = setup.DeviceTypes.FirstOrDefault(t => t.Name == deviceTypeName) ?? setup.DeviceTypes[0];
                return new StandInDtm(setup, deviceType);
            }
            return null;
        }

        internal void Log(LogEventTypeEnum type, string source, string message)
        {
            if (LogListener != null)
                LogListener.LogEvent(type, source, message);
        }
    }
}
