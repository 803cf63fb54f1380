/*
 * Hosts the axis group editing view in a Windows Forms document window and implements the host's
 * editor, view, find/replace and print contracts for one axis group object. The host calls
 * SetObject, which stores the project handle and object guid, checks the object's relationships
 * and starts an AppOnlineState on the object's parent. Reload then picks a view through
 * MEF-imported creators and puts it in the element host. Object reads and writes go through a
 * lazily created ObjectParamService, which Save releases. Config-change messages, refactoring
 * commits and library-set changes trigger Save, Reload or both; Dispose unregisters them and
 * disposes the hosted view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PelreLin.FenlaRex.AxisGroup.AXKinematics;
using PelreLin.FenlaRex.AxisGroup.AxisGroupObject;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PelreLin.FenlaRex.AxisGroup.Resources;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using GalaSoft.MvvmLight.Messaging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupEditor
{
  [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/axis_group_settings.htm")]
  [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/axis_group_settings.htm")]
public class AxisGroupEditor : UserControl, IEditor, IEditorView, IView, IEditorBasedFindReplace, IPrintableEx
  {
    /// <summary>
    /// Treated as unset when -1 by ObjectParamService and OnLibrarySetChanged.
    /// </summary>
    private int _nProj;
    private Guid _gdObject;
    private AppOnlineState _onlineState;
    private IDiaAxisGroupObjectParamService _objectParamService;
    /// <summary>
    /// Filled by ComposeParts in InitializeMEF from this assembly's catalog.
    /// </summary>
    [ImportMany(typeof (IDiaAxisGroupViewCreator))]
    private IEnumerable<IDiaAxisGroupViewCreator> axisGroupViewCreators;
    private CompositionContainer _container;
    private IContainer components;
    private CustomizedElementHost elementHost;
    /// <summary>
    /// WPF view built by a matching creator; the code casts it to IDiaAxisGroupView and
    /// IDisposable.
    /// </summary>
    private System.Windows.Controls.UserControl _axisGroupView;

    public AxisGroupEditor()
    {
      this.InitializeComponent();
      this.InitializeMEF();
      // The "AxisGroupConfigChanged" token must match the one used to unregister in Dispose.
      Messenger.Default.Register<IDiaAxisGroupObject>((object) this, "AxisGroupConfigChanged", new Action<IDiaAxisGroupObject>(this.OnConfigChanged));
      this.RefactoringService.RefactoringCommitted += new EventHandler<RefactoringCommittedEventArgs>(this.OnRefactoringCommitted);
    }

    protected IDiaAxisGroupObjectParamService ObjectParamService
    {
      get
      {
        // The service is built only after both the guid and the project are set, so before
        // SetObject it stays null and the object getters return null.
        if (this._objectParamService == null && this.ObjectGuid != Guid.Empty && this._nProj != -1)
          this._objectParamService = (IDiaAxisGroupObjectParamService) new AXKinematics.ObjectParamService(this.ObjectGuid, this._nProj);
        return this._objectParamService;
      }
    }

    public string Caption
    {
      get
      {
        return this.GetObjectToRead().Name;
      }
    }

    public Control Control
    {
      get
      {
        return (Control) this;
      }
    }

    public DockingPosition DefaultDockingPosition
    {
      get
      {
        return DockingPosition.Document;
      }
    }

    public string Description
    {
      get
      {
        // The full name comes from the object manager, keyed by the read object's project handle
        // and guid.
        return APEnvironment.ObjectMgr.GetFullName(this.GetObjectToRead().ProjectHandle, this.GetObjectToRead().ObjectGuid);
      }
    }

    public IEditor Editor
    {
      get
      {
        return (IEditor) this;
      }
    }

    public Icon LargeIcon
    {
      get
      {
        return (Icon) null;
      }
    }

    public Guid ObjectGuid
    {
      get
      {
        return this._gdObject;
      }
    }

    public Control[] Panes
    {
      get
      {
        return (Control[]) null;
      }
    }

    public DockingPosition PossibleDockingPositions
    {
      get
      {
        return DockingPosition.Document;
      }
    }

    public int ProjectHandle
    {
      get
      {
        return this._nProj;
      }
    }

    public Icon SmallIcon
    {
      get
      {
        return Resource.AxisGroupObject;
      }
    }

    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      return false;
    }

    /// <summary>
    /// Positions are longs decoded by AxisGroupPosition, and their order is whatever its Compare
    /// defines.
    /// </summary>
    public int ComparePositions(long nPosition1, long nPosition2)
    {
      return AxisGroupPosition.Compare(AxisGroupPosition.FromPosition(nPosition1), AxisGroupPosition.FromPosition(nPosition2));
    }

    /// <summary>
    /// Returns null before SetObject. The painter prints the whole object and ignores nPosition and
    /// nLength.
    /// </summary>
    public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
    {
      if (this._gdObject == Guid.Empty)
        return (IPrintPainterEx) null;
      return (IPrintPainterEx) new AxisGroupPrintPainter(this.GetAxisGroupObject(false), this.Control.Font);
    }

    public void ExecuteStandardCommand(Guid commandGuid)
    {
    }

    /// <summary>
    /// Passes true to the service to get the modifiable copy, while GetObjectToRead passes false.
    /// </summary>
    public IMetaObject GetObjectToModify()
    {
      if (this.ObjectParamService != null)
        return this.ObjectParamService.GetAxisGroupObject(true).MetaObject;
      return (IMetaObject) null;
    }

    public IMetaObject GetObjectToRead()
    {
      if (this.ObjectParamService != null)
        return this.ObjectParamService.GetAxisGroupObject(false).MetaObject;
      return (IMetaObject) null;
    }

    /// <summary>
    /// Always reports no selection: position -1, length 0.
    /// </summary>
    public void GetSelection(out long nPosition, out int nLength)
    {
      nPosition = -1L;
      nLength = 0;
    }

    public void Mark(long nPosition, int nLength, object tag)
    {
    }

    public void UnmarkAll(object tag)
    {
    }

    /// <summary>
    /// Service data is reloaded first. The first call then builds the view, and later calls only
    /// refresh the existing view.
    /// </summary>
    public void Reload()
    {
      this.ObjectParamService?.Reload();
      if (this._axisGroupView == null)
      {
        // Each creator is asked Match with the project and guid. A matching creator's view is
        // initialised with the guid and the shared param service before it becomes the host's
        // child.
        foreach (IDiaAxisGroupViewCreator creator in this.axisGroupViewCreators)
        {
          if (creator.Match(this._nProj, this.ObjectGuid))
          {
            this._axisGroupView = creator.Create();
            (this._axisGroupView as IDiaAxisGroupView).Initial(this.ObjectGuid, this.ObjectParamService);
            this.elementHost.Child = (System.Windows.UIElement) this._axisGroupView;
          }
        }
      }
      else
        (this._axisGroupView as IDiaAxisGroupView).Reload();
    }

    /// <summary>
    /// Hands the commit flag and this editor to the service's Release; does nothing while there is
    /// no service.
    /// </summary>
    public void Save(bool bCommit)
    {
      this.ObjectParamService?.Release(bCommit, (IEditor) this);
    }

    public void Select(long nPosition, int nLength)
    {
      IDiaAxisGroupPosition position = APEnvironment.AxisGroupPositionHelper.FromPosition(nPosition);
      // Only positions in the Type part reach the view; undecodable (null) positions and other
      // parts are ignored.
      if (position == null || position.Part != AxisGroupPositionPart.Type)
        return;
      (this._axisGroupView as IDiaAxisGroupView)?.Select(position, nLength);
    }

    /// <summary>
    /// Both fields are set before OpenAllowed because it reads the object through
    /// ObjectParamService, which needs them. If the check fails, the fields stay set and an
    /// ArgumentException is thrown.
    /// </summary>
    public void SetObject(int nProjectHandle, Guid objectGuid)
    {
      this._nProj = nProjectHandle;
      this._gdObject = objectGuid;
      if (!this.OpenAllowed())
        throw new ArgumentException(Resource.ERROR_MSG_CANNOT_OPEN_EDITOR);
      Guid parentObjectGuid = this.ObjectHelper.GetStub(this._nProj, this._gdObject).ParentObjectGuid;
      // The online state watches the parent guid, so logins and logouts of the parent drive
      // OnAfterLogin and OnBeforeLogout.
      this._onlineState = new AppOnlineState(this._nProj, parentObjectGuid, APEnvironment.OnlineMgr);
      this._onlineState.AfterLogin += new EventHandler(this.OnAfterLogin);
      this._onlineState.BeforeLogout += new EventHandler(this.OnBeforeLogout);
    }

    /// <summary>
    /// Editors are equal when they show the same object guid in the same project; GetHashCode
    /// combines the same two values so hashing agrees with Equals.
    /// </summary>
    public override bool Equals(object obj)
    {
      AxisGroupEditor axisGroupEditor = obj as AxisGroupEditor;
      if (axisGroupEditor == null)
        return false;
      return axisGroupEditor.ProjectHandle == this._nProj && this._gdObject.Equals(axisGroupEditor.ObjectGuid);
    }

    public override int GetHashCode()
    {
      return HashCode.Combine<int, Guid>(this.ProjectHandle, this.ObjectGuid);
    }

    public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
    {
      IDiaAxisGroupPosition position = APEnvironment.AxisGroupPositionHelper.FromPosition(nPosition);
      // Returns false for positions outside the Type part or when no view has been created.
      if (position == null || position.Part != AxisGroupPositionPart.Type)
        return false;
      return (this._axisGroupView as IDiaAxisGroupView)?.UndoableReplace(position, nLength, stReplacement) ?? false;
    }

    public IDiaAxisGroupObject GetAxisGroupObject(bool bToModify)
    {
      IMetaObject metaObject = bToModify ? this.GetObjectToModify() : this.GetObjectToRead();
      if (metaObject == null)
        return (IDiaAxisGroupObject) null;
      return (IDiaAxisGroupObject) metaObject.Object;
    }

    /// <summary>
    /// Opening is allowed only when CheckRelationships returns 0. A top-level object is checked
    /// against a null parent, any other against its parent's object; a missing object or parent
    /// blocks opening.
    /// </summary>
    private bool OpenAllowed()
    {
      IMetaObject metaObject = this.GetObjectToRead();
      if (metaObject == null)
        return false;
      if (metaObject.ParentObjectGuid == Guid.Empty)
        return metaObject.Object.CheckRelationships((IObject) null, Array.Empty<IObject>()) == 0;
      IMetaObject parentMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(this.ProjectHandle, metaObject.ParentObjectGuid);
      if (parentMetaObject == null)
        return false;
      return metaObject.Object.CheckRelationships(parentMetaObject.Object, Array.Empty<IObject>()) == 0;
    }

    private void OnAfterLogin(object sender, EventArgs e)
    {
      this.SetOnlineState(true);
    }

    private void OnBeforeLogout(object sender, EventArgs e)
    {
      this.SetOnlineState(false);
    }

    private void SetOnlineState(bool bOnline)
    {
    }

    private void OnRefactoringCommitted(object sender, RefactoringCommittedEventArgs e)
    {
      // Reloads once if any cross reference's signature belongs to this object; the break stops
      // repeated reloads.
      foreach (ICrossReferenceNode node in e.CrossReferences)
      {
        if (node.Signature != null && node.Signature.ObjectGuid.Equals(this.ObjectGuid))
        {
          this.Reload();
          break;
        }
      }
    }

    /// <summary>
    /// The message's object is not compared with this editor's object, so every registered editor
    /// saves with commit when the pre-compile check is on.
    /// </summary>
    private void OnConfigChanged(IDiaAxisGroupObject axisGroupObj)
    {
      if (!Utility.EnablePreCompileCheck)
        return;
      this.Save(true);
    }

    /// <summary>
    /// The null check stops a second composition. The catalog holds only this assembly, so only
    /// view creators exported here are imported.
    /// </summary>
    private void InitializeMEF()
    {
      if (this._container != null)
        return;
      AggregateCatalog aggregateCatalog = new AggregateCatalog();
      aggregateCatalog.Catalogs.Add((ComposablePartCatalog) new AssemblyCatalog(typeof (AxisGroupEditor).Assembly));
      this._container = new CompositionContainer((ComposablePartCatalog) aggregateCatalog);
      this._container.ComposeParts(new object[1]
      {
        (object) this
      });
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Refreshes an existing view when the control loads. The library-set subscription is added
      // only when the pre-compile check is enabled.
      if (this._axisGroupView != null)
        (this._axisGroupView as IDiaAxisGroupView).Reload();
      if (!Utility.EnablePreCompileCheck)
        return;
      ((PELTELOR.ElreVia.LibManObject.ILibraryLoader10) APEnvironment.LibraryLoader).LibrarySetChanged += new EventHandler<PELTELOR.ElreVia.LibManObject.LibrarySetChangedEventArgs>(this.OnLibrarySetChanged);
    }

    /// <summary>
    /// Saves with commit and reloads when the library set changed for this object's parent
    /// application.
    /// </summary>
    private void OnLibrarySetChanged(
      object sender,
      PELTELOR.ElreVia.LibManObject.LibrarySetChangedEventArgs e)
    {
      if (this._nProj.Equals(-1) || this._gdObject.Equals(Guid.Empty))
        return;
      IMetaObjectStub stub = this.ObjectHelper.GetStub(this._nProj, this._gdObject);
      Guid appObjectGuid = e.AppObjectGuid;
      Guid? parentGuid;
      // With no stub, parentGuid stays null. It then boxes to null, Equals returns false, and the
      // handler returns.
      if (stub == null)
      {
        parentGuid = new Guid?();
      }
      else
      {
        Guid parentObjectGuid = stub.ParentObjectGuid;
        parentGuid = new Guid?(parentObjectGuid);
      }
      // A Guid? holding a value boxes to a plain Guid, so Equals compares the two guids directly.
      if (!appObjectGuid.Equals((object) parentGuid))
        return;
      this.Save(true);
      this.Reload();
    }

    protected IDiaObjectHelperProvider ObjectHelper
    {
      get
      {
        return APEnvironment.AxisGroupObjectHelper;
      }
    }

    protected IRefactoringService RefactoringService
    {
      get
      {
        return APEnvironment.RefactoringService;
      }
    }

    /// <summary>
    /// Order: container components, then the message, library and refactoring subscriptions, then
    /// the element host, then the view. The view is disposed even when disposing is false.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      if (disposing)
      {
        Messenger.Default.Unregister<IDiaAxisGroupObject>((object) this, "AxisGroupConfigChanged");
        ((PELTELOR.ElreVia.LibManObject.ILibraryLoader10) APEnvironment.LibraryLoader).LibrarySetChanged -= new EventHandler<PELTELOR.ElreVia.LibManObject.LibrarySetChangedEventArgs>(this.OnLibrarySetChanged);
        this.RefactoringService.RefactoringCommitted -= new EventHandler<RefactoringCommittedEventArgs>(this.OnRefactoringCommitted);
      }
      if (disposing && this.elementHost != null)
      {
        this.elementHost.Dispose();
        this.elementHost.Parent = (Control) null;
        this.elementHost = (CustomizedElementHost) null;
      }
      if (this._axisGroupView != null)
      {
        (this._axisGroupView as IDisposable).Dispose();
        this._axisGroupView = (System.Windows.Controls.UserControl) null;
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.elementHost = new CustomizedElementHost();
      this.SuspendLayout();
      this.AutoScaleDimensions = new SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.AutoSize = true;
      this.Controls.Add((Control) this.elementHost);
      this.ResumeLayout(false);
      this.PerformLayout();
      this.components = (IContainer) new System.ComponentModel.Container();
      this.AutoScaleMode = AutoScaleMode.Font;
    }
  }
}
