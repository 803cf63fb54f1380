// Stand-in of the host (IDE core) type IAutoDeclare4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>Fourth version: whether the declaration is made by automatic refactoring.</summary>
    public interface IAutoDeclare4 : IAutoDeclare2
    {
        bool IsRefactorableOperation { get; }

        bool IsRefactoringEnabled { get; set; }
    }
}
