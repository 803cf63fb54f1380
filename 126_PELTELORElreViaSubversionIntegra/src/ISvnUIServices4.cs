/*
 * Adds Compare overloads that take a separate URL or object id for each side, so two different
 * items, each at its own revision, can be compared.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnUIServices4 : ISvnUIServices3
    {
        bool Compare(IWin32Window owner, Uri leftUrl, ISvnRevision leftRevision, Uri rightUrl, ISvnRevision rightRevision);

        bool Compare(IWin32Window owner, ISvnObjectId leftObjectId, ISvnRevision leftRevision, ISvnObjectId rightObjectId, ISvnRevision rightRevision);
    }
}
