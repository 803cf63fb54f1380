// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the shared services of the ALDARIO plug-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>
    /// The shared services of the ALDARIO plug-ins, created by the component manager from the
    /// classes of part 086 (by their type guids) at first use.
    /// </summary>
    public static class ALDARIOUtilities
    {
        static readonly Guid GUID_MessageHandler = new Guid("{15E9DF11-AC7B-450A-BCCD-151BC4E216EA}");
        static readonly Guid GUID_MessageCategory = new Guid("{EB4B5075-02CC-4B98-924E-393B71767C98}");
        static readonly Guid GUID_Message = new Guid("{B992C3FB-143E-4d0e-8241-12747E2134B7}");
        static readonly Guid GUID_ProgramController = new Guid("{B3E660F9-EF43-4E39-B1D7-6A0237AF86A3}");
        static readonly Guid GUID_Common = new Guid("{B5D4F2AF-9715-4F99-8314-D500B2E63566}");
        static readonly Guid GUID_ObjectAndDeviceTreeHelper = new Guid("{AA4EA45F-F997-4087-B3D2-A4B8266A8E23}");
        static readonly Guid GUID_SystemEvents = new Guid("{96D7ED92-4425-4F45-A152-3A5C563E336F}");
        static readonly Guid GUID_PersistentEditorStateStorage = new Guid("{65E97625-CC98-4CC7-8569-8C50E6B496A5}");
        static readonly Guid GUID_FileDialogStates = new Guid("{F1A57D36-269E-43B9-BA9C-C4A8FA0B3F4D}");
        static readonly Guid GUID_DeviceObjectInfoFactory = new Guid("{60F05CE6-6E6F-431B-A580-FF64A136641D}");

        static IKEBMessageHandler _messageHandler;
        static IMessageCategory _messageCategory;
        static IProgramController _programController;
        static IKEBCommon _common;
        static IObjectAndDeviceTreeHelper _objectAndDeviceTreeHelper;
        static ISystemEventsProvider _systemEvents;
        static IEditorStateStorage _persistentEditorStateStorage;
        static IFileDialogStatePersistence2 _fileDialogStates;
        static IKEBDeviceObjectInfoFactory _deviceObjectInfoFactory;
        static readonly DeviceReferenceHelper s_deviceReferenceHelper = new DeviceReferenceHelper();

        /// <summary>The project helper of the program (the system instance of part 086; written for part 091's instant importer).</summary>
        public static IProjectHelper ProjectHelper
        {
            get { return (IProjectHelper)ComponentManager.Singleton.GetSystemInstance("ALDARIO.Combivis.Utilities.IProjectHelper"); }
        }

        public static IKEBMessageHandler MessageHandler
        {
            get { return _messageHandler ?? (_messageHandler = ComponentManager.Singleton.CreateInstance<IKEBMessageHandler>(GUID_MessageHandler)); }
        }

        /// <summary>The message category "ALDARIO COMBIVIS 6" (one instance, so that the message store keeps one page for it).</summary>
        public static IMessageCategory ALDARIOMessageCategory
        {
            get { return _messageCategory ?? (_messageCategory = ComponentManager.Singleton.CreateInstance<IMessageCategory>(GUID_MessageCategory)); }
        }

        public static IProgramController ProgramController
        {
            get { return _programController ?? (_programController = ComponentManager.Singleton.CreateInstance<IProgramController>(GUID_ProgramController)); }
        }

        public static IKEBCommon Common
        {
            get { return _common ?? (_common = ComponentManager.Singleton.CreateInstance<IKEBCommon>(GUID_Common)); }
        }

        public static IObjectAndDeviceTreeHelper ObjectAndDeviceTreeHelper
        {
            get { return _objectAndDeviceTreeHelper ?? (_objectAndDeviceTreeHelper = ComponentManager.Singleton.CreateInstance<IObjectAndDeviceTreeHelper>(GUID_ObjectAndDeviceTreeHelper)); }
        }

        public static ISystemEventsProvider SystemEvents
        {
            get { return _systemEvents ?? (_systemEvents = ComponentManager.Singleton.CreateInstance<ISystemEventsProvider>(GUID_SystemEvents)); }
        }

        /// <summary>The editor states, kept beside the project file.</summary>
        public static IEditorStateStorage PersistentEditorStateStorage
        {
            get { return _persistentEditorStateStorage ?? (_persistentEditorStateStorage = ComponentManager.Singleton.CreateInstance<IEditorStateStorage>(GUID_PersistentEditorStateStorage)); }
        }

        public static IFileDialogStatePersistence2 FileDialogStates
        {
            get { return _fileDialogStates ?? (_fileDialogStates = ComponentManager.Singleton.CreateInstance<IFileDialogStatePersistence2>(GUID_FileDialogStates)); }
        }

        public static IKEBDeviceObjectInfoFactory ALDARIODeviceObjectInfoFactory
        {
            get { return _deviceObjectInfoFactory ?? (_deviceObjectInfoFactory = ComponentManager.Singleton.CreateInstance<IKEBDeviceObjectInfoFactory>(GUID_DeviceObjectInfoFactory)); }
        }

        public static DeviceReferenceHelper DeviceReferenceHelper
        {
            get { return s_deviceReferenceHelper; }
        }

        /// <summary>A message with the current time in front of the text.</summary>
        public static IKEBMessage CreateALDARIOMessage(int projectHandle, Guid objectGuid, long positionId, Severity severity, string text)
        {
            var message = ComponentManager.Singleton.CreateInstance<IKEBMessage>(GUID_Message);
            message.Init(projectHandle, objectGuid, positionId, severity, text);
            return message;
        }

        public static IKEBMessage CreateALDARIOMessage(int projectHandle, Guid objectGuid, long positionId, Severity severity, string text, bool insertTimestamp, MessageDetailsHandler detailsHandler)
        {
            var message = ComponentManager.Singleton.CreateInstance<IKEBMessage2>(GUID_Message);
            message.Init(projectHandle, objectGuid, positionId, severity, text, insertTimestamp, detailsHandler);
            return message;
        }

        /// <summary>One new instance of every loaded plug-in class that implements <typeparamref name="T"/>.</summary>
        public static IEnumerable<T> GetAllInstancesOfType<T>()
        {
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName)
                .Select(guid => ComponentManager.Singleton.CreateInstance<T>(guid))
                .ToList();
        }

        // Written for part 091: the object and device tree helper's questions as extension members (the callers import this class statically).

        /// <summary>The object is an ALDARIO device.</summary>
        public static bool IsAldarioDeviceObject(this IObject obj)
        {
            return obj != null && ObjectAndDeviceTreeHelper.IsAldarioDeviceObject(obj);
        }

        /// <summary>The stub's object is an ALDARIO device.</summary>
        public static bool IsAldarioDeviceObject(this IMetaObjectStub stub)
        {
            return stub != null && ObjectAndDeviceTreeHelper.IsAldarioDeviceObject(stub.ProjectHandle, stub.ObjectGuid);
        }

        public static ushort GetDeviceReferenceForDeviceObject(this IDeviceObject deviceObject)
        {
            return ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(deviceObject);
        }

        public static int GetConfigIDForDeviceObject(this IDeviceObject deviceObject)
        {
            return ObjectAndDeviceTreeHelper.GetConfigIDForDeviceObject(deviceObject);
        }

        public static int GetOperatorCfgIDForDeviceObject(this IDeviceObject deviceObject)
        {
            return ObjectAndDeviceTreeHelper.GetOperatorCfgIDForDeviceObject(deviceObject);
        }

        /// <summary>The ALDARIO device the object is below (null in the project root).</summary>
        public static IDeviceObject GetParentALDARIODeviceObject(this IObject obj)
        {
            return ObjectAndDeviceTreeHelper.GetParentALDARIODeviceObject(obj);
        }

        public static string GetDeviceName(this ushort deviceReference)
        {
            return ObjectAndDeviceTreeHelper.GetDeviceName(deviceReference);
        }

        public static string GetDeviceName(this int deviceReference)
        {
            return ObjectAndDeviceTreeHelper.GetDeviceName(deviceReference);
        }

        /// <summary>Moves the object below another (at the end) in the project of this handle (086's helper); opens its editor if asked.</summary>
        public static void MoveObjectInProject(this int projectHandle, Guid objectGuid, Guid newParentGuid, bool openAfterwards)
        {
            ObjectAndDeviceTreeHelper.MoveObjectInProject(projectHandle, objectGuid, newParentGuid, openAfterwards);
        }
    

        /// <summary>The dialog that asks for a device reference (written for part 091's parameter-list editor).</summary>
        public static DeviceRefSelectionDialog CreateDeviceRefSelectionDialog()
        {
            return new DeviceRefSelectionDialog();
        }

        /// <summary>The language id of the online help: the program's UI language (e.g. 1031 for German, 1033 for English).</summary>
        public static int GetCurrentOnlineHelpLanguageId()
        {
            return System.Globalization.CultureInfo.CurrentUICulture.LCID;
        }
    }
}
