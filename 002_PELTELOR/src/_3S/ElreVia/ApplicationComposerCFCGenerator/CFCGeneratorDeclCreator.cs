/*
 * Turns the CFC creation section of a module declaration into plain data objects for the
 * generator. Read fetches the section named PREFIX + ".CFCCreation", which is "cfc.CFCCreation".
 * It then collects the CreateCFCProgram, CreateCFCIOCall and CreateFolder subsections, each keyed
 * by its section target, and an optional CreateCFCModuleCall. In the resulting records, a null
 * string means the definition was not given. CFCGeneratorDecl keeps its own copies of the lists
 * and reports the creator's ID, which ties the stored declaration back to this reader.
 */
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
  public class CFCGeneratorDeclCreator : IExtensionDeclCreator
  {
    /// <summary>
    /// With PREFIX "cfc" this is "cfcCFCGeneratorDecl"; it has no dot, unlike the section name read
    /// in Read.
    /// </summary>
    public static readonly string EXTENSION_DECL_ID = CFCGeneratorExtension.PREFIX + "CFCGeneratorDecl";

    #region IExtensionDeclCreator Members
    public string Id
    {
      get { return EXTENSION_DECL_ID; }
    }
    public IExtensionDecl Read(IMDecl mdclFull)
    {
      // A module without this section yields null rather than an empty declaration.
      var cfcCreationSec = DH.GetSec(CFCGeneratorExtension.PREFIX + ".CFCCreation", mdclFull.Sections);
      if (cfcCreationSec == null)
        return null;

      IList<ICFCProgramDecl> cfcprogramDecls = new List<ICFCProgramDecl>();
      foreach (var innerSec in DH.GetSecs("CreateCFCProgram", cfcCreationSec.Entries))
      {
        // The section target becomes the program ID.
        string id = innerSec.SecSyn.Target;
        IDef standardCallTask = DH.GetDef("StandardCallTask", innerSec.Entries);
        IDef customCallTask = DH.GetDef("CustomCallTask", innerSec.Entries);
        IDef parentFolder = DH.GetDef("ParentFolder", innerSec.Entries);
        string parentFolderID = parentFolder == null ? null : (string)parentFolder.Value;
        // CreateCFCProgramChecker reports both "both tasks given" and "no task given" as errors.
        // If such input still reaches this point, the standard task wins over the custom one, and
        // a program with neither task is left out.
        if (standardCallTask != null)
        {
          cfcprogramDecls.Add(new CFCProgramDecl(id, (string)standardCallTask.Value, null, parentFolderID));
        }
        else if (customCallTask != null)
        {
          cfcprogramDecls.Add(new CFCProgramDecl(id, null, (string)customCallTask.Value, parentFolderID));
        }
      }

      // Stays null when the module declares no CreateCFCModuleCall section.
      IModuleCallDecl moduleCallDecl = null;
      var moduleCallSec = DH.GetSec("CreateCFCModuleCall", cfcCreationSec.Entries);
      if (moduleCallSec != null)
      {
        var preferredPrograms = DH.GetDef("PreferredCFCProgram", moduleCallSec.Entries);
        moduleCallDecl = new ModuleCallDecl(preferredPrograms == null ? null : (string)preferredPrograms.Value);
      }

      IList<IIOCallDecl> ioCallDecls = new List<IIOCallDecl>();
      foreach (var innerSec in DH.GetSecs("CreateCFCIOCall", cfcCreationSec.Entries))
      {
        var pref = DH.GetDef("PreferredCFCProgram", innerSec.Entries);
        var fbInstBaseName = DH.GetDef("FBInstanceBaseName", innerSec.Entries);
        // The FB value is taken as a DPath and stored in its string form; CreateCFCIOCallChecker
        // is where a value that does not parse as a path gets reported.
        ioCallDecls.Add(new IOCallDecl(innerSec.SecSyn.Target, ((DPath)DH.GetDef("FB", innerSec.Entries).Value).ToString(),
          pref == null ? null : (string)pref.Value, fbInstBaseName == null ? null : (string)fbInstBaseName.Value));
      }

      IList<IFolderDecl> folderDecls = new List<IFolderDecl>();
      foreach (var innerSec in DH.GetSecs("CreateFolder", cfcCreationSec.Entries))
      {
        // A null parentFolderID means the folder has no declared parent folder.
        string id = innerSec.SecSyn.Target;
        IDef parentFolder = DH.GetDef("ParentFolder", innerSec.Entries);
        string parentFolderID = parentFolder == null ? null : (string)parentFolder.Value;
        folderDecls.Add(new FolderDecl(id, parentFolderID));
      }

      return new CFCGeneratorDecl(cfcprogramDecls, moduleCallDecl, ioCallDecls, folderDecls);
    }
    #endregion
  }
  /// <summary>
  /// Read-only view of one module's CFC creation data, built by CFCGeneratorDeclCreator.Read.
  /// </summary>
  public class CFCGeneratorDecl : ICFCGeneratorDecl, IExtensionDecl
  {
    private List<ICFCProgramDecl> m_CFCPrograms;
    private IModuleCallDecl m_ModuleCall;
    private List<IIOCallDecl> m_IOCalls;
    private List<IFolderDecl> m_Folders;

    /// <summary>
    /// The three sequences are copied, so later changes to the caller's collections do not show
    /// here, and the getters return AsReadOnly wrappers that cannot be added to. moduleCall may be
    /// null.
    /// </summary>
    public CFCGeneratorDecl(IEnumerable<ICFCProgramDecl> cfcPrograms, IModuleCallDecl moduleCall, IEnumerable<IIOCallDecl> ioCalls, IEnumerable<IFolderDecl> folders)
    {
      m_CFCPrograms = new List<ICFCProgramDecl>(cfcPrograms);
      m_ModuleCall = moduleCall;
      m_IOCalls = new List<IIOCallDecl>(ioCalls);
      m_Folders = new List<IFolderDecl>(folders);
    }

    #region ICFCGeneratorDecl Members
    public IList<ICFCProgramDecl> CFCProgramDecls
    {
      get { return m_CFCPrograms.AsReadOnly(); }
    }
    public IModuleCallDecl ModuleCallDecl
    {
      get { return m_ModuleCall; }
    }
    public IList<IIOCallDecl> IOCallDecls
    {
      get { return m_IOCalls.AsReadOnly(); }
    }
    public IList<IFolderDecl> FolderDecls
    {
      get { return m_Folders.AsReadOnly(); }
    }
    #endregion

    #region IExtensionDecl Members
    public string Id
    {
      get { return CFCGeneratorDeclCreator.EXTENSION_DECL_ID; }
    }
    #endregion
  }
  /// <summary>
  /// As built by Read, exactly one of StandardCallTask and CustomCallTask is set. The checker
  /// limits StandardCallTask to HIGH, MEDIUM or LOW.
  /// </summary>
  public class CFCProgramDecl : ICFCProgramDecl
  {
    private string m_CFCProgramID;
    private string m_StandardCallTask;
    private string m_CustomCallTask;
    private string m_ParentFolderID;

    public CFCProgramDecl(string cfcProgID, string stdCallTask, string cusCallTask, string parentFolderID)
    {
      m_CFCProgramID = cfcProgID;
      m_StandardCallTask = stdCallTask;
      m_CustomCallTask = cusCallTask;
      m_ParentFolderID = parentFolderID;
    }

    #region ICFCProgramDecl Members
    public string CFCProgramID
    {
      get { return m_CFCProgramID; }
    }
    public string StandardCallTask
    {
      get { return m_StandardCallTask; }
    }
    public string CustomCallTask
    {
      get { return m_CustomCallTask; }
    }
    public string ParentFolderID
    {
      get { return m_ParentFolderID; }
    }
    #endregion
  }
  /// <summary>
  /// PreferredCFCProgram is null when the section lacks that definition.
  /// </summary>
  public class ModuleCallDecl : IModuleCallDecl
  {
    private string m_PreferredCFCProgram;

    public ModuleCallDecl(string prefCFCProgram)
    {
      m_PreferredCFCProgram = prefCFCProgram;
    }

    #region IModuleCallDecl Members

    public string PreferredCFCProgram
    {
      get { return m_PreferredCFCProgram; }
    }

    #endregion
  }
  /// <summary>
  /// IOID must match the target of an Input or Output section under std.Io, and FBType holds the
  /// declared FB path as a string.
  /// </summary>
  public class IOCallDecl : IIOCallDecl
  {
    private string m_IOID;
    private string m_FBType;
    private string m_PreferredCFCProgram;
    private string m_FBInstanceBaseName;

    public IOCallDecl(string ioID, string fbType, string prefCFCProgram, string fbInstBaseName)
    {
      m_IOID = ioID;
      m_FBType = fbType;
      m_PreferredCFCProgram = prefCFCProgram;
      m_FBInstanceBaseName = fbInstBaseName;
    }

    #region IIOCallDecl Members

    public string IOID
    {
      get { return m_IOID; }
    }

    public string FBType
    {
      get { return m_FBType; }
    }

    public string PreferredCFCProgram
    {
      get { return m_PreferredCFCProgram; }
    }

    public string FBInstanceBaseName
    {
      get { return m_FBInstanceBaseName; }
    }

    #endregion
  }
  /// <summary>
  /// ParentFolderID refers by ID to another folder declaration or is null.
  /// </summary>
  public class FolderDecl : IFolderDecl
  {
    private string m_FolderID;
    private string m_ParentFolderID;

    public FolderDecl(string folderID, string parentFolderID)
    {
      m_FolderID = folderID;
      m_ParentFolderID = parentFolderID;
    }

    #region IFolderDecl Members

    public string FolderID
    {
      get { return m_FolderID; }
    }

    public string ParentFolderID
    {
      get { return m_ParentFolderID; }
    }

    #endregion
  }
}
