// Stand-in of the host (IDE core) type IAutoDeclareInformationProvider: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>An object that gives its own auto-declare context and declarations. Implemented by object plug-ins.</summary>
    public interface IAutoDeclareInformationProvider
    {
        IAutoDeclareContext GetAutoDeclareContext();

        /// <summary>The declaration for the unknown identifier; null when the user cancelled.</summary>
        IAutoDeclare2 GetAutoDeclareInformation(IDeclarationInfo declarationInfo, string stPreselectedType);
    }
}
