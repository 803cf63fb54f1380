// Stand-in of the host's Subversion integration plug-in (type SvnUIServices): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>The reporters of operations (into the message store); the stand-in has no compare, log or repository browser windows.</summary>
    public class SvnUIServices : ISvnUIServices6
    {
        static NotSupportedException NotInStandIn() => new NotSupportedException("The stand-in Subversion integration has no such window.");

        public ISvnReporter CreateSvnMessageViewReporter(string stName) => new SvnMessageViewReporter(stName);

        public ISvnCheckReporter CreateSvnCheckMessageViewReporter(string stName) => new SvnMessageViewReporter(stName);
    

        #region Members no part calls (the stand-in has no such operation)

        global::System.Windows.Forms.DialogResult global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices.BrowseRepository(global::System.Windows.Forms.IWin32Window owner, ref global::System.Uri url, ref global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, global::System.Action<global::PELTELOR.ElreVia.SubversionIntegration.ISvnUrlAcceptFilterArgs> acceptedUrlFilter) => throw NotInStandIn();
        bool global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices.Compare(global::System.Windows.Forms.IWin32Window owner, global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId objectId, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision leftRevision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision rightRevision) => throw NotInStandIn();
        bool global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices.Compare(global::System.Windows.Forms.IWin32Window owner, global::System.Uri url, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision leftRevision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision rightRevision) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices.Compare(global::System.Windows.Forms.IWin32Window owner, int nProjectHandle, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision leftRevision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision rightRevision) => throw NotInStandIn();
        long global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices.SelectRevision(global::System.Windows.Forms.IWin32Window owner, global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId objectId) => throw NotInStandIn();
        long global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices.SelectRevision(global::System.Windows.Forms.IWin32Window owner, global::System.Uri url) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices.ShowLog(global::System.Windows.Forms.IWin32Window owner, global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId objectId) => throw NotInStandIn();
        global::System.Windows.Forms.DialogResult global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices2.BrowseRepository(global::System.Windows.Forms.IWin32Window owner, ref global::System.Uri url, ref global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnAsynchroneousAcceptFilterCache filterCache) => throw NotInStandIn();
        global::System.Windows.Forms.DialogResult global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices3.BrowseRepositoryFixedRevision(global::System.Windows.Forms.IWin32Window owner, ref global::System.Uri url, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, global::System.Action<global::PELTELOR.ElreVia.SubversionIntegration.ISvnUrlAcceptFilterArgs> acceptedUrlFilter) => throw NotInStandIn();
        global::System.Windows.Forms.DialogResult global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices3.BrowseRepositoryFixedRevision(global::System.Windows.Forms.IWin32Window owner, ref global::System.Uri url, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnAsynchroneousAcceptFilterCache2 filterCache) => throw NotInStandIn();
        bool global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices4.Compare(global::System.Windows.Forms.IWin32Window owner, global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId leftObjectId, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision leftRevision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId rightObjectId, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision rightRevision) => throw NotInStandIn();
        bool global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices4.Compare(global::System.Windows.Forms.IWin32Window owner, global::System.Uri leftUrl, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision leftRevision, global::System.Uri rightUrl, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision rightRevision) => throw NotInStandIn();
        bool global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices5.Compare(global::System.Windows.Forms.IWin32Window owner, global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId leftObjectId, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision leftRevision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId rightObjectId, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision rightRevision, bool showSingleSided) => throw NotInStandIn();
        bool global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices5.Compare(global::System.Windows.Forms.IWin32Window owner, global::System.Uri leftUrl, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision leftRevision, global::System.Uri rightUrl, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision rightRevision, bool showSingleSided) => throw NotInStandIn();
        global::System.Drawing.Icon global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices5.GetDecorationIcon(global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId objectId) => throw NotInStandIn();
        string global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices5.SelectRevisionRanges(global::System.Windows.Forms.IWin32Window owner, global::System.Uri url) => throw NotInStandIn();
        bool global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices6.Compare(global::System.Windows.Forms.IWin32Window owner, global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId leftObjectId, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision leftRevision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId rightObjectId, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision rightRevision, bool showSingleSided, bool showMarkAsResolvedButton) => throw NotInStandIn();
        bool global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices6.Compare(global::System.Windows.Forms.IWin32Window owner, global::System.Uri leftUrl, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision leftRevision, global::System.Uri rightUrl, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision rightRevision, bool showSingleSided, bool showMarkAsResolvedButton) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices6.CompareInView(global::System.Windows.Forms.IWin32Window owner, global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId leftObjectId, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision leftRevision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId rightObjectId, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision rightRevision, bool showSingleSided) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices6.CompareInView(global::System.Windows.Forms.IWin32Window owner, global::System.Uri leftUrl, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision leftRevision, global::System.Uri rightUrl, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision rightRevision, bool showSingleSided) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnUIServices6.ShowLogView(global::PELTELOR.ElreVia.SubversionIntegration.ISvnObjectId objectId) => throw NotInStandIn();

        #endregion
    }
}
