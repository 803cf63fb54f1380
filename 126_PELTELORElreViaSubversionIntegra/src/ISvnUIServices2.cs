/*
 * Adds a BrowseRepository overload that takes an asynchronous accept filter cache instead of a
 * delegate, with the URL and revision passed by ref.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnUIServices2 : ISvnUIServices
    {
        DialogResult BrowseRepository(IWin32Window owner, ref Uri url, ref ISvnRevision revision, ISvnAsynchroneousAcceptFilterCache filterCache);
    }
}
