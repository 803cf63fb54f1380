/*
 * Exposes an XML signing and validation component through MEF as a content protector, passing
 * every operation to SignatureProtectorBase. It supplies only the key name and maps the
 * ISignatureProtector members onto base members.
 */
using PelreLin.FenlaRex.CommonUtilities.Protector;
using log4net;
using System.ComponentModel.Composition;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace PelreLin.FwPkg.Update
{
    [Export(typeof(Contract.IContentProtector))]
    public class SignatureProtector : SignatureProtectorBase, Contract.ISignatureProtector, Contract.IContentProtector
    {
        /// <summary>
        /// Returned by the KeyName override below; how the base uses it is decided there.
        /// </summary>
        const string KEY_NAME = "PKG_BUILDER_MANIFEST_DSIG_RSA_KEY";

        public SignatureProtector(string keyPath, string passCode) : base(keyPath, passCode)
        {
        }

        /// <summary>
        /// With no ImportingConstructor attribute, MEF builds the export through this parameterless
        /// constructor.
        /// </summary>
        public SignatureProtector() : base()
        {
        }

        protected override string KeyName => KEY_NAME;

        /// <summary>
        /// The digest and the success flag both come straight from the base TryGetDigestValue.
        /// </summary>
        public bool GetDigestValue(XmlDocument xmlDoc, out string digestValue)
        {
            return base.TryGetDigestValue(xmlDoc, out digestValue);
        }

        /// <summary>
        /// These explicit implementations are reachable only through an ISignatureProtector
        /// reference.
        /// </summary>
        bool Contract.ISignatureProtector.UseBuiltInKey => base.UseBuiltInKey;

        string Contract.ISignatureProtector.KeyPath => base.KeyPath;

        bool Contract.ISignatureProtector.Validate(XmlDocument xmlDoc)
        {
            return base.Validate(xmlDoc);
        }

        bool Contract.ISignatureProtector.Sign(XmlDocument xmlDoc)
        {
            return base.Sign(xmlDoc);
        }
    }
}
