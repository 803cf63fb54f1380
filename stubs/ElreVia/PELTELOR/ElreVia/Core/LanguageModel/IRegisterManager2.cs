// Stand-in of the host (IDE core) type IRegisterManager2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A register manager that can be copied for a trial generation.</summary>
    public interface IRegisterManager2 : IRegisterManager
    {
        /// <summary>A new manager with copies of the registers (same use counts).</summary>
        IRegisterManager CreateClone();

        /// <summary>Takes back from the copy which registers were used.</summary>
        void RemoveClone(IRegisterManager RegManClone);
    }
}
