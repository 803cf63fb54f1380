// Written for this build: a plug-in that writes/reads its own tags into the redundancy connection settings service.
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.RedundancyObject;

namespace PELTELOR.ElreVia.Redundancy
{
    public interface ICustomRedundancyConnectionSettingsTagProvider
    {
        ushort VendorSpecificTagID { get; }
        void WriteCustomRedundancyConnectionSettingsTags(IComplexNodeWriter writer, IRedundancySettings settings, bool bPlc1);
        bool ReadCustomRedundancyConnectionSettingsTags(IServiceTagReader reader, ref IRedundancySettings settings);
    }
}
