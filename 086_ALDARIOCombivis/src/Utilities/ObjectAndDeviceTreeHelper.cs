/*
 * Finds, reads, creates and moves Aldario device objects in ElreVia projects, and offers navigator
 * and editor helpers around them. Most device queries start from GetAllALDARIODeviceObjects, which
 * scans every object in a project and keeps those whose device identification ID and type match
 * the Aldario constants. Per-device values such as reference number, config IDs, node address and
 * protocol are read from stored parameters through DeviceSettingsHelper, so every lookup by
 * reference is a fresh linear scan. A name cache keyed by device reference is filled lazily by
 * GetDeviceName and cleared when an Aldario device is added, removed or renamed, or when the
 * primary project switches; the same object events then raise DeviceAddedRemovedRenamed. Most
 * methods treat a project handle of -1 as the primary project.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using ALDARIO.Combivis.ParameterModel.Utilities;
using ALDARIO.ParameterModel.ViewModel;
using ALDARIO.ParameterModel.ViewModel.Wizards;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.Utilities.Properties;
using ALDARIO.Combivis.WizardModel;

namespace ALDARIO.Combivis.Utilities
{
  /// <summary>
  /// Implements IObjectAndDeviceTreeHelper and carries a fixed type GUID in its TypeGuid attribute.
  /// </summary>
  [TypeGuid("{AA4EA45F-F997-4087-B3D2-A4B8266A8E23}")]
  internal class ObjectAndDeviceTreeHelper : IObjectAndDeviceTreeHelper
  {
    /// <summary>
    /// Key under which AddNewParameterizableDevice stores the editor state "1" for a new device
    /// created with a device or operator config ID above 0.
    /// </summary>
    private static readonly Guid GUID_DeviceEditorNavigationStateStorage = new Guid("{813BE047-1A3B-4366-9700-84337B4CA992}");
    /// <summary>
    /// Maps a device reference to its display name. A reference with no matching device caches the
    /// unknown-name resource text, which stays until the next reset.
    /// </summary>
    private Dictionary<ushort, string> _deviceNameCache = new Dictionary<ushort, string>();

    /// <summary>
    /// The cache and the DeviceAddedRemovedRenamed event rely on these subscriptions, so the cache
    /// only stays current while this instance is attached to the system events.
    /// </summary>
    public ObjectAndDeviceTreeHelper()
    {
      ALDARIOUtilities.SystemEvents.ObjectMgr_Event_ObjectAdded += new ObjectEventHandler(this.ObjectAndDeviceTreeHelper_ObjectAdded);
      ALDARIOUtilities.SystemEvents.ObjectMgr_Event_ObjectRemoved += new ObjectRemovedEventHandler(this.ObjectAndDeviceTreeHelper_ObjectRemoved);
      ALDARIOUtilities.SystemEvents.ObjectMgr_Event_ObjectRenamed += new ObjectRenamedEventHandler(this.ObjectAndDeviceTreeHelper_ObjectRenamed);
      ALDARIOUtilities.SystemEvents.Engine_Event_PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(this.SystemEvents_Engine_Event_PrimaryProjectSwitched);
    }

    /// <summary>
    /// Always searches the primary project, because it passes -1 as the handle. A reference with no
    /// device, or a device without a meta object, yields the unknown-name resource text.
    /// </summary>
    private string getDeviceNameFromProject(ushort devRef)
    {
      IDeviceObject deviceObjectForDeviceReference = this.GetDeviceObjectForDeviceReference(devRef, -1);
      if (deviceObjectForDeviceReference == null || deviceObjectForDeviceReference.MetaObject == null)
        return ALDARIO.Combivis.Utilities.Properties.Resources.rsDeviceNameUnknown;
      return deviceObjectForDeviceReference.MetaObject.Name;
    }

    private void resetDeviceNameCache()
    {
      this._deviceNameCache.Clear();
    }

    /// <summary>
    /// The cache is keyed only by reference number, so names from the old project would be wrong
    /// for the new one.
    /// </summary>
    private void SystemEvents_Engine_Event_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
    {
      this.resetDeviceNameCache();
    }

    /// <summary>
    /// The renamed object is read back by GUID to test it. Renames of anything other than an
    /// Aldario device leave the cache and subscribers untouched.
    /// </summary>
    private void ObjectAndDeviceTreeHelper_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
    {
      if (!this.IsAldarioDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object))
        return;
      this.resetDeviceNameCache();
      this.OnDeviceAddedRemovedRenamed();
    }

    /// <summary>
    /// Tests the meta object carried in the event arguments rather than reading the object back
    /// from the object manager.
    /// </summary>
    private void ObjectAndDeviceTreeHelper_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
    {
      if (!this.IsAldarioDeviceObject(e.MetaObject.Object))
        return;
      this.resetDeviceNameCache();
      this.OnDeviceAddedRemovedRenamed();
    }

    /// <summary>
    /// Same filter as the rename handler. Only Aldario devices reset the cache and raise the event.
    /// </summary>
    private void ObjectAndDeviceTreeHelper_ObjectAdded(object sender, ObjectEventArgs e)
    {
      if (!this.IsAldarioDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object))
        return;
      this.resetDeviceNameCache();
      this.OnDeviceAddedRemovedRenamed();
    }

    /// <summary>
    /// Raises the event only when it has subscribers, so a null delegate is never invoked.
    /// </summary>
    private void OnDeviceAddedRemovedRenamed()
    {
      if (this.DeviceAddedRemovedRenamed == null)
        return;
      this.DeviceAddedRemovedRenamed((object) this, EventArgs.Empty);
    }

    /// <summary>
    /// Entry point of an overload chain that goes from handle and GUID, to stub, to the loaded
    /// object.
    /// </summary>
    public bool IsAldarioDeviceObject(int projectHandle, Guid objectGuid)
    {
      return this.IsAldarioDeviceObject(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid));
    }

    /// <summary>
    /// The type check on the stub runs before the full object is loaded, so objects that cannot be
    /// devices are never read. A null stub gives false.
    /// </summary>
    public bool IsAldarioDeviceObject(IMetaObjectStub metaObjectStub)
    {
      if (metaObjectStub == null || !typeof (IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
        return false;
      return this.IsAldarioDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid).Object);
    }

    /// <summary>
    /// Both the identification ID and the type must match. A device that matches the ID but has
    /// another type gives false.
    /// </summary>
    public bool IsAldarioDeviceObject(IObject obj)
    {
      IDeviceObject deviceObject = obj as IDeviceObject;
      if (deviceObject == null)
        return false;
      return deviceObject.DeviceIdentification.Id.Equals(ALDARIOCommonConstants.ALDARIO_DEVICE_DEVICEIDENTIFICATION_ID) && deviceObject.DeviceIdentification.Type.Equals(ALDARIOCommonConstants.ALDARIO_DEVICE_DEVICEIDENTIFICATION_TYPE);
    }

    /// <summary>
    /// Throws for objects that are not Aldario devices, and for an unparsable status value. A
    /// missing status parameter means offline. Only the value 1 means online.
    /// </summary>
    public bool ALDARIODeviceIsOnline(IObject obj)
    {
      if (!this.IsAldarioDeviceObject(obj))
        throw new InvalidOperationException();
      IDeviceObject deviceObj = obj as IDeviceObject;
      if (!APEnvironment.DeviceSettingsHelper.HasParameter(deviceObj, ALDARIOCommonConstants.ParamID_ConnectionStatus))
        return false;
      string parameterValue = APEnvironment.DeviceSettingsHelper.GetParameterValue(deviceObj, ALDARIOCommonConstants.ParamID_ConnectionStatus);
      int result = -1;
      if (!int.TryParse(parameterValue, out result))
        throw new InvalidOperationException();
      // A stored "0" or "2" parses fine but gives false.
      return result == 1;
    }

    /// <summary>
    /// Only an InvalidOperationException from HasParameter is turned into false. Any other
    /// exception reaches the caller.
    /// </summary>
    public bool ALDARIODevicesConnStateIsConfigured(IDeviceObject deviceObj)
    {
      try
      {
        return APEnvironment.DeviceSettingsHelper.HasParameter(deviceObj, ALDARIOCommonConstants.ParamID_ConnectionStatus);
      }
      catch (InvalidOperationException ex)
      {
        return false;
      }
    }

    /// <summary>
    /// A handle of -1 selects the primary project. A handle that does not exist gives an empty
    /// array instead of an exception. Only device objects whose identification ID and type match
    /// the Aldario constants are returned.
    /// </summary>
    public IDeviceObject[] GetAllALDARIODeviceObjects(int projectHandle)
    {
      // -1 is replaced only when a primary project exists. Otherwise the handle stays -1 and goes
      // to the existence check below.
      if (projectHandle == -1 && APEnvironment.Engine.Projects.PrimaryProject != null)
        projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      List<IDeviceObject> deviceObjectList = new List<IDeviceObject>();
      if (!APEnvironment.ObjectMgr.ExistsProject(projectHandle))
        return new IDeviceObject[0];
      foreach (Guid allObject in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
      {
        IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, allObject);
        // The cheap type check on the stub runs before each full object read.
        if (typeof (IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
        {
          IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, allObject);
          // Both the meta object and its Object are checked for null before the identification
          // test.
          if (objectToRead != null && objectToRead.Object != null && this.IsAldarioDeviceObject(objectToRead.Object))
            deviceObjectList.Add(objectToRead.Object as IDeviceObject);
        }
      }
      return deviceObjectList.ToArray();
    }

    /// <summary>
    /// Builds one entry per valid, unique device reference, sorted by reference. Each entry
    /// triggers three more full-project scans, one for the config ID, one for the operator config
    /// ID and one for the name, through the shared ALDARIOUtilities helper instance.
    /// </summary>
    public IList<IAvailableDeviceInformation> GetAvailableDevices(int projectHandle)
    {
      List<IAvailableDeviceInformation> availableDeviceInformationList = new List<IAvailableDeviceInformation>();
      foreach (ushort allDeviceReference in ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetAllDeviceReferences(projectHandle))
      {
        int cfgIdForDeviceReference = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference(allDeviceReference, projectHandle);
        int operatorCfgIdForDeviceReference = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetOperatorCfgIdForDeviceReference(allDeviceReference, projectHandle);
        // The type name comes from the parameter model's device info for the device config ID.
        string typeName = ParameterModelUtilities.GetDeviceInfo(cfgIdForDeviceReference).TypeName;
        // The reference came from the same device scan, so a device is expected for it here.
        string name = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetDeviceObjectForDeviceReference(allDeviceReference, projectHandle).MetaObject.Name;
        availableDeviceInformationList.Add((IAvailableDeviceInformation) new ALDARIO.Combivis.ParameterModel.AvailableDeviceInformation(allDeviceReference, cfgIdForDeviceReference, operatorCfgIdForDeviceReference, name, typeName));
      }
      // Sorts by ascending reference, so references 7, 2 and 5 give 2, 5, 7.
      availableDeviceInformationList.Sort((Comparison<IAvailableDeviceInformation>) ((a, b) => Comparer<int>.Default.Compare((int) a.DeviceReference, (int) b.DeviceReference)));
      return (IList<IAvailableDeviceInformation>) availableDeviceInformationList;
    }

    public IDeviceObject GetDeviceObjectForDeviceReference(
      ushort deviceReference,
      int projectHandle)
    {
      // This is a linear scan over every device, and it reads the reference number of each.
      // GetDeviceReferenceForDeviceObject throws on a device with a missing or unparsable
      // reference, and such a device is skipped by this lookup. If no device matches, the
      // result is null.
      return ((IEnumerable<IDeviceObject>) this.GetAllALDARIODeviceObjects(projectHandle)).FirstOrDefault<IDeviceObject>((Func<IDeviceObject, bool>) (device =>
      {
        try
        {
          return (int) this.GetDeviceReferenceForDeviceObject(device) == (int) deviceReference;
        }
        catch (InvalidOperationException)
        {
          return false;
        }
      }));
    }

    /// <summary>
    /// A missing parameter throws "not configured". The value must parse as a ushort in 0..65535,
    /// so "70000", "-1" or "" throws "Invalid value". Callers that scan devices catch this
    /// exception to skip such devices.
    /// </summary>
    public ushort GetDeviceReferenceForDeviceObject(IDeviceObject deviceObject)
    {
      if (!APEnvironment.DeviceSettingsHelper.HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_DeviceReferenceNumber))
        throw new InvalidOperationException("DeviceReference not configured");
      string parameterValue = APEnvironment.DeviceSettingsHelper.GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_DeviceReferenceNumber);
      ushort result = ushort.MaxValue;
      if (ushort.TryParse(parameterValue, out result))
        return result;
      throw new InvalidOperationException("Invalid value for DeviceReference");
    }

    /// <summary>
    /// Gives -1 for a null device, a missing parameter or an unparsable value. Callers treat only
    /// values above 0 as real config IDs.
    /// </summary>
    public int GetConfigIDForDeviceObject(IDeviceObject deviceObject)
    {
      if (deviceObject == null)
        return -1;
      if (!APEnvironment.DeviceSettingsHelper.HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_InverterConfigId))
        return -1;
      int result = -1;
      if (int.TryParse(APEnvironment.DeviceSettingsHelper.GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_InverterConfigId), out result))
        return result;
      return -1;
    }

    /// <summary>
    /// Resolves the enclosing Aldario device first, so -1 also results when the object has no
    /// Aldario ancestor.
    /// </summary>
    public int GetConfigIDOfParentALDARIODevice(IObject obj)
    {
      return this.GetConfigIDForDeviceObject(this.GetParentALDARIODeviceObject(obj));
    }

    public int GetOperatorConfigIDOfParentALDARIODevice(IObject obj)
    {
      return this.GetOperatorCfgIDForDeviceObject(this.GetParentALDARIODeviceObject(obj));
    }

    /// <summary>
    /// Walks up the parent chain until it reaches a Aldario device, and returns the object itself
    /// if it is one. Returns null on a null object, at the root, or when a parent cannot be read.
    /// </summary>
    public IDeviceObject GetParentALDARIODeviceObject(IObject obj)
    {
      if (obj == null)
        return (IDeviceObject) null;
      if (this.IsAldarioDeviceObject(obj))
        return (IDeviceObject) obj;
      // Root objects have an empty parent GUID, which ends the walk.
      if (obj.MetaObject == null || !(obj.MetaObject.ParentObjectGuid != Guid.Empty))
        return (IDeviceObject) null;
      IObject parentObject = APEnvironment.ObjectMgr.GetObjectToRead(obj.MetaObject.ProjectHandle, obj.MetaObject.ParentObjectGuid).Object;
      if (parentObject == null)
        return (IDeviceObject) null;
      return this.GetParentALDARIODeviceObject(parentObject);
    }

    /// <summary>
    /// Same pattern as GetConfigIDForDeviceObject, but for the operator config parameter.
    /// </summary>
    public int GetOperatorCfgIDForDeviceObject(IDeviceObject deviceObject)
    {
      if (deviceObject == null)
        return -1;
      if (!APEnvironment.DeviceSettingsHelper.HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_OperatorConfigId))
        return -1;
      int result = -1;
      if (int.TryParse(APEnvironment.DeviceSettingsHelper.GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_OperatorConfigId), out result))
        return result;
      return -1;
    }

    /// <summary>
    /// A null device is ignored without any error.
    /// </summary>
    public void SetOperatorConfigIDForDeviceObject(IDeviceObject deviceObject, int operatorCfgId)
    {
      if (deviceObject == null)
        return;
      APEnvironment.DeviceSettingsHelper.SaveOperatorConfigID(deviceObject, operatorCfgId);
    }

    public void SetDeviceConfigIDForDeviceObject(IDeviceObject deviceObject, int deviceCfgId)
    {
      if (deviceObject == null)
        return;
      APEnvironment.DeviceSettingsHelper.SaveDeviceConfigID(deviceObject, deviceCfgId);
    }

    /// <summary>
    /// Unlike the config ID readers, the TryParse result is ignored. An unparsable value such as
    /// "abc" therefore gives 0, because TryParse sets its out value to 0 on failure. Only a null
    /// device or a missing parameter gives -1.
    /// </summary>
    public int GetNodeAdressForDeviceObject(IDeviceObject deviceObject)
    {
      if (deviceObject == null)
        return -1;
      if (!APEnvironment.DeviceSettingsHelper.HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_NodeAddress))
        return -1;
      string parameterValue = APEnvironment.DeviceSettingsHelper.GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_NodeAddress);
      int result = -1;
      int.TryParse(parameterValue, out result);
      return result;
    }

    /// <summary>
    /// A missing parameter means Serial. A present value goes through Convert.ToInt32, so a
    /// non-numeric value throws FormatException, whereas GetDeviceCommProtocol falls back to
    /// Serial. The integer is cast to the enum without a range check.
    /// </summary>
    public ALDARIOCommProtocol GetCommProtocolForDeviceObject(IDeviceObject deviceObject)
    {
      if (APEnvironment.DeviceSettingsHelper.HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_NodeProtocolIndex))
        return (ALDARIOCommProtocol) Convert.ToInt32(APEnvironment.DeviceSettingsHelper.GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_NodeProtocolIndex));
      return ALDARIOCommProtocol.Serial;
    }

    /// <summary>
    /// With -1 this reads the primary project's handle directly, so a primary project must be open.
    /// The lookup returns -1 when no device has this reference.
    /// </summary>
    public int GetCfgIdForDeviceReference(ushort deviceReference, int projectHandle)
    {
      if (projectHandle == -1)
        projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      return this.GetConfigIDForDeviceObject(this.GetDeviceObjectForDeviceReference(deviceReference, projectHandle));
    }

    public int GetOperatorCfgIdForDeviceReference(ushort deviceReference, int projectHandle)
    {
      if (projectHandle == -1)
        projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      return this.GetOperatorCfgIDForDeviceObject(this.GetDeviceObjectForDeviceReference(deviceReference, projectHandle));
    }

    public int GetNodeAdressForDeviceReference(ushort deviceReference, int projectHandle)
    {
      if (projectHandle == -1)
        projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      return this.GetNodeAdressForDeviceObject(this.GetDeviceObjectForDeviceReference(deviceReference, projectHandle));
    }

    /// <summary>
    /// Devices without a valid reference are skipped through the caught exception. Matching
    /// references are sorted ascending, and duplicates are kept.
    /// </summary>
    public ushort[] GetAllDeviceReferencesWithCfgId(int cfgId, int projectHandle)
    {
      List<ushort> ushortList = new List<ushort>();
      foreach (IDeviceObject allAldarioDeviceObject in this.GetAllALDARIODeviceObjects(projectHandle))
      {
        try
        {
          ushort deviceReferenceForDeviceObject = this.GetDeviceReferenceForDeviceObject(allAldarioDeviceObject);
          if (this.GetConfigIDForDeviceObject(allAldarioDeviceObject) == cfgId)
            ushortList.Add(deviceReferenceForDeviceObject);
        }
        catch (InvalidOperationException ex)
        {
        }
      }
      ushortList.Sort();
      return ushortList.ToArray();
    }

    /// <summary>
    /// Same skipping and sorting as the config ID variant, filtered by node address instead.
    /// </summary>
    public ushort[] GetAllDeviceReferencesWithNodeAdress(int nodeAdress, int projectHandle)
    {
      List<ushort> ushortList = new List<ushort>();
      foreach (IDeviceObject allAldarioDeviceObject in this.GetAllALDARIODeviceObjects(projectHandle))
      {
        try
        {
          ushort deviceReferenceForDeviceObject = this.GetDeviceReferenceForDeviceObject(allAldarioDeviceObject);
          // The node address is compared as returned by GetNodeAdressForDeviceObject, so asking
          // for 0 also matches devices whose address failed to parse, and asking for -1 matches
          // devices with no address parameter.
          if (deviceReferenceForDeviceObject >= (ushort) 0 && this.GetNodeAdressForDeviceObject(allAldarioDeviceObject) == nodeAdress)
            ushortList.Add(deviceReferenceForDeviceObject);
        }
        catch (InvalidOperationException ex)
        {
        }
      }
      ushortList.Sort();
      return ushortList.ToArray();
    }

    /// <summary>
    /// Values of 0 or below, including -1 for a missing device or ID, are dropped. Each ID is kept
    /// once, in first-seen order and unsorted. Every reference costs one full device scan.
    /// </summary>
    public int[] GetAllDeviceConfigIdsForDeviceReferences(
      ushort[] deviceReferences,
      int projectHandle)
    {
      List<int> intList = new List<int>();
      foreach (ushort deviceReference in deviceReferences)
      {
        int cfgIdForDeviceReference = this.GetCfgIdForDeviceReference(deviceReference, projectHandle);
        if (cfgIdForDeviceReference > 0 && !intList.Contains(cfgIdForDeviceReference))
          intList.Add(cfgIdForDeviceReference);
      }
      return intList.ToArray();
    }

    /// <summary>
    /// Same as the device config variant, but reads the operator config ID of each referenced
    /// device.
    /// </summary>
    public int[] GetAllOperatorConfigIdsForDeviceReferences(
      ushort[] deviceReferences,
      int projectHandle)
    {
      List<int> intList = new List<int>();
      foreach (ushort deviceReference in deviceReferences)
      {
        int cfgIdForDeviceReference = this.GetOperatorCfgIdForDeviceReference(deviceReference, projectHandle);
        if (cfgIdForDeviceReference > 0 && !intList.Contains(cfgIdForDeviceReference))
          intList.Add(cfgIdForDeviceReference);
      }
      return intList.ToArray();
    }

    /// <summary>
    /// Returns each valid reference once, sorted. The duplicate check throws inside the try, so the
    /// exception is caught right away: the first device with a reference is kept and later ones are
    /// skipped. For example, devices with references 5, 5 and 2 give [2, 5].
    /// </summary>
    public ushort[] GetAllDeviceReferences(int projectHandle)
    {
      List<ushort> ushortList = new List<ushort>();
      foreach (IDeviceObject allAldarioDeviceObject in this.GetAllALDARIODeviceObjects(projectHandle))
      {
        try
        {
          ushort deviceReferenceForDeviceObject = this.GetDeviceReferenceForDeviceObject(allAldarioDeviceObject);
          if (ushortList.Contains(deviceReferenceForDeviceObject))
            throw new InvalidOperationException("Duplicated device-references!");
          ushortList.Add(deviceReferenceForDeviceObject);
        }
        catch (InvalidOperationException ex)
        {
        }
      }
      ushortList.Sort();
      return ushortList.ToArray();
    }

    /// <summary>
    /// With both flags false, the result is an empty list and the project is never touched. Device
    /// and operator IDs share one list, so an ID used in both roles appears once, and IDs of 0 or
    /// below are dropped. The list is sorted at the end.
    /// </summary>
    public IList<int> GetAllConfigIdsFromProject(bool deviceCfgs, bool operatorCfgs, int projectHandle)
    {
      List<int> intList = new List<int>();
      if (deviceCfgs | operatorCfgs)
      {
        if (projectHandle == -1)
          projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
        foreach (IDeviceObject allAldarioDeviceObject in this.GetAllALDARIODeviceObjects(projectHandle))
        {
          try
          {
            if (deviceCfgs)
            {
              int deviceObject = this.GetConfigIDForDeviceObject(allAldarioDeviceObject);
              if (deviceObject > 0 && !intList.Contains(deviceObject))
                intList.Add(deviceObject);
            }
            if (operatorCfgs)
            {
              int operatorCfgIdForDeviceObject = this.GetOperatorCfgIDForDeviceObject(allAldarioDeviceObject);
              if (operatorCfgIdForDeviceObject > 0 && !intList.Contains(operatorCfgIdForDeviceObject))
                intList.Add(operatorCfgIdForDeviceObject);
            }
          }
          catch (InvalidOperationException ex)
          {
          }
        }
        intList.Sort();
      }
      return (IList<int>) intList;
    }

    /// <summary>
    /// True when some device in the project carries this reference, which costs one full scan.
    /// </summary>
    public bool DeviceReferenceIsAvailable(ushort deviceReference, int projectHandle)
    {
      return this.GetDeviceObjectForDeviceReference(deviceReference, projectHandle) != null;
    }

    /// <summary>
    /// Unlike the Aldario scans, this loads every object in the project and tests its
    /// identification against a fixed type and ID.
    /// </summary>
    public List<IDeviceObject> GetAvailableEtherCATMasters(int projectHandle)
    {
      if (projectHandle == -1)
        projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      List<IDeviceObject> deviceObjectList = new List<IDeviceObject>();
      foreach (Guid allObject in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
      {
        IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, allObject).Object as IDeviceObject;
        if (deviceObject != null && deviceObject.DeviceIdentification.Type == 64 && deviceObject.DeviceIdentification.Id == "0000 0001")
          deviceObjectList.Add(deviceObject);
      }
      return deviceObjectList;
    }

    /// <summary>
    /// The device factory receives identification as a string array of type, ID and version. The
    /// name is made unique among the parent's children in the device namespace first. Any exception
    /// during creation or insertion gives false.
    /// </summary>
    public bool AddNewChildDevice(IDeviceObject parent, IDeviceIdentification deviceType, string name)
    {
      try
      {
        string[] deviceIdentToCreateDevice = new string[3]
        {
          deviceType.Type.ToString(),
          deviceType.Id,
          deviceType.Version
        };
        name = ObjectAndDeviceTreeHelper.getUniqueName(parent.MetaObject.ProjectHandle, parent.MetaObject.ObjectGuid, name, ALDARIOCommonConstants.GUID_DeviceObjectNAMESPACE);
        IDeviceObject deviceObject = (IDeviceObject) APEnvironment.CreateDeviceObjectFactory().Create(deviceIdentToCreateDevice);
        APEnvironment.ObjectMgr.AddObject(parent.MetaObject.ProjectHandle, parent.MetaObject.ObjectGuid, Guid.NewGuid(), (IObject) deviceObject, name, 0);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// The conflicting object's GUID from the object manager is discarded. Only the adjusted name
    /// is returned.
    /// </summary>
    private static string getUniqueName(
      int projectHandle,
      Guid parentObjectGuid,
      string proposedName,
      Guid namespaceGuid)
    {
      Guid conflictSource;
      return APEnvironment.ObjectMgr.GetUniqueName(projectHandle, parentObjectGuid, namespaceGuid, proposedName, out conflictSource);
    }

    /// <summary>
    /// Keys are references as decimals for an up-down control, and values look like "5: Drive".
    /// Devices without a valid reference are skipped. A duplicate reference makes Dictionary.Add
    /// throw, which is caught, so the first device with that reference wins.
    /// </summary>
    public IDictionary<Decimal, string> GetKnownDevicesForUpDownControl(int projectHandle)
    {
      Dictionary<Decimal, string> dictionary = new Dictionary<Decimal, string>();
      foreach (IDeviceObject allAldarioDeviceObject in this.GetAllALDARIODeviceObjects(projectHandle))
      {
        try
        {
          ushort deviceReferenceForDeviceObject = this.GetDeviceReferenceForDeviceObject(allAldarioDeviceObject);
          dictionary.Add((Decimal) deviceReferenceForDeviceObject, deviceReferenceForDeviceObject.ToString() + ": " + allAldarioDeviceObject.MetaObject.Name);
        }
        catch
        {
        }
      }
      return (IDictionary<Decimal, string>) dictionary;
    }

    /// <summary>
    /// Deferred iterator: the project scan runs only when enumeration starts, and again on each new
    /// enumeration.
    /// </summary>
    public IEnumerable<IKEBDeviceObjectInfo> GetALDARIODeviceObjectInfos(int projectHandle)
    {
      foreach (IDeviceObject deviceObject in this.GetAllALDARIODeviceObjects(projectHandle))
        yield return ALDARIOUtilities.ALDARIODeviceObjectInfoFactory.Create(deviceObject);
    }

    /// <summary>
    /// Any negative handle selects the primary project. A type matches when it implements an
    /// interface named "IPelteVia", looked up by name with case ignored. Results are produced
    /// lazily.
    /// </summary>
    public IEnumerable<IMetaObjectStub> GetAllALDARIOParameterListStubs(int projectHandle)
    {
      if (projectHandle < 0)
        projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      foreach (Guid allObject in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
      {
        IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, allObject);
        if (metaObjectStub.ObjectType.GetInterface("IPelteVia", true) != (Type) null)
          yield return metaObjectStub;
      }
    }

    /// <summary>
    /// Delegates directly to DeviceSettingsHelper, passing both the parameter ID and the name.
    /// </summary>
    public void SaveElreViaParameter(
      IDeviceObject device,
      object value,
      string parameterName,
      long parameterID)
    {
      APEnvironment.DeviceSettingsHelper.SaveParameterValue(device, parameterID, parameterName, value);
    }

    /// <summary>
    /// Connection status, protocol index and node address must all be present. For IP, an address
    /// must exist and must not be IPAddress.None; any other protocol needs a COM port. Only
    /// InvalidOperationException becomes false, and other exceptions, such as a FormatException
    /// from int.Parse, reach the caller.
    /// </summary>
    public bool ALDARIODeviceConfigurationIsValid(IDeviceObject deviceObj)
    {
      try
      {
        if (!APEnvironment.DeviceSettingsHelper.HasParameter(deviceObj, ALDARIOCommonConstants.ParamID_ConnectionStatus) || !APEnvironment.DeviceSettingsHelper.HasParameter(deviceObj, ALDARIOCommonConstants.ParamID_NodeProtocolIndex) || !APEnvironment.DeviceSettingsHelper.HasParameter(deviceObj, ALDARIOCommonConstants.ParamID_NodeAddress))
          return false;
        if ((ALDARIOCommProtocol) int.Parse(APEnvironment.DeviceSettingsHelper.GetParameterValue(deviceObj, ALDARIOCommonConstants.ParamID_NodeProtocolIndex)) == ALDARIOCommProtocol.IP)
          return APEnvironment.DeviceSettingsHelper.HasIPAddress(deviceObj) && !APEnvironment.DeviceSettingsHelper.GetIPAddressSafe(deviceObj).Equals((object) IPAddress.None);
        return APEnvironment.DeviceSettingsHelper.HasComPort(deviceObj);
      }
      catch (InvalidOperationException ex)
      {
        return false;
      }
    }

    /// <summary>
    /// References outside 0..65535 give "&lt;invalid&gt;". For example, 70000 gives that text
    /// without touching the cache. The first request for a valid reference scans the primary
    /// project, and later requests use the cached name until the next reset.
    /// </summary>
    public string GetDeviceName(int deviceReference)
    {
      if (deviceReference < 0 || deviceReference > (int) ushort.MaxValue)
        return "<invalid>";
      if (this._deviceNameCache == null)
        this.resetDeviceNameCache();
      if (!this._deviceNameCache.ContainsKey((ushort) deviceReference))
        this._deviceNameCache.Add((ushort) deviceReference, this.getDeviceNameFromProject((ushort) deviceReference));
      return this._deviceNameCache[(ushort) deviceReference];
    }

    /// <summary>
    /// Raised after an Aldario device is added, removed or renamed, once the name cache has been
    /// cleared.
    /// </summary>
    public event EventHandler DeviceAddedRemovedRenamed;

    /// <summary>
    /// Opens the editor with an empty GUID and an empty string as its extra arguments. The other
    /// overloads all resolve to a stub and end here.
    /// </summary>
    public IEditorView OpenEditorForObject(IMetaObjectStub mos)
    {
      return APEnvironment.Frame.OpenEditorView(mos, Guid.Empty, string.Empty);
    }

    public IEditorView OpenEditorForObject(IMetaObject mObj)
    {
      return this.OpenEditorForObject(APEnvironment.ObjectMgr.GetMetaObjectStub(mObj.ProjectHandle, mObj.ObjectGuid));
    }

    /// <summary>
    /// Uses the primary project, which must be open.
    /// </summary>
    public IEditorView OpenEditorForObject(Guid objectGuid)
    {
      return this.OpenEditorForObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid);
    }

    public IEditorView OpenEditorForObject(int projectHandle, Guid objectGuid)
    {
      return this.OpenEditorForObject(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid));
    }

    /// <summary>
    /// True only when the active view is a navigator with exactly one selected node whose object
    /// type is assignable to TObject. Two or more selected nodes give false.
    /// </summary>
    public bool IsObjectTypeSelected<TObject>()
    {
      INavigatorControl activeView = APEnvironment.Frame.ActiveView as INavigatorControl;
      if (activeView != null && activeView.SelectedSVNodes.Length == 1)
      {
        IMetaObjectStub metaObjectStub = activeView.SelectedSVNodes[0].GetMetaObjectStub();
        if (metaObjectStub != null && typeof (TObject).IsAssignableFrom(metaObjectStub.ObjectType))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Returns default(TObject) when no single matching node is selected, or when the loaded object
    /// is not a TObject.
    /// </summary>
    public TObject GetSelectedObject<TObject>()
    {
      if (!this.IsObjectTypeSelected<TObject>())
        return default (TObject);
      try
      {
        object obj = ((INavigatorControl) APEnvironment.Frame.ActiveView).SelectedSVNodes[0].GetObjectToRead().Object;
        return !(obj is TObject) ? default (TObject) : (TObject) obj;
      }
      catch (Exception ex)
      {
        throw;
      }
    }

    /// <summary>
    /// Returns the selected node's meta object under the same single-selection rule, or null.
    /// </summary>
    public IMetaObject GetSelectedMetaObject<TObject>()
    {
      if (!this.IsObjectTypeSelected<TObject>())
        return (IMetaObject) null;
      try
      {
        return ((INavigatorControl) APEnvironment.Frame.ActiveView).SelectedSVNodes[0].GetObjectToRead();
      }
      catch (Exception ex)
      {
        throw;
      }
    }

    /// <summary>
    /// Uses a filter that accepts every stub.
    /// </summary>
    public Guid SelectObjectOfType<TObject>(Guid preSelection, IWin32Window parent, string description = "")
    {
      return this.SelectObjectOfType<TObject>(preSelection, parent, (Predicate<IMetaObjectStub>) (mos => true), description);
    }

    /// <summary>
    /// Lists the full names of every matching object in the primary project and returns the chosen
    /// one's GUID. The entry whose GUID equals preSelection is preselected, and index 0 otherwise.
    /// With no matching objects it throws InvalidOperationException, and a dialog result other than
    /// OK throws CancelledByUserException. Two objects with the same full name make Dictionary.Add
    /// throw.
    /// </summary>
    public Guid SelectObjectOfType<TObject>(
      Guid preSelection,
      IWin32Window parent,
      Predicate<IMetaObjectStub> additionalFilter,
      string description = "")
    {
      Dictionary<string, Guid> dictionary = new Dictionary<string, Guid>();
      int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      int selectedIndex = 0;
      int num = 0;
      foreach (IMetaObjectStub allMetaObjectStubsOfType in this.GetAllMetaObjectStubsOfType<TObject>(handle, additionalFilter))
      {
        dictionary.Add(APEnvironment.ObjectMgr.GetFullName(allMetaObjectStubsOfType.ProjectHandle, allMetaObjectStubsOfType.ObjectGuid), allMetaObjectStubsOfType.ObjectGuid);
        if (allMetaObjectStubsOfType.ObjectGuid == preSelection)
          selectedIndex = num;
        ++num;
      }
      if (dictionary.Count == 0)
        throw new InvalidOperationException("The current project does not contain a object of type " + typeof (TObject).Name);
      ListSelectionDialog listSelectionDialog = new ListSelectionDialog();
      listSelectionDialog.Width = 500;
      listSelectionDialog.Description = description;
      List<string> stringList = new List<string>((IEnumerable<string>) dictionary.Keys);
      if (listSelectionDialog.GetSelection(parent, (IList) stringList, false, new int[1] { selectedIndex }) != DialogResult.OK)
        throw new CancelledByUserException();
      // Only the first selected index is used.
      string str = stringList[listSelectionDialog.SelectedIndizes[0]];
      return dictionary[str];
    }

    /// <summary>
    /// Uses a filter that accepts every stub.
    /// </summary>
    public IEnumerable<IMetaObjectStub> GetAllMetaObjectStubsOfType<TObject>(
      int projectHandle)
    {
      return this.GetAllMetaObjectStubsOfType<TObject>(projectHandle, (Predicate<IMetaObjectStub>) (mos => true));
    }

    /// <summary>
    /// Deferred iterator: the type check runs before the extra filter, so the filter only sees
    /// stubs of type TObject.
    /// </summary>
    public IEnumerable<IMetaObjectStub> GetAllMetaObjectStubsOfType<TObject>(
      int projectHandle,
      Predicate<IMetaObjectStub> additionalFilter)
    {
      if (projectHandle == -1)
        projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      foreach (Guid allObject in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
      {
        IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, allObject);
        if (typeof (TObject).IsAssignableFrom(metaObjectStub.ObjectType) && additionalFilter(metaObjectStub))
          yield return metaObjectStub;
      }
    }

    /// <summary>
    /// Converts the meta object to its stub and delegates.
    /// </summary>
    public IDeviceObject FindParentPLCDeviceObject(IMetaObject mObj)
    {
      return this.FindParentPLCDeviceObject(APEnvironment.ObjectMgr.GetMetaObjectStub(mObj.ProjectHandle, mObj.ObjectGuid));
    }

    /// <summary>
    /// Recurses upward through the parent stubs. A chain with no PLC device above it gives null
    /// once it reaches the root.
    /// </summary>
    public IDeviceObject FindParentPLCDeviceObject(IMetaObjectStub mos)
    {
      // Only device objects are loaded and tested. A device that is not a PLC, or any other
      // object, moves the search to its parent.
      if (typeof (IDeviceObject).IsAssignableFrom(mos.ObjectType))
      {
        IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IDeviceObject;
        if (this.IsPLCDevice(deviceObject))
          return deviceObject;
      }
      if (mos.ParentObjectGuid == Guid.Empty)
        return (IDeviceObject) null;
      return this.FindParentPLCDeviceObject(APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid));
    }

    /// <summary>
    /// Depth-first search that checks the given stub itself before its sub-objects, in
    /// SubObjectGuids order. It returns the first match, or Guid.Empty when nothing below matches.
    /// </summary>
    public Guid FindSubObjectRecurse<TObject>(IMetaObjectStub topLevelObjectStub)
    {
      if (typeof (TObject).IsAssignableFrom(topLevelObjectStub.ObjectType))
        return topLevelObjectStub.ObjectGuid;
      foreach (Guid subObjectGuid in topLevelObjectStub.SubObjectGuids)
      {
        Guid guid = this.FindSubObjectRecurse<TObject>(APEnvironment.ObjectMgr.GetMetaObjectStub(topLevelObjectStub.ProjectHandle, subObjectGuid));
        if (guid != Guid.Empty)
          return guid;
      }
      return Guid.Empty;
    }

    /// <summary>
    /// True for exactly two identification type values and false for all others.
    /// </summary>
    public bool IsPLCDevice(IDeviceObject deviceObject)
    {
      if (deviceObject.DeviceIdentification.Type != 4096)
        return deviceObject.DeviceIdentification.Type == 4102;
      return true;
    }

    /// <summary>
    /// A tolerant reader: a missing or unparsable protocol index both give Serial.
    /// </summary>
    public ALDARIOCommProtocol GetDeviceCommProtocol(IMetaObject aldarioDeviceMetaObject)
    {
      IDeviceObject deviceObject = aldarioDeviceMetaObject.Object as IDeviceObject;
      if (!APEnvironment.DeviceSettingsHelper.HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_NodeProtocolIndex))
        return ALDARIOCommProtocol.Serial;
      string parameterValue = APEnvironment.DeviceSettingsHelper.GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_NodeProtocolIndex);
      int result = -1;
      if (int.TryParse(parameterValue, out result))
        return (ALDARIOCommProtocol) result;
      return ALDARIOCommProtocol.Serial;
    }

    /// <summary>
    /// Starts from the new-device resource text. When the config ID is known to the parameter
    /// model, the type name is cut before its first 'V' or '/', trimmed, and spaces and hyphens
    /// become underscores, so "Drive 5 V1.2" gives "Drive_5". Online adds a node prefix, for
    /// example "Node_3_Drive_5". The name is finally made unique at the project root in the device
    /// namespace.
    /// </summary>
    public string GetNewDeviceName(int projectHandle, int deviceCfgID, bool online = false, int nodeAdress = 0)
    {
      string name = ALDARIO.Combivis.Utilities.Properties.Resources.rsNewDeviceName;
      if (deviceCfgID > 0 && Enumerable.Any<IXML_DeviceViewModel>((IEnumerable<IXML_DeviceViewModel>) ParameterModelUtilities.Initializer.XML_ParameterViewModel.Devices, (Func<IXML_DeviceViewModel, bool>) (device => device.ConfigID == deviceCfgID)))
      {
        name = ParameterModelUtilities.GetDeviceInfo(deviceCfgID).TypeName;
        try
        {
          // Without 'V' or '/', IndexOfAny gives -1 and Substring throws. The catch swallows this,
          // so the whole type name is kept.
          name = name.Substring(0, name.IndexOfAny(new char[2]
          {
            'V',
            '/'
          })).Trim();
        }
        catch
        {
        }
        name = name.Trim();
        name = name.Replace(" ", "_");
        name = name.Replace("-", "_");
      }
      if (online)
        name = string.Format("Node_{0}_{1}", (object) nodeAdress, (object) name);
      Guid conflictSource;
      name = APEnvironment.ObjectMgr.GetUniqueName(projectHandle, Guid.Empty, ALDARIOCommonConstants.GUID_DeviceObjectNAMESPACE, name, out conflictSource);
      return name;
    }

    /// <summary>
    /// A wizard counts only when its plug-in type exists and implements IKEBWizard.
    /// </summary>
    private bool isOfflineWizard(IXML_WizardViewModel wizardInfo)
    {
      PlugInName plugInName;
      if (!APEnvironment.IsPlugInTypeExisting(wizardInfo.GUID, out plugInName))
        return false;
      return typeof (IKEBWizard).IsAssignableFrom(APEnvironment.GetPlugInType(wizardInfo.GUID, false));
    }

    /// <summary>
    /// Takes the next unique reference, creates a device with the Aldario identification, and
    /// stores every setting on it before it enters the tree. It then adds the device at the root,
    /// optionally attaches a start-up wizard, notifies the factory, and marks the editor state.
    /// Returns the assigned reference.
    /// </summary>
    public ushort AddNewParameterizableDevice(
      int projectHandle,
      int deviceCfgID,
      int operatorCfgID,
      string deviceName,
      bool online,
      ushort nodeAddress,
      ALDARIOCommProtocol protocol,
      string serialPortName,
      string ipAdress,
      int udpPort,
      bool openEditor = false)
    {
      ushort referenceNumber = ALDARIOUtilities.DeviceReferenceHelper.GetNextUniqueDeviceReferenceNumber(projectHandle);
      IObjectFactory deviceObjectFactory = APEnvironment.CreateDeviceObjectFactory();
      string[] strArray = new string[3]
      {
        ((int) ALDARIOCommonConstants.ALDARIO_DEVICE_DEVICEIDENTIFICATION_TYPE).ToString(),
        ALDARIOCommonConstants.ALDARIO_DEVICE_DEVICEIDENTIFICATION_ID,
        ALDARIOCommonConstants.ALDARIO_DEVICE_DEVICEIDENTIFICATION_VERSION
      };
      IDeviceObject deviceObject = (IDeviceObject) deviceObjectFactory.Create(strArray);
      APEnvironment.DeviceSettingsHelper.SaveNodeAddress(deviceObject, (int) nodeAddress);
      APEnvironment.DeviceSettingsHelper.SaveDeviceReferenceNumber(deviceObject, referenceNumber);
      APEnvironment.DeviceSettingsHelper.SaveDeviceConfigID(deviceObject, deviceCfgID);
      APEnvironment.DeviceSettingsHelper.SaveOperatorConfigID(deviceObject, operatorCfgID);
      APEnvironment.DeviceSettingsHelper.SaveDeviceOnlineStatus(deviceObject, online);
      APEnvironment.DeviceSettingsHelper.SaveCommunicationProtocol(deviceObject, protocol);
      APEnvironment.DeviceSettingsHelper.SaveCOMPort(deviceObject, serialPortName);
      // udpPort is cast to ushort, so values above 65535 wrap around; for example, 70000 becomes
      // 4464.
      APEnvironment.DeviceSettingsHelper.SaveUDPPort(deviceObject, (ushort) udpPort);
      APEnvironment.DeviceSettingsHelper.SaveIPAddress(deviceObject, ipAdress);
      deviceName = ObjectAndDeviceTreeHelper.getUniqueName(projectHandle, Guid.Empty, deviceName, ALDARIOCommonConstants.GUID_DeviceObjectNAMESPACE);
      // The device is added to the primary project's root with index -1, and the returned GUID
      // becomes the parent for the wizard below.
      Guid objectGuid = APEnvironment.ObjectMgr.AddObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty, Guid.NewGuid(), (IObject) deviceObject, deviceName, -1);
      IObjectFactory factory;
      IObject objProto;
      Guid objectGuidOut;
      // A wizard is attached only when the option is on and the device or operator info lists at
      // least one offline wizard. If the factory is not registered, nothing is added. The wizard's
      // name is made unique among the new device's children.
      if (OptionAccess.BaseOptions.AutoAttachWizards)
      {
        IXML_DeviceViewModel deviceInfo = ParameterModelUtilities.GetDeviceInfo(deviceCfgID);
        IXML_DeviceViewModel operatorInfo = ParameterModelUtilities.GetDeviceInfo(operatorCfgID);
        if (Enumerable.Any<IXML_WizardViewModel>(Enumerable.Concat<IXML_WizardViewModel>((IEnumerable<IXML_WizardViewModel>) deviceInfo.Wizards, (IEnumerable<IXML_WizardViewModel>) operatorInfo.Wizards), (Func<IXML_WizardViewModel, bool>) (wizardInfo => this.isOfflineWizard(wizardInfo))))
        {
          factory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(ALDARIOCommonConstants.GUID_ALDARIOStartUpWizardFactory);
          if (factory != null)
          {
            objProto = factory.Create();
            string name = APEnvironment.ObjectMgr.GetUniqueName(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid, ALDARIOCommonConstants.GUID_NAMESPACE, factory.ObjectBaseName, out objectGuidOut);
            APEnvironment.ObjectMgr.AddObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid, Guid.NewGuid(), objProto, name, -1);
          }
        }
      }
      // The factory is notified only after the wizard child, if any, has been added under the
      // device.
      deviceObjectFactory.ObjectCreated(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid);
      // The state "1" is stored when either config ID is above 0.
      if (deviceCfgID > 0 || operatorCfgID > 0)
        ((IVolatileEditorStateStorage) ALDARIOUtilities.PersistentEditorStateStorage).SetEditorState(objectGuid, ObjectAndDeviceTreeHelper.GUID_DeviceEditorNavigationStateStorage, "1");
      if (openEditor)
      {
        IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid);
        APEnvironment.Frame.OpenEditorView(metaObjectStub, Guid.Empty, string.Empty);
      }
      return referenceNumber;
    }

    /// <summary>
    /// Moves the object under newParent, or to the project root when newParent is Guid.Empty. Name
    /// conflicts in the target scope cause a rename, which is logged as information. Afterwards the
    /// device navigator for this project, if one is open, selects the moved node.
    /// </summary>
    public void MoveObjectInProject(
      int projectHandle,
      Guid objectGuid,
      Guid newParent,
      bool openAfterwards)
    {
      IProjectStructure projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);
      IPSNode objectNode = projectStructure.FindNode(objectGuid, true);
      IPSNode parentNode = newParent != Guid.Empty ? projectStructure.FindNode(newParent, true) : (IPSNode) null;
      Guid objectNameSpace = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid).Namespace;
      Guid conflictSource;
      string oldName = objectNode.GetName(false);
      // With no parent node, uniqueness is checked at project level; otherwise among the new
      // parent's children.
      string uniqueName = parentNode != null ? parentNode.GetUniqueName(objectNameSpace, oldName, out conflictSource) : projectStructure.GetUniqueName(objectNameSpace, oldName, out conflictSource);
      if (!uniqueName.Equals(oldName))
      {
        objectNode.Rename(uniqueName);
        ALDARIOUtilities.MessageHandler.LogMessage(string.Format(Resources.RenamedObjectInformation, (object) oldName, (object) uniqueName), Severity.Information, projectHandle, objectGuid);
      }
      // The rename happens before the move, so the object never sits under the new parent with a
      // clashing name.
      objectNode.Move(parentNode, -1);
      // The stub is read after the move, so it reflects the new parent for the editor opened
      // below.
      IMetaObjectStub mObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
      INavigatorControl navigatorControl = Enumerable.FirstOrDefault<INavigatorControl>(Enumerable.OfType<INavigatorControl>((IEnumerable) APEnvironment.Frame.GetViews()), (Func<INavigatorControl, bool>) (nc => nc.ProjectHandle == projectHandle && nc.StructuredViewGuid == APEnvironment.DeviceNavigatorFactoryTypeGuid));
      if (navigatorControl != null)
      {
        ISVNode svNode = APEnvironment.ObjectMgr.GetStructuredView(projectHandle, APEnvironment.DeviceNavigatorFactoryTypeGuid).GetNode(objectGuid);
        navigatorControl.SelectedSVNodes = new ISVNode[1]
        {
          svNode
        };
      }
      if (!openAfterwards)
        return;
      // The editor opens on a thread-pool task after a 200 ms pause and is then invoked on the
      // primary thread, so this method returns before the editor appears.
      Task.Factory.StartNew((Action) (() =>
      {
        Thread.Sleep(200);
        APEnvironment.Engine.InvokeInPrimaryThread((Delegate) new Action(() => APEnvironment.Frame.OpenEditorView(mObj, Guid.Empty, string.Empty)), new object[0], true);
      }));
    }
  }
}
