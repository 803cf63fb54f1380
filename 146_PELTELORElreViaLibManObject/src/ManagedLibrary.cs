/*
 * Describes installed libraries by lazily reading their project info, dependency list, license
 * requirements and signature state from files beside the library path, caching each value after
 * its first successful read. A library built from an in-memory project source instead pre-fills
 * those caches and places itself under a temporary folder keyed by a name-based GUID. Signature
 * details are computed once from the library's zip archive into a separate holder object that can
 * be dropped and rebuilt. Repository types declare the abstract operations of a library store and
 * raise install and uninstall notifications to local subscribers and then across processes, while
 * result and message types carry the outcome of consistency checks.
 */
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.LibManObject
{
  /// <summary>
  /// The debugger shows the cached display name field, which stays null until DisplayName has been
  /// read once or Update has copied it from another instance.
  /// </summary>
  [DebuggerDisplay("{_stDisplayName}")]
  [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",
    Justification = @"Already existing interface requires a lot of class references. For compatibility reasons, a rework is impossible.")]
  public class ManagedLibrary : IManagedLibrary8
  {
    #region Constructor

    /// <summary>
    /// can be used if created per COM object.
    /// </summary>
    public ManagedLibrary()
    { }

    /// <summary>
    /// Only the path is stored; every other value is read on demand from files in the same
    /// directory, so the folder of this path must hold the project info and dependencies files.
    /// </summary>
    public ManagedLibrary(string stPath)
    {
      if (stPath == null)
        throw new ArgumentNullException("stPath");

      Path = stPath;
    }

    /// <summary>
    /// Pre-seeds the cached fields so the matching getters skip reading project info; any argument
    /// passed as null is still loaded lazily on first access.
    /// </summary>
    public ManagedLibrary(string stPath, string stTitle, Version version, string stCompany, string stDefaultNamespace, Guid[] categoryIds, ILibraryLicenseInfo requiredLicenseInfo)
      : this(stPath)
    {
      _stTitle = stTitle;
      _version = version;
      _stCompany = stCompany;
      _stDefaultNamespace = stDefaultNamespace;
      _categoryIds = categoryIds;
      _requiredLicenseInfo = requiredLicenseInfo;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Copies every cached value and the path from another instance, so existing holders of this
    /// object see the other library's data without swapping references; Incomplete is not copied
    /// and keeps its current value.
    /// </summary>
    internal void Update(ManagedLibrary other)
    {
      _stTitle = other._stTitle;
      _version = other._version;
      _stCompany = other._stCompany;
      _stDefaultNamespace = other._stDefaultNamespace;
      _stDisplayName = other._stDisplayName;
      _categoryIds = other._categoryIds;
      _projectInfo = other._projectInfo;
      _dependencies = other._dependencies;
      _signatureVerificationInfo = other._signatureVerificationInfo;
      _requiredLicenseInfo = other._requiredLicenseInfo;
      Path = other.Path;
    }

    #endregion

    #region IManagedLibrary Members

    /// <summary>
    /// Both file names are combined with the directory of Path, so the files sit next to the
    /// library file itself.
    /// </summary>
    public static readonly string PROJECTINFO_FILENAME = "projectinfo";

    public static readonly string DEPENDENCIES_FILENAME = "dependencies";

    public string Path { get; protected set; }

    public string DisplayName
    {
      get
      {
        if (_stDisplayName == null)
        {
          string stCompany = Company;
          if (stCompany == null || stCompany.Trim().Length == 0)
            _stDisplayName = string.Format("{0}, {1}", Title, Version);
          else
            _stDisplayName = string.Format("{0}, {1} ({2})", Title, Version, stCompany);
        }

        return _stDisplayName;
      }
    }

    public IProjectInfoObject ProjectInfo
    {
      get
      {
        // Loaded from the project info file beside the library; if opening or deserialising
        // throws, the exception propagates and the field stays null, so the next access tries
        // again.
        if (_projectInfo == null)
        {
          string stProjectInfoPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), PROJECTINFO_FILENAME);
          AuthFileStream file = null;
          try
          {
            file = AuthFile.OpenRead(stProjectInfoPath);
            IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
            Debug.Assert(reader != null);
            reader.Initialize(file);
            _projectInfo = (IProjectInfoObject)reader.Load();
          }
          finally
          {
            // Closing in finally releases the file even when initialising or loading the reader
            // fails.
            if (file != null)
              ((Stream)file).Close();
          }
        }
        return _projectInfo;
      }
    }

    public string Company
    {
      get
      {
        // Only a non-null value is effectively cached; a missing company is requested from the
        // project info again on every call.
        if (_stCompany == null)
          _stCompany = (string)ProjectInfo.GetValue("Company");
        return _stCompany;
      }
    }

    public string Title
    {
      get
      {
        if (_stTitle == null)
          _stTitle = (string)ProjectInfo.GetValue("Title");
        return _stTitle;
      }
    }

    public Version Version
    {
      get
      {
        if (_version == null)
          _version = ((IVersion)ProjectInfo.GetValue("Version")).ToVersion();
        return _version;
      }
    }

    public string DefaultNamespace
    {
      get
      {
        if (_stDefaultNamespace == null)
          _stDefaultNamespace = (string)ProjectInfo.GetValue("DefaultNamespace");
        // An empty namespace is cached as empty but reported as null, so callers see null both
        // when the value is absent and when it is empty.
        if (_stDefaultNamespace == string.Empty)
          return null;
        return _stDefaultNamespace;
      }
    }

    public IManagedLibraryTargetConstraint TargetConstraint
    {
      get
      {
        // No target constraint is reported for these libraries.
        return null;
      }
    }

    public string[] Dependencies
    {
      get
      {
        if (_dependencies == null)
        {
          // Each line of the dependencies file becomes one entry in file order, with no trimming
          // or skipping of blank lines; an empty file gives an empty array, and if opening fails
          // the exception propagates and nothing is cached.
          using (AuthFileStream file = AuthFile.OpenRead(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), DEPENDENCIES_FILENAME)))
          {
            using (StreamReader reader = new StreamReader(file))
            {
              LList<string> list = new LList<string>();
              String stLine;
              while ((stLine = reader.ReadLine()) != null)
              {
                list.Add(stLine);
              }
              _dependencies = list.ToArray();
            }
          }
        }
        return _dependencies;
      }
    }

    public Guid[] CategoryIds
    {
      get
      {
        // A null result is not kept, so the value is fetched from the project info again on the
        // next access.
        if (_categoryIds == null)
          _categoryIds = (Guid[])ProjectInfo.GetValue("LibraryCategoryIds");
        return _categoryIds;
      }
    }

    /// <summary>
    /// Checks the two things an installed library needs: the dependencies file must exist, and
    /// project info must load and be non-null.
    /// </summary>
    internal void AssertValidInstallation()
    {
      string stDependenciesFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), DEPENDENCIES_FILENAME);

      if (!AuthFile.Exists(stDependenciesFilePath))
        throw new FileNotFoundException("Missing file in the library repository", stDependenciesFilePath);

      // Any exception thrown while loading project info, as well as a null result, is turned into
      // the same ManagedLibraryNoProjectInfoException, so callers handle one exception type for
      // every project info problem.
      try
      {
        if (ProjectInfo == null)
          throw new ManagedLibraryNoProjectInfoException();
      }
      catch
      {
        throw new ManagedLibraryNoProjectInfoException();
      }
    }

    /// <summary>
    /// True only when the required license info comes from the dongle branch of
    /// RequiredLicenseInfo; a library that needs only OEM licensing reports false here.
    /// </summary>
    public bool LicenseRequired
    {
      get
      {
        uint firmCode;
        uint productCode;
        return GetRequiredLicenseInfo(out firmCode, out productCode);
      }
    }

    public bool GetRequiredLicenseInfo(out uint firmCode, out uint productCode)
    {
      string activationUrl;
      string activationMail;
      return GetRequiredLicenseInfo(out firmCode, out productCode, out activationUrl, out activationMail);
    }

    /// <summary>
    /// Only the dongle license info fills the outputs and returns true; no license or an OEM
    /// license returns false with zero codes and null activation details.
    /// </summary>
    public bool GetRequiredLicenseInfo(out uint firmCode, out uint productCode, out string activationUrl, out string activationMail)
    {
      ICodeMeterLibraryLicenseInfo codeMeterLibInfo = RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo;
      if (codeMeterLibInfo != null)
      {
        firmCode = codeMeterLibInfo.FirmCode;
        productCode = codeMeterLibInfo.ProductCode;
        activationUrl = codeMeterLibInfo.ActivationUrl;
        activationMail = codeMeterLibInfo.ActivationMail;
        return true;
      }

      firmCode = 0;
      productCode = 0;
      activationUrl = null;
      activationMail = null;

      return false;
    }

    /// <summary>
    /// Returns false without any check when the library needs no dongle license, which includes
    /// OEM-licensed libraries.
    /// </summary>
    public bool CheckLicense()
    {
      ICodeMeterLibraryLicenseInfo codeMeterLibInfo = RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo;
      return codeMeterLibInfo != null && codeMeterLibInfo.CheckLicense();
    }

    /// <summary>
    /// True when the archive carries a verifiable signature or the project info asks for signing to
    /// be activated; the signing library name from that call is discarded.
    /// </summary>
    public bool SupportsVerification
    {
      get
      {
        string stSignLibrary;
        return GetSignatureVerificationInfo().SupportsVerification
          || ((IProjectInfoServices2)APEnvironment.ProjectInfoServices).GetActivateSigning(ProjectInfo, out stSignLibrary);
      }
    }

    public string PublicKeyToken()
    {
      return GetSignatureVerificationInfo().PublicKeyToken;
    }

    /// <summary>
    /// Requires supported verification from either source above and a verified archive; a project
    /// that only requests signing while its archive is unsigned gives false, because the cached
    /// info then keeps IsVerified false.
    /// </summary>
    public bool IsVerified()
    {
      return SupportsVerification && GetSignatureVerificationInfo().IsVerified;
    }

    public X509Certificate2 Certificate
    {
      get
      {
        return GetSignatureVerificationInfo().Certificate;
      }
    }

    /// <summary>
    /// Computed once per instance until InvalidateSignatureInfo clears it. Only compiled libraries
    /// are opened as zip archives; a signature verification exception marks the library as signed
    /// but unverified, while any other failure or a non-compiled library yields the default info
    /// with verification unsupported.
    /// </summary>
    private SignatureVerificationInfo GetSignatureVerificationInfo()
    {
      if (_signatureVerificationInfo == null)
      {
        if (LibraryLoader.IsCompiledLibrary(this.Path))
        {
          try
          {
            // The signature info is built inside the using block, so all archive data it needs is
            // read before the stream is closed.
            using (AuthFileStream stream = AuthFile.OpenRead(this.Path))
            {
              AuthZipArchive zipArchive = new AuthZipArchive(stream, ZipArchiveMode.Read);
              _signatureVerificationInfo = new SignatureVerificationInfo(zipArchive, this.Path);
            }
          }
          catch (ArchiveSignatureVerificationException)
          {
            _signatureVerificationInfo = new SignatureVerificationInfo(true);
          }
          catch
          {
            _signatureVerificationInfo = new SignatureVerificationInfo();
          }
        }
        else
        {
          _signatureVerificationInfo = new SignatureVerificationInfo();
        }
      }
      return _signatureVerificationInfo;
    }

    /// <summary>
    /// Dropping the cache makes the next signature query reopen the archive; an expiry flag set
    /// through SetCertificateExpired is lost at that point.
    /// </summary>
    internal void InvalidateSignatureInfo()
    {
      _signatureVerificationInfo = null;
    }

    public ILibraryLicenseInfo RequiredLicenseInfo
    {
      get
      {
        // Dongle licensing takes precedence over OEM licensing; the dongle branch yields a result
        // only when both firm code and product code are present, otherwise it falls through to the
        // OEM check and finally to an empty info.
        if (_requiredLicenseInfo == null)
        {
          bool activateDongleLicensing = ProjectInfo.ContainsValue("ActivateDongleLicensing")
            && (bool)ProjectInfo.GetValue("ActivateDongleLicensing");
          bool activateOEMLicensing = ProjectInfo.ContainsValue("ActivateOEMLicensing")
            && (bool)ProjectInfo.GetValue("ActivateOEMLicensing");

          if (activateDongleLicensing)
          {
            // The codes are stored as boxed int values, so each is unboxed as int before
            // conversion to uint.
            uint? firmCode = ProjectInfo.ContainsValue("FirmCode")
              ? (uint?)(int)ProjectInfo.GetValue("FirmCode") : null;
            uint? productCode = ProjectInfo.ContainsValue("ProductCode")
              ? (uint?)(int)ProjectInfo.GetValue("ProductCode") : null;
            string stActivationUrl = ProjectInfo.ContainsValue("ActivationUrl")
              ? ProjectInfo.GetValue("ActivationUrl").ToString() : null;
            string stActivationMail = ProjectInfo.ContainsValue("ActivationMail")
              ? ProjectInfo.GetValue("ActivationMail").ToString() : null;
            IEnumerable<uint> alternativeFirmCodes = ProjectInfo.ContainsValue("AlternativeFirmCodes")
              ? Common.ParseFirmCodes(ProjectInfo.GetValue("AlternativeFirmCodes").ToString()) : null;

            if (firmCode != null && productCode != null)
              _requiredLicenseInfo = new CodeMeterLibraryLicenseInfo(_stDisplayName, firmCode.Value, productCode.Value, stActivationUrl, stActivationMail, alternativeFirmCodes);
              
            if(_requiredLicenseInfo != null)
              return _requiredLicenseInfo;
          }

          if (activateOEMLicensing)
          {
            _requiredLicenseInfo = new OEMLibraryLicenseInfo(_stDisplayName);
            return _requiredLicenseInfo;
          }
          _requiredLicenseInfo = new EmptyLibraryLicenseInfo(_stDisplayName);
        }

        // The cached empty info records that no license is needed, so project info is not examined
        // again, yet callers receive null for it.
        return _requiredLicenseInfo as EmptyLibraryLicenseInfo != null ? null : _requiredLicenseInfo;
      }
    }

    public bool IsCertificateExpired
    {
      get
      {
        return GetSignatureVerificationInfo().IsExpired;
      }
    }

    /// <summary>
    /// Changes the cached signature info directly, so the flag lasts only until the cache is
    /// invalidated; calling this first also triggers the lazy signature read.
    /// </summary>
    public void SetCertificateExpired(bool bValue)
    {
      GetSignatureVerificationInfo().IsExpired = bValue;
    }

    public bool SupportsTimestamping
    {
      get
      {
        return GetSignatureVerificationInfo().SupportsTimestamping;
      }
    }

    public DateTime Timestamp
    {
      get
      {
        return GetSignatureVerificationInfo().Timestamp;
      }
    }

    public X509Certificate2 TSACertificate
    {
      get
      {
        return GetSignatureVerificationInfo().TSACertificate;
      }
    }

    #endregion

    #region IManagedLibrary2 Members

    // S003338 : Components placed in a library repository may not show up there as tehy are
    // incomplete. This may have different reasons : plugin not installed, error during
    // load, ... Please see the component's attribute for further information.

    public bool Incomplete { get; internal set; }

    #endregion

    #region Data Members

    private string _stTitle;
    private Version _version;
    private string _stCompany;
    private string _stDefaultNamespace;
    private string _stDisplayName;
    private Guid[] _categoryIds; // guid array for libraries, null for device libraries
    /// <summary>
    /// Protected so the virtual subclass can pre-fill project info and dependencies, which keeps
    /// the base getters from reading the files beside Path.
    /// </summary>
    protected IProjectInfoObject _projectInfo;
    protected string[] _dependencies;
    private SignatureVerificationInfo _signatureVerificationInfo;
    private ILibraryLicenseInfo _requiredLicenseInfo;

    #endregion
  }

  /// <summary>
  /// A library backed by an in-memory project source instead of an installed library file.
  /// </summary>
  public class VirtualManagedLibrary : ManagedLibrary, IVirtualManagedLibrary
  {
    public VirtualManagedLibrary(IProjectSource source)
    {
      ILibManObject libManObject = null;
      IProjectInfoObject projectInfo = null;
      
      // Scans the root objects for a library manager object and a project info object and stops as
      // soon as both have been found.
      foreach (IProjectSourceNode rootObject in source.RootObjects)
      {
        if (typeof(ILibManObject).IsAssignableFrom(rootObject.ObjectType))
          libManObject = rootObject.GetObject() as ILibManObject;
        else if (typeof(IProjectInfoObject).IsAssignableFrom(rootObject.ObjectType))
          projectInfo = rootObject.GetObject() as IProjectInfoObject;

        if (libManObject != null && projectInfo != null)
          break;
      }

      Debug.Assert(libManObject != null && projectInfo != null);
      // A missing object of either kind is reported as ArgumentNullException without a parameter
      // name; in debug builds the assertion fires first.
      if (libManObject == null || projectInfo == null)
        throw new ArgumentNullException();
      
      string stTitle = projectInfo.GetValue("Title") as string;
      string stCompany = projectInfo.GetValue("Company") as string;
      string stVersion = projectInfo.GetValue("Version").ToString();
      
      string stProjectName = stTitle + ", " + stVersion + " (" + stCompany + ")";
      Guid guid = GuidHelper.CreateNameBasedGuid(s_VirtualLibNamespace, stProjectName, GuidHelper.UUIDVersion.SHA1);
      // The path is temp folder, Title, Version, Company and "Temp.library", with the three
      // identity parts turned into valid identifiers; GetProject later splits it back into
      // directory and file name.
      Path = System.IO.Path.Combine(APEnvironment.Engine.TemporaryFileService.GetTempFolder(guid.ToString()),
        Common.MakeValidIdentifier(stTitle), Common.MakeValidIdentifier(stVersion),
        Common.MakeValidIdentifier(stCompany), "Temp.library");

      List<string> dependencyList = new List<string>();
      // The dependencies are the names of the library manager's items, in enumeration order.
      foreach (ILibManItem libManItem in libManObject)
      {
        dependencyList.Add(libManItem.Name);
      }

      _projectInfo = projectInfo;
      _dependencies = dependencyList.ToArray();

      ProjectSource = source;
    }

    /// <summary>
    /// Fixed namespace for the name-based GUID; changing it would move every virtual library to a
    /// different temp folder.
    /// </summary>
    private static readonly Guid s_VirtualLibNamespace = new Guid(0xD4C62C06, 0x4645, 0x45a1, 0xAA, 0x71, 0x46, 0x73, 0x2F, 0xC7, 0xCF, 0xF9);

    private IProjectSource ProjectSource { get; }

    public IProject GetProject()
    {
      // Opens a read-only library project over the stored source, using the current profile and
      // the directory and file name taken from Path.
      return ((IProjects5)APEnvironment.Engine.Projects).CreateProject(System.IO.Path.GetDirectoryName(Path), System.IO.Path.GetFileName(Path),
        APEnvironment.ProfileName, APEnvironment.Profile, ProjectSource, new Guid[] { ProjectAttributes.Library, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly });
    }
  }

  /// <summary>
  /// Snapshot of a library archive's signature state; only IsExpired can be changed after
  /// construction.
  /// </summary>
  internal class SignatureVerificationInfo
  {
    #region Constructors
    /// <summary>
    /// Default constructor. Library cannot be verified, verification notsupported
    /// </summary>
    public SignatureVerificationInfo()
    {
      // Nothing to do
    }

    public SignatureVerificationInfo(AuthZipArchive zipArchive, string stPath)
    {
      IsExpired = false;

      // Signed archives copy certificate, timestamp and timestamp authority data; unsigned ones
      // fall back to the strong-name check in the else branch.
      if (zipArchive.SupportsVerification)
      {
        SupportsVerification = zipArchive.SupportsVerification;
        Certificate = zipArchive.Certificate;
        TSACertificate = zipArchive.TSACertificate;
        Timestamp = zipArchive.Timestamp;

        var verifyState = zipArchive.VerificationState;
        // Timestamping support is flagged only when a verification state exists and includes the
        // MissingTimestamp bit.
        if (verifyState != null && ((verifyState.State & ZipArchiveSignatureState.MissingTimestamp) != 0))
          SupportsTimestamping = true;

        // The signer certificate is validated for the signing use case as of its own NotAfter
        // rather than the current time; expiry is decided afterwards from the archive state.
        X509Certificate2Collection certCol = new X509Certificate2Collection(zipArchive.Certificate);
        if (APEnvironment.SecurityMgrOrNull != null)
        {
          try
          {
            ((ISecurityManager2)APEnvironment.SecurityMgrOrNull).X509CertificateProvider.ValidateCertificates(PELTELOR.ElreVia.Core.Security.X509UseCase.Signing,
                                                         certCol,
                                                         certCol[0].NotAfter);
            // IsVerified comes from the archive only when validation did not throw; a throw sends
            // control to the catch, which sets it false.
            IsVerified = zipArchive.IsVerified;

            if (IsVerified)
            {
              var state = zipArchive.VerificationState;
              // A signature that is expired but timestamped still counts as verified and is only
              // marked as expired.
              if ((state.State & ZipArchiveSignatureState.ExpiredButTimestamped) != 0)
              {
                IsExpired = true;
              }
              if (!IsExpired &&
                  SupportsTimestamping &&
                  APEnvironment.SecurityMgrOrNull != null &&
                  APEnvironment.SecurityMgrOrNull.IsUntrustedSelfSignedCertificate(zipArchive.TSACertificate))
              {
                // When the timestamp authority certificate is an untrusted self-signed one, expiry
                // is judged by the signer certificate's validity window against the current local
                // time; e.g. a NotAfter one day in the past sets IsExpired.
                if (DateTime.Now < Certificate.NotBefore || DateTime.Now > Certificate.NotAfter)
                {
                  IsExpired = true;
                }
              }
            }
          }
          catch
          {
            IsVerified = false;
          }
        }
        else // security manager is not set
        {
          // Without a security manager no certificate validation runs, and the archive's own
          // verification result is used.
          IsVerified = zipArchive.IsVerified;
        }
      }
      else //not authenticode signed => check for strongname signed
      {
        string stPKToken;
        bool isStrongNameSigned;
        // Strong-name verification requires both the signed flag and a non-empty public key token;
        // the token is kept even when the library is not verified.
        StrongName.GetInfo(zipArchive, out stPKToken, out isStrongNameSigned);
        PublicKeyToken = stPKToken;
        IsVerified = isStrongNameSigned && !string.IsNullOrEmpty(PublicKeyToken);
      }
    }

    /// <summary>
    /// Constructor with explicit verification state
    /// </summary>
    /// <param name="bVerificationError">If there as a problem, this library is signed, but not verified and verification is thus supported. Otherwise the default constructor must be used!</param>
    public SignatureVerificationInfo(bool bVerificationError)
    {
      // Passing false leaves every flag at its default, which matches the parameterless
      // constructor.
      if (bVerificationError)
      {
        SupportsVerification = true;
        IsVerified = false;
      }
    }
    #endregion

    #region Public members
    /// <summary>
    /// Flag if library supports signature verification.
    /// </summary>
    internal bool SupportsVerification { get; }

    /// <summary>
    /// Flag if library is verified, meaning if the signature matched the content.
    /// </summary>
    internal bool IsVerified { get; }

    /// <summary>
    /// Flag if certificate is expired and thus the library is not trustworthy.
    /// </summary>
    internal bool IsExpired { get; set; }

    /// <summary>
    /// String representing the public key token, independent of the verification state
    /// </summary>
    internal string PublicKeyToken { get; }

    /// <summary>
    /// If != null, it is the signer's certificate
    /// </summary>
    internal X509Certificate2 Certificate { get; }
    #endregion

    #region Timestamping
    internal bool SupportsTimestamping { get; } = false;
    internal DateTime Timestamp { get; } = DateTime.MinValue;
    internal  X509Certificate2 TSACertificate { get; }
    #endregion
  }

  /// <summary>
  /// Pairs a consistency result with a list of messages that can still grow after construction.
  /// </summary>
  public class ConsistencyCheckResult
  {
    private readonly LList<MessageProvider> _lstMessages;

    internal EConsistencyResult Result { get; private set; }
    /// <summary>
    /// The internal list itself is exposed, so messages added later through AddMessage appear in
    /// any later enumeration.
    /// </summary>
    internal IEnumerable<MessageProvider> Messages { get { return _lstMessages; } }

    internal ConsistencyCheckResult(EConsistencyResult eConsistencyResult)
    {
      Result = eConsistencyResult;
      _lstMessages = new LList<MessageProvider>();
    }

    internal ConsistencyCheckResult(EConsistencyResult eConsistencyResult, IEnumerable<MessageProvider> messages) 
      : this(eConsistencyResult)
    {
      _lstMessages.AddRange(messages);
    }

    internal void AddMessage(MessageProvider mp)
    {
      _lstMessages.Add(mp);
    }
  }

  internal class MessageProvider
  {
    internal MessageProvider(string stMessage)
    {
      Message = stMessage;
    }

    internal MessageProvider(string stMessage, string stPath)
      : this(stMessage)
    {
      Path = stPath;
    }

    internal string Message { get; private set; }
    internal string Path { get; private set; }
  }

  /// <summary>
  /// Base for library stores; concrete repositories implement the storage operations, while this
  /// class supplies only the event wiring, notification and ToString.
  /// </summary>
  public abstract class AbstractManagedLibraryRepository : GenericObject2, IManagedLibraryRepository6
  {
    public abstract bool Enabled { get; set; }
    public abstract string RootFolder { get; set; }
    public abstract string Name { get; set; }
    public abstract bool Editable { get; }
    public abstract ConsistencyCheckResult CheckConsistency();

    internal abstract void DeleteCache();

    /// <summary>
    /// Returns the count of libpackages in this repository.
    /// </summary>
    public abstract int GetLibraryCount();

    /// <summary>
    /// Returns the ManagedLibrary object for a library given by its display name
    /// (like managedLibrary.DisplayName).
    /// </summary>
    /// <param name="stDisplayName"></param>
    /// <returns></returns>
    public abstract IManagedLibrary GetLibrary(string stDisplayName);

    /// <summary>
    /// Return all libraries in the repository
    /// </summary>
    public abstract IManagedLibrary[] GetAllLibraries();

    /// <summary>
    /// Remove a library from the repository.
    /// </summary>
    /// <param name="library"></param>
    public abstract void UninstallLibrary(IManagedLibrary library);

    /// <summary>
    /// Removes itself from the ManagedLibraryManager.
    /// </summary>
    public abstract void Destroy();

    /// <param name="bThrowOnFailure">Set this parameter to <c>true</c> if an exception shall be thrown if the repository is not available. Use this if you need to find the reason.</param>
    public abstract bool CheckAvailability(bool bThrowOnFailure);

    /// <summary>
    /// Creates the repository's library profile file in "Common AppData"
    /// </summary>
    public abstract Stream CreateLibraryProfileStream();

    /// <summary>
    /// Opens the repository's library profile file in "Common AppData" for reading
    /// </summary>
    public abstract Stream OpenLibraryProfileStream();

    /// <summary>
    /// Rename a library package to ".libpackage.invalid" and remove all references
    /// to it. This will avoid further access to this library in future ELREVIA run
    /// times.
    /// </summary>
    /// <param name="library"></param>
    public abstract void MoveLibraryIntoQuarantine(IManagedLibrary library);

    #region NotifyMe

    /// <summary>
    /// Is raised when a new library was copied into the repository.
    /// </summary>
    public event ManagedLibraryEventHandler Installed
    {
      // Subscribers are kept in a WeakMulticastDelegate through CombineUnique and Remove rather
      // than in a plain delegate field.
      add { _ehInstalled = WeakMulticastDelegate.CombineUnique(_ehInstalled, value); }
      remove { _ehInstalled = WeakMulticastDelegate.Remove(_ehInstalled, value); }
    }

    /// <summary>
    /// Is raised when an existing library was deleted from the repository.
    /// </summary>
    public event ManagedLibraryEventHandler Uninstalled
    {
      add { _ehUninstalled = WeakMulticastDelegate.CombineUnique(_ehUninstalled, value); }
      remove { _ehUninstalled = WeakMulticastDelegate.Remove(_ehUninstalled, value); }
    }

    /// <summary>
    /// Sends the Event FRepositoryInstalled to all registered listeners.
    /// </summary>
    /// <param name="e"></param>
    public abstract void HandleInstalled(ReliableRepositoryEventArgs e);

    /// <summary>
    /// Sends the Event FRepositoryUninstalled to all registered listeners.
    /// </summary>
    /// <param name="e"></param>
    public abstract void HandleUninstalled(ReliableRepositoryEventArgs e);

    /// <summary>
    /// Raises the Installed event.
    /// </summary>
    /// <param name="e">A ManagedLibraryEventArgs that contains the event data.</param>
    protected virtual void OnInstalled(ManagedLibraryEventArgs e)
    {
      // Local subscribers are notified first; then the event goes to other processes with the
      // library's file path, or an empty string when the manager reports none, and its display
      // name.
      _ehInstalled?.Invoke(this, e);
      var filePath = ((IManagedLibraryManager)APEnvironment.ManagedLibraryMgr).GetFilePath(e.Library) ?? string.Empty;
      Common.InterprocessReliableRepositoryEvents.RaiseInstalled(filePath, e.Library.DisplayName, NotifyOtherProcessesOfRepositoryChanges);
    }

    /// <summary>
    /// Raises the Uninstalled event.
    /// </summary>
    /// <param name="e">A ManagedLibraryEventArgs that contains the event data.</param>
    protected virtual void OnUninstalled(ManagedLibraryEventArgs e)
    {
      // Same order as OnInstalled: local handlers first, then the interprocess raise.
      _ehUninstalled?.Invoke(this, e);
      var filePath = ((IManagedLibraryManager)APEnvironment.ManagedLibraryMgr).GetFilePath(e.Library) ?? string.Empty;
      Common.InterprocessReliableRepositoryEvents.RaiseUninstalled(filePath, e.Library.DisplayName, NotifyOtherProcessesOfRepositoryChanges);
    }

    private WeakMulticastDelegate _ehInstalled;
    private WeakMulticastDelegate _ehUninstalled;
    #endregion

    /// <summary>
    /// Tells if the method call invocation is compound operation or not.
    /// </summary>
    public abstract void BeginCompoundOperation();

    /// <summary>
    /// Tells if the method call invocation is compound operation is finished or not.
    /// </summary>
    public abstract void EndCompoundOperation();

    public abstract bool IsInCompoundOperation { get; }

    /// <summary>
    /// While true, we skip updating the library browser cache and sending notifications.
    /// </summary>
    public abstract bool OmitUpdateLibraryBrowserCache { get; set; }

    /// <summary>
    /// Gets the full file path from the managed library that is transmitted as uri
    /// (see ManagedLibraryManager.GetManagedLibraryUri and ManagedLibraryManager.GetManagedLibrary(string))
    /// </summary>
    public abstract string GetFilePath(IManagedLibrary managedLibrary);

    /// <summary>
    /// The repository's name serves as its text form, for example where repositories are listed.
    /// </summary>
    public override string ToString()
    {
      return Name;
    }

    /// <summary>
    ///  Shared events should be sent as interprocess events over system (i.e. test scheduler jobs)
    /// </summary>
    protected virtual bool NotifyOtherProcessesOfRepositoryChanges { get; } = true;
  }
}
