// Missing code of part 141 (library manager editor), written for this build: what the documentation view shows — a signature or a property.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Either a signature (a POU, type or list of a library) or a property.</summary>
    internal class SignatureOrPropertyInfo
    {
        public SignatureOrPropertyInfo(ISignature signature)
        {
            Signature = signature;
        }

        public SignatureOrPropertyInfo(PropertyInfo propertyInfo)
        {
            PropertyInfo = propertyInfo;
        }

        public ISignature Signature { get; }

        public PropertyInfo PropertyInfo { get; }
    }
}
