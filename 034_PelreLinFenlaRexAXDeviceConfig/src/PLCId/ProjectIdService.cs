/*
 * Stores a salted hash of a project ID in a device's parameter set and checks candidate IDs
 * against it. SetProjectId generates a random salt, hashes the ID with it, and writes salt plus
 * hash wrapped in single quotes to a fixed parameter, creating that parameter if needed.
 * VerifyProjectId reads the salt back from the stored value, hashes the candidate with it and
 * compares the quoted result. Reading, writing and verifying all first require the device to pass
 * the inherited target-device check.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.AXDeviceConfig.Itf;

    /// <summary>
    /// It is the service to define interfaces for operations to a PLC Id.
    /// </summary>
    [TypeGuid("{F8DA5477-D4F3-492B-867A-9C2D09972950}")]
    public class ProjectIdService : BaseIdService, IProjectIdService
    {
        /// <summary>
        /// A 16-byte salt encodes to 24 Base64 characters, so the salt fills exactly the first 24
        /// characters after the opening quote.
        /// </summary>
        private const int LENGTH_OF_SALT = 24;
        private const string SINGLE_QUOTE = "'";
        private const long PROJECT_ID_PARAMETER_ID = 0x81000000;
        private const string PROJECT_ID_PARAMETER_NAME = "Project ID";
        private const string PROJECT_ID_PARAMETER_TYPE = "std:string";

        /// <summary>
        /// Backing field for Instance, created on first access and then reused by Instance and
        /// Create.
        /// </summary>
        private static ProjectIdService instance_;

        public IProjectIdService Create()
        {
            return Instance;
        }

        /// <summary>
        /// To make PLC Id service easy to test, add a singleton to encapsulate project id service.
        /// </summary>
        internal static IProjectIdService Instance
        {
            get
            {
                if (instance_ == null)
                {
                    instance_ = new ProjectIdService();
                }

                return instance_;
            }
        }

        /// <summary>
        /// Judge if it is an AXOne device who support PLC ID.
        /// </summary>
        /// <param name="deviceObj">The device object.</param>
        /// <returns>True - support; false - not support.</returns>
        public bool IsSupported(IDeviceObject deviceObj)
        {
            if (null == deviceObj)
            {
                return false;
            }

            // The target check uses the identification that ignores simulation, read through
            // IDeviceObject5. Device objects without that interface count as unsupported.
            IDeviceObject5 info = deviceObj as IDeviceObject5;
            if (null == info)
            {
                return false;
            }

            return IsTargetDevice(info.DeviceIdentificationNoSimulation);
        }

        /// <summary>
        /// Judge if a PLC Id is existed.
        /// </summary>
        /// <param name="deviceObj">The device object.</param>
        /// <returns>True - PLC Id is existed; False - not exist.</returns>
        public bool IsExists(IDeviceObject deviceObj)
        {
            string cipherText;
            return GetProjectIdCipherText(deviceObj, out cipherText);
        }

        /// <summary>
        /// Get the stored PLC Id cipher text without its enclosing quotes.
        /// </summary>
        /// <param name="deviceObj">The device object.</param>
        /// <param name="cipherText">The cipher text of the PLC Id.</param>
        /// <returns>True - a cipher text is stored; False - none.</returns>
        public bool GetProjectIdCipherText(IDeviceObject deviceObj, out string cipherText)
        {
            cipherText = string.Empty;
            if (!IsSupported(deviceObj))
            {
                return false;
            }

            IParameter parameterItm = deviceObj.DeviceParameterSet.GetParameter(PROJECT_ID_PARAMETER_ID);
            if (null == parameterItm)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(parameterItm.Value))
            {
                return false;
            }

            // A bare pair of quotes, as written when an empty ID is set, is not a cipher text.
            // Example: the stored value 'abc' has length 5, which is above 2, so cipherText
            // becomes abc.
            bool hasCipherText = parameterItm.Value.Trim().Length > SINGLE_QUOTE.Length * 2;
            if (hasCipherText)
            {
                cipherText = parameterItm.Value.Substring(SINGLE_QUOTE.Length, parameterItm.Value.Length - SINGLE_QUOTE.Length * 2);
            }

            return hasCipherText;
        }

        /// <summary>
        /// Set the PLC Id with the new given one.
        /// </summary>
        /// <param name="devObj">The instance model element.</param>
        /// <param name="projectId">The new PLC Id to be set.</param>
        public void SetProjectId(IDeviceObject devObj, string projectId)
        {
            if (null == devObj)
            {
                return;
            }

            // An empty ID is stored as an empty pair of quotes, which GetProjectIdCipherText later
            // reads as no cipher text.
            string tmpProjectId = string.Empty;
            if (projectId.Length > 0)
            {
                tmpProjectId = Encrypt(projectId);
            }

            if (!IsSupported(devObj))
            {
                return;
            }

            // Opens the object for modification through the object manager before its parameter
            // set is changed.
            IDeviceObject itm = GetDeviceObject(((IObject)devObj).MetaObject.ProjectHandle,
                ((IObject)devObj).MetaObject.ObjectGuid,
                true);
            if (null == itm)
            {
                return;
            }

            // Records whether a value was written, so the finally block tells the object manager
            // whether to keep changes. SetObject runs on every exit after the object was opened,
            // early returns included.
            bool parameterSetChanged = false;
            try
            {

                if (null == itm.DeviceParameterSet)
                {
                    return;
                }

                if (!itm.DeviceParameterSet.Contains(PROJECT_ID_PARAMETER_ID))
                {
                    if (!CreateProjectIdParameter(itm))
                    {
                        return;
                    }
                }

                // Stored layout: a quote, the 24-character salt, the 28-character Base64 SHA-1
                // hash, and a closing quote, 54 characters in total.
                itm.DeviceParameterSet.GetParameter(PROJECT_ID_PARAMETER_ID).Value = SINGLE_QUOTE + tmpProjectId + SINGLE_QUOTE;
                parameterSetChanged = true;
            }
            finally
            {
                GetObjectMgr().SetObject(itm.MetaObject, parameterSetChanged, null);
            }
        }

        protected virtual IDeviceObject GetDeviceObject(int projectHandle, Guid deviceObjGuid, bool isToModify)
        {
            try
            {
                // isToModify chooses between a writable and a read-only object. An object already
                // in use is logged and reported as null, which makes SetProjectId return without
                // writing.
                IMetaObject metaObject = isToModify ? GetObjectMgr().GetObjectToModify(projectHandle, deviceObjGuid) :
                                            GetObjectMgr().GetObjectToRead(projectHandle, deviceObjGuid);
                if (null == metaObject)
                {
                    return null;
                }

                return metaObject.Object as IDeviceObject;
            }
            catch (ObjectAlreadyInUseException ex)
            {
                APEnvironment.LogWrapper.Error("ProjectIdService", ex.Message);
            }

            return null;
        }

        protected virtual IObjectManager20 GetObjectMgr()
        {
            return APEnvironment.ObjectMgr;
        }

        /// <summary>
        /// Verify if the given PLC id is equal to the one of the PLC controller.
        /// </summary>
        /// <param name="devObj">The instance model element.</param>
        /// <param name="currentProjectId">The PLC id of current project.</param>
        /// <returns>True - Yes; False - No.</returns>
        public bool VerifyProjectId(IDeviceObject devObj, string currentProjectId)
        {
            if (null == devObj)
            {
                return false;
            }

            if (!IsSupported(devObj) || !devObj.DeviceParameterSet.Contains(PROJECT_ID_PARAMETER_ID))
            {
                return false;
            }

            string salt, cipherText;
            if (!GetSalt(devObj, out salt, out cipherText))
            {
                return false;
            }

            // Rehashes the candidate with the stored salt. Because the salt is also the prefix of
            // the hash output, the quoted result equals the stored value only when the IDs match.
            string hashText = Encrypt(salt, currentProjectId);

            return cipherText.Equals(SINGLE_QUOTE + hashText + SINGLE_QUOTE);
        }

        private bool GetSalt(IDeviceObject devObj, out string salt, out string cipherText)
        {
            salt = string.Empty;
            cipherText = string.Empty;

            if (null == devObj)
            {
                return false;
            }

            IParameter parameterItm = devObj.DeviceParameterSet.GetParameter(PROJECT_ID_PARAMETER_ID);
            if (string.IsNullOrWhiteSpace(parameterItm.Value))
            {
                return false;
            }

            // A stored value too short to hold the opening quote and the 24 salt characters has no
            // salt to read.
            if (SINGLE_QUOTE.Length + LENGTH_OF_SALT > parameterItm.Value.Length)
            {
                return false;
            }

            salt = parameterItm.Value.Substring(SINGLE_QUOTE.Length, LENGTH_OF_SALT);
            // Returns the full stored value, quotes included, so it can be compared with the
            // quoted recomputed hash.
            cipherText = parameterItm.Value;

            return true;
        }

        protected virtual string GenerateSalt()
        {
            // Draws 16 random bytes with no zero bytes and encodes them as 24 Base64 characters,
            // matching LENGTH_OF_SALT. The method is virtual, so a subclass can supply its own
            // salt.
            RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
            byte[] result = new byte[16];
            random.GetNonZeroBytes(result);

            return Convert.ToBase64String(result);
        }

        private string Encrypt(string projectId)
        {
            string salt = GenerateSalt();

            return Encrypt(salt, projectId);
        }

        private string Encrypt(string salt, string projectId)
        {
            // Hashes the ASCII bytes of the ID followed by the salt with SHA-1, then prefixes the
            // salt so verification can recover it. The 20 hash bytes encode to 28 Base64
            // characters, so the result has 24 + 28 = 52 characters.
            byte[] bytes1 = Encoding.ASCII.GetBytes(projectId + salt);
            byte[] bytes2 = new SHA1CryptoServiceProvider().ComputeHash(bytes1);

            return salt + Convert.ToBase64String(bytes2);
        }

        private bool CreateProjectIdParameter(IDeviceObject deviceObject)
        {
            if (null == deviceObject || null == deviceObject.DeviceParameterSet)
            {
                return false;
            }

            // Adds the parameter with the fixed ID, name and string type and no access rights.
            // Success means AddParameter returned a parameter.
            return null != deviceObject.DeviceParameterSet.AddParameter(PROJECT_ID_PARAMETER_ID,
                                                                      PROJECT_ID_PARAMETER_NAME,
                                                                      AccessRight.None,
                                                                      AccessRight.None,
                                                                      ChannelType.None,
                                                                      PROJECT_ID_PARAMETER_TYPE);
        }
    }
}
