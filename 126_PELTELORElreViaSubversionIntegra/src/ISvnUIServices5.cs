/*
 * Adds selecting revision ranges for a URL, returned as a string, fetching an object's decoration
 * icon, and Compare overloads with a showSingleSided flag for two URLs or two object ids.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnUIServices5 : ISvnUIServices4
    {
        string SelectRevisionRanges(IWin32Window owner, Uri url);

        Icon GetDecorationIcon(ISvnObjectId objectId);

        bool Compare(IWin32Window owner, Uri leftUrl, ISvnRevision leftRevision, Uri rightUrl, ISvnRevision rightRevision, bool showSingleSided);

        bool Compare(IWin32Window owner, ISvnObjectId leftObjectId, ISvnRevision leftRevision, ISvnObjectId rightObjectId, ISvnRevision rightRevision, bool showSingleSided);
    }
}
