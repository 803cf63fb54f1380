/*
 * Builds, signs and reads the XML configuration file of a parameter archive. Save loads an
 * embedded template and stamps its version. It then appends one Device node per target, built by
 * the DeviceConfig registered for that device's runtime type, signs the document and writes it
 * into the working folder. Load turns each Device node back into an ECATTargetDevice and drops
 * those the caller's vendor/product check rejects. The secure code is derived from the signature's
 * digest value, so it follows the signed content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CommonUtilities.Protector;
using PelreLin.FenlaRex.Core.Interface.Services;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class ArchiveConfig : IArchiveConfig, IDisposable
    {
        /// <summary>
        /// Manifest resource name of the template that Create loads.
        /// </summary>
        protected readonly string CONFIG_FILE_TEMPLATE = "PelreLin.FenlaRex.ParamBackupRestore.Archive.archive.aconf";
        protected readonly string DEVICES_ELEM_PATH = "Components/Devices";
        protected readonly string DEVICE_ELEM_PATH = "Components/Devices/Device";

        protected SignatureProtector _signatureProctector = new SignatureProtector();
        /// <summary>
        /// Keyed by exact runtime type, and only ECATTargetDevice is registered. Any other device
        /// makes CreateDevice throw KeyNotFoundException, which Save logs and turns into an empty
        /// result.
        /// </summary>
        private readonly Dictionary<Type, DeviceConfig> _deviceConfigMap;
        private bool _disposed;

        public ArchiveConfig()
        {
            _deviceConfigMap = new Dictionary<Type, DeviceConfig>
            {
                {typeof (ECATTargetDevice), new EtherCATDeviceConfig()}
            };
        }

        /// <summary>
        /// Returns the full path of the written file, or an empty string after any exception, which
        /// is logged. Device nodes are built against the PAR folder under workingPath.
        /// </summary>
        public string Save(string workingPath, IList<ITargetDevice> targetDevices)
        {
            try
            {
                XmlDocument doc = Create(Path.Combine(workingPath, GlobalConstants.PAR_FOLDER_NAME), targetDevices);
                string configFile = Path.Combine(workingPath, GlobalConstants.CONFIG_FILE_NAME);
                doc.Save(configFile);
                return configFile;
            }
            catch (Exception e)
            {
                LogWrapper.Error(this.ToTypeFullName(), e.Message, e);
                return string.Empty;
            }
        }

        protected XmlDocument Create(string parFolderPath, IList<ITargetDevice> targetDevices)
        {
            var doc = new XmlDocument();
            using (Stream res = Assembly.GetExecutingAssembly().GetManifestResourceStream(CONFIG_FILE_TEMPLATE))
            {
                doc.Load(res);
            }
            var rootElement = doc.DocumentElement;

            // The template must carry the version attribute; otherwise this line throws a
            // NullReferenceException.
            rootElement.Attributes[GlobalConstants.CONFIG_FILE_ATTR_VERSION].InnerXml =
                GlobalConstants.CONFIG_FILE_VERSION;

            XmlNode devicsXmlNode = rootElement.SelectSingleNode(DEVICES_ELEM_PATH);

            foreach (ITargetDevice target in targetDevices)
            {
                devicsXmlNode.AppendChild(CreateDevice(parFolderPath, doc, target));
            }
            // Signing comes after every device node is appended, so the signature covers them all.
            _signatureProctector.Sign(doc);
            return doc;
        }


        protected XmlNode CreateDevice(string parFolderPath, XmlDocument configXml, ITargetDevice targetDevice)
        {
            // A subclass of a registered type gets no match, because the lookup uses GetType and
            // not assignability.
            return _deviceConfigMap[targetDevice.GetType()].CreateDeviceNode(parFolderPath, configXml, targetDevice);
        }

        public string GetSecurecodeFromConfigFile(string configFilePath)
        {
            // A missing file gives the same empty result as a file with no digest value.
            if (!File.Exists(configFilePath))
            {
                return string.Empty;
            }
            using (var fileStream = File.OpenRead(configFilePath))
            {
                return GetSecureCode(fileStream);
            }
        }

        public string GetSecurecodeFromConfigFile(XmlDocument configFileXml)
        {
            if (configFileXml == null)
            {
                return string.Empty;
            }

            string digestValue;
            if (_signatureProctector.TryGetDigestValue(configFileXml, out digestValue))
            {
                return GetDerivedKey(digestValue);
            }

            return string.Empty;
        }

        protected string GetSecureCode(Stream configFileStream)
        {
            var doc = new XmlDocument();
            // With no resolver, external resources referenced by the file are not fetched.
            // Whitespace is kept exactly as it appears in the file.
            doc.XmlResolver = null;
            doc.PreserveWhitespace = true;
            // Rewinding lets a caller pass a stream that has already been read.
            configFileStream.Seek(0, SeekOrigin.Begin);
            doc.Load(configFileStream);

            string digestValue;
            if (_signatureProctector.TryGetDigestValue(doc, out digestValue))
            {
                return GetDerivedKey(digestValue);
            }

            return string.Empty;
        }

        protected string GetDerivedKey(string digestValue)
        {
            if (string.IsNullOrEmpty(digestValue))
            {
                return string.Empty;
            }
            // The salt is the ASCII bytes of the digest itself, so the code depends only on the
            // digest. The same digest always yields the same code, while any change to the signed
            // content changes it. Sixteen derived bytes encode to a 24-character Base64 string.
            byte[] saltValue = Encoding.ASCII.GetBytes(digestValue);
            int iterations = 999;
            var secondaryKey = new Rfc2898DeriveBytes(digestValue, saltValue, iterations);
            return Convert.ToBase64String(secondaryKey.GetBytes(16));
        }

        public IList<ITargetDevice> Load(string workingPath, XmlDocument configXml, Func<string, string, bool>IsValidSlaveDevice, IParamMessageService messageService)
        {
            var targetDevices = new List<ITargetDevice>();
            var targetElements = configXml.DocumentElement.SelectNodes(DEVICE_ELEM_PATH);
            foreach (object target in targetElements)
            {
                      // Every Device node is read as EtherCAT. If the builder returns another
                      // type, "as" yields null and the vendor check below throws.
                      var ecatDevice = 
                          _deviceConfigMap[typeof (ECATTargetDevice)].CreateTargetDevice(workingPath, target as XmlNode, messageService) 
                              as ECATTargetDevice;
                      if (!IsValidSlaveDevice(ecatDevice.VendorId, ecatDevice.ProductCode))
                      {
                          var msg = string.Format(Resources.NOT_SUPPORT_DEVICE, ecatDevice.Address);
                          // Rejected devices are reported as Information messages only when a
                          // message service is given; otherwise they are skipped silently.
                          if (messageService != null)
                          {
                              messageService.AddMessage(new Message(Guid.Empty,
                              Severity.Information, msg));
                          }
                          continue;
                      }
                targetDevices.Add(ecatDevice);
            }
            return targetDevices;
        }

        public ILogWrapper LogWrapper
        {
            get { return APEnvironment.LogWrapper; }
        }

        #region 释放资源

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls no-ops. The protector is released only on an
        /// explicit Dispose, not from finalization.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (_disposed)
            {
                return;
            }
            if (isDisposing)
            {
                _signatureProctector.Dispose();
            }
            _disposed = true;
        }
        #endregion
    }

    /// <summary>
    /// Supplies the key name that the base protector uses. ArchiveConfig uses the parameterless
    /// constructor.
    /// </summary>
    internal class SignatureProtector : SignatureProtectorBase
    {
        public SignatureProtector(string keyPath, string passcode)
            : base(keyPath, passcode)
        {
        }

        public SignatureProtector()
        {
        }

        protected override string KeyName
        {
            get { return "P&B_CONFIG_FILE_DSIG_RSA_KEY"; }
        }
    }
}
