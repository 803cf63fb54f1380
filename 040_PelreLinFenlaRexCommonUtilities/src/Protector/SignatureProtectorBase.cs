/*
 * Signs and verifies XML documents with enveloped RSA XML digital signatures. The key source is
 * fixed at construction: a PFX certificate opened with a passcode, or, when no passcode is given,
 * a named key container chosen by KeyName. Sign appends one Signature element under the document
 * element. Validate needs exactly one Signature and checks it against an embedded X509
 * certificate, or else against the key in KeyInfo. TryGetDigestValue reads the digest without
 * checking anything, and failures surface as SignatureProtectorException.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Xml;

namespace PelreLin.FenlaRex.CommonUtilities.Protector
{
    /// <summary>
    /// A generic XML signature protector based on RSA algorithm,
    /// using either a PFX certificate loaded with a passcode or an internal key.
    /// </summary>
    public class SignatureProtectorBase : IDisposable
    {
        // XML dsig parameters
        private const string SIGNATURE_ELEM = "Signature";
        /// <summary>
        /// Bound to the XML-DSig namespace, so the formatted XPath becomes
        /// "descendant::dsig:SignedInfo/dsig:Reference/dsig:DigestValue".
        /// </summary>
        private const string NSPREFIX = "dsig";
        // XML dsig xpath to the digest value.There may be multi-reference value signature protected scenarios
        private const string DIGEST_VALUE_XPATH = "descendant::{0}:SignedInfo/{0}:Reference/{0}:DigestValue";

        /// <summary>
        /// While this is null, Sign uses the key container instead of a certificate.
        /// </summary>
        private X509Certificate2 _certificate = null;
        private bool _disposed;

        /// <summary>
        /// Initialize the protector with the given PFX cert file path and passcode
        /// </summary>
        /// <param name="keyPath">An absolute or relative path to the PFX cert used as the sign/verification key</param>
        /// <param name="passCode">the passcode of the PFX cert</param>
        public SignatureProtectorBase(string keyPath, string passCode)
        {
            // A null or empty passcode makes keyPath ignored; KeyPath stays null, so UseBuiltInKey
            // is true.
            if (string.IsNullOrEmpty(passCode))
            {
                //use internal key 
                this.KeyPath = null;
                _certificate = null;
                return;
            }

            this.Initialize(keyPath, passCode);
        }

        /// <summary>
        /// Initialize the protector with internal key
        /// </summary>
        public SignatureProtectorBase()
        {
        }

        /// <summary>
        /// Initialize the protector using the given certificate
        /// </summary>
        /// <param name="keyPath">an absolute or relative path to the PFX cert</param>
        /// <param name="passcode">the passcode of the PFX cert</param>
        private void Initialize(string keyPath, string passcode)
        {
            this.KeyPath = keyPath;
            // The passcode is copied char by char into a SecureString for the X509Certificate2
            // constructor.
            SecureString passwd = new SecureString();
            foreach (var c in passcode)
                passwd.AppendChar(c);
            try
            {
                _certificate = new X509Certificate2(keyPath, passwd);                
            }
            catch (Exception e)
            {
                // A missing file or a wrong passcode surfaces here, with the underlying message
                // copied into the text.
                throw new SignatureProtectorException(string.Format("Failed to load certificate: {0}", e.Message));
            }
        }


        public string KeyPath { get; private set; }

        /// <summary>
        /// This is true for both the parameterless constructor and an empty passcode.
        /// </summary>
        public bool UseBuiltInKey => string.IsNullOrEmpty(this.KeyPath);

        /// <summary>
        /// Try to get the digest/hash value from the digital signature section for the given XML document
        /// </summary>
        /// <param name="xmlDoc">an XmlDocument</param>
        /// <param name="digestValue">the digest/hash value if this method returns true</param>
        /// <returns>true if the digest/hash value was successfully retrieved, otherwise false</returns>
        public bool TryGetDigestValue(XmlDocument xmlDoc, out string digestValue)
        {
            digestValue = null;
            if (xmlDoc == null)
                return false;

            // This changes the caller's document, so later loads and saves keep whitespace, and a
            // whitespace change would alter the signed digest.
            xmlDoc.PreserveWhitespace = true;

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
            nsmgr.AddNamespace(NSPREFIX, SignedXml.XmlDsigNamespaceUrl);

            // The element is matched by local tag name in any namespace, and only the first is
            // used; an out-of-range index on XmlNodeList gives null, which the next check handles.
            XmlNode node = xmlDoc.GetElementsByTagName(SIGNATURE_ELEM)[0];

            if (node == null)
                return false;

            string xpath = string.Format(DIGEST_VALUE_XPATH, NSPREFIX);
            // With several References, the first DigestValue in document order is returned.
            XmlNode valueNode = node.SelectSingleNode(xpath, nsmgr);

            if (valueNode != null)
            {
                digestValue = valueNode.InnerText;
                // An empty DigestValue returns false, but leaves digestValue as "" rather than
                // null.
                if (!string.IsNullOrEmpty(digestValue))
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Validate the digital signature for the Xml document
        /// </summary>
        /// <param name="xmlDoc">an XmlDocument</param>
        /// <returns>true if the signature check passed, otherwise false.</returns>
        public bool Validate(XmlDocument xmlDoc)
        {
            if (xmlDoc == null)
                return false;

            xmlDoc.PreserveWhitespace = true;

            SignedXml signedXml = new SignedXml(xmlDoc);

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(SIGNATURE_ELEM);
            // A null document returns false, but zero Signatures, or two or more, throw instead.
            if (nodeList.Count <= 0)
            {
                throw new SignatureProtectorException("Verification failed: No Signature was found in the document.");
            }
            else if (nodeList.Count >= 2)
            {
                throw new SignatureProtectorException("Verification failed: More that one signature was found for the document.");
            }

            signedXml.LoadXml((XmlElement)nodeList[0]);

            X509Certificate2 validationCertificate = null;
            // The loop keeps the last X509Data clause that has certificates, and takes the first
            // certificate in that clause.
            foreach (KeyInfoClause mKeyInfoClause in signedXml.KeyInfo)
            {
                if (mKeyInfoClause is KeyInfoX509Data keyInfo && keyInfo.Certificates.Count > 0)
                {
                    validationCertificate = (X509Certificate2)keyInfo.Certificates[0];
                }
            }

            try
            {
                if (validationCertificate != null)
                {
                    //validate with a certificate
                    return signedXml.CheckSignature(validationCertificate, true);
                }
                else
                {
                    //validate with an embedded KeyInfo
                    return signedXml.CheckSignature();
                }
            }
            catch (System.Security.Cryptography.CryptographicException e)
            {
                // Only CryptographicException is wrapped, keeping it as the inner exception; a
                // signature that simply does not match returns false.
                throw new SignatureProtectorException("Verification failed: Invalid signature.", e);
            }
        }


        /// <summary>
        /// Add a digital signature to an Xml document
        /// </summary>
        /// <param name="xmlDoc">an Xml Document</param>
        /// <returns></returns>
        public bool Sign(XmlDocument xmlDoc)
        {
            if (xmlDoc == null)
                return false;

            bool ret = false;

            // The choice rests on the loaded certificate, which is non-null only after Initialize
            // succeeded.
            if (_certificate != null)
            {
                ret = SignWithCertificate(xmlDoc);
            }
            else
            {
                ret = SignWithInternalKey(xmlDoc );
            }
            return ret;
        }

        private bool SignWithCertificate(XmlDocument xmlDoc)
        {
            RSA rsaKey = _certificate.GetRSAPublicKey();
            // The certificate must hold its private key for signing to work.
            SignedXml signedXml = new SignedXml(xmlDoc)
            {
                SigningKey = _certificate.PrivateKey
            };
            Reference reference = new Reference();
            // An empty Uri references the whole document, and the enveloped transform leaves the
            // Signature element out of the digest, so appending it afterwards does not break the
            // signature; true makes the transform keep comments.
            reference.Uri = "";
            var env = new XmlDsigEnvelopedSignatureTransform(true);
            reference.AddTransform(env);
            signedXml.AddReference(reference);
            KeyInfo keyInfo = new KeyInfo();
            // The certificate is embedded so that Validate finds it through KeyInfoX509Data.
            KeyInfoX509Data data = new KeyInfoX509Data(_certificate);
            keyInfo.AddClause(data);

            signedXml.KeyInfo = keyInfo;
            signedXml.ComputeSignature();

            XmlElement xmlDigitalSignature = signedXml.GetXml();
            // GetXml returns an element owned by another document, so it must be imported before
            // AppendChild will accept it.
            xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));

            return true;
        }

        /// <summary>
        /// Derived classes can override this to sign with a different persisted key container.
        /// </summary>
        protected virtual string KeyName
        {
            get { return "DSIG_RSA_KEY"; }
        }

        private bool SignWithInternalKey(XmlDocument xmlDoc)
        {
            xmlDoc.PreserveWhitespace = true;

            // Load the 2048 bit RSA key from the named key container and export its public parameters.
            CspParameters param = new CspParameters();
            param.KeyContainerName = KeyName;
            // The named container is opened if it exists or created otherwise, so repeated calls
            // sign with the same persisted key; 2048 is the size used when a key is created.
            RSACryptoServiceProvider key = new RSACryptoServiceProvider(2048, param);
            // false exports only the public parameters.
            RSAParameters rsaParams = key.ExportParameters(false);

            //will create a public key to RSAKeyValue with it
            RSA publicKey = RSA.Create();
            // Only the public half is copied into a separate RSA object for KeyInfo.
            publicKey.ImportParameters(rsaParams);

            // Instantiate a SignedXml object that will perform tasks such as signing and checking the signature.
            // Give it our key.
            SignedXml signedXml = new SignedXml(xmlDoc)
            {
                SigningKey = key,
            };

            // Add a reference (the envelope signature)
            Reference reference = new Reference();
            reference.Uri = "";
            // The default constructor leaves comments out of the digest, unlike the certificate
            // path, which keeps them.
            var env = new XmlDsigEnvelopedSignatureTransform();
            reference.AddTransform(env);
            signedXml.AddReference(reference);

            // Add our public key's RSAKeyValue to the signature.
            KeyInfo keyInfo = new KeyInfo();
            // A verifier that calls CheckSignature() with no arguments reads this public key.
            keyInfo.AddClause(new RSAKeyValue(publicKey));
            signedXml.KeyInfo = keyInfo;

            // Compute the signature with verification information.
            signedXml.ComputeSignature();

            // Retrieve the document element with a digital signature and append it to the document.
            XmlElement xmlDigitalSignature = signedXml.GetXml();
            // The Signature element is imported for the same reason as in SignWithCertificate,
            // because it comes from another document.
            xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));

            return true;
        }


        /// <summary>
        /// Release the certifiacte resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            //(derived classes that override Dispose(bool) should include a call to the base class Dispose implementation.)
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// _disposed makes repeated calls do nothing, and disposing only drops the certificate
        /// reference.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (!_disposed)
            {
                if (isDisposing)
                {
                    _certificate = null;                    
                }
                _disposed = true;
            }
        }
    }


    /// <summary>
    /// Signals every load and verification failure raised by SignatureProtectorBase.
    /// </summary>
    public class SignatureProtectorException : Exception
    {
        /// <summary>
        /// Simply invoke the base constructor.
        /// </summary>
        public SignatureProtectorException() { }

        /// <summary>
        /// Simply invoke the base constructor.
        /// </summary>
        public SignatureProtectorException(String message) : base(message) { }

        /// <summary>
        /// Simply invoke the base constructor.
        /// </summary>
        public SignatureProtectorException(String message, Exception innerException) : base(message, innerException) { }
    }
}
