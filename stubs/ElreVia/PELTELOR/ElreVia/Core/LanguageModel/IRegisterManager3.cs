// Stand-in of the host (IDE core) type IRegisterManager3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A register manager whose order of allocation can be changed.</summary>
    public interface IRegisterManager3 : IRegisterManager2
    {
        /// <summary>Moves the register to the index in the list of its kind.</summary>
        void MoveRegister(uint uiRegNum, RegisterType RegType, int nNewIndex);
    }
}
