// Missing vendor code (CodeBase.DeviceBinding.SavingDevices), written for this build from its callers; not the vendor's own file.
using System;
using System.Collections.Generic;
using CodeBase.Extensions;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.DeviceBinding.SavingDevices
{
    /// <summary>
    /// One device of a save: the editor its values are written through, and per binding type the bindings written.
    /// <see cref="SaveMode.UseObjectManager"/> edits the object through the object manager and saves it;
    /// <see cref="SaveMode.TryUseEditor"/> writes into the device's open editor (left unsaved, so the change can be
    /// undone there) or, with none open, through the object manager; <see cref="SaveMode.TryUseEditorSave"/> does the
    /// same and saves the editor too; <see cref="SaveMode.SaveOnlyOnDemand"/> is as <see cref="SaveMode.TryUseEditor"/> (the
    /// editor is saved when its user asks); <see cref="SaveMode.UpdateInstancePath"/> is as <see cref="SaveMode.TryUseEditorSave"/>; <see cref="SaveMode.Persistent"/> is as <see cref="SaveMode.UseObjectManager"/>.
    /// </summary>
    public class SavingDevice
    {
        private readonly Dictionary<Type, SavingDeviceBinding> bindings = new Dictionary<Type, SavingDeviceBinding>();
        private readonly List<Type> order = new List<Type>();

        public SavingDevice(IMetaObject metaObject, SaveMode saveMode)
        {
            ProjectHandle = metaObject.ProjectHandle;
            ObjectGuid = metaObject.ObjectGuid;

            IEditor openEditor = null;
            if (saveMode != SaveMode.UseObjectManager && saveMode != SaveMode.Persistent)
            {
                var editorManager = SystemInstances.Engine?.EditorManager;
                openEditor = editorManager?.GetCurrentEditor(metaObject.ProjectHandle, metaObject.ObjectGuid);
            }

            if (openEditor != null)
            {
                DeviceEditor = new DeviceEditorWrapper(openEditor);
                MustSave = saveMode == SaveMode.TryUseEditorSave || saveMode == SaveMode.UpdateInstancePath;
            }
            else
            {
                DeviceEditor = new DeviceEditorWrapper(metaObject);
                MustSave = true;
            }
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public DeviceEditorWrapper DeviceEditor { get; }

        /// <summary>Whether the editor is saved at the end of the save.</summary>
        public bool MustSave { get; }

        /// <summary>Counts one more binding of its type on this device.</summary>
        public void AddDeviceBinding(IDeviceBinding deviceBinding)
        {
            GetSavingDeviceBinding(deviceBinding.GetType()).Count++;
        }

        /// <summary>The record of the bindings of the type on this device (the number counted so far).</summary>
        public SavingDeviceBinding GetSavingDeviceBinding(Type deviceBindType)
        {
            if (!bindings.TryGetValue(deviceBindType, out var binding))
            {
                binding = new SavingDeviceBinding(deviceBindType);
                bindings.Add(deviceBindType, binding);
                order.Add(deviceBindType);
            }

            return binding;
        }

        public IEnumerable<Type> GetAllDeviceBindingTypes()
        {
            return order.ToArray();
        }
    }
}
