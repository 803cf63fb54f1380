/*
 * Adds browsing at a fixed revision: the revision is passed by value, so only the URL comes back
 * by ref, and filtering uses either a filter cache or a delegate.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnUIServices3 : ISvnUIServices2
    {
        DialogResult BrowseRepositoryFixedRevision(IWin32Window owner, ref Uri url, ISvnRevision revision, ISvnAsynchroneousAcceptFilterCache2 filterCache);

        DialogResult BrowseRepositoryFixedRevision(IWin32Window owner, ref Uri url, ISvnRevision revision, Action<ISvnUrlAcceptFilterArgs> acceptedUrlFilter);
    }
}
