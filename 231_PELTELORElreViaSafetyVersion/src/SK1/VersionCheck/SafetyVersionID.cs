// The installation check of the safety extension, which was not shipped with the part: written for this build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace PELTELOR.ElreVia.SafetyVersion.SK1.VersionCheck
{
   /// <summary>
   /// Gives the version of the safety extension, only for an intact installation. The safety
   /// manifest (Safety.manifest, beside this plug-in) names the version and lists the files of
   /// the extension with their SHA-256 hashes; it carries an XML signature of the manifest's
   /// signer. A missing manifest, a signature that the signer's key does not verify, or a file
   /// that differs from its hash fails the check with an ApplicationException that lists each
   /// fault as "- Error #n: ...".
   /// </summary>
   internal static class SafetyVersionID
   {
      private const string MANIFEST_FILE = "Safety.manifest";
      private const string DEFAULT_PRODUCT_NAME = "ELREVIA Safety";

      /// <summary>
      /// Public key of the manifests' signer. Its private half is in no repository or build, so
      /// no manifest made here passes the check: the check stays in force.
      /// </summary>
      private const string SIGNER_KEY = "<RSAKeyValue><Modulus>4k9V1KXdK+9V9qIMOo5//KhsH/YjFbuzkrckcJBhjEGvgczBZQ01DYnuu5AyHyAHX178Pyz7Tp8hwfZANECxClPHD8WMMUJ/8uaCz7m60lYkB3IcOgDVcDpCygaKOJ8Iif2lCs8bMw1L66OJFiX1W729iSC24k2UbKhdZG5WGtSSu0Z0xIBBRxxouXiP1//AsHrFgW7p/+JAEHyfzTwLAL4MupdYxgT1/Ksj4Wecxb0HL/lihmeJ+N9QBFBYM0hqZLdyPGBmKvTflfdfgi7pYDGqP46fe+2GCassjBWV7quqnwEbZWW7Z0I+xse9jiC8ZVipnVE0HPTAxt6zrAAAmQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

      /// <summary>
      /// Product name (default "ELREVIA Safety"), version and, when given, the standard base
      /// profile, one per line.
      /// </summary>
      public static string GetFullVersionString(string stProductName, string stProfileName)
      {
         string stVersion = GetPartialVersionString(stProductName);
         return stProfileName == null ? stVersion : stVersion + Environment.NewLine + "Standard base: " + stProfileName;
      }

      /// <summary>Product name (default "ELREVIA Safety") and version.</summary>
      public static string GetPartialVersionString(string stProductName)
      {
         return string.Format("{0} V{1}", stProductName ?? DEFAULT_PRODUCT_NAME, CheckInstallation());
      }

      /// <summary>Checks the installation against the manifest and returns the manifest's version.</summary>
      private static Version CheckInstallation()
      {
         string stFolder = Path.GetDirectoryName(typeof(SafetyVersionID).Assembly.Location);
         string stManifest = Path.Combine(stFolder, MANIFEST_FILE);
         var errors = new List<string>();
         XmlDocument manifest = null;
         if (!File.Exists(stManifest))
         {
            errors.Add("Safety-Manifest not found: " + stManifest);
         }
         else
         {
            manifest = new XmlDocument { PreserveWhitespace = true };
            try
            {
               manifest.Load(stManifest);
            }
            catch (XmlException ex)
            {
               errors.Add("Safety-Manifest unreadable: " + ex.Message);
               manifest = null;
            }
            if (manifest != null && !IsSignedBySigner(manifest))
            {
               errors.Add("Invalid Signature for Safety-Manifest.");
            }
            else if (manifest != null)
            {
               foreach (XmlElement file in manifest.DocumentElement.SelectNodes("File"))
               {
                  string stName = file.GetAttribute("Name");
                  string stPath = Path.Combine(stFolder, stName);
                  if (!File.Exists(stPath))
                     errors.Add(string.Format("File '{0}' of the Safety-Manifest is missing.", stName));
                  else if (!string.Equals(Sha256(stPath), file.GetAttribute("SHA256"), StringComparison.OrdinalIgnoreCase))
                     errors.Add(string.Format("File '{0}' does not match the Safety-Manifest.", stName));
               }
            }
         }
         Version version = null;
         if (errors.Count == 0 && !Version.TryParse(manifest.DocumentElement.GetAttribute("Version"), out version))
            errors.Add("The Safety-Manifest names no version.");
         if (errors.Count > 0)
            throw new ApplicationException(string.Join(Environment.NewLine, errors.Select((stError, i) => string.Format("- Error #{0}: {1}", i + 1, stError))));
         return version;
      }

      private static bool IsSignedBySigner(XmlDocument manifest)
      {
         XmlNodeList signatures = manifest.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
         if (signatures.Count != 1)
            return false;
         using (var key = new RSACryptoServiceProvider())
         {
            key.PersistKeyInCsp = false;
            key.FromXmlString(SIGNER_KEY);
            var signedXml = new SignedXml(manifest);
            try
            {
               signedXml.LoadXml((XmlElement)signatures[0]);
               return signedXml.CheckSignature(key);
            }
            catch (CryptographicException)
            {
               return false;
            }
         }
      }

      private static string Sha256(string stPath)
      {
         using (var sha = SHA256.Create())
         using (FileStream stream = File.OpenRead(stPath))
         {
            return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", string.Empty);
         }
      }
   }
}
