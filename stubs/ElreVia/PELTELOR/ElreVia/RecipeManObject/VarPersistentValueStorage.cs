// Stand-in of the host (IDE core) type VarPersistentValueStorage: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>Saves the actual values of a recipe's variables (the stand-in has no controller to read them from).</summary>
    public class VarPersistentValueStorage
    {
        public void SaveActualValues(int nProjectHandle, Guid objectGuid, ISignature2 signature) { }
    }
}
