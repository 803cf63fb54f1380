// Written for this build (063's own missing code): the missing half of the partial class RetainSettingAddressWorker.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.RetainSetting
{
    public partial class RetainSettingAddressWorker
    {
        /// <summary>
        /// The alignment (in bytes) of a variable's memory address: the controller's configured M address alignment
        /// (<see cref="AlignAddress"/>), or 1 where none is configured.
        /// </summary>
        private int GetGranularity(IVariable varObj)
        {
            return AlignAddress > 0 ? (int)AlignAddress : 1;
        }
    }
}
