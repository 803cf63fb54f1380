/*
 * Declares signing and validating an XmlDocument and reading its digest value through an out
 * parameter.
 */
using System.Xml;

namespace PelreLin.FwPkg.Update.Contract
{
    public interface ISignatureProtector : IContentProtector
    {
        bool UseBuiltInKey { get; }
        string KeyPath { get; }
        bool Validate(XmlDocument xmlDoc);
        bool Sign(XmlDocument xmlDoc);
        bool GetDigestValue(XmlDocument xmlDoc, out string digestValue);
    }
}
