// Written for this build: the device communication editor's own options (not shipped): which communication page a controller's editor shows.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal static class OptionsHelper
    {
        const string SUBKEY = "{5E6A2B14-7F0D-4C3B-9B54-3D1E2C6B8A01}";
        const string KEY_COMPAGEMODE = "ComPageMode";

        /// <summary>The communication page mode the user chose (classic unless set otherwise).</summary>
        internal static AvailableComPageModez ComPageMode
        {
            get
            {
                IOptionKey key = SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).OpenSubKey(SUBKEY);
                if (key != null && key.HasValue(KEY_COMPAGEMODE, typeof(int)))
                    return (AvailableComPageModez)(int)key[KEY_COMPAGEMODE];
                return AvailableComPageModez.Classic;
            }
            set
            {
                IOptionKey key = SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUBKEY);
                key[KEY_COMPAGEMODE] = (int)value;
            }
        }
    }
}
