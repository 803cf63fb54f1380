// Missing vendor code (ALDARIO.Combivis.Options), written for part 086: the options of the update check.
using System;
using System.IO;
using System.Net;

namespace ALDARIO.Combivis.Options
{
    /// <summary>
    /// Options of the update: how often the automatic check runs (every 7 days by default), when
    /// it last ran, the update log, and the credentials and proxy of the update server.
    /// </summary>
    public class UpdateOptions : OptionGroup
    {
        public UpdateOptions()
            : base("ALDARIO.Combivis.Options.Update")
        {
        }

        public TimeSpan AutoCheckTimeSpan
        {
            get { return Get("AutoCheckTimeSpan", TimeSpan.FromDays(7)); }
            set { Set("AutoCheckTimeSpan", value); }
        }

        /// <summary>When the updates were last checked; DateTime.MinValue when never.</summary>
        public DateTime LastAutoUpdateDateTime
        {
            get { return Get("LastAutoUpdateDateTime", DateTime.MinValue); }
            set { Set("LastAutoUpdateDateTime", value); }
        }

        /// <summary>Whether an update run is written to <see cref="LogFilePath"/>.</summary>
        public bool LoggingEnabled
        {
            get { return Get("LoggingEnabled", false); }
            set { Set("LoggingEnabled", value); }
        }

        /// <summary>
        /// Where the update information file (the list of update components) is read from (written for part 091): a URL
        /// or file URI; by default Update/UpdateInfo.xml beside the program.
        /// </summary>
        public string ConfigPath
        {
            get { return Get("ConfigPath", new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update", "UpdateInfo.xml")).AbsoluteUri); }
            set { Set("ConfigPath", value); }
        }

        public string LogFilePath
        {
            get { return Get("LogFilePath", Path.Combine(Path.GetTempPath(), "ALDARIOUpdate.log")); }
            set { Set("LogFilePath", value); }
        }

        /// <summary>User name and password for the update server; none (null) unless set.</summary>
        public string UpdateServerUserName
        {
            get { return Get<string>("UpdateServerUserName", null); }
            set { Set("UpdateServerUserName", value); }
        }

        public string UpdateServerPassword
        {
            get { return Get<string>("UpdateServerPassword", null); }
            set { Set("UpdateServerPassword", value); }
        }

        /// <summary>The credentials for the update server, or null when no user name is set.</summary>
        public ICredentials GetUpdateFtpCredentials()
        {
            string userName = UpdateServerUserName;
            return string.IsNullOrEmpty(userName) ? null : new NetworkCredential(userName, UpdateServerPassword);
        }

        /// <summary>The proxy of the system.</summary>
        public IWebProxy GetUpdateWebProxy()
        {
            return WebRequest.DefaultWebProxy;
        }
    }
}
