/*
 * Models an axis group as a persistent project object. Id, kinematic, task and the
 * variable-declaration interface are stored through the serialization attributes, while the host
 * assigns the metadata object. GetSearchableTextBlocks and Replace hand their work to the first
 * registered search-replace provider whose Match accepts this object's project handle and object
 * guid. GetStructuredLanguageModel works through every matching kinematic provider: it creates the
 * kinematic on first use, replaces the bus task and assembles a POU and two global variable lists.
 * Most members read MetaObject without a check, so it must be set before they are called.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ObjectStorage;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.NameService;
using ICrossRefCollection = PELTELOR.ElreVia.LanguageModelUtilities.ICrossRefCollection; // the stand-in host keeps it there


namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
  /// <summary>
  /// Class for axis group object ...
  /// </summary>
  [TypeGuid("{2A9EC138-8240-4FB4-9AFC-AAFEFE592BD7}")]
  [StorageVersion("1.0.0.1")]
  public class AxisGroupObject : GenericObject2, PelreLin.FenlaRex.AxisGroup.Itf.IDiaAxisGroupObject, IObject2, IStructuredLanguageModelProvider, IFindReplace2, IRefactoringCommandContext, ISupportRefactoring
  {
    /// <summary>
    /// Zero is the unset value held after the default constructor. The Id setter refuses zero, so
    /// only a real id can be assigned through it.
    /// </summary>
    [DefaultSerialization("Id")]
    [StorageVersion("1.0.0.1")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    uint _id = 0;

    [DefaultSerialization("Kinematic")]
    [StorageVersion("1.0.0.1")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    PelreLin.FenlaRex.AxisGroup.Itf.IDiaKinematic _kinematic;

    /// <summary>
    /// Stored with a null default. CreateBusTask overwrites it every time a matching provider
    /// builds a language model.
    /// </summary>
    [DefaultSerialization("Task")]
    [StorageVersion("1.0.0.1")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    [StorageDefaultValue(null)]
    PelreLin.FenlaRex.AxisGroup.Itf.IDiaAxisGroupTask _task;

    [DefaultSerialization("Interface")]
    [StorageVersion("1.0.0.1")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    PELTELOR.ElreVia.VarDeclObject.IVarDeclObject _interface;
    /// <summary>
    /// Created lazily from APEnvironment.VarDeclObject on the first read. Both the getter and the
    /// setter set OwnerObject to this object, so the embedded declaration refers back to its axis
    /// group.
    /// </summary>
    public PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface
    {
      get
      {
        if (_interface == null)
        {
          _interface = APEnvironment.VarDeclObject;
          ((IEmbeddedObject)_interface).OwnerObject = this;
        }
        return _interface;
      }
      set
      {
        _interface = value;
        ((IEmbeddedObject)_interface).OwnerObject = this;
      }
    }
    
    private IMetaObject _metaObject;
    /// <summary>
    /// Per-instance id generator that UniqueIdGenerator returns. It is readonly, so one generator
    /// serves the object for its lifetime.
    /// </summary>
    private readonly IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

    public AxisGroupObject()
    {
    }

    /// <summary>
    /// Assigns through the Id property, so passing 0 throws ArgumentException. Task and kinematic
    /// start as null and are filled later by GetStructuredLanguageModel.
    /// </summary>
    public AxisGroupObject(uint id) : this()
    {
      Id = id;
      _task = null;
      _kinematic = null;
    }

    /// <summary>
    /// Static so AxisGroupCommand can find the matching factory without an instance. The instance
    /// Namespace property returns the same guid.
    /// </summary>
    public static Guid NamespaceGuid
    {
        get { return PelreLin.FenlaRex.Core.Interface.TypeGuidConstants.GUID_ELREVIA_POU_NAMESPACE; }
    }

    #region Implemenation of IDiaAxisGroupObject

    /// <summary>
    /// To get or set axis group id.
    /// </summary>
    public uint Id
    {
      get
      {
        return _id;
      }
      set
      {
        // Zero is what a default-constructed object holds, so the setter refuses it as a real id.
        if (value == 0)
          throw new ArgumentException();
        _id = value;
      }
    }

    /// <summary>
    /// To get or set kinematic interface.
    /// </summary>
    public PelreLin.FenlaRex.AxisGroup.Itf.IDiaKinematic Kinematic
    {
      get
      {
        return _kinematic;
      }
      set
      {
        _kinematic = value;
      }
    }
    /// <summary>
    /// To get or set task.
    /// </summary>
    public PelreLin.FenlaRex.AxisGroup.Itf.IDiaAxisGroupTask Task
    {
      get
      {
        return _task;
      }
      set
      {
        _task = value;
      }
    }

    /// <summary>
    /// To get fb instance name.
    /// </summary>
    public string FBInstanceName
    {
      get
      {
        // The instance name is the host metadata name, so this throws until MetaObject has been
        // assigned.
        if (MetaObject == null)
          throw new InvalidOperationException("MetaObject == null");

        return MetaObject.Name;
      }
    }

    /// <summary>
    /// To create kinematic object.
    /// </summary>
    /// <param name="stFBName">Kinematic FB name.</param>
    /// <returns>IDiaKinematic interface object.</returns>
    public PelreLin.FenlaRex.AxisGroup.Itf.IDiaKinematic CreateKinematic(string stFBName)
    {
      // Only builds and returns a Kinematic. It does not store it in the Kinematic property.
      return new Kinematic(stFBName);
    }

    /// <summary>
    /// To create axis group task.
    /// </summary>
    public PelreLin.FenlaRex.AxisGroup.Itf.IDiaAxisGroupTask CreateBusTask(string stBusTaskName, Guid busTaskGuid)
    {
      // Replaces any previous task, so after two calls only the second task remains.
      Task = new AxisGroupBusTask(stBusTaskName, busTaskGuid);
      return Task;
    }
    #endregion

    #region Implementation of IGenericObject2 and IObject2 and IInternalObject 
    public string GetLanguageModel()
    {
        return null;
    }

    /// <summary>
    /// Each matching provider creates a new model, so when several providers match, the model of
    /// the last one is returned. When none matches, the result is null.
    /// </summary>
    public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
{
      ILanguageModel languageModel = null;
      foreach (PelreLin.FenlaRex.AxisGroup.Itf.IDiaKinematicProvider provider in KinematicProviders)
      {
        if (provider.Match(MetaObject.ProjectHandle, MetaObject.ObjectGuid))
        {
          // The kinematic is created only once and gets parameter bGroupObject with id 0 set to
          // TRUE. Later builds reuse it unchanged.
          if (this.Kinematic == null)
          {
            this.Kinematic = provider.CreateKinematic(this);
            this.Kinematic.AddParameterValue("bGroupObject", 0, "TRUE");
          }

          // The root controller's guid decides whether online config mode applies and where to
          // look for a hidden application.
          Guid gdParentApp = APEnvironment.PSHelper.GetRootControllerGuid(MetaObject.ObjectGuid, MetaObject.ProjectHandle);
          Guid gdParentPou = Guid.Empty;
          bool bIsInOnlineConfigMode = Utility.IsInOnlineConfigMode(gdParentApp);
          // In online config mode the POU parent is the first hidden application below the root
          // controller. If no such child exists, gdParentPou stays Guid.Empty and no bus task is
          // created on this pass.
          if (bIsInOnlineConfigMode)
          {
            foreach (var child in APEnvironment.PSHelper.GetAllChildren<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(MetaObject.ProjectHandle, gdParentApp))
            {
              if (Utility.IsHiddenApplication(child.ObjectGuid))
              {
                gdParentPou = child.ObjectGuid;
                var busTask = provider.DetermineBusTask(this);
                CreateBusTask(busTask.busName, busTask.busGuid);
                break;
              }
            }
          }
          else
          {
            // Outside online config mode the object's own parent becomes the POU parent, and a bus
            // task is always requested from the provider.
            gdParentPou = MetaObject.ParentObjectGuid;
            var busTask = provider.DetermineBusTask(this);
            CreateBusTask(busTask.busName, busTask.busGuid);
          }
          Guid gdTopLevel = MetaObject.ObjectGuid;
          String stLibraryId = String.Empty;
          IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(MetaObject.ProjectHandle);
          // A library project passes its project id into the model. Other projects pass an empty
          // library id.
          if (project.Library)
          {
            stLibraryId = project.Id;
          }

          ILanguageModelBuilder3 languageBuilder3 = lmbuilder as ILanguageModelBuilder3;
          // The object guid is passed for both guid arguments after the parent guid.
          languageModel = languageBuilder3.CreateLanguageModel(gdParentPou, gdTopLevel, gdTopLevel, stLibraryId);

          ILMPOU pou = provider.CreatePOU(languageBuilder3, this);
          // The provider may return null for the POU or for either GVL. A null part is left out of
          // the model.
          if (pou != null)
          {
            languageModel.AddPou(pou);
          }
          // ... und globale Variablen hinzufuegen
          Guid gvlGuid = GuidsHelper.Increase(MetaObject.ObjectGuid);
          // The GVL guid comes from the object guid through GuidsHelper.Increase, and the error
          // GVL guid below comes from the GVL guid the same way, so both guids are tied to the
          // object's own guid.
          ILMGlobVarlist gvl = provider.CreateGVL(languageBuilder3, this, gvlGuid);
          if (gvl != null)
          {
            languageModel.AddGlobalVariableList(gvl);
          }

          Guid errorGvlGuid = GuidsHelper.Increase(gvlGuid);
          ILMGlobVarlist errorGvl = provider.CreateErrorGVL(languageBuilder3, this, errorGvlGuid);
          if (errorGvl != null)
          {
            languageModel.AddGlobalVariableList(errorGvl);
          }
        }
      }
      return languageModel;
    }

    /// <summary>
    /// Specifies whether a device object is accepted as a top level object.
    /// </summary>
    /// <param name="nProjectHandle">The project handle.</param>
    /// <returns>
    /// True if a device object is accepted as a top level object, otherwise false.
    /// </returns>
    public bool AcceptsTopLevel(int nProjectHandle)
    {
      return CommonService.AcceptsTopLevel(nProjectHandle);
    }

    public bool CanRename
    {
      get { return true; }
    }
    public IEmbeddedObject[] EmbeddedObjects
    {
      get
      {
        return null;
      }
    }
    /// <summary>
    /// The host assigns this value. Name, guids and project handle for every provider call come
    /// from it.
    /// </summary>
    public IMetaObject MetaObject
    {
      get { return _metaObject; }
      set { _metaObject = value; }
    }

    public Guid Namespace
    {
      get { return NamespaceGuid; }
    }
    public IUniqueIdGenerator UniqueIdGenerator
    {
      get { return _idGen; }
    }


    /// <summary>
    /// An axis group is a leaf object: every child type is refused.
    /// </summary>
    public bool AcceptsChildObject(Type childObjectType)
    {
      return false;
    }
    public bool AcceptsParentObject(IObject parentObject)
    {
      // A parent is accepted only if a device object is found for it, it implements
      // IApplicationObject (checked through the interface's full name), and that device is a
      // motion device.
      if (parentObject == null)
        return false;

      PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj = CommonService.FindDeviceObject(parentObject);
      string appObjGuid = typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).FullName;
      return devObj != null && ReflectionHelper.CheckImplementsInterface(parentObject, appObjGuid) && CommonService.IsMotionDevice(devObj);
    }
    public bool CheckName(string stName)
    {
      // Prüfe, ob es ein gültiger Bezeichner ist
      bool bIsValid = CommonService.CheckIdentifier(stName);
      // Besides being a valid identifier, the name may contain only ASCII characters.
      return bIsValid && CommonService.IsASCII(stName);
    }
    public int CheckRelationships(IObject parentObject, IObject[] childObjects)
    {
      // Returns 0 when there are no children and the parent is accepted, and -1 when there are no
      // children but the parent is refused. Whenever any child is given, it returns 1.
      int nRes = 1;

      if (childObjects.Length == 0)
      {
        if (AcceptsParentObject(parentObject))
          nRes = 0;
        else
          nRes = -1;
      }
      return nRes;
    }

    public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
    {
      return PositionHelper.GetContentString(this, ref nPosition, ref nLength, bWord);
    }

    public string GetPositionText(long nPosition)
    {
      return PositionHelper.GetPositionText(this, nPosition);
    }

    public void HandleRenamed() { }
    #endregion

    #region Find Replace

    public SearchableTextBlock[] GetSearchableTextBlocks()
    {
      // Returns the blocks of the first matching provider, or null when no provider matches.
      foreach (PelreLin.FenlaRex.AxisGroup.Itf.IDiaKinematicSearchReplace provider in KinematicSearchReplaceProviders)
      {
        if (provider.Match(MetaObject.ProjectHandle, MetaObject.ObjectGuid))
        {
          return provider.GetSearchableTextBlocks(this);
        }
      }
      return null;
    }

    /// <summary><see cref="IFindReplace2.GetSearchableTextBlocks(long, int)" path="/Overrides/member[@name='M:PELTELOR.ElreVia.Core.Objects.IFindReplace.GetSearchableTextBlocks(System.Int64,System.Int32)']/*"/></summary>
    public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
    {
      // The position-limited search returns null whatever the arguments are.
      return null;
    }

    /// <summary><see cref="IFindReplace2.Replace(long, int, string)" path="/Overrides/member[@name='M:PELTELOR.ElreVia.Core.Objects.IFindReplace.Replace(System.Int64,System.Int32,System.String)']/*"/></summary>
    public void Replace(long nPosition, int nLength, string stReplacement)
    {
      // Only the first matching provider performs the replacement. With no match, the call does
      // nothing.
      foreach (PelreLin.FenlaRex.AxisGroup.Itf.IDiaKinematicSearchReplace provider in KinematicSearchReplaceProviders)
      {
        if (provider.Match(MetaObject.ProjectHandle, MetaObject.ObjectGuid))
        {
          provider.Replace(this, nPosition, nLength, stReplacement);
          return;
        }
      }
    }

    #endregion Find Replace

    #region Implementation of IRefactoringCommandContext

    /// <summary><see cref="IRefactoringCommandContext.GetRefactoringContext(out Guid, out string)" path="/Overrides/member[@name='M:PELTELOR.ElreVia.Refactoring.IRefactoringCommandContext.GetRefactoringContext(System.Guid@,System.String@)']/*"/></summary>
    public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
    {
      // Without metadata there is no object to refactor, so an empty guid and description are
      // returned with context None.
      if (MetaObject != null)
      {
        signatureGuid = MetaObject.ObjectGuid;
        stDescription = MetaObject.Name;
        return RefactoringContextType.Object;
      }
      signatureGuid = Guid.Empty;
      stDescription = string.Empty;
      return RefactoringContextType.None;
    }
    #endregion Implementation of IRefactoringCommandContext

    #region Implementation of ISupportRefactoring

    /// <summary><see cref="ISupportRefactoring.Supports(System.Type)" path="/Overrides/member[@name='M:PELTELOR.ElreVia.Refactoring.ISupportRefactoring.Supports(System.Type)']/*"/></summary>
    public bool Supports(System.Type operation)
    {
      // Support depends only on the embedded variable declaration. Reading Interface here creates
      // it if it does not exist yet.
      IEmbeddedObject[] embeddedObjs = { Interface };
      return RefactoringService.Helper.CheckRefactoringSupportForEmbeddedObjects(operation, embeddedObjs);
    }

    /// <summary><see cref="ISupportRefactoring.Perform(RefactoringExecutionPerformerEventArgs, ICrossRefCollection)" path="/Overrides/member[@name='M:PELTELOR.ElreVia.Refactoring.ISupportRefactoring.Perform(PELTELOR.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs,PELTELOR.ElreVia.Refactoring.ICrossRefCollection)']/*"/></summary>
    public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
    {
      // Becomes true once at least one reference has been replaced, and that is the return value.
      bool bRet = false;

      foreach (PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode crossRefNode in crossReferences)
      {
        IRefactoringRenameOperation refactoringOp = crossReferences.GetOperationFor(crossRefNode) as IRefactoringRenameOperation;
        if (refactoringOp == null)
        {
          continue;
        }

        // Skips rename operations whose signature belongs to this object itself. Only references
        // to other symbols are rewritten in this loop.
        if (refactoringOp.Signature != null && refactoringOp.Signature.ObjectGuid.Equals(MetaObject.ObjectGuid))
        {
          continue;
        }

        IFindReplace findReplaceObj = MetaObject.Object as IFindReplace;
        if (findReplaceObj != null)
        {
          // Position and offset are combined into the single long position that
          // IFindReplace.Replace expects.
          long lPosition = PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(crossRefNode.Position, crossRefNode.PositionOffset);
          findReplaceObj.Replace(lPosition, (int)crossRefNode.Length, refactoringOp.NewName);
          bRet = true;
        }
      }

      return bRet;
    }
    #endregion Implementation of ISupportRefactoring

    /// <summary>
    /// The provider and service lookups are virtual properties over APEnvironment, so a derived
    /// class can substitute each of them.
    /// </summary>
    protected virtual IEnumerable<PelreLin.FenlaRex.AxisGroup.Itf.IDiaKinematicProvider> KinematicProviders
    {
      get { return APEnvironment.KinematicProviders; }
    }
    protected virtual ILanguageModelManager22 LanguageModelMgr
    {
      get { return APEnvironment.LanguageModelMgr; }
    }
    protected virtual PelreLin.FenlaRex.AxisGroup.Itf.IDiaLanguageModelService LMService
    {
      get { return APEnvironment.LanguageModelService; }
    }
    protected virtual IEnumerable<PelreLin.FenlaRex.AxisGroup.Itf.IDiaKinematicSearchReplace> KinematicSearchReplaceProviders
    {
      get { return APEnvironment.KinematicSearchReplaceProviders; }
    }
    protected virtual IRefactoringService RefactoringService
    {
      get { return APEnvironment.RefactoringService; }
    }

    /// <summary>
    /// Each explicit member calls the base implementation unchanged. The generator's state lives in
    /// DefaultUniqueIdGenerator and can be stored to and restored from a string.
    /// </summary>
    private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
    {
      // "start": Packages methods (so we can set their visibility to private)
      void IUniqueIdGenerator.Reset()
      {
        base.Reset();
      }

      long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
      {
        return base.GetNext(bMarkAsUsed);
      }

      void IUniqueIdGenerator.Use(long nId)
      {
        base.Use(nId);
      }

      bool IUniqueIdGenerator.IsUsed(long nId)
      {
        return base.IsUsed(nId);
      }

      void IUniqueIdGenerator.RestoreFromString(string st)
      {
        base.RestoreFromString(st);
      }

      string IUniqueIdGenerator.StoreToString()
      {
        return base.StoreToString();
      }
      // "end": Package methods
    }
  }
}
