// The part's own missing code (the half of Hadron.Iec61850.SendConfigurationFile that hooks the download), written for
// this build from its first half; not the vendor's own file. Compiled into 166_Hadron.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace Hadron.Iec61850
{
    public partial class SendConfigurationFile
    {
        private readonly HashSet<Guid> hookedApplications = new HashSet<Guid>();

        /// <summary>Before an application logs in, its download is hooked (once per application): the configuration file is sent before each download.</summary>
        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            AP.OnlineMgr.BeforeApplicationLogin += OnBeforeApplicationLogin;
        }

        private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            if (hookedApplications.Contains(e.ObjectGuid))
            {
                return;
            }

            if (AP.OnlineMgr.GetApplication(e.ObjectGuid) is IOnlineApplication22 application)
            {
                application.BeforeApplicationDownload += OnBeforeApplicationDownload;
                hookedApplications.Add(e.ObjectGuid);
            }
        }
    }
}
