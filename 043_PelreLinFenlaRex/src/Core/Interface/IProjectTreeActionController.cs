/*
 * Pastes under the parent with the given GUID, and a flag can suppress the upgrade dialog.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.Interface
{
    public interface IProjectTreeActionController
    {
        void Paste(Guid parentGuid);
        bool SuppressUpgradeDialog { get; set; }
    }
}
