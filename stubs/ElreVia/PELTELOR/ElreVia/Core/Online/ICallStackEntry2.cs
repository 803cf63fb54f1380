// Stand-in of the host (IDE core) type ICallStackEntry2: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ICallStackEntry2 : ICallStackEntry
    {
        /// <summary>Location of the instance the POU runs for.</summary>
        IDataLocation LocationInstance { get; }

        ulong StackPointer { get; }

        IDataLocationInformation LocationInformation { get; }
    }
}
