/*
 * Adds Compare overloads with an optional showMarkAsResolvedButton flag that defaults to false,
 * CompareInView variants for two object ids or two URLs, and a log view for one object. The
 * CompareInView methods return void, so unlike Compare they give the caller no result to check.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnUIServices6 : ISvnUIServices5
    {
        bool Compare(IWin32Window owner, Uri leftUrl, ISvnRevision leftRevision, Uri rightUrl, ISvnRevision rightRevision, bool showSingleSided, bool showMarkAsResolvedButton = false);

        bool Compare(IWin32Window owner, ISvnObjectId leftObjectId, ISvnRevision leftRevision, ISvnObjectId rightObjectId, ISvnRevision rightRevision, bool showSingleSided, bool showMarkAsResolvedButton = false);

        void CompareInView(IWin32Window owner, ISvnObjectId leftObjectId, ISvnRevision leftRevision, ISvnObjectId rightObjectId, ISvnRevision rightRevision, bool showSingleSided);

        void CompareInView(IWin32Window owner, Uri leftUrl, ISvnRevision leftRevision, Uri rightUrl, ISvnRevision rightRevision, bool showSingleSided);

        void ShowLogView(ISvnObjectId objectId);
    }
}
