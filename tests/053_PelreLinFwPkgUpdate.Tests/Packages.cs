using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Ionic.Zip;

namespace PelreLin.FwPkg.Update.Tests
{
    /// <summary>
    /// Firmware packages as the package builder makes them: a zip with the signed manifest (package.manifest) and the files under
    /// Contents/, each listed in the manifest with its MD5 hash. The tests sign with their own key pair, made here.
    /// </summary>
    static class Packages
    {
        internal static readonly RSA OwnKey = new RSACryptoServiceProvider(2048);

        /// <summary>The manifest of a package for the controller (type, id, version) holding the files, with the given protection.</summary>
        internal static XmlDocument Manifest(IDictionary<string, byte[]> files, int type = 4096, string id = "7002 0001", string version = "1.0.0.0",
            string salt = null, string hash = null)
        {
            var doc = new XmlDocument { PreserveWhitespace = true };
            string protection = salt == null ? "" : "<Protection><Salt>" + salt + "</Salt><Hash>" + hash + "</Hash></Protection>";
            string items = "";
            uint index = 0;
            foreach (var file in files)
            {
                string md5;
                using (var md5Algorithm = MD5.Create())
                    md5 = Convert.ToBase64String(md5Algorithm.ComputeHash(file.Value));
                items += "<File><ID>" + index++ + "</ID><Path>" + file.Key + "</Path><TargetFolder>/FWUPDT/" + file.Key + "</TargetFolder><Hash>" + md5 + "</Hash></File>";
            }
            doc.LoadXml("<FWPackage version=\"1.0.0.0\"><General><Id>" + Guid.NewGuid().ToString("B") + "</Id><Version>2.1.0.0</Version>" +
                "<Name>Controller firmware</Name><Vendor>Test vendor</Vendor>" + protection + "</General>" +
                "<Components><Component><General><Destination>/FWUPDT</Destination><Target><Type>" + type + "</Type><Id>" + id + "</Id>" +
                "<Version>" + version + "</Version><RequiredFWVersion>1.0.0.0</RequiredFWVersion></Target></General>" +
                "<Items>" + items + "</Items></Component></Components></FWPackage>");
            return doc;
        }

        /// <summary>Signs the manifest (enveloped XML signature) with the key, the key's public half in the signature.</summary>
        internal static XmlDocument Sign(XmlDocument manifest, RSA key)
        {
            var signedXml = new SignedXml(manifest) { SigningKey = key };
            var reference = new Reference { Uri = "" };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signedXml.AddReference(reference);
            signedXml.KeyInfo = new KeyInfo();
            signedXml.KeyInfo.AddClause(new RSAKeyValue(key));
            signedXml.ComputeSignature();
            manifest.DocumentElement.AppendChild(manifest.ImportNode(signedXml.GetXml(), true));
            return manifest;
        }

        /// <summary>Writes the package file: the manifest as it is, and the files (<paramref name="stored"/>: the bytes actually put in the zip, by name).</summary>
        internal static string Write(XmlDocument manifest, IDictionary<string, byte[]> stored, IEnumerable<string> extraFiles = null)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".fwpkg");
            using (var zip = new ZipFile())
            {
                var text = new StringWriter();
                using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                    manifest.Save(writer);
                zip.AddEntry("package.manifest", text.ToString());
                zip.AddDirectoryByName("Contents");
                foreach (var file in stored)
                    zip.AddEntry("Contents/" + file.Key, file.Value);
                foreach (var name in extraFiles ?? new string[0])
                    zip.AddEntry("Contents/" + name, new byte[] { 1, 2, 3 });
                zip.Save(path);
            }
            return path;
        }

        /// <summary>A signed package with the files as listed.</summary>
        internal static string Signed(IDictionary<string, byte[]> files)
        {
            return Write(Sign(Manifest(files), OwnKey), files);
        }

        internal static Dictionary<string, byte[]> Firmware()
        {
            return new Dictionary<string, byte[]>
            {
                { "kernel.bin", new byte[] { 0x7F, 0x45, 0x4C, 0x46, 1, 2, 3, 4 } },
                { "rootfs.img", new byte[] { 9, 8, 7, 6, 5 } }
            };
        }
    }
}
