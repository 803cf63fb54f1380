// Stand-in of the host's Subversion integration plug-in (type SvnMessageViewReporter): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>Reports the notifications of repository operations as messages of its category in the message store (and so on the console).</summary>
    public class SvnMessageViewReporter : ISvnReporter, ISvnCheckReporter
    {
        readonly SvnMessageCategory _category;

        public SvnMessageViewReporter(string stName)
        {
            _category = new SvnMessageCategory(stName);
        }

        void Add(Severity severity, string stText, int nProjectHandle = -1, Guid objectGuid = default(Guid))
        {
            ComponentManager.Singleton.GetSystemInstance<IMessageStorage>().AddMessage(_category, new SvnMessage(severity, stText, nProjectHandle, objectGuid));
        }

        public void ReportStart()
        {
        }

        public void HandleSvnNotify(ISvnNotify notify)
        {
            Add(notify.Error != null ? Severity.Error : Severity.Information, notify.Action + " " + (notify.ObjectInfo?.DisplayString ?? notify.Url?.ToString()));
        }

        public void HandleSvnProgress(long nItemsCompleted, long nItemsTotal)
        {
        }

        /// <summary>Nothing cancels an operation here.</summary>
        public bool HandleSvnCancel() => false;

        public void HandlePluginNotify(Severity severity, SvnNotificationType type, string stMessage, int nProjectHandle = -1, Guid objectGuid = default(Guid))
        {
            Add(severity, stMessage, nProjectHandle, objectGuid);
        }

        public void ReportInfo(int nProjectHandle, string stInfo) => Add(Severity.Information, stInfo, nProjectHandle);

        public void ReportError(int nProjectHandle, string stError) => Add(Severity.Error, stError, nProjectHandle);

        public void ReportError(int nProjectHandle, string stError, Guid guid) => Add(Severity.Error, stError, nProjectHandle, guid);

        public void ReportFinish(bool bSuccess, long nRevision)
        {
            Add(bSuccess ? Severity.Information : Severity.Error, bSuccess
                ? (nRevision >= 0 ? string.Format("Completed at revision {0}.", nRevision) : "Completed.")
                : "Failed.");
        }
    }
}
